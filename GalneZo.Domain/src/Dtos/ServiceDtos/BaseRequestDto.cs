/*
 * Generic request envelope: every call carries a request id, client IP and user id, all marked
 * Required, around the typed payload in Request.
 */
using System.ComponentModel.DataAnnotations;

namespace GalneZo.Domain.Dtos.ServiceDtos
{
    public class BaseRequestDto<T> where T : class
    {
        [Required]
        public string RequestId { get; set; }
        [Required]
        public string Ip { get; set; }
        [Required]
        public long userId { get; set; }
        [Required]
        public T Request { get; set; }
    }
}

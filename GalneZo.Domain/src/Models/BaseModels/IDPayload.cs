/*
 * Request body holding one numeric id.
 */
using System.ComponentModel.DataAnnotations;

namespace GalneZo.Domain.Models.BaseModels
{
    public class IDPayload
    {
        [Required(ErrorMessage = "UserId input is Required")]
        public long Id { get; set; }
    }
}

/*
 * Generic response envelope that pairs a code and a message with a typed payload.
 */
namespace GalneZo.Domain.Dtos.ServiceDtos
{
    public class BaseResponseDto<T> where T : class
    {
        public string ResponseCode { get; set; }
        public string ResponseMessage { get; set; }
        public T Response { get; set; }
    }
}

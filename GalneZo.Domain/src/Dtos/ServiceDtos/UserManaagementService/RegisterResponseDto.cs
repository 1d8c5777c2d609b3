/*
 * Registration response, closing BaseResponseDto over a string.
 */
namespace GalneZo.Domain.Dtos.ServiceDtos.UserManaagementService
{
    public class RegisterResponseDto:BaseResponseDto<string>
    {
    }
}

/*
 * Registration request that wraps RegisterViewModel in the base envelope.
 */
namespace GalneZo.Domain.Dtos.ServiceDtos.UserManaagementService
{
    public class RegisterRequestDto : BaseRequestDto<RegisterViewModel>
    {
    }
}

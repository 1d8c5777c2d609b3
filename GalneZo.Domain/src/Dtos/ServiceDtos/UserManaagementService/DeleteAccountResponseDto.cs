/*
 * Response to an account deletion, with a string payload.
 */
namespace GalneZo.Domain.Dtos.ServiceDtos.UserManaagementService
{
    public class DeleteAccountResponseDto : BaseResponseDto<string>
    {

    }
}

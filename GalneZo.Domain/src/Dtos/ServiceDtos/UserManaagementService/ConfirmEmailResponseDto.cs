/*
 * Response to an email confirmation, with a string payload.
 */
namespace GalneZo.Domain.Dtos.ServiceDtos.UserManaagementService
{
    public class ConfirmEmailResponseDto : BaseResponseDto<string>
    {

    }
}

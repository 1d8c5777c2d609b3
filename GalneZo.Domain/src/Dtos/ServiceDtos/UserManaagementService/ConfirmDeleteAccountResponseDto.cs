/*
 * Response to a deletion confirmation, with a string payload.
 */
namespace GalneZo.Domain.Dtos.ServiceDtos.UserManaagementService
{
    public class ConfirmDeleteAccountResponseDto : BaseResponseDto<string>
    {

    }
}

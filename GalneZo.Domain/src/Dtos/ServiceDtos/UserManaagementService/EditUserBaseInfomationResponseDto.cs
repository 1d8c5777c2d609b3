/*
 * Response to a basic-details edit, with a StringPayload body.
 */
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.UserManaagementService
{
    public class EditUserBaseInfomationResponseDto : BaseResponseDto<StringPayload>
    {
    }
}

/*
 * Request envelope whose payload is an AddCommunityPostCommentRequestModel; it declares no members
 * of its own.
 */
using GalneZo.Domain.Models.ServiceModels.ControllerServices.CommunityPostCommentServiceModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.CommunityPostCommentDtos;

public class AddCommunityPostCommentRequestDto: BaseRequestDto<AddCommunityPostCommentRequestModel>
{

}

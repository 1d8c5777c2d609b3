/*
 * Declares create, read, update and delete calls for comments on community posts, with a separate
 * response DTO for each call.
 */
using GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.CommunityPostCommentDtos;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.CommunityPostCommentServiceModels;

namespace GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;

public interface IComunityPostCommentCoreApiService
{
    Task<GetAllCommunityPostCommentResponeDto> GetAll();
    /// <summary>
    /// Reads and deletes of a single comment take an IDPayload, while adds and updates take comment
    /// request models.
    /// </summary>
    Task<GetSingleCommunityPostCommentResponeDto> Get(IDPayload input);
    Task<DeleteCommunityPostCommentResponseDto> Delete(IDPayload input);
    Task<AddCommunityPostCommentResponseDto> Add(AddCommunityPostCommentRequestModel input);
    Task<UpdateCommunityPostCommentResponseDto> Update(UpdateCommunityPostCommentRequestModel input);
}

/*
 * Declares create, read, update and delete calls for community posts, and each call returns its
 * own response DTO type.
 */
using GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.CommunityPostDto;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.CommunityPostServiceModels;

namespace GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;

public interface ICommunityPostCoreApiService
{
    Task<GetAllCommunityPostResponseDto> GetAll();
    /// <summary>
    /// Get and Delete identify the post with an IDPayload, while Add and Update take dedicated
    /// request models.
    /// </summary>
    Task<GetSingleCommunityPostResponseDto> Get(IDPayload input);
    Task<DeleteCommunityPostResponseDto> Delete(IDPayload input);
    Task<AddCommunityPostResponseDto> Add(AddCommunityPostRequestModel input);
    Task<UpdateCommunityPostResponseDto> Update(UpdateCommunityPostRequestModel input);
}

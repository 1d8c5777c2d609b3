/*
 * Declares calls to fetch app messages and to dismiss one message by its string key, each wrapped
 * in a BaseResponseDto.
 */
using GalneZo.Domain.Dtos.ServiceDtos;
using GalneZo.Domain.Models.DatabaseModels.MessageModels;

namespace GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;

public interface IAppMessageCoreApiService
{
    Task<BaseResponseDto<List<AppMessageModel>>> Get();
    Task<BaseResponseDto<AppMessageModel>> Dismiss(string key);
}

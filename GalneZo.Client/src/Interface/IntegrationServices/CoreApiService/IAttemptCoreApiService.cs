/*
 * Declares calls to open an attempt for an examination by its id and to list unfinished attempts,
 * both wrapped in BaseResponseDto.
 */
using GalneZo.Domain.Dtos.ServiceDtos;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.AttemptServiceModels;

namespace GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;

public interface IAttemptCoreApiService
{
    Task<BaseResponseDto<OpenAttemptModel>> Open(long examinationId);
    Task<BaseResponseDto<OpenAttemptListModel>> Unfinished();
}

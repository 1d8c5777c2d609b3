/*
 * Declares create, read, update and delete calls for examinations, plus a call that fetches
 * examination statistics.
 */
using GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExaminationDto;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExaminationControllerServiceModels;

namespace GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;

public interface IExaminationsCoreApiService
{
    /// <summary>
    /// examinationBodyId defaults to null, so callers may list examinations without naming an
    /// examination body.
    /// </summary>
    Task<GetAllExaminationResponseDto> GetAll(long? examinationBodyId = null);
    /// <summary>
    /// Returns ExaminationStatsModel directly, with no response DTO around it.
    /// </summary>
    Task<ExaminationStatsModel>   GetStats();
    Task<GetSingleExainationResponseDto> Get(IDPayload input);
    Task<DeleteExaminationResponseBody> Delete(IDPayload input);
    Task<AddExaminationResponseDto> Add(ExaminationAPIAddRequestModel input);
    Task<UpdateExaminationResponseDto> Update(ExaminationAPIUpdateRequestModel input);
}

/*
 * Declares create, read, update and delete calls for examination bodies, and each call returns its
 * own response DTO.
 */
using GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExaminationBodyDtos;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExaminationBodyServiceModels;

namespace GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;

public interface IExaminationBodyCoreApiService
{
    Task<GetAllExaminationBodyResponseDto> GetAll();
    Task<GetSingleExaminationBodyResponseDto> Get(IDPayload input);
    Task<DeleteExaminationBodyResponseDto> Delete(IDPayload input);
    /// <summary>
    /// Add and Update take separate API request models, so the fields sent on creation and on
    /// update can differ.
    /// </summary>
    Task<AddExaminationBodyResponseDto> Add(ExaminationBodyAPIRequestModel input);
    Task<UpdateExaminationBodyResponseDto> Update(UpdateExaminationBodyAPIRequestModel input);
}

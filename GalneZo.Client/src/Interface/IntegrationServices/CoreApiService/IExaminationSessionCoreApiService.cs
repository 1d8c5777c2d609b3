/*
 * Declares create, read, update and delete calls for examination sessions, with a separate
 * response DTO for each call.
 */
using GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExaminationSessionDto;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.DatabaseModels;

namespace GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;

public interface IExaminationSessionCoreApiService
{
    Task<GetAllExaminationSessionResponseDto> GetAll();
    Task<GetSingleExaminationSessionResponseDto> Get(IDPayload input);
    Task<DeleteExaminationSessionResponseDto> Delete(IDPayload input);
    /// <summary>
    /// Add and Update send the ExaminationSession database model directly instead of a dedicated
    /// request model.
    /// </summary>
    Task<AddExaminationSessionResponseDto> Add(ExaminationSession input);
    Task<UpdateExaminationSessionResponseDto> Update(ExaminationSession input);
}

/*
 * Declares create, read, update and delete calls for examinee results, with a separate response
 * DTO for each call.
 */
using GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExamineeResultDto;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.DatabaseModels;

namespace GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;

public interface IExamineeResultCoreApiService
{
    Task<GetAllExamineeResultResponseDto> GetAll();
    Task<GetSingleExamineeResultResponseDto> Get(IDPayload input);
    Task<DeleteExamineeResultResponseDto> Delete(IDPayload input);
    /// <summary>
    /// Add and Update send the ExamineeResult database model directly.
    /// </summary>
    Task<AddExamineeResultResponseDto> Add(ExamineeResult input);
    Task<UpdateExamineeResultResponseDto> Update(ExamineeResult input);
}

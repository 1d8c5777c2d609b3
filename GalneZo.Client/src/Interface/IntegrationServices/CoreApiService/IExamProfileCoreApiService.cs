/*
 * Declares one call that returns exam profiles as a plain list, without a response wrapper.
 */
using GalneZo.Domain.Models.DatabaseModels.ExamProfileModels;

namespace GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;

public interface IExamProfileCoreApiService
{
    Task<List<ExamProfileModel>> GetAll();
}

using GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.PublicSampleDtos;

namespace GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService
{
    /// <summary>
    /// Client contract for reading a public sample of questions for an examination body.
    /// </summary>
    public interface IPublicSampleCoreApiService
    {
        /// <summary>
        /// count sets how many sample questions to request for the examination body.
        /// </summary>
        Task<GetPublicSampleQuestionsResponseDto> GetSampleQuestions(long examinationBodyId, int count);
    }
}

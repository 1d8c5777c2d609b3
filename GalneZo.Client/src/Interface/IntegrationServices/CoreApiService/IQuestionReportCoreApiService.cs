namespace GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService
{
    /// <summary>Client contract for reporting a question. Returns whether it succeeded and a message.</summary>
    public interface IQuestionReportCoreApiService
    {
        /// <summary>
        /// The outcome comes back as a tuple, not a response DTO.
        /// </summary>
        Task<(bool Success, string Message)> Submit(long questionId, string reason, string comment);
    }
}

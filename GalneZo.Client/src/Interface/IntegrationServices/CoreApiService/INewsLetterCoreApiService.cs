/*
 * Declares an asynchronous subscriber count returning an int, and posting an EmailViewmodel
 * returning a bool.
 */
using GalneZo.Domain.Dtos.ServiceDtos.EmailService;

namespace GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService
{
    public interface INewsLetterCoreApiService
    {
        Task<int> GetNumberOfSubscribers();
        Task<bool> PostNewsLetter(EmailViewmodel input);
    }
}

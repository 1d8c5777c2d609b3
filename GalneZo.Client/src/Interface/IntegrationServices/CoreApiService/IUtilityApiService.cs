/*
 * Declares two asynchronous lookups that return lists of Currency and CommunityLink database
 * models.
 */
using GalneZo.Domain.Models.DatabaseModels;

namespace GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService
{
    public interface IUtilityApiService
    {
        Task<List<Currency>> GetCurrency();
        Task<List<CommunityLink>> GetCommunityLinks();


    }

}

/*
 * Declares the slider operations as one asynchronous contract: list all, get or delete one by an
 * IDPayload, and add or update from separate request models. Each call returns its own response
 * DTO.
 */
using GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.HompageSliderDto;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.HomepageSliderModels;

namespace GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService
{
    public interface IHomePageSliderCoreApiService
    {
        Task<GetAllHomepageSliderResponseDto> GetAll();
        Task<GetSingleHomepageSliderResponseDto> Get(IDPayload input);
        Task<DeleteHomepageSliderResponseDto> Delete(IDPayload input);
        Task<AddHomepageSliderResponseDto> Add(AddHomepageSliderRequestModel input);
        Task<UpdateHomepageSliderResponseDto> Update(UpdateHomepageSliderRequestModel input);

    }
}

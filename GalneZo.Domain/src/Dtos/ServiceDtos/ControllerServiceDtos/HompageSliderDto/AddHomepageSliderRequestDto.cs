/*
 * Request for adding a homepage slider, typed with AddHomepageSliderRequestModel, which is a
 * different model from the one the update request uses.
 */
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.HomepageSliderModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.HompageSliderDto
{
    public class AddHomepageSliderRequestDto : BaseRequestDto<AddHomepageSliderRequestModel>
    {
    }
   
}

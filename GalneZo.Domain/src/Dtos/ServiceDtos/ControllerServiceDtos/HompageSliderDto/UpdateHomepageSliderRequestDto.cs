/*
 * Request for updating a homepage slider, typed with UpdateHomepageSliderRequestModel rather than
 * the add model.
 */
using GalneZo.Domain.Models.ServiceModels.ControllerServices.HomepageSliderModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.HompageSliderDto
{
    public class UpdateHomepageSliderRequestDto : BaseRequestDto<UpdateHomepageSliderRequestModel>
    {
    }
   
}

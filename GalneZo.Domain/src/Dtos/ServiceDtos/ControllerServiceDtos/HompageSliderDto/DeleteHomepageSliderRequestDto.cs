/*
 * Request for deleting a homepage slider, closing BaseRequestDto over IDPayload.
 */
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.HompageSliderDto
{
    public class DeleteHomepageSliderRequestDto : BaseRequestDto<IDPayload>
    {
    }
}

/*
 * Request for fetching one homepage slider, closing BaseRequestDto over IDPayload.
 */
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.HompageSliderDto
{
    public class GetSingleHomepageSliderRequestDto : BaseRequestDto<IDPayload>
    {
    }
}

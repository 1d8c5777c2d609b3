/*
 * Request for listing homepage sliders, closing BaseRequestDto over a string.
 */
namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.HompageSliderDto
{
    public class GetAllHomepageSliderRequestDto : BaseRequestDto<string>
    {
    }
}

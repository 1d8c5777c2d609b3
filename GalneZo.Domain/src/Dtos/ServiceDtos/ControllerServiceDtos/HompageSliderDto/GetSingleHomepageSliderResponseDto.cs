/*
 * Response for fetching one homepage slider, carrying a HomePageSlider database model.
 */
using GalneZo.Domain.Models.DatabaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.HompageSliderDto
{
    public class GetSingleHomepageSliderResponseDto : BaseResponseDto<HomePageSlider>
    {
    }
}

/*
 * Response for listing homepage sliders, carrying a List of HomePageSlider database models.
 */
using GalneZo.Domain.Models.DatabaseModels;
using System.Collections.Generic;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.HompageSliderDto
{
    public class GetAllHomepageSliderResponseDto : BaseResponseDto<List<HomePageSlider>>
    {
    }
}

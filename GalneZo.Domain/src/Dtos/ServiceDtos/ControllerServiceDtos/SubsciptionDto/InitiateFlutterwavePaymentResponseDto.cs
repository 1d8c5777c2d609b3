/*
 * Response to starting a Flutterwave payment, carrying a FlutterwaveResponseModel.
 */
using GalneZo.Domain.Models.ExternalApiModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.SubsciptionDto
{
    public class InitiateFlutterwavePaymentResponseDto:BaseResponseDto<FlutterwaveResponseModel>
    {
    }
}

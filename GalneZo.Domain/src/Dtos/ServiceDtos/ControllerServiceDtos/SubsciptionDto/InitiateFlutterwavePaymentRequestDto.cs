/*
 * Request to start a Flutterwave payment, closing BaseRequestDto over FlutterwaveRequestModel.
 */
using GalneZo.Domain.Models.ExternalApiModels;
using System.Text.Json;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.SubsciptionDto
{
    public class InitiateFlutterwavePaymentRequestDto : BaseRequestDto<FlutterwaveRequestModel>
    {
    }
}

namespace GalneZo.Domain.Models.ServiceModels.ControllerServices.VelbeliaWebhookModels;

public class SubmitMicrosoftStorePurchaseRequestModel
{
    public string B2BKey { get; set; } = string.Empty;
    public string StoreProductId { get; set; } = string.Empty;
}

namespace GalneZo.Domain.Models.ServiceModels.ControllerServices.SubscriptionModels;

/// <summary>One plan of the subscription catalogue.</summary>
public class CoreSubscriptionResponseModel
{
    public int Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string? Description { get; set; }
    /// <summary>
    /// A float, so a price such as 0.1 is held only approximately.
    /// </summary>
    public float Price { get; set; }
}

public class FlutterWavesWebhook { }

public class GooglePlayStorePaymentWebhookRequestModel { }

namespace GalneZo.Domain.Models.ServiceModels.ControllerServices.HomepageSliderModels;

public class AddHomepageSliderRequestModel
{
    public byte[]? ImageFile { get; set; }
}

/// <summary>
/// Carries the new image plus the Id of the slide it replaces.
/// </summary>
public class UpdateHomepageSliderRequestModel : AddHomepageSliderRequestModel
{
    public long Id { get; set; }
}

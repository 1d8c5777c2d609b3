namespace GalneZo.Domain.Models.ServiceModels.ControllerServices.CommunityPostServiceModels;

public class AddCommunityPostRequestModel { }

public class UpdateCommunityPostRequestModel { }

public class ComunityPostResponseResponseModel
{
    public long Id { get; set; }
    public string? Title { get; set; }
    public string Body { get; set; } = string.Empty;
    public string? DatePosted { get; set; }
}

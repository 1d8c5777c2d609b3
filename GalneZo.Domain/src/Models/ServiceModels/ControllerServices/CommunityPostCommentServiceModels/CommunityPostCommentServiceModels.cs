namespace GalneZo.Domain.Models.ServiceModels.ControllerServices.CommunityPostCommentServiceModels;

public class AddCommunityPostCommentRequestModel { }

public class UpdateCommunityPostCommentRequestModel { }

public class CommunityPostCommentResponseModel { }

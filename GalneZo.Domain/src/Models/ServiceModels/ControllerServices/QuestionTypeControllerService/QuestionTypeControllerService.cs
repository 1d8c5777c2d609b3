namespace GalneZo.Domain.Models.ServiceModels.ControllerServices.QuestionTypeControllerService;

public class QuestionTypeControllerRequestModel { }

public class QuestionTypeControllerResponseModel { }

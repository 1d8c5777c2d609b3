namespace GalneZo.Domain.Models.ServiceModels.ControllerServices.QuestionAnswerControllerServiceModels;

public class QuestionAnswerImageUploadRequest { }

public class QuestionAnswerImageUploadResponse { }

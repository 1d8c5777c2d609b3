/*
 * Wraps the examination body response models in a required property that every object initializer
 * must set.
 */
namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExaminationBodyDtos
{
    public class ExaminationBodiesDto
    {
        public required IEnumerable<Models.ServiceModels.ControllerServices.ExaminationBodyServiceModels.ExaminationBodyResponseModel> ExaminationBodies { get; set; }
    }
}

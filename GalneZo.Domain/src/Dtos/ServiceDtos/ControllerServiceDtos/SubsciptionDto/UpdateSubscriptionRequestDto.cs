/*
 * Request for updating a subscription. Its UpdateSubsciptionModel payload inherits every
 * AddUserSubscriptionModel field and adds the record Id and a clientId.
 */
using GalneZo.Domain.Models.ServiceModels.ControllerServices.SubscriptionModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.SubsciptionDto
{
    public class UpdateSubscriptionRequestDto : BaseRequestDto<UpdateSubsciptionModel>
    {
    }
    public class UpdateSubsciptionModel : AddUserSubscriptionModel
    {
        public long Id { get; set; }
        public long clientId { get; set; }

    }
}

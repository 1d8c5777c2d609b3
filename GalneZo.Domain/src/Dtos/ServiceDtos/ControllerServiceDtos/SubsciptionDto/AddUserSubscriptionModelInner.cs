/*
 * Holds the same date, id, payment and active fields as AddUserSubscriptionModel, but without
 * Currency, isPaid or isSubscription. The two types are not related by inheritance.
 */
using System;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.SubsciptionDto
{
    public class AddUserSubscriptionModelInner
    {
        public DateTime SubsciptionDate { get; set; }
        public DateTime SubscriptionEndDate { get; set; }
        public long SubscriptionId { get; set; }
        public string PaymentPlatform { get; set; }
        public string PaymentInfo { get; set; }
        public bool IsActive { get; set; }
        public string PaymentToken { get; set; }
    }
}

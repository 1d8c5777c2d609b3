/*
 * Carries the fields needed to record a user subscription: start and end dates, a subscription id,
 * payment details and currency, plus active, paid and subscription flags. UpdateSubsciptionModel
 * inherits every one of them.
 */
using System;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.SubsciptionDto
{
    public class AddUserSubscriptionModel
    {
        public DateTime SubsciptionDate { get; set; }
        public DateTime SubscriptionEndDate { get; set; }
        public long SubscriptionId { get; set; }
        /// <summary>
        /// The string fields have no initialiser, so they stay null when they are not sent.
        /// </summary>
        public string PaymentPlatform { get; set; }
        public string PaymentInfo { get; set; }
        public bool IsActive { get; set; }
        public string PaymentToken { get; set; }
        public string Currency { get; set; }
        public bool isPaid { get; set; }
        public bool isSubscription { get; set; }
    }
}

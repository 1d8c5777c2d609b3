/*
 * Reports a verification outcome: whether it verified, a nullable expiry date, and whether the
 * subscription auto-renews.
 */
using System;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.SubsciptionDto
{
    public class VerifyGooglePlaySubscriptionResultModel
    {
        public bool IsVerified { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public bool AutoRenewing { get; set; }
    }
}

/*
 * Payment states are numbered 1 to 7, so a zero value matches none of them.
 */
namespace GalneZo.Domain.Constant;
public enum GooglePaymentStatus
{
    Pending = 1,
    Verified = 2,                                       
    Failed = 3,               
    Canceled = 4,             
    Refunded = 5,             
    CanceledByUser = 6,
    WaitingForPaymentAfterTrialOrGGracePeriod = 7,
}

/*
 * Carries a user's name, email and phone, plus role and subscription level, each as an id with a
 * display name.
 */
namespace GalneZo.Domain.Dtos.HelperDtos;

public class UserControlDataDto
{
    public string Username { get; set; }
    public string Email { get; set; }
    public int RoleId { get; set; }
    public string RoleName { get; set; }
    public int SubscriptionLevelId { get; set; }
    public string SubscriptionLevelName { get; set; }
    public string PhoneNumber { get; set; }
}

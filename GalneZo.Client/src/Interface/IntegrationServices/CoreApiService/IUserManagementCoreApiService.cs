/*
 * Declares account operations as asynchronous calls with their own response DTOs: registration,
 * login, email confirmation, password reset and forgot-password. It also covers account deletion
 * with a separate confirm call, parameterless basic info and details reads, and by-id admin
 * variants.
 */
using GalneZo.Domain.Dtos.ServiceDtos.UserManaagementService;
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService
{
    public interface IUserManagementCoreApiService
    {


        Task<RegisterResponseDto> RegisterUser(RegisterViewModel input);
        Task<LoginResponseDto> LoginUser(LoginViewModel input);
        Task<ConfirmEmailResponseDto> ConfirmEmail(ConfirmEmailViewModel input);
        Task<ResetPasswordResponseDto> ResetPassword(ResetPasswordRequestDto input);
        Task<ForgotPasswordResponseDto> ForgotPassword(ForgotPasswordViewModel input);

        Task<DeleteAccountResponseDto> DeleteAccount(UserByIdViewModel input);
        Task<ConfirmDeleteAccountResponseDto> ConfirmDeleteAccount(ConfirmDeleteAccountViewModel input);
        Task<GetBasicUserInfoResponseDto> GetBasicUserInfo();
        Task<GetUserDetailsResponseDto> GetUserDetails();
        Task<GetBasicUserInfoResponseDto> GetBasicUserInfoAdmin(UserByIdViewModel input);
        /// <summary>
        /// Shares ResetPasswordResponseDto with ResetPassword but takes a ResetPasswordViewModel
        /// instead of a ResetPasswordRequestDto.
        /// </summary>
        Task<ResetPasswordResponseDto> ResetUserPassword(ResetPasswordViewModel input);
        /// <summary>Exchanges an Azure AD B2C ID token for our own JWT.</summary>
        Task<LoginResponseDto> AdB2CLogin(StringPayload input);

    }
}

namespace GalneZo.Client.Services.Interface.ProcessService
{
    /// <summary>
    /// Resolves whether the client currently holds a signed-in user.
    /// </summary>
    public interface IAuthService
    {
        /// <summary>
        /// True when the current user is signed in.
        /// </summary>
        Task<bool> IsAuthenticatedAsync();
    }
}

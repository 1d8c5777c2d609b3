namespace GalneZo.Client.Services.Interface.WinUIServices
{
    /// <summary>
    /// Manages page navigation with a back stack.
    /// </summary>
    public interface INavigationService
    {
        /// <summary>
        /// Takes a page Type, not a page instance.
        /// </summary>
        void NavigateTo(Type pageType);
        void GoBack();
        void ClearStack();
    }
}

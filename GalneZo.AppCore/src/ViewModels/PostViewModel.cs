/*
 * Loads one community post by the id passed in navigation and exposes its title, formatted date
 * and cleaned body for display.
 */
using System.Globalization;
using GalneZo.AppCore.Abstractions;
using GalneZo.AppCore.Localization;
using GalneZo.AppCore.Services;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Domain.Models.BaseModels;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace GalneZo.AppCore.ViewModels;

public sealed partial class PostViewModel : ViewModelBase
{
    private readonly ICommunityPostCoreApiService _posts;
    private readonly INavigator _nav;
    private long _id;

    [ObservableProperty] private string title = string.Empty;
    [ObservableProperty] private string dateText = string.Empty;
    [ObservableProperty] private string bodyHtml = string.Empty;

    public PostViewModel(ICommunityPostCoreApiService posts, INavigator nav)
    {
        _posts = posts;
        _nav = nav;
    }

    public override void ApplyParameters(IReadOnlyDictionary<string, object> parameters)
    {
        // Only a boxed long is accepted. Any other type or a missing key leaves _id unchanged.
        if (parameters.TryGetValue("postId", out var value) && value is long id)
        {
            _id = id;
        }
    }

    /// <summary>
    /// A non-empty Title means the post is already loaded. A post with an empty title is fetched on
    /// every appearance.
    /// </summary>
    public override Task OnAppearingAsync() => Title.Length > 0 ? Task.CompletedTask : LoadAsync();

    [RelayCommand]
    private Task LoadAsync() => RunAsync(async () =>
    {
        var response = await _posts.Get(new IDPayload { Id = _id });
        // A null envelope, a code other than "00" or a missing post body all end the load with an
        // error.
        if (response?.ResponseCode != "00" || response.Response is null)
        {
            throw new InvalidOperationException(Loc.T("Post unavailable"));
        }
        Title = response.Response.Title ?? string.Empty;
        // Uses the full month name, unlike the list's abbreviated one. It falls back to the raw
        // string when parsing fails.
        DateText = CommunityViewModel.ParseDate(response.Response.DatePosted)
                       ?.ToString("d MMMM yyyy", CultureInfo.CurrentCulture)
                   ?? response.Response.DatePosted ?? string.Empty;
        // The body is passed through SimpleHtml.Clean before it is bound.
        BodyHtml = SimpleHtml.Clean(response.Response.Body);
    }, Loc.T("We couldn't load this post. Check your connection and try again."));

    [RelayCommand]
    private Task BackAsync() => _nav.GoBackAsync();
}

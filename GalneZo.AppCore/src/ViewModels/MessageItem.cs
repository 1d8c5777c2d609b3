using GalneZo.AppCore.Abstractions;
using GalneZo.AppCore.Services;
using GalneZo.Client;
using GalneZo.Domain.Constant;
using CommunityToolkit.Mvvm.Input;
using static GalneZo.AppCore.Localization.Loc;

namespace GalneZo.AppCore.ViewModels;

/// <summary>
/// A message the current user has received but not yet acknowledged — shown as a card on the home screen.
/// </summary>
public sealed record MessageItem(string Key, string Title, string Body, string ActionText, string ActionLink, bool IsCompetition)
{
    /// <summary>
    /// Both text and link must be non-empty. If either is missing, the card shows no action.
    /// </summary>
    public bool HasAction => !string.IsNullOrEmpty(ActionText) && !string.IsNullOrEmpty(ActionLink);
}

using System.Collections.Generic;
using System.Threading.Tasks;

namespace GalneZo.AppCore.Abstractions;

/// <summary>
/// Pushes routes. Implemented over Shell (<c>Shell.Current.GoToAsync</c>), here over the
/// route constants. Parameters are passed as a dictionary rather than encoded into
/// the route string, so spaces and full words need no escaping.
/// </summary>
public interface INavigator
{
    /// <summary>Pushes a page onto the current navigation stack.</summary>
    Task GoToAsync(string route, IReadOnlyDictionary<string, object>? parameters = null);

    /// <summary>Switches to one of the four tabs without rebuilding its stack.</summary>
    Task GoToTabAsync(string tabRoute);

    /// <summary>Replaces the whole stack with a single page.</summary>
    Task ResetToAsync(string route);

    /// <summary>Back one level, popping a modal first when there is one.</summary>
    Task GoBackAsync();

    /// <summary>Opens a modal route, shown over whatever is current.</summary>
    Task ShowModalAsync(string route, IReadOnlyDictionary<string, object>? parameters = null);

    /// <summary>Closes every modal opened on top.</summary>
    Task CloseModalsAsync();
}

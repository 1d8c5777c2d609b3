#nullable disable
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace GalneZo.Desktop.Views;

public class CommunityView : UserControl
{
    public CommunityView()
    {
        InitializeComponent(true);
    }

    /// <summary>
    /// Loads the markup whose x:Class names this type; false leaves it empty.
    /// </summary>
    public void InitializeComponent(bool loadXaml = true)
    {
        if (loadXaml)
        {
            AvaloniaXamlLoader.Load(this);
        }
    }
}

/*
 * Replays the home screen's entrance by removing and then re-adding style classes on the hero
 * card, cards panel and live segment, and turns a left click on the hero banner into the continue
 * command.
 */
using Avalonia.Animation;
using Avalonia.Controls;
using Avalonia.Input;
using GalneZo.AppCore.Localization;
using GalneZo.AppCore.ViewModels;

namespace GalneZo.Desktop.Views;

public sealed partial class HomeView : UserControl
{
    public HomeView()
    {
        InitializeComponent();
        HeroBanner.PointerPressed += (_, e) =>
        {
            // The command runs only for a left-button press and only while Presentation reports
            // CanOpenContinue.
            if (Presentation is { CanOpenContinue: true } p
                && e.GetCurrentPoint(HeroBanner).Properties.IsLeftButtonPressed)
                p.OpenContinueCommand.Execute(null);
        };
    }

    public void ReplayEntrance()
    {
        HeroCard.Classes.Remove("In");
        HeroCard.Classes.Remove("Frozen");
        CardsPanel.Classes.Remove("In");
        LiveSegment.Classes.Remove("In");
        HomeScroll.Offset = new Avalonia.Vector(0, 0);

        var dispatcher = global::Avalonia.Controls.TopLevel.GetTopLevel(this)?.Dispatcher;
        // The classes are re-added in a later Background-priority post so that their removal takes
        // effect first and the transitions start again. If the view has no TopLevel, the classes
        // are not re-added.
        dispatcher?.Post(() =>
        {
            HeroCard.Classes.Add("In");
            CardsPanel.Classes.Add("In");
            LiveSegment.Classes.Add("In");
            if (DataContext is HomeViewModel { CanContinue: false })
                HeroCard.Classes.Add("Frozen");
        }, Avalonia.Threading.DispatcherPriority.Background);
    }
}

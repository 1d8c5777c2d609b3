/*
 * Shows a downloaded picture with one numbered button per hotspot item laid over it, each button
 * placed by the item's percentage area. Setting ImageUrl starts a download that replaces the image
 * and updates the height-to-width ratio used when measuring. Setting Items moves the
 * collection-change subscription to the new collection and rebuilds the buttons. Measuring fixes
 * the picture size from the capped width and that ratio, and arranging scales each item's area to
 * that size. A tap runs PickCommand with the button's item, and a button repaints whenever its
 * item's IsSelected changes.
 */
using System.Collections.ObjectModel;
using GalneZo.AppCore.Localization;
using GalneZo.AppCore.ViewModels;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;

namespace GalneZo.Desktop.Controls;

/// <summary>
/// The "Choose a Picture" picture area: tappable numbered buttons laid over a bitmap,
/// each placed at its hotspot's percentage area.
/// </summary>
public sealed class HotspotPicture : Panel
{
    /// <summary>
    /// One client is shared by every instance; a request slower than 30 seconds throws, and
    /// LoadAsync swallows that.
    /// </summary>
    private static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(30) };

    public static readonly StyledProperty<string> ImageUrlProperty =
        AvaloniaProperty.Register<HotspotPicture, string>(nameof(ImageUrl));

    public static readonly StyledProperty<ObservableCollection<HotspotItem>> ItemsProperty =
        AvaloniaProperty.Register<HotspotPicture, ObservableCollection<HotspotItem>>(nameof(Items));

    /// <summary>Called with the <see cref="HotspotItem"/> the learner tapped.</summary>
    public static readonly StyledProperty<System.Windows.Input.ICommand> PickCommandProperty =
        AvaloniaProperty.Register<HotspotPicture, System.Windows.Input.ICommand>(nameof(PickCommand));

    private readonly Image _image = new() { Stretch = Stretch.Uniform };
    /// <summary>
    /// Height divided by width, used until a bitmap loads; with 0.6, a width of 640 gives a height
    /// of 384.
    /// </summary>
    private double _ratio = 0.6;

    static HotspotPicture()
    {
        // Each ImageUrl change starts a new download, and the returned task is not awaited here.
        ImageUrlProperty.Changed.AddClassHandler<HotspotPicture>((p, _) => p.LoadAsync());
        // Both the old and the new collection are passed so the subscription can move from one to
        // the other.
        ItemsProperty.Changed.AddClassHandler<HotspotPicture>((p, e) =>
            p.Watch(e.OldValue as ObservableCollection<HotspotItem>, e.NewValue as ObservableCollection<HotspotItem>));
    }

    public HotspotPicture()
    {
        MaxWidth = 640;
        HorizontalAlignment = HorizontalAlignment.Center;
        // The image is added first, so the buttons added later by Rebuild draw over it.
        Children.Add(_image);
    }

    public string ImageUrl { get => GetValue(ImageUrlProperty); set => SetValue(ImageUrlProperty, value); }
    public ObservableCollection<HotspotItem> Items { get => GetValue(ItemsProperty); set => SetValue(ItemsProperty, value); }
    public System.Windows.Input.ICommand PickCommand { get => GetValue(PickCommandProperty); set => SetValue(PickCommandProperty, value); }

    protected override Size MeasureOverride(Size availableSize)
    {
        // An unbounded width falls back to 640; otherwise the smaller of the available width and
        // MaxWidth wins, so 500 available with ratio 0.6 gives 500 by 300.
        var width = double.IsInfinity(availableSize.Width) ? 640 : Math.Min(availableSize.Width, MaxWidth);
        var size = new Size(width, width * _ratio);
        foreach (Control child in Children)
        {
            child.Measure(size);
        }

        return size;
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        _image.Arrange(new Rect(finalSize));
        foreach (var box in Children.OfType<Button>())
        {
            // Every button is created by Rebuild with its HotspotItem as Tag, so this cast holds
            // for all of them.
            var area = ((HotspotItem)box.Tag!).Area;
            // X and Y are scaled without clamping, so 10 percent of a 500-wide picture starts at
            // 50; a width or height above 100 percent is clamped to the full side.
            box.Arrange(new Rect(
                finalSize.Width * area.X / 100,
                finalSize.Height * area.Y / 100,
                finalSize.Width * Math.Clamp(area.Width / 100, 0, 1),
                finalSize.Height * Math.Clamp(area.Height / 100, 0, 1)));
        }

        return finalSize;
    }

    private async Task LoadAsync()
    {
        // Clearing first means a failed or empty URL leaves no stale picture behind.
        _image.Source = null;
        if (string.IsNullOrEmpty(ImageUrl))
        {
            return;
        }

        try
        {
            var bytes = await Http.GetByteArrayAsync(ImageUrl);
            var bitmap = new Bitmap(new MemoryStream(bytes));
            // A zero-width bitmap keeps the previous ratio; an 800 by 600 bitmap sets it to 0.75.
            _ratio = bitmap.PixelSize.Width > 0 ? (double)bitmap.PixelSize.Height / bitmap.PixelSize.Width : _ratio;
            _image.Source = bitmap;
            // The new ratio only takes effect in MeasureOverride, so a new measure pass is
            // requested.
            InvalidateMeasure();
        }
        catch (Exception)
        {
            // A picture that will not load leaves an empty area; the boxes still work.
        }
    }

    /// <summary>
    /// Unhooking the old collection stops its later edits from rebuilding this control's buttons.
    /// </summary>
    private void Watch(ObservableCollection<HotspotItem>? old, ObservableCollection<HotspotItem>? items)
    {
        if (old is not null)
        {
            old.CollectionChanged -= OnItemsChanged;
        }

        if (items is not null)
        {
            items.CollectionChanged += OnItemsChanged;
        }

        // Rebuild also runs when the new collection is null, which removes all buttons.
        Rebuild();
    }

    private void OnItemsChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) => Rebuild();

    private void Rebuild()
    {
        // A snapshot is taken because Children cannot be changed while it is being enumerated.
        foreach (var old in Children.OfType<Button>().ToList())
        {
            Children.Remove(old);
        }

        var number = 0;
        // Null Items yields no buttons; labels count from 1 in collection order.
        foreach (var item in Items ?? [])
        {
            var text = (++number).ToString();
            var box = new Button
            {
                Tag = item,
                Padding = new Thickness(4, 2),
                MinHeight = 0,
                CornerRadius = new CornerRadius(6),
                BorderThickness = new Thickness(2),
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                HorizontalContentAlignment = HorizontalAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center,
                Content = new TextBlock
                {
                    Text = text,
                    FontWeight = FontWeight.ExtraBold,
                    FontSize = 12,
                    Foreground = Brushes.White,
                },
            };
            AutomationProperties.SetName(box, Loc.F("Area {0}", text));
            void Paint()
            {
                // Paint captures this button and item, so each handler recolours only its own
                // button.
                box.BorderBrush = new SolidColorBrush(Color.Parse(item.IsSelected ? "#C9971A" : "#241E0C"), 1);
                box.Background = new SolidColorBrush(Color.Parse(item.IsSelected ? "#80C9971A" : "#33241E0C"), 1);
            }
            Paint();
            // Only IsSelected changes repaint; other property changes are ignored.
            item.PropertyChanged += (_, e) => { if (e.PropertyName == nameof(HotspotItem.IsSelected)) Paint(); };
            // PickCommand is read at click time, so a later replacement applies, and a null
            // command does nothing.
            box.Click += (_, _) => PickCommand?.Execute(item);
            Children.Add(box);
        }

        // New buttons get their hotspot positions only in ArrangeOverride.
        InvalidateArrange();
    }
}

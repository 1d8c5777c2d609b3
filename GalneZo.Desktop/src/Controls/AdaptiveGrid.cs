using Avalonia;
using Avalonia.Controls;

namespace GalneZo.Desktop.Controls;

/// <summary>
/// Lays its children out in as many equal columns as fit at <see cref="MinItemWidth"/>,
/// row by row; each row is as tall as its tallest child.
/// </summary>
public sealed class AdaptiveGrid : Panel
{
    public static readonly StyledProperty<double> MinItemWidthProperty =
        AvaloniaProperty.Register<AdaptiveGrid, double>(nameof(MinItemWidth), 200);

    public static readonly StyledProperty<double> SpacingProperty =
        AvaloniaProperty.Register<AdaptiveGrid, double>(nameof(Spacing));

    static AdaptiveGrid() => AffectsMeasure<AdaptiveGrid>(MinItemWidthProperty, SpacingProperty);

    public double MinItemWidth { get => GetValue(MinItemWidthProperty); set => SetValue(MinItemWidthProperty, value); }
    public double Spacing { get => GetValue(SpacingProperty); set => SetValue(SpacingProperty, value); }

    private int Columns(double width) => double.IsInfinity(width)
        ? 1
        : Math.Max(1, (int)((width + Spacing) / (MinItemWidth + Spacing)));

    private double ItemWidth(double width, int columns) => double.IsInfinity(width)
        ? MinItemWidth
        : Math.Max(0, (width - Spacing * (columns - 1)) / columns);

    protected override Size MeasureOverride(Size availableSize)
    {
        var columns = Columns(availableSize.Width);
        var itemWidth = ItemWidth(availableSize.Width, columns);
        double height = 0;
        var visible = Children.Where(c => c.IsVisible).ToList();
        foreach (var (index, row) in visible.Chunk(columns).Index())
        {
            foreach (var child in row)
                child.Measure(new Size(itemWidth, double.PositiveInfinity));
            height += row.Max(c => c.DesiredSize.Height) + (index > 0 ? Spacing : 0);
        }
        var width = visible.Count == 0 ? 0 : itemWidth * Math.Min(columns, visible.Count) + Spacing * (Math.Min(columns, visible.Count) - 1);
        return new Size(width, height);
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        var columns = Columns(finalSize.Width);
        var itemWidth = ItemWidth(finalSize.Width, columns);
        var visible = Children.Where(c => c.IsVisible).ToList();
        double y = 0;
        foreach (var rowItems in visible.Chunk(columns))
        {
            var row = rowItems.Max(c => c.DesiredSize.Height);
            for (var i = 0; i < rowItems.Length; i++)
                rowItems[i].Arrange(new Rect(i * (itemWidth + Spacing), y, itemWidth, row));
            y += row + Spacing;
        }
        return finalSize;
    }
}

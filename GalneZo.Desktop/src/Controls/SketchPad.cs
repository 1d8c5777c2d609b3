using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using GalneZo.AppCore.ViewModels;
using GalneZo.AppCore.Exam;

namespace GalneZo.Desktop.Controls;

/// <summary>
/// The sketch answer's drawing area: dark ink on white paper. Each finished stroke hands the
/// strokes and a PNG of the drawing to <see cref="Command"/> as a <see cref="SketchCapture"/>.
/// </summary>
public sealed class SketchPad : Control
{
    public static readonly StyledProperty<List<List<SketchPoint>>?> StrokesProperty =
        AvaloniaProperty.Register<SketchPad, List<List<SketchPoint>>?>(nameof(Strokes));

    public static readonly StyledProperty<ICommand?> CommandProperty =
        AvaloniaProperty.Register<SketchPad, ICommand?>(nameof(Command));

    private static readonly Pen Ink = new(new SolidColorBrush(Color.Parse("#241E0C")), 3,
        lineCap: PenLineCap.Round, lineJoin: PenLineJoin.Round);

    private List<SketchPoint>? _stroke;

    static SketchPad() => AffectsRender<SketchPad>(StrokesProperty);

    public SketchPad()
    {
        Height = 280;
        ClipToBounds = true;
    }

    public List<List<SketchPoint>>? Strokes { get => GetValue(StrokesProperty); set => SetValue(StrokesProperty, value); }
    public ICommand? Command { get => GetValue(CommandProperty); set => SetValue(CommandProperty, value); }

    protected override void OnPointerPressed(PointerPressedEventArgs e)
    {
        var strokes = Strokes ??= [];
        _stroke = [Point(e)];
        strokes.Add(_stroke);
        e.Pointer.Capture(this);
        InvalidateVisual();
    }

    protected override void OnPointerMoved(PointerEventArgs e)
    {
        if (_stroke is null) return;
        _stroke.Add(Point(e));
        InvalidateVisual();
    }

    protected override void OnPointerReleased(PointerReleasedEventArgs e)
    {
        if (_stroke is null || Strokes is not { } strokes) return;
        _stroke = null;
        Command?.Execute(new SketchCapture(strokes.Select(s => s.ToList()).ToList(), Png()));
    }

    public override void Render(DrawingContext context)
    {
        context.FillRectangle(Brushes.White, new Rect(Bounds.Size));
        foreach (var stroke in Strokes ?? [])
        {
            for (var i = 1; i < stroke.Count; i++)
                context.DrawLine(Ink, new Point(stroke[i - 1].X, stroke[i - 1].Y), new Point(stroke[i].X, stroke[i].Y));
            if (stroke.Count == 1)
                context.DrawEllipse(Ink.Brush, null, new Point(stroke[0].X, stroke[0].Y), 1.5, 1.5);
        }
    }

    private SketchPoint Point(PointerEventArgs e)
    {
        var p = e.GetPosition(this);
        return new SketchPoint((float)p.X, (float)p.Y);
    }

    private string? Png()
    {
        var size = new PixelSize((int)Bounds.Width, (int)Bounds.Height);
        if (size.Width < 1 || size.Height < 1) return null;
        using var bitmap = new RenderTargetBitmap(size);
        bitmap.Render(this);
        using var stream = new MemoryStream();
        bitmap.Save(stream, PngBitmapEncoderOptions.Default);
        return Convert.ToBase64String(stream.ToArray());
    }
}

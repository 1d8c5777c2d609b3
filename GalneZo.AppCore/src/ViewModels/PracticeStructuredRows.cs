using CommunityToolkit.Mvvm.ComponentModel;
using GalneZo.AppCore.Exam;
using GalneZo.AppCore.Localization;

namespace GalneZo.AppCore.ViewModels;

/// <summary>
/// One left-hand item of a Matching question, and which of the choices it
/// has been paired with.
/// </summary>
public sealed partial class PickRow : ObservableObject
{
    private readonly Action _changed;

    public PickRow(string id, string text, IReadOnlyList<string> choices,
        int selectedIndex, Action changed)
    {
        Id = id;
        Text = text;
        Choices = choices;
        // _changed must be set before SelectedIndex. Any start index other than 0 raises
        // OnSelectedIndexChanged here, which calls it.
        _changed = changed;
        SelectedIndex = selectedIndex;
    }

    public string Id { get; }
    public string Text { get; }
    public IReadOnlyList<string> Choices { get; }

    /// <summary>
    /// A negative index means not yet paired. Each change also re-raises IsChosen.
    /// </summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsChosen))]
    private int _selectedIndex;

    /// <summary>
    /// Whether this row has been paired yet.
    /// </summary>
    public bool IsChosen => SelectedIndex >= 0;

    partial void OnSelectedIndexChanged(int value) => _changed();
}

/// <summary>
/// One entry of an Ordering question, with its position and whether it
/// can move up or down.
/// </summary>
public sealed partial class OrderRow : ObservableObject
{
    public OrderRow(IdText item) => Item = item;
    public IdText Item { get; }
    public string Text => Item.Text;

    [ObservableProperty] private int _position;

    [ObservableProperty] private bool _canMoveUp;
    [ObservableProperty] private bool _canMoveDown;
}

/// <summary>
/// One numbered blank of a cloze question.
/// </summary>
public sealed partial class ClozeBlankItem : ObservableObject
{
    private readonly Action _changed;

    public ClozeBlankItem(int number, string value, Action changed)
    {
        Number = number;
        // _changed must be set before Value. The field starts null, so any non-null start value
        // fires OnValueChanged during construction.
        _changed = changed;
        Value = value;
    }

    public int Number { get; }
    /// <summary>
    /// This is rebuilt from Number on every read, not stored.
    /// </summary>
    public string Label => Loc.F("Blank {0}", Number);

    [ObservableProperty]
    private string _value;

    partial void OnValueChanged(string value) => _changed();
}

/// <summary>
/// One region a HotspotSelection question offers to the learner.
/// </summary>
public sealed partial class HotspotItem : ObservableObject
{
    public HotspotItem(HotspotArea area) => Area = area;
    public HotspotArea Area { get; }
    public string Id => Area.Id;

    [ObservableProperty] private bool _isSelected;
}

/// <summary>
/// One handwriting submission: the strokes drawn and an optional PNG
/// rendering of them.
/// </summary>
public sealed record SketchCapture(List<List<SketchPoint>> Strokes, string? PngBase64);

/// <summary>
/// One filter chip at the top of the library, carrying the key it filters
/// by and its localised text.
/// </summary>
public sealed partial class CategoryChip : ObservableObject
{
    public CategoryChip(string label) => Label = label;
    public string Label { get; }
    /// <summary>
    /// Label stays the untranslated key, and it is passed to Loc.T on every read.
    /// </summary>
    public string Text => Loc.T(Label);
    [ObservableProperty] private bool _isSelected;
}

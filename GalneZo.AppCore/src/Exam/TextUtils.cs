namespace GalneZo.AppCore.Exam;

/// <summary>A plain id/text pairing.</summary>
public sealed record IdText(string Id, string Text);

/// <summary>A clickable area on an image.</summary>
public sealed record HotspotArea(string Id, double X, double Y, double Width, double Height);

/// <summary>One segment of a cloze question: literal text, or a blank.</summary>
public sealed record ClozePart(bool IsBlank, string Text, string BlankId);

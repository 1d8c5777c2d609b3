namespace GalneZo.AppCore.Abstractions;

/// <summary>
/// The wording of a shareable score card.
/// Keeping the card's WORDING a plain record leaves it unit-testable, while the drawing,
/// which is the platform's business, stays behind <see cref="IShareService"/>.
/// </summary>
public sealed record ShareCard(
    string Eyebrow,    // "QUIZHALL · MY SCORE", a small label above the score
    string Headline,   // the score itself, "87%", large enough to read from across a room
    string Detail,     // what it is out of, "AHMS · Paper A", smaller
    string Footer = "Quizhall Practice · quizhall.example"); // the mark that travels with it

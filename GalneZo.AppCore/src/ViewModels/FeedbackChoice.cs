namespace GalneZo.AppCore.ViewModels;

/// <summary>One answer on the post-session screen, with the wording shown beside it.</summary>
public sealed record FeedbackChoice(string Reason, string Label);

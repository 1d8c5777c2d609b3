namespace GalneZo.AppCore.ViewModels;

/// <summary>"exam taken · score · date", for the home screen's "Recent results" strip.</summary>
public sealed record RecentResultItem(long Id, string ExamName, string ScoreText, string WhenText);

// Stand-in for the mail server the Core API sends through: e-mail can't be sent here, so each
// mail is written as a file into the mail folder (see README, "Stand-ins").
namespace GalneZo.Stubs.CoreApi;

public static class Mail
{
    /// <summary>"mail" beside seed.json in the server's output folder, unless --mail names another.</summary>
    public static string DefaultFolder => Path.Combine(AppContext.BaseDirectory, "mail");

    /// <summary>Writes the mail as a plain .eml message, one file a mail, and returns its path.</summary>
    public static string Send(this Store store, string to, string subject, string body)
    {
        Directory.CreateDirectory(store.MailFolder);
        var now = DateTime.UtcNow;
        var path = Path.Combine(store.MailFolder, $"{now:yyyyMMdd-HHmmss}-{store.NextId()}-{to}.eml");
        File.WriteAllText(path, $"From: no-reply@talvetra.example\r\nTo: {to}\r\nSubject: {subject}\r\nDate: {now:R}\r\n\r\n{body}\r\n");
        return path;
    }
}

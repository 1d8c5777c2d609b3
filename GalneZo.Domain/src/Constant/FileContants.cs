/*
 * Holds a Windows-style local directory path and a public HTTPS base address as constants.
 */
namespace GalneZo.Domain.Constant
{
    public static class FileContants
    {
        public const string SystemBaseUrl = "C:/Inetpub/vhosts/hosting.example/api.exams.example/wwwroot";
        public const string PublicBaseUrl = "https://api.exams.example";
    }
}

/*
 * Holds the string keys used to store and read values such as the core API JWT and the current
 * examination, session, post, result, competition and user identifiers.
 */
namespace GalneZo.Client.ClientConstants;

public static class ClientSecureKeys
{
    /// <summary>
    /// UtilityApiService reads the token stored under this key and sends it with each request.
    /// </summary>
    public static string CoreApiJwtToken = "CoreApiJwtToken";
    public static string ExaminationBodyId = "CoreApiExaminationBodyId";
    public static string ExaminationId = "CoreApiExaminationId";
    public static string CurrentSessionId = "CurrentSessuionId";
    public static string CurrentPostId = "CurrentPossotId";
    public static string ADB2cToken = "CurrentADB2cTokendId";
    public static string ResultId = "CoreResultId";
    public static string CompetitionId = "CompettittionId";
    public static string UserId = "UserrrrId";
}

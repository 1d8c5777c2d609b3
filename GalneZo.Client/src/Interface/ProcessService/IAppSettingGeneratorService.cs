/*
 * Declares one synchronous method that produces a ClientAppsAppsetting instance.
 */
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Client.Services.Interface.ProcessService
{
    public interface IAppSettingGeneratorService
    {
        ClientAppsAppsetting GenerateAppSetting();
    }
}

/*
 * Declares reading progress and setting a weekly goal in days per week or a time zone string. All
 * three calls return a ProgressModel in BaseResponseDto.
 */
using GalneZo.Domain.Dtos.ServiceDtos;
using GalneZo.Domain.Models.DatabaseModels.ProgressModels;

namespace GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService
{
    public interface IProgressCoreApiService
    {
        Task<BaseResponseDto<ProgressModel>> Get();
        Task<BaseResponseDto<ProgressModel>> SetWeeklyGoal(int daysPerWeek);
        Task<BaseResponseDto<ProgressModel>> SetTimeZone(string timeZone);
    }
}

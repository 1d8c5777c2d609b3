/*
 * Declares two asynchronous calls keyed by examination body id, one reading and one setting
 * joined. Both return a LeaderboardModel in BaseResponseDto.
 */
using GalneZo.Domain.Dtos.ServiceDtos;
using GalneZo.Domain.Models.DatabaseModels.LeaderboardModels;

namespace GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService
{
    public interface ILeaderboardCoreApiService
    {
        Task<BaseResponseDto<LeaderboardModel>> Get(long examinationBodyId);
        Task<BaseResponseDto<LeaderboardModel>> SetJoined(long examinationBodyId, bool join);
    }
}

/*
 * Declares calls for competitions and competition series. These cover registering for a
 * competition, reading rankings, and listing or fetching series and competitions, with every
 * result wrapped in a BaseResponseDto.
 */
using GalneZo.Client.Services.Interface.ProcessService;
using GalneZo.Domain.Dtos.ServiceDtos;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.DatabaseModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.AttemptServiceModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.CompetionModels;

namespace GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;

public interface ICompetitionApiService
{
    Task<BaseResponseDto<StringPayload>> RegisterForACompetition(RegisterForACompetitionRequestModel input);
    /// <summary>
    /// Takes the same request model as registration and returns a StringPayload rather than a
    /// ranking list.
    /// </summary>
    Task<BaseResponseDto<StringPayload>> UserGetCompetitionRanking(RegisterForACompetitionRequestModel input);
    /// <summary>
    /// Takes a CompetitionRankingRequestModel and returns the rankings as a list of
    /// CompetitionRankingResponseModel.
    /// </summary>
    Task<BaseResponseDto<List<CompetitionRankingResponseModel>>> GetAllCompetitionRanking(CompetitionRankingRequestModel input);
    Task<BaseResponseDto<List<CompetitionSerie>>> GetCompetitionSerieAll();
    /// <summary>
    /// A single series or competition is fetched by an IDPayload, while the All variants take no
    /// input.
    /// </summary>
    Task<BaseResponseDto<CompetitionSerie>> GetCompetitionSerie(IDPayload input);
    Task<BaseResponseDto<List<Competition>>> GetCompetitionAll();
    Task<BaseResponseDto<Competition>> GetCompetition(IDPayload input);
}

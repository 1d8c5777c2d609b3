/*
 * Request whose payload is an IDPayload; it declares no members beyond those of its base type.
 */
using GalneZo.Domain.Constant;
using GalneZo.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExaminationQuestionDtos;

public class GetSingleExmanitnationQuestionRequestDto: BaseRequestDto<IDPayload>
{
}

/*
 * Extends EmailRequestDto with the values for a results email: a title, username, examination date
 * and level, the listening, reading, writing, speaking and total scores, and an HTML block of
 * detailed results.
 */
using GalneZo.Domain.Models.DatabaseModels;
using System.ComponentModel.DataAnnotations;

namespace GalneZo.Domain.Dtos.ServiceDtos.EmailService
{
    public class IELTEmailRequestDto:EmailRequestDto
    {
        public string Title { get; set; } = string.Empty;
        public string Username { get; set; } = string.Empty;
        public string ExaminationDate { get; set; } = string.Empty;
        public string ExaminationLevel { get; set; } = string.Empty;

        /// <summary>
        /// Scores are kept as preformatted strings rather than numbers, and each defaults to empty.
        /// </summary>
        public string ListeningScore { get; set; } = string.Empty;
        public string ReadingScore { get; set; } = string.Empty;
        public string WritingScore { get; set; } = string.Empty;
        public string SpeakingScore { get; set; } = string.Empty;
        public string TotalScore { get; set; } = string.Empty;

        public string DetailedResultsHtml { get; set; } = string.Empty;
    }
}

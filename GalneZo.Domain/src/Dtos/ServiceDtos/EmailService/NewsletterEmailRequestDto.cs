/*
 * Extends EmailRequestDto with a Title for newsletter emails.
 */
using System.ComponentModel.DataAnnotations;

namespace GalneZo.Domain.Dtos.ServiceDtos.EmailService
{
    public class NewsletterEmailRequestDto:EmailRequestDto
    {
        public string Title { get; set; }
    }
}

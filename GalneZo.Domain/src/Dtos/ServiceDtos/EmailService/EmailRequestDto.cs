/*
 * Describes an outgoing email. EmailRequestDto, a string-typed request, adds the EmailViewmodel
 * content and a required SourceName, and both IELTEmailRequestDto and NewsletterEmailRequestDto
 * extend it.
 */
using System.ComponentModel.DataAnnotations;

namespace GalneZo.Domain.Dtos.ServiceDtos.EmailService
{
    public class EmailRequestDto:BaseRequestDto<string>
    {
        public EmailViewmodel EmailData { get; set; }
        [Required]
        public string SourceName { get; set; }
    }
    public class EmailViewmodel {
        /// <summary>
        /// When validation runs, it requires a well-formed recipient address, a subject and a body.
        /// Attachment, CC and BCC may be left null.
        /// </summary>
        [EmailAddress]
        [Required]
        public string RecipeientEmailAddress { get; set; }
        [Required]
        public string Subject { get; set; }
        [Required]
        public string Body { get; set; }
        public byte[] Attachment { get; set; }
        public string CC { get; set; }
        public string BCC { get; set; }

    }
}

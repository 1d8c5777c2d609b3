/*
 * Body holding one text value; Required rejects null, empty and whitespace-only data during
 * validation.
 */
using System.ComponentModel.DataAnnotations;

namespace GalneZo.Domain.Models.BaseModels
{
    public class StringPayload
    {
        [Required(ErrorMessage = "text data is required")]
        public string data { get; set; }
    }
}

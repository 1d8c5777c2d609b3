/*
 * Holds a registration form and declares its validation through data annotations. Username,
 * EmailAddress, Password and RePassword are required, while the name fields are optional but
 * bounded in length when present. Most text fields also carry the JavaScriptInjectionCheck
 * attribute from the helper namespace, but the password fields and Provider do not.
 */
using GalneZo.Domain.Helper;
using System.ComponentModel.DataAnnotations;

namespace GalneZo.Domain.Dtos.ServiceDtos.UserManaagementService
{
    public class RegisterViewModel
    {
        /// <summary>
        /// Must be 8 to 200 characters long, so a 7-character username fails MinLength.
        /// </summary>
        [Required(ErrorMessage = "Username is required")]
        [Display(Name = "UserName")]
        [MinLength(8, ErrorMessage = "Username cannot be less than 8 Characters long")]
        [MaxLength(200, ErrorMessage = "Username cannot be more than 200 characters")]
        [JavaScriptInjectionCheck(ErrorMessage = "The username contains potentially dangerous JavaScript.")]
        public string Username { get; set; }
        /// <summary>
        /// Must be in a valid email address form and at most 200 characters long.
        /// </summary>
        [EmailAddress]
        [Required(ErrorMessage = "Email Address is required")]
        [Display(Name = "Email Address")]
        [MaxLength(200, ErrorMessage = "Email Adress")]
        [JavaScriptInjectionCheck(ErrorMessage = "The username contains potentially dangerous JavaScript.")]
        public string EmailAddress { get; set; }
        /// <summary>
        /// Optional and unbounded in length; only the JavaScriptInjectionCheck applies to it.
        /// </summary>
        [Display(Name = "Phone Number")]



        [JavaScriptInjectionCheck(ErrorMessage = "The PhoneNumber contains potentially dangerous JavaScript.")]
        public string? PhoneNumber { get; set; }
        /// <summary>
        /// A null value passes, since MinLength and MaxLength ignore null. A supplied value must be
        /// 3 to 100 characters long, so "Al" fails; the same rule applies to MiddleName and
        /// LastName.
        /// </summary>
        [Display(Name = "First Name")]
        [MinLength(3, ErrorMessage = "First name cannot be less than three characters")]
        [MaxLength(100, ErrorMessage = "First name cannot be more than 100 characters")]
        [JavaScriptInjectionCheck(ErrorMessage = "The         public string? FirstName { get; set; }\r\n contains potentially dangerous JavaScript.")]
        public string? FirstName { get; set; }
        [Display(Name = "Middle Name")]
        [MinLength(3, ErrorMessage = "Middle name cannot be less than three characters")]
        [MaxLength(100, ErrorMessage = "Middle name cannot be more than 100 characters")]
        [JavaScriptInjectionCheck(ErrorMessage = "The MiddleName contains potentially dangerous JavaScript.")]
        public string? MiddleName { get; set; }
        [Display(Name = "Last Name")]
        [MinLength(3, ErrorMessage = "Last name cannot be less than three characters")]
        [MaxLength(100, ErrorMessage = "Last name cannot be more than 100 characters")]
        [JavaScriptInjectionCheck(ErrorMessage = "The LastName contains potentially dangerous JavaScript.")]
        public string? LastName { get; set; }
        /// <summary>
        /// Only presence and a minimum of eight characters are checked here; no maximum length is
        /// declared.
        /// </summary>
        [Display(Name = "Password")]
        [Required(ErrorMessage = "Password is required")]
        [MinLength(8, ErrorMessage = "Password cannot be less than eight characters")]
        public string Password { get; set; }
        [Display(Name = "Confirm Password")]
        [Required(ErrorMessage = "Confirm Password is required")]
        [MinLength(8, ErrorMessage = "Confirm Password cannot be less than eight characters")]
        public string RePassword { get; set; }
        /// <summary>
        /// Defaults to "Minovo" when the request does not set it.
        /// </summary>
        public string Provider { get; set; } = "Minovo";
        /// <summary>
        /// This is a non-nullable bool, so an omitted value reads as false.
        /// </summary>
        [Required(ErrorMessage = "Recieve newsletter cannot be ignored")]
        [Display(Name = "Recieve NewsLetter")]
        public bool isNewsLetterEnabled { get; set; }



    }
}

using System.ComponentModel.DataAnnotations;

namespace GalneZo.Domain.Models.BaseModels
{
    public class BoolPayload
    {
        /// <summary>
        /// Required never fails on a bool. A missing value reads as false.
        /// </summary>
        [Required(ErrorMessage = "Boolien input is Required")]
        public bool IsTrue { get; set; }
    }
}

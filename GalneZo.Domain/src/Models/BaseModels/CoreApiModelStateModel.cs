/*
 * Shape of an API validation-problem body: type, title, status code, untyped errors and a trace
 * id.
 */
namespace GalneZo.Domain.Models.BaseModels
{
    public class CoreApiModelStateModel
    {
        public string type { get; set; }
        public string title { get; set; }
        public int status { get; set; }
        public object? errors { get; set; }
        public string traceId { get; set; }
    }
}

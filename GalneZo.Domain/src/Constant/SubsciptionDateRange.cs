/*
 * Each call returns a new list holding two range labels: one month and one year.
 */
namespace GalneZo.Domain.Constant
{
    public static class SubsciptionDateRange
    {
        public static List<string> GetListOfSubscriptionRange()
        {
            List<string> ranges = new();
            ranges.Add("1 Month");
            ranges.Add("1 year");
            return ranges;
        }
    }
}

namespace GalneZo.Domain.Constant
{
    public static class FlutterwavePricing
    {
        // A "Yearly" plan is priced as ten months of the plan's price.
        public const int YearPricedAsMonths = 10;

        // How far short of the full price a payment may fall and still count.
        private const decimal PaymentTolerance = 0.02M;

        /// <summary>
        /// Each currency lists the three plans once. MAD and UGX are priced at zero, so with no
        /// rate MonthlyAmount gives 0 for them and MonthsPaidFor then returns 0 for any payment.
        /// </summary>
        public static List<FlutterwavePrice> GetAllPricing()
        {
            // A new list is built on every call, so a caller that changes the result doesn't
            // affect later lookups.
            return new List<FlutterwavePrice>{
             new FlutterwavePrice { Plan="AE-starter", Amount=2.88M, Currency="CAD"},
             new FlutterwavePrice { Plan="AE-Standard", Amount=7.19M, Currency="CAD"},
             new FlutterwavePrice { Plan="AE-Pro", Amount=27.33M, Currency="CAD"},
             new FlutterwavePrice { Plan="AE-starter", Amount=1271.98M, Currency="XAF"},
             new FlutterwavePrice { Plan="AE-Standard", Amount=3179.95M, Currency="XAF"},
             new FlutterwavePrice { Plan="AE-Pro", Amount=12084M, Currency="XAF"},
             new FlutterwavePrice { Plan="AE-starter", Amount=1996.84M, Currency="CLP"},
             new FlutterwavePrice { Plan="AE-Standard", Amount=4992.10M, Currency="CLP"},
             new FlutterwavePrice { Plan="AE-Pro", Amount=18970M, Currency="CLP"},
             new FlutterwavePrice { Plan="AE-starter", Amount=8635.30M, Currency="COP"},
             new FlutterwavePrice { Plan="AE-Standard", Amount=21588.25M, Currency="COP"},
             new FlutterwavePrice { Plan="AE-Pro", Amount=82035M, Currency="COP"},
             new FlutterwavePrice { Plan="AE-starter", Amount=101.04M, Currency="EGP"},
             new FlutterwavePrice { Plan="AE-Standard", Amount=252.60M, Currency="EGP"},
             new FlutterwavePrice { Plan="AE-Pro", Amount=960M, Currency="EGP"},
             new FlutterwavePrice { Plan="AE-starter", Amount=1.94M, Currency="EUR"},
             new FlutterwavePrice { Plan="AE-Standard", Amount=4.85M, Currency="EUR"},
             new FlutterwavePrice { Plan="AE-Pro", Amount=18.42M, Currency="EUR"},
             new FlutterwavePrice { Plan="AE-starter", Amount=29.40M, Currency="GHS"},
             new FlutterwavePrice { Plan="AE-Standard", Amount=73.50M, Currency="GHS"},
             new FlutterwavePrice { Plan="AE-Pro", Amount=279M, Currency="GHS"},
             new FlutterwavePrice { Plan="AE-starter", Amount=17212.00M, Currency="GNF"},
             new FlutterwavePrice { Plan="AE-Standard", Amount=43030.00M, Currency="GNF"},
             new FlutterwavePrice { Plan="AE-Pro", Amount=163514M, Currency="GNF"},
             new FlutterwavePrice { Plan="AE-starter", Amount=258.50M, Currency="KES"},
             new FlutterwavePrice { Plan="AE-Standard", Amount=646.25M, Currency="KES"},
             new FlutterwavePrice { Plan="AE-Pro", Amount=2456M, Currency="KES"},
             new FlutterwavePrice { Plan="AE-starter", Amount=3434.04M, Currency="MWK"},
             new FlutterwavePrice { Plan="AE-Standard", Amount=8585.10M, Currency="MWK"},
             new FlutterwavePrice { Plan="AE-Pro", Amount=32623M, Currency="MWK"},
             new FlutterwavePrice { Plan="AE-starter", Amount=0M, Currency="MAD"},
             new FlutterwavePrice { Plan="AE-Standard", Amount=0M, Currency="MAD"},
             new FlutterwavePrice { Plan="AE-Pro", Amount=0.00M, Currency="MAD"},
             new FlutterwavePrice { Plan="AE-starter", Amount=2000M, Currency="NGN"},
             new FlutterwavePrice { Plan="AE-Standard", Amount=5000M, Currency="NGN"},
             new FlutterwavePrice { Plan="AE-Pro", Amount=19000M, Currency="NGN"},
             new FlutterwavePrice { Plan="AE-starter", Amount=2743.20M, Currency="RWF"},
             new FlutterwavePrice { Plan="AE-Standard", Amount=6858.00M, Currency="RWF"},
             new FlutterwavePrice { Plan="AE-Pro", Amount=26060M, Currency="RWF"},
             new FlutterwavePrice { Plan="AE-starter", Amount=45366.00M, Currency="SLL"},
             new FlutterwavePrice { Plan="AE-Standard", Amount=113415.00M, Currency="SLL"},
             new FlutterwavePrice { Plan="AE-Pro", Amount=430977M, Currency="SLL"},
             new FlutterwavePrice { Plan="AE-starter", Amount=47833M, Currency="STD"},
             new FlutterwavePrice { Plan="AE-Standard", Amount=119518M, Currency="STD"},
             new FlutterwavePrice { Plan="AE-Pro", Amount=454170M, Currency="STD"},
             new FlutterwavePrice { Plan="AE-starter", Amount=37.76M, Currency="ZAR"},
             new FlutterwavePrice { Plan="AE-Standard", Amount=94.37M, Currency="ZAR"},
             new FlutterwavePrice { Plan="AE-Pro", Amount=359M, Currency="ZAR"},
             new FlutterwavePrice { Plan="AE-starter", Amount=5000.00M, Currency="TZS"},
             new FlutterwavePrice { Plan="AE-Standard", Amount=12500.00M, Currency="TZS"},
             new FlutterwavePrice { Plan="AE-Pro", Amount=47500M, Currency="TZS"},
             new FlutterwavePrice { Plan="AE-starter", Amount=0M, Currency="UGX"},
             new FlutterwavePrice { Plan="AE-Standard", Amount=0M, Currency="UGX"},
             new FlutterwavePrice { Plan="AE-Pro", Amount=0.00M, Currency="UGX"},
             new FlutterwavePrice { Plan="AE-starter", Amount=2M, Currency="USD"},
             new FlutterwavePrice { Plan="AE-Standard", Amount=5M, Currency="USD"},
             new FlutterwavePrice { Plan="AE-Pro", Amount=19.00M, Currency="USD"},
             new FlutterwavePrice { Plan="AE-starter", Amount=1266.00M, Currency="XOF"},
             new FlutterwavePrice { Plan="AE-Standard", Amount=3165.00M, Currency="XOF"},
             new FlutterwavePrice { Plan="AE-Pro", Amount=12027M, Currency="XOF"},
             new FlutterwavePrice { Plan="AE-starter", Amount=55.50M, Currency="ZMW"},
             new FlutterwavePrice { Plan="AE-Standard", Amount=138.75M, Currency="ZMW"},
             new FlutterwavePrice { Plan="AE-Pro", Amount=527M, Currency="ZMW"}

            };
        }

        // A plan's monthly price in a currency. First tries the plan's USD price converted at the given
        // rate; where no rate is given it falls back to the hand-set per-plan Amount list; null only
        // when neither exists.
        public static decimal? MonthlyAmount(string planName, decimal planUsdPrice, string currency, decimal? usdEquivalent)
        {
            // Conversion wins whenever both the USD price and the rate are positive; a null, zero
            // or negative rate falls back to the list. Math.Round on a decimal rounds a midpoint
            // to even: 2 × 1.1725 = 2.345 becomes 2.34.
            if (planUsdPrice > 0 && usdEquivalent is > 0)
                return Math.Round(planUsdPrice * usdEquivalent.Value, 2);

            // Both sides go through PlanKey, so "AE-Pro", "pro" and " Pro " all find the same row.
            string plan = PlanKey(planName);

            // Currency case is ignored ("usd" finds USD), and the first matching row wins.
            var pricing = GetAllPricing().FirstOrDefault(m =>
                m.Currency.Equals(currency, StringComparison.OrdinalIgnoreCase) &&
                PlanKey(m.Plan) == plan);

            // Null when the currency or the plan isn't listed.
            return pricing?.Amount;
        }

        // A monthly plan is charged its monthly amount; a yearly plan is charged ten months of it.
        public static decimal Amount(decimal monthlyAmount, bool yearly) =>
            yearly ? monthlyAmount * YearPricedAsMonths : monthlyAmount;

        // How many months a payment buys. A yearly plan is priced as ten months (YearPricedAsMonths),
        // so a full yearly payment is at least ten times the monthly price. Paying only the monthly
        // price is 1 month, never 12.
        //
        // The threshold allows a payment to fall PaymentTolerance (2%) short of the full amount, so a
        // processing fee or a rounded exchange rate doesn't turn a genuine payment down. A monthly
        // payment is a tenth of the yearly amount, so it can never reach the yearly threshold.
        public static int MonthsPaidFor(decimal paidAmount, decimal monthlyAmount)
        {
            // A zero or negative monthly price buys nothing, whatever was paid.
            if (monthlyAmount <= 0) return 0;

            // Checked first, so a full yearly payment is never read as one month. With
            // monthlyAmount 5 the threshold is 5 × 10 × 0.98 = 49: 49 buys 12 months, and 48.99
            // falls through to the monthly test.
            if (paidAmount >= monthlyAmount * YearPricedAsMonths * (1 - PaymentTolerance)) return 12;
            // The monthly threshold for 5 is 4.90: 4.90 buys 1 month and 4.89 buys none. Anything
            // between 4.90 and 48.99, say 20, still buys only 1 month.
            return paidAmount >= monthlyAmount * (1 - PaymentTolerance) ? 1 : 0;
        }

        // Plan names may carry an "AE-" prefix; compare them with it stripped and case ignored.
        private static string PlanKey(string planName)
        {
            // Null or blank becomes an empty key, which matches no listed plan.
            string name = (planName ?? string.Empty).Trim();

            // Only one leading "AE-" is removed; 3 is its length.
            if (name.StartsWith("AE-", StringComparison.OrdinalIgnoreCase))
                name = name[3..];

            // Lower-casing lets "AE-starter" and "AE-Standard" match whatever case the caller
            // uses.
            return name.ToLowerInvariant();
        }

        // The currencies any plan is priced in, each once.
        public static List<string> GetAllCurrency() =>
            GetAllPricing().Select(price => price.Currency).Distinct().ToList();
    }
}

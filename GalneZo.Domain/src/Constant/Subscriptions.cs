/*
 * Settable integer ids 6, 7 and 8 for three subscription tiers.
 */
namespace GalneZo.Domain.Constant
{
    public static class Subscriptions
    {
        public static int Starter = 6;
        public static int Standard = 7;
        public static int Pro = 8;
    }
}

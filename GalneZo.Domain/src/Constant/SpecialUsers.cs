/*
 * Holds a single settable user id, 1, named Generator.
 */
namespace GalneZo.Domain.Constant
{
    public static class SpecialUsers
    {
        public static int Generator = 1;
    }
}

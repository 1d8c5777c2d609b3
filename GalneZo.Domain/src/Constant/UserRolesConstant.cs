/*
 * Settable integer ids 1 to 3 for the user, administrator and editor roles.
 */
namespace GalneZo.Domain.Constant
{
    public static class UserRolesConstant
    {
        public static int User=1;
        public static int Administrator=2;
        public static int Editor=3;
    }
}

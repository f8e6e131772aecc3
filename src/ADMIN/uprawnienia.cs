/*
 * User permission levels from Administrator (0) down to NoAccess (666).
 */
namespace ADMIN
{
    public enum uprawnienia
    {
        Administrator = 0,
        AdvancedUser = 1,
        User = 2,
        LimitedUser = 3,
        Guest = 4,
        NoAccess = 666
    }
}

/*
 * Holds super-key data as three string fields, each empty by default.
 */
namespace REGISTER
{
    public class superUser
    {
        public string isSuperKey = "";
        public string superKey = "";
        public string expKey = "";
    }
}

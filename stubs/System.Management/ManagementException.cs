// Stand-in for WMI used to run this project's jobs on Linux; not the real thing (see WmiData.cs).
namespace System.Management
{
    /// <summary>Thrown for a query or object path the stand-in cannot parse, and for an object
    /// path that names no instance in the data file ("Not found", as WMI says).</summary>
    public class ManagementException : SystemException
    {
        public ManagementException(string message) : base(message) { }
    }
}

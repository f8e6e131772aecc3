// Stand-in for WMI used to run this project's jobs on Linux; not the real thing (see WmiData.cs).
using System.Collections;
using System.Collections.Generic;

namespace System.Management
{
    /// <summary>The result of a query; foreach yields ManagementObject.</summary>
    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> items;

        internal ManagementObjectCollection(List<ManagementObject> items)
        {
            this.items = items;
        }

        public int Count
        {
            get { return items.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }
}

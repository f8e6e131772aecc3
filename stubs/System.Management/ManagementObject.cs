// Stand-in for WMI used to run this project's jobs on Linux; not the real thing (see WmiData.cs).
using System.Collections.Generic;

namespace System.Management
{
    /// <summary>One WMI instance: its class and its properties (names compared ignoring case).</summary>
    public class ManagementObject : IDisposable
    {
        private readonly string path;
        private bool bound;

        internal string ClassName { get; private set; }
        internal Dictionary<string, object> Properties { get; private set; }

        internal ManagementObject(string className, Dictionary<string, object> properties)
        {
            ClassName = className;
            Properties = properties;
            bound = true;
        }

        /// <summary>An instance named by an object path such as win32_logicaldisk.deviceid="E:";
        /// Get() (or the first property read) fetches it from the data file.</summary>
        public ManagementObject(string path)
        {
            this.path = path;
            Properties = WmiData.NewProperties();
        }

        public void Get()
        {
            if (path == null) return;
            string className, key, value;
            if (!WmiData.ParsePath(path, out className, out key, out value))
                throw new ManagementException("Invalid object path");
            ManagementObject found = WmiData.Load().Find(o => WmiData.Matches(o, className, key, value));
            if (found == null) throw new ManagementException("Not found");
            ClassName = found.ClassName;
            Properties = found.Properties;
            bound = true;
        }

        /// <summary>The property's value, or null when the instance has no such property.</summary>
        public object this[string propertyName]
        {
            get
            {
                if (!bound) Get();
                object value;
                return Properties.TryGetValue(propertyName, out value) ? value : null;
            }
        }

        public object GetPropertyValue(string propertyName)
        {
            return this[propertyName];
        }

        public void Dispose()
        {
        }
    }
}

// Stand-in for WMI used to run this project's jobs on Linux (Mono's System.Management throws
// NotImplementedException); not the real thing. The instances come from a data file: its path in
// the environment variable WMI_DATA, else wmi.ini beside the program. INI format, one section per
// instance named by its WMI class (repeat a section for several instances), keys are properties.
// Associations (e.g. Win32_LogicalDiskToPartition) hold Antecedent and Dependent as object paths:
//   [Win32_LogicalDiskToPartition]
//   Antecedent=\\HOST\root\cimv2:Win32_DiskPartition.DeviceID="Disk #1, Partition #0"
//   Dependent=\\HOST\root\cimv2:Win32_LogicalDisk.DeviceID="E:"
// Inside "..." a backslash escapes the next character, as in WMI paths; '...' is taken as is.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace System.Management
{
    internal static class WmiData
    {
        private static readonly Regex PathPattern = new Regex(
            @"^(?:[^:=""']*:)?(\w+)\.(\w+)\s*=\s*(.+)$", RegexOptions.Singleline);

        /// <summary>Reads every instance from the data file; no file gives none.</summary>
        public static List<ManagementObject> Load()
        {
            string file = Environment.GetEnvironmentVariable("WMI_DATA");
            if (string.IsNullOrEmpty(file))
                file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "wmi.ini");

            var instances = new List<ManagementObject>();
            if (!File.Exists(file)) return instances;

            ManagementObject current = null;
            foreach (string raw in File.ReadAllLines(file, Encoding.UTF8))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line[0] == ';' || line[0] == '#') continue;
                if (line[0] == '[' && line[line.Length - 1] == ']')
                {
                    current = new ManagementObject(line.Substring(1, line.Length - 2).Trim(), NewProperties());
                    instances.Add(current);
                    continue;
                }
                int eq = line.IndexOf('=');
                if (current != null && eq > 0)
                    current.Properties[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
            return instances;
        }

        public static Dictionary<string, object> NewProperties()
        {
            return new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>Splits an object path such as Win32_LogicalDisk.DeviceID="E:", with or
        /// without a \\HOST\namespace: prefix, into class, key property and key value.</summary>
        public static bool ParsePath(string path, out string className, out string key, out string value)
        {
            className = key = value = null;
            Match m = PathPattern.Match(path.Trim());
            if (!m.Success) return false;
            className = m.Groups[1].Value;
            key = m.Groups[2].Value;
            value = Literal(m.Groups[3].Value.Trim());
            return value != null;
        }

        /// <summary>"..." with backslash escapes, '...' as is, or a bare word such as a number;
        /// null when the quotes do not match.</summary>
        public static string Literal(string text)
        {
            if (text.Length >= 2 && text[0] == '\'' && text[text.Length - 1] == '\'')
                return text.Substring(1, text.Length - 2);
            if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"')
                return Unescape(text.Substring(1, text.Length - 2));
            if (text.IndexOfAny(new[] { '"', '\'', ' ' }) >= 0) return null;
            return text;
        }

        /// <summary>Drops each escaping backslash: \\ gives \, \" gives ".</summary>
        public static string Unescape(string text)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '\\' && i + 1 < text.Length) i++;
                sb.Append(text[i]);
            }
            return sb.ToString();
        }

        /// <summary>Whether an instance is of the class and has the property value (case ignored,
        /// as WMI compares class names, property names and strings).</summary>
        public static bool Matches(ManagementObject instance, string className, string key, string value)
        {
            if (!string.Equals(instance.ClassName, className, StringComparison.OrdinalIgnoreCase)) return false;
            if (key == null) return true;
            object actual = instance[key];
            return actual != null && string.Equals(actual.ToString(), value, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The instance an object path names, or null.</summary>
        public static ManagementObject Resolve(List<ManagementObject> instances, string path)
        {
            string className, key, value;
            if (path == null || !ParsePath(path, out className, out key, out value)) return null;
            return instances.Find(o => Matches(o, className, key, value));
        }
    }
}

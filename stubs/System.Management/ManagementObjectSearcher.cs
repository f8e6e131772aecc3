// Stand-in for WMI used to run this project's jobs on Linux; not the real thing (see WmiData.cs).
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace System.Management
{
    /// <summary>Answers two WQL forms from the data file:
    /// SELECT * | Prop, ... FROM Class [WHERE Prop = 'v'] and
    /// ASSOCIATORS OF {Class.Key='v'} [WHERE AssocClass = X], the latter giving the instances on
    /// the other side of each association instance (Antecedent/Dependent) that names the object.</summary>
    public class ManagementObjectSearcher
    {
        /// <summary>
        /// Only a single Prop = 'v' condition is accepted here. Real WQL also takes AND, OR, LIKE
        /// and other operators, and a query using them makes this stub throw "Invalid query".
        /// </summary>
        private static readonly Regex SelectPattern = new Regex(
            @"^\s*SELECT\s+(\*|\w+(?:\s*,\s*\w+)*)\s+FROM\s+(\w+)(?:\s+WHERE\s+(\w+)\s*=\s*('[^']*'|""[^""]*""))?\s*$",
            RegexOptions.IgnoreCase);
        /// <summary>
        /// Of the ASSOCIATORS OF clauses, only AssocClass is accepted. Real WQL also takes
        /// ResultClass, Role, ResultRole and others, which fail to match here and throw.
        /// </summary>
        private static readonly Regex AssociatorsPattern = new Regex(
            @"^\s*ASSOCIATORS\s+OF\s+\{(.+)\}(?:\s+WHERE\s+AssocClass\s*=\s*(\w+))?\s*$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private readonly string query;

        public ManagementObjectSearcher(string query)
        {
            this.query = query;
        }

        public ManagementObjectCollection Get()
        {
            Match m = SelectPattern.Match(query);
            if (m.Success)
                return new ManagementObjectCollection(Select(m));
            m = AssociatorsPattern.Match(query);
            if (m.Success)
                return new ManagementObjectCollection(Associators(m));
            throw new ManagementException("Invalid query");
        }

        private static List<ManagementObject> Select(Match m)
        {
            string className = m.Groups[2].Value;
            string key = m.Groups[3].Success ? m.Groups[3].Value : null;
            // A WQL string, '...' or "...", takes backslash escapes.
            string value = key == null ? null : WmiData.Unescape(m.Groups[4].Value.Substring(1, m.Groups[4].Value.Length - 2));
            string[] wanted = m.Groups[1].Value == "*" ? null : Regex.Split(m.Groups[1].Value.Trim(), @"\s*,\s*");

            var result = new List<ManagementObject>();
            foreach (ManagementObject instance in WmiData.Load())
            {
                if (!WmiData.Matches(instance, className, key, value)) continue;
                if (wanted == null)
                {
                    result.Add(instance);
                    continue;
                }
                // Like WMI, only the selected properties come back.
                var partial = new ManagementObject(instance.ClassName, WmiData.NewProperties());
                foreach (string name in wanted)
                    if (instance.Properties.ContainsKey(name))
                        partial.Properties[name] = instance.Properties[name];
                result.Add(partial);
            }
            return result;
        }

        private static List<ManagementObject> Associators(Match m)
        {
            string className, key, value;
            if (!WmiData.ParsePath(m.Groups[1].Value, out className, out key, out value))
                throw new ManagementException("Invalid object path");
            string assocClass = m.Groups[2].Success ? m.Groups[2].Value : null;

            List<ManagementObject> instances = WmiData.Load();
            var result = new List<ManagementObject>();
            foreach (ManagementObject link in instances)
            {
                if (assocClass != null && !string.Equals(link.ClassName, assocClass, StringComparison.OrdinalIgnoreCase))
                    continue;
                string antecedent = link["Antecedent"] as string;
                string dependent = link["Dependent"] as string;
                if (antecedent == null || dependent == null) continue;

                string other = null;
                if (Names(antecedent, className, key, value)) other = dependent;
                else if (Names(dependent, className, key, value)) other = antecedent;

                ManagementObject found = WmiData.Resolve(instances, other);
                if (found != null && !result.Contains(found)) result.Add(found);
            }
            return result;
        }

        /// <summary>Whether an object path names the given class and key value.</summary>
        private static bool Names(string path, string className, string key, string value)
        {
            string c, k, v;
            return WmiData.ParsePath(path, out c, out k, out v)
                && string.Equals(c, className, StringComparison.OrdinalIgnoreCase)
                && string.Equals(k, key, StringComparison.OrdinalIgnoreCase)
                && string.Equals(v, value, StringComparison.OrdinalIgnoreCase);
        }
    }
}

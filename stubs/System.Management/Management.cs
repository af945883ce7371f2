// Stand-in for WMI (System.Management) on machines without it: only the members that VCUtility
// calls. It answers "SELECT * FROM class [WHERE property = value]" from this machine's /proc, /sys
// and /etc files, and gives null for what the machine doesn't have, as WMI does.

using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementScope
    {
    }

    public class ObjectQuery
    {
        internal string QueryString;

        public ObjectQuery(string query)
        {
            QueryString = query;
        }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        private const string DMI = "/sys/class/dmi/id/";
        private readonly ObjectQuery query;

        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
        {
            this.query = query;
        }

        public ManagementObjectCollection Get()
        {
            // Only SELECT * with at most one WHERE equality is understood here, and any other
            // query throws ArgumentException at once, where WMI accepts fuller WQL.
            Match m = Regex.Match(query.QueryString, @"^\s*SELECT\s+\*\s+FROM\s+(\w+)(?:\s+WHERE\s+(\w+)\s*=\s*'?([^']*?)'?)?\s*$", RegexOptions.IgnoreCase);
            if (!m.Success)
            {
                throw new ArgumentException("Invalid query: " + query.QueryString);
            }
            List<ManagementObject> rows = new List<ManagementObject>();
            // A class the switch in Rows doesn't name gives an empty collection here, where WMI
            // throws a ManagementException for an invalid class.
            foreach (ManagementObject row in Rows(m.Groups[1].Value.ToLowerInvariant()))
            {
                object value = m.Groups[2].Success ? row.Properties[m.Groups[2].Value].Value : null;
                if (!m.Groups[2].Success || (value != null && value.ToString().Equals(m.Groups[3].Value, StringComparison.OrdinalIgnoreCase)))
                {
                    rows.Add(row);
                }
            }
            return new ManagementObjectCollection(rows);
        }

        public void Dispose()
        {
        }

        private static IEnumerable<ManagementObject> Rows(string wmiClass)
        {
            switch (wmiClass)
            {
                case "win32_processor":
                    object mhz = null;
                    string maxFreq = Read("/sys/devices/system/cpu/cpu0/cpufreq/cpuinfo_max_freq");
                    string cpuMHz = CpuInfo("cpu MHz");
                    if (maxFreq != null)
                    {
                        mhz = (uint)(ulong.Parse(maxFreq) / 1000);
                    }
                    else if (cpuMHz != null)
                    {
                        mhz = (uint)double.Parse(cpuMHz, CultureInfo.InvariantCulture);
                    }
                    yield return Row("Name", CpuInfo("model name"), "MaxClockSpeed", mhz);
                    break;
                case "win32_cachememory":
                    string cacheDir = "/sys/devices/system/cpu/cpu0/cache";
                    if (Directory.Exists(cacheDir))
                    {
                        foreach (string dir in Directory.GetDirectories(cacheDir, "index*"))
                        {
                            string level = Read(Path.Combine(dir, "level"));
                            string size = Read(Path.Combine(dir, "size"));
                            // MaxCacheSize is a ulong here, where Win32_CacheMemory in WMI gives a
                            // uint32.
                            if (level != null && size != null)
                            {
                                // WMI numbers the levels from 3: L1 is 3, L2 is 4, L3 is 5.
                                yield return Row("Level", (ushort)(ushort.Parse(level) + 2), "MaxCacheSize", SizeInKB(size));
                            }
                        }
                    }
                    break;
                case "win32_computersystem":
                    string memTotal = MemInfo("MemTotal");
                    yield return Row("Manufacturer", Read(DMI + "sys_vendor"), "Model", Read(DMI + "product_name"),
                        "TotalPhysicalMemory", memTotal == null ? null : (object)(SizeInKB(memTotal) * 1024UL),
                        "OEMStringArray", OemStrings("/sys/firmware/dmi/entries/11-0/raw"));
                    break;
                case "win32_bios":
                    yield return Row("SerialNumber", Read(DMI + "product_serial"), "SMBIOSBIOSVersion", Read(DMI + "bios_version"));
                    break;
                case "win32_operatingsystem":
                    yield return Row("Caption", OsRelease("PRETTY_NAME"), "CSDVersion", null,
                        "OSArchitecture", Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit");
                    break;
                case "win32_systemenclosure":
                    yield return Row("SerialNumber", Read(DMI + "chassis_serial"));
                    break;
            }
        }

        private static ManagementObject Row(params object[] nameValues)
        {
            ManagementObject mo = new ManagementObject();
            for (int i = 0; i < nameValues.Length; i += 2)
            {
                mo.Properties.Set((string)nameValues[i], nameValues[i + 1]);
            }
            return mo;
        }

        /// <summary>
        /// A file's trimmed text; null when it can't be read or is empty.
        /// </summary>
        private static string Read(string path)
        {
            try
            {
                string text = File.ReadAllText(path).Trim();
                return text.Length == 0 ? null : text;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The value of the first "key : value" line of a file with that key; null when there is none.
        /// </summary>
        private static string KeyValue(string path, string key, char separator)
        {
            string text = Read(path);
            if (text != null)
            {
                foreach (string line in text.Split('\n'))
                {
                    int at = line.IndexOf(separator);
                    if (at > 0 && line.Substring(0, at).Trim().Equals(key))
                    {
                        string value = line.Substring(at + 1).Trim().Trim('"');
                        return value.Length == 0 ? null : value;
                    }
                }
            }
            return null;
        }

        private static string CpuInfo(string key)
        {
            return KeyValue("/proc/cpuinfo", key, ':');
        }

        private static string MemInfo(string key)
        {
            return KeyValue("/proc/meminfo", key, ':');
        }

        private static string OsRelease(string key)
        {
            return KeyValue("/etc/os-release", key, '=');
        }

        /// <summary>
        /// "48K", "2048 kB", "8M" as kilobytes.
        /// </summary>
        private static ulong SizeInKB(string size)
        {
            Match m = Regex.Match(size, @"^(\d+)\s*([KMG]?)", RegexOptions.IgnoreCase);
            ulong value = ulong.Parse(m.Groups[1].Value);
            switch (m.Groups[2].Value.ToUpperInvariant())
            {
                case "M":
                    return value * 1024;
                case "G":
                    return value * 1024 * 1024;
                case "K":
                    return value;
                default:
                    return value / 1024;
            }
        }

        /// <summary>
        /// The strings of an SMBIOS OEM Strings (type 11) structure; null when it can't be read.
        /// </summary>
        private static string[] OemStrings(string path)
        {
            try
            {
                byte[] raw = File.ReadAllBytes(path);
                List<string> strings = new List<string>();
                int start = raw[1];
                while (start < raw.Length && raw[start] != 0)
                {
                    int end = Array.IndexOf(raw, (byte)0, start);
                    if (end < 0)
                    {
                        end = raw.Length;
                    }
                    strings.Add(Encoding.ASCII.GetString(raw, start, end - start));
                    start = end + 1;
                }
                return strings.ToArray();
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            this.objects = objects;
        }

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }

        public void Dispose()
        {
            objects.Clear();
        }
    }

    public class ManagementObject
    {
        private readonly PropertyDataCollection properties = new PropertyDataCollection();

        public PropertyDataCollection Properties
        {
            get { return properties; }
        }
    }

    public class PropertyDataCollection
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        internal void Set(string name, object value)
        {
            values[name] = value;
        }

        public PropertyData this[string name]
        {
            get
            {
                object value;
                values.TryGetValue(name, out value);
                // A property name the row lacks gives a PropertyData whose Value is null in this
                // stub, where WMI throws a ManagementException (not found).
                return new PropertyData(value);
            }
        }
    }

    public class PropertyData
    {
        private readonly object value;

        internal PropertyData(object value)
        {
            this.value = value;
        }

        public object Value
        {
            get { return value; }
        }
    }
}

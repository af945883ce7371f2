/*
 * Checks what VCSystemInfo collects when it runs in an application domain set up as the calling
 * program with region VOA. CollectTwice runs inside that domain and leaves its results in the
 * domain's data, which the test reads back before unloading the domain. The test then compares the
 * labels, formats and firmware values with this machine.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace VCUtility.Tests
{
    public class SystemInfoTests
    {
        private static void CollectTwice()
        {
            VCSystemInfo info = new VCSystemInfo();
            info.GetSystemInfo();
            // The total after one call is the baseline, so a second call that appends rather than
            // refills would make added above zero.
            int count = info.system.Count + info.product.Count;
            info.GetSystemInfo();
            AppDomain.CurrentDomain.SetData("added", info.system.Count + info.product.Count - count);
            AppDomain.CurrentDomain.SetData("system", info.system);
            AppDomain.CurrentDomain.SetData("product", info.product);
        }

        /// <summary>
        /// A firmware (DMI) value of this machine, or n/a where it has none.
        /// </summary>
        private static string Dmi(string name)
        {
            string path = "/sys/class/dmi/id/" + name;
            // A missing file and a file holding only whitespace both give n/a.
            string value = File.Exists(path) ? File.ReadAllText(path).Trim() : "";
            return value.Length == 0 ? "n/a" : value;
        }

        [Fact]
        public void SystemInfoIsKeyedByTheCultureLabels()
        {
            AppDomain program = ScanReports.Program("VOA");
            program.DoCallBack(CollectTwice);
            Dictionary<string, string> system = (Dictionary<string, string>)program.GetData("system");
            Dictionary<string, string> product = (Dictionary<string, string>)program.GetData("product");
            int added = (int)program.GetData("added");
            AppDomain.Unload(program);

            // Assert.Equal walks both sequences in order, so the keys must come in this order and
            // not just be present.
            Assert.Equal(new[] { "Processor", "Processor Speed", "System Memory", "Cache Memory" }, system.Keys);
            Assert.Equal(new[] { "Manufacturer", "Model Name", "Service Tag", "Serial Number", "BIOS Version", "Operating System", "ME Version", "System Type" }, product.Keys);
            // Matches, for example, 16 GBytes or 15.56 GBytes: a whole number or exactly two
            // decimals, then a unit from K to P.
            Assert.Matches(@"^\d+(\.\d\d)? [KMGTP]Bytes$", system["System Memory"]);
            Assert.NotEqual("n/a", product["Operating System"]);
            Assert.Equal(Environment.Is64BitOperatingSystem ? "64-bit Operating System" : "32-bit Operating System", product["System Type"]);
            Assert.Equal(0, added);

            // What the machine lacks is n/a.
            Assert.Equal(Dmi("sys_vendor"), product["Manufacturer"]);
            Assert.Equal(Dmi("product_name"), product["Model Name"]);
            Assert.Equal(Dmi("chassis_serial"), product["Service Tag"]);
            Assert.Equal(Dmi("product_serial"), product["Serial Number"]);
            Assert.Equal(Dmi("bios_version"), product["BIOS Version"]);
        }
    }
}

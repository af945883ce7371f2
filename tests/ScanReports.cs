using System;
using System.IO;
using Xunit;

// Reports, region and working folder are shared by the whole process: run the tests one by one.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VCUtility.Tests
{
    /// <summary>
    /// Writes scan reports where the scanner leaves them, and sets what the calling program sets.
    /// </summary>
    static class ScanReports
    {
        public const string Performance = @"<Performance><Monitor /><BootTime first=""45 s"" time=""38 s"" HelpTopic=""Boot"" />
<TotalStartupApp apps=""14"" HelpTopic=""Boot"" /><busyproc Name=""busy.exe"" /><mostBusyBack Name=""back.exe"" />
<TotalCrashApp crashNow=""3"" crashBefore=""1"" /><TotalWindowCrash crashNow=""0"" /></Performance>";

        public static string Check(string task, string result, string clicked)
        {
            return string.Format(@"<check Task=""{0}"" Result=""{1}"" Clicked=""{2}"" Description=""About {0}."" Link=""fix.exe"" Arg=""/{1}"" HelpTopic=""{0}"" />", task, result, clicked);
        }

        /// <summary>
        /// A scan report with the VC children and the other sections given; returns its file name.
        /// </summary>
        public static string Write(string checks, string sections)
        {
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            Directory.CreateDirectory(VCPathManager.ReportFolderPath);
            string name = "scan-" + Guid.NewGuid().ToString("N") + ".xml";
            File.WriteAllText(VCPathManager.ReportFolderPath + name, @"<Report><VC Date=""2026/12/01""><System Name=""Model 7"" />"
                + @"<HardDisk ID=""C:"" Usage=""40"" HelpTopic=""Disk"" /><Network IP=""192.0.2.5"" GW=""192.0.2.1"" PING=""9 ms"" HelpTopic=""Net"" />"
                + checks + "</VC>" + sections + "</Report>");
            return name;
        }

        /// <summary>
        /// An application domain set up as the calling program's: its folder, ending in a separator as a
        /// program's does, and settings that name the region.
        /// </summary>
        public static AppDomain Program(string region)
        {
            string config = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".config");
            File.WriteAllText(config, string.Format(@"<configuration><appSettings><add key=""Region"" value=""{0}"" /><add key=""RegionFolder"" value=""en-US"" /></appSettings></configuration>", region));
            AppDomainSetup setup = new AppDomainSetup();
            setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/";
            setup.ConfigurationFile = config;
            return AppDomain.CreateDomain(region, null, setup);
        }
    }
}

/*
 * Exercises HTMLReport through the files it writes. Each test builds a scan with ScanReports,
 * generates an in-app report under HtmlReportFolderPath or an export at a given path, and checks
 * the page text with string and regex asserts. Together they cover placeholders, action links,
 * font sizes, ball and column colours, performance states, VOA-only parts, ShowColor counts and
 * free-space checks. The VOA test runs one report in a second AppDomain made by
 * ScanReports.Program with "Other", and text crosses between the domains only through SetData and
 * GetData.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace VCUtility.Tests
{
    public class HTMLReportTests
    {
        /// <summary>
        /// Most colour asserts rest on these six checks: only Firewall and Disk Cleaner have result
        /// 0, Antivirus has 101, the other three have 103, and only Backup Files has 1 as its third
        /// value.
        /// </summary>
        private static readonly string AllColumns = ScanReports.Check("Firewall", "0", "0") + ScanReports.Check("Antivirus", "101", "0")
            + ScanReports.Check("Device Manager", "103", "0") + ScanReports.Check("Windows Update", "103", "0")
            + ScanReports.Check("Disk Cleaner", "0", "0") + ScanReports.Check("Backup Files", "103", "1");

        private static string InApp(string checks, string sections)
        {
            return InApp(ScanReports.Write(checks, sections), true);
        }

        private static string InApp(string scan, bool usingVCTemp)
        {
            // A fresh GUID name keeps tests from reading each other's pages in the shared
            // HTMLReport folder.
            string html = Guid.NewGuid().ToString("N") + ".html";
            Assert.True(new HTMLReport(scan, html).GenerateHtml(usingVCTemp));
            return File.ReadAllText(VCPathManager.HtmlReportFolderPath + html);
        }

        /// <summary>
        /// The in-app report of a program whose settings name another region than VOA.
        /// </summary>
        private static void InAppOutsideVoa()
        {
            // Runs inside the second AppDomain through DoCallBack, which passes no arguments and
            // takes no result, so the scan comes in and the page goes out through that domain's
            // data slots.
            AppDomain.CurrentDomain.SetData("page", InApp((string)AppDomain.CurrentDomain.GetData("scan"), true));
        }

        /// <summary>
        /// Colour of the status ball of the item with that title; empty when it has none.
        /// </summary>
        private static string Ball(string page, string title)
        {
            // Group 2 is the image name inside an optional healthImg cell after the title and
            // input rows. When that cell is absent the optional group is skipped and an empty
            // string comes back rather than a failed match.
            Match m = Regex.Match(page, "dynamictitle\">" + title + "</td></tr><tr><td><input[^>]*></td></tr><tr>(<td[^>]*><img name=\"healthImg\\d+\" alt=\"\" src=\"images\\\\(\\w+)\\.png)?");
            Assert.True(m.Success, title);
            return m.Groups[2].Value;
        }

        [Fact]
        public void InAppReportIsWrittenWithItsImagesAndActions()
        {
            string page = InApp(AllColumns, ScanReports.Performance);

            Assert.True(File.Exists(VCPathManager.HtmlReportFolderPath + @"images\green.png"));
            // No $name$ placeholder may be left in the page.
            Assert.DoesNotMatch(@"\$\w+\$", page);
            Assert.Contains("Model 7", page);
            Assert.Contains("About Device Manager.", page);
            Assert.Contains("LaunchApp('healthClick", page);
            Assert.Contains("onload=\"refresh();\"", page);
            Assert.Equal(3, Regex.Matches(page, "chart_on").Count);
            // Sizes scaled by the screen's DPI (96: no scaling).
            Assert.Contains("font-size: 9pt", page);
        }

        [Fact]
        public void ResourceTemplateReportHasFixedFontSizes()
        {
            // With usingVCTemp false, the page is expected to have fixed 7pt fonts and none of the
            // 9pt that the in-app case with true shows at 96 DPI.
            string page = InApp(ScanReports.Write(AllColumns, ScanReports.Performance), false);
            Assert.DoesNotMatch(@"\$\w+\$", page);
            Assert.Contains("About Device Manager.", page);
            Assert.Contains("font-size: 7pt", page);
            Assert.DoesNotContain("font-size: 9pt", page);
        }

        [Fact]
        public void ExportToPathWithBackslashesHasNoActionsAndImagesBesideIt()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            // The page is read back with Path.Combine, so these backslashes must act as folder
            // separators wherever the tests run.
            string exportPath = folder + @"\export\report.html";
            Assert.True(new HTMLReport(exportPath, ScanReports.Write(AllColumns, ScanReports.Performance), "report.html").GenerateHtml(true));

            string page = File.ReadAllText(Path.Combine(folder, "export", "report.html"));
            Assert.True(File.Exists(Path.Combine(folder, "export", "images", "red.png")));
            Assert.Contains("About Device Manager.", page);
            Assert.DoesNotContain("LaunchApp('healthClick", page);
            Assert.DoesNotContain("refresh();\"", page);
            Assert.DoesNotContain("esupportdiv", page);

            // A folder that can't be made, as its parent is a file: nothing is written.
            string file = Path.GetTempFileName();
            // GetTempFileName has already created the file, which is what makes the folder under
            // it impossible to create.
            Assert.False(new HTMLReport(file + @"\export\report.html", ScanReports.Write(AllColumns, ScanReports.Performance), "report.html").GenerateHtml(true));
        }

        [Fact]
        public void ShowColorCountsGreenColumnsAndMissingReportGivesMinusOne()
        {
            // ShowColor gives 1 for AllColumns and 4 for a scan with only a passing Firewall check
            // and no sections.
            Assert.Equal(1, new HTMLReport(ScanReports.Write(AllColumns, ScanReports.Performance), "c.html").ShowColor());
            Assert.Equal(4, new HTMLReport(ScanReports.Write(ScanReports.Check("Firewall", "0", "0"), ""), "c.html").ShowColor());

            HTMLReport missing = new HTMLReport("no-such-scan.xml", "c.html");
            // A scan file that isn't there gives -1 and false, and neither call throws.
            Assert.Equal(-1, missing.ShowColor());
            Assert.False(missing.GenerateHtml(true));
        }

        [Fact]
        public void ResultColoursAndReviewedItems()
        {
            string page = InApp(AllColumns, ScanReports.Performance);

            // Traced from AllColumns: result 0 shows green, 101 yellow and 103 red.
            Assert.Equal("green", Ball(page, "Firewall"));
            Assert.Equal("yellow", Ball(page, "Antivirus"));
            Assert.Equal("red", Ball(page, "Device Manager"));
            // Red is shown yellow for updates and maintenance.
            Assert.Equal("yellow", Ball(page, "Windows Update"));
            // A clicked item is shown green and reviewed, whatever its result.
            Assert.Equal("green", Ball(page, "Backup Files"));
            Assert.Contains("This item has been reviewed.", page);
            Assert.DoesNotContain("About Backup Files.", page);
            // Columns: security yellow (101), settings red, updates and maintenance yellow.
            Assert.Contains("images/yellow.png\" alt=\"\" /> Security", page);
            Assert.Contains("images/red.png\" alt=\"\" /> Settings", page);
        }

        [Fact]
        public void PerformanceStates()
        {
            // The section input picks the state: full Performance data, a TurnOn element alone, or
            // no Performance element at all.
            string on = InApp("", ScanReports.Performance);
            Assert.Contains("First startup time = 45 s", on);
            Assert.Contains("Hard Disk Usage", on);

            string turnOn = InApp("", "<Performance><TurnOn /></Performance>");
            Assert.Contains("The performance monitor is turned off.", turnOn);
            Assert.Contains("LaunchApp('RecoverPerformance')", turnOn);
            Assert.DoesNotContain("Hard Disk Usage", turnOn);

            string none = InApp("", "");
            Assert.Contains("Performance data is not available yet.", none);
            Assert.DoesNotContain("First startup time", none);
        }

        [Fact]
        public void VoaOnlyParts()
        {
            string voa = InApp("", ScanReports.Performance);
            Assert.Contains("esupportdiv", voa);
            Assert.Contains("Most Intensive Background Programs", voa);
            Assert.Contains("images/red.png\" alt=\"\" /> = Needs immediate attention", voa);

            // "Other" is not a Region name, so if it reaches GetRegionEnumValue, Enum.Parse fails
            // there and NotVOA is returned.
            AppDomain program = ScanReports.Program("Other");
            program.SetData("scan", ScanReports.Write("", ScanReports.Performance));
            program.DoCallBack(InAppOutsideVoa);
            string other = (string)program.GetData("page");
            // The page is read before Unload, since using an unloaded domain throws
            // AppDomainUnloadedException.
            AppDomain.Unload(program);
            Assert.DoesNotContain("esupportdiv", other);
            Assert.DoesNotContain("Most Intensive Background Programs", other);
            Assert.DoesNotContain("Needs immediate attention", other);
        }

        [Fact]
        public void ExportNeedingMoreThanTheFreeSpaceIsRefused()
        {
            string scan = ScanReports.Write("", "");
            // Half of UInt64.MaxValue is beyond any disk, so an export must be refused, while a
            // need of 1 must pass.
            UInt64 need = UInt64.MaxValue / 2;
            Assert.False(new HTMLReport(Path.GetTempPath() + @"\x\r.html", scan, "r.html").CheckRemainingSpace(ref need));
            need = 1;
            Assert.True(new HTMLReport(Path.GetTempPath() + @"\x\r.html", scan, "r.html").CheckRemainingSpace(ref need));
            need = UInt64.MaxValue / 2;
            // The in-app report is accepted even at that size, so in these asserts the free-space
            // limit only stops exports.
            Assert.True(new HTMLReport(scan, "r.html").CheckRemainingSpace(ref need));
        }
    }
}

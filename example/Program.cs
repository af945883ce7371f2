/*
 * Runs the library end to end on one scan report. It copies the report into the program's Report
 * folder, writes an in-app HTML report and an exported copy, and records the in-app report in
 * index.xml. It then prints the key/value pairs of VCSystemInfo's system and product collections
 * after GetSystemInfo. The exit code is 0 only when the index was updated.
 */
using System;
using System.IO;
using VCUtility;

namespace Example
{
    //**
    //* @brief  Does what a calling program does: reports, index and system information from one scan report.
    //*/
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.WriteLine(@"usage: Example.exe <scan report file> <export path, e.g. out\CareReport.html>");
                return 1;
            }
            // Both paths are made absolute before the working folder changes below, so relative
            // arguments still resolve against the caller's folder.
            string scanFile = Path.GetFullPath(args[0]);
            string exportPath = Path.GetFullPath(args[1]);
            // The report reads html\ from the working folder: the program's own.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);

            // The scanner leaves its report in the report folder.
            string report = Path.GetFileName(scanFile);
            string htmlName = Path.GetFileNameWithoutExtension(report) + ".html";
            Directory.CreateDirectory(VCPathManager.ReportFolderPath);
            // Any earlier copy of the same name is overwritten. HTMLReport is then given only the
            // bare file name, not the full path.
            File.Copy(scanFile, VCPathManager.ReportFolderPath + report, true);

            HTMLReport inApp = new HTMLReport(report, htmlName);
            Console.WriteLine("Green columns: " + inApp.ShowColor());
            inApp.GenerateHtml(true);
            Console.WriteLine("In-app report: " + VCPathManager.HtmlReportFolderPath + htmlName);
            // The three-argument constructor takes the export path first, then the same scan and
            // HTML names.
            new HTMLReport(exportPath, report, htmlName).GenerateHtml(true);
            Console.WriteLine("Exported report: " + exportPath);

            string indexFile = VCPathManager.HtmlReportFolderPath + "index.xml";
            if (!File.Exists(indexFile))
            {
                // A missing index is seeded with an empty root. In the tests, an index file that
                // isn't XML makes UpdateHTMLIndex return false and deletes the file.
                File.WriteAllText(indexFile, "<reports />");
            }
            KeyUtilities.XMLWrapper index = new KeyUtilities.XMLWrapper();
            bool indexed = new HTMLReport().UpdateHTMLIndex(indexFile, htmlName, "1.0", VCCommonFunc.Instance.RegionFolder, DateTime.Now.ToString("yyyy/MM/dd"), ref index);
            Console.WriteLine("Index of reports: " + indexFile + (indexed ? "" : " (not updated)"));

            VCSystemInfo info = new VCSystemInfo();
            info.GetSystemInfo();
            foreach (System.Collections.Generic.KeyValuePair<string, string> item in info.system)
            {
                Console.WriteLine(item.Key + ": " + item.Value);
            }
            foreach (System.Collections.Generic.KeyValuePair<string, string> item in info.product)
            {
                Console.WriteLine(item.Key + ": " + item.Value);
            }
            // 1 is also the result of a wrong argument count.
            return indexed ? 0 : 1;
        }
    }
}

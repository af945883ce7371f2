using System;
using System.IO;

namespace VCUtility
{
    //**
    //* @brief  Folders of the program; each path ends in a backslash so callers append a name.
    //*/
    public static class VCPathManager
    {
        /// <summary>
        /// Culture folders: program folder + langregion\.
        /// </summary>
        public static string LangRegionFolderPath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"langregion\"); }
        }

        /// <summary>
        /// Scan reports: program folder + Report\.
        /// </summary>
        public static string ReportFolderPath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Report\"); }
        }

        /// <summary>
        /// In-app HTML reports: program folder + HTMLReport\.
        /// </summary>
        public static string HtmlReportFolderPath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"HTMLReport\"); }
        }
    }
}

using System;
using System.IO;

namespace VCUtility
{
    //**
    //* @brief  Log lines, one file per category in a Log folder beside the program.
    //*/
    public static class VCLogFile
    {
        /// <summary>
        /// Append one time-stamped line to Log\&lt;category&gt;.log.
        /// </summary>
        public static void OutPutLogToFile(string category, string text)
        {
            string logFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Log\");
            Directory.CreateDirectory(logFolder);
            File.AppendAllText(logFolder + category + ".log", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + " " + text + Environment.NewLine);
        }
    }
}

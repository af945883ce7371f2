/*
 * Turns a saved XML check report into a localized HTML page. A constructor resolves the output and
 * images paths and the region. It then loads the source XML, fills a key/value table from the
 * culture file, fills the check-name arrays from that table and records the performance-monitor
 * state. GenerateHtml reads a template into htmlText, and ReplaceTemplate swaps each $placeholder$
 * for localized text or for row fragments that CreateNewElement builds from the XML. GenerateHtml
 * then checks free space, copies the images and writes the file. Export mode (bExportFlg true) and
 * standalone mode share this path, but only standalone pages get the LaunchApp action links.
 * UpdateHTMLIndex separately keeps an index XML of generated reports with renumbered IDs.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Xml;

namespace VCUtility
{
    //**
    //* @brief  This class is used to generate html report.
    //*
    //* @date   2010/12/29.
    //*/
    public class HTMLReport
    {
        /// <summary>
        /// Report template path
        /// </summary>
        private const string REPORT_TEMP_PATH = @"html\reportTemplate.html";
        /// <summary>
        /// Report template Resource path
        /// </summary>
        private const string REPORT_TEMP_RES_PATH = @"html\reportTemplateForRES.html";
        /// <summary>
        /// Culture file name
        /// </summary>
        private const string CULTURE_FILE_NAME = @"\startup_content.xml";
        /// <summary>
        /// Normal item color
        /// </summary>
        private const string NORMAL_COLOR = "green";
        /// <summary>
        /// Warning item color
        /// </summary>
        private const string WARNING_COLOR = "yellow";
        /// <summary>
        /// Error item color
        /// </summary>
        private const string ERR_COLOR = "red";
        /// <summary>
        /// html images path.
        /// </summary>
        private const string IMAGES_PATH = @"html\images";
        /// <summary>
        /// Max HTML Report number constant copy from KeyUtilities.cs
        /// If there is change in KeyUtilities.cs, please copy new source.
        /// </summary>
        private const int MAXHTMLREPNUM = 25;
        /// <summary>
        /// Culture folder path.
        /// </summary>
        private string CULTURE_PATH = VCPathManager.LangRegionFolderPath;

        /// <summary>
        /// Culture file path.
        /// </summary>
        private string culturePath = string.Empty;
        /// <summary>
        /// Windows build in parameter for showing error log.
        /// </summary>
        private string windowsCrash = string.Empty;
        /// <summary>
        /// The name of source xml file.
        /// </summary>
        private string reportFileName = string.Empty;
        /// <summary>
        /// The path of source xml file.
        /// </summary>
        private string reportPath = string.Empty;
        /// <summary>
        /// Html path of html report.
        /// </summary>
        private string generationHTMLPath = string.Empty;
        /// <summary>
        /// Path of html image folder.
        /// </summary>
        private string imagesPath = string.Empty;
        /// <summary>
        /// Current culture.
        /// </summary>
        private string currentculture = string.Empty;
        /// <summary>
        /// Current region (VOA or not)
        /// </summary>
        private string currentregion = string.Empty;
        /// <summary>
        /// Appearance of button "More info".
        /// </summary>
        private string performanceOn = "1";
        /// <summary>
        /// Seurity item result color (Normal, Warning or Error)
        /// </summary>
        private string securitycolor = ERR_COLOR;
        /// <summary>
        /// Settings item result color (Normal, Warning or Error)
        /// </summary>
        private string settingscolor = ERR_COLOR;
        /// <summary>
        /// Update item result color (Normal, Warning or Error)
        /// </summary>
        private string updatescolor = ERR_COLOR;
        /// <summary>
        /// Maintenance item result color (Normal, Warning or Error)
        /// </summary>
        private string maintenancecolor = ERR_COLOR;
        /// <summary>
        /// CSS font size - 9pt
        /// </summary>
        private string fontsize = "9pt";
        /// <summary>
        /// CSS font size - 10pt
        /// </summary>
        private string fontsize2 = "10pt";
        /// <summary>
        /// CSS font size - 12pt
        /// </summary>
        private string fontsize3 = "12pt";
        /// <summary>
        /// CSS font size - 7pt
        /// </summary>
        private string fontsizeRes = "7pt";
        /// <summary>
        /// CSS font size - 8pt
        /// </summary>
        private string fontsize2Res = "8pt";
        /// <summary>
        /// CSS font size - 10pt
        /// </summary>
        private string fontsize3Res = "10pt";

        /// <summary>
        /// VCCommonFunc instance
        /// </summary>
        private VCCommonFunc vcCommon = VCCommonFunc.Instance;

        /// <summary>
        /// Html text.
        /// </summary>
        private StringBuilder htmlText = new StringBuilder();
        /// <summary>
        /// Culture text table
        /// </summary>
        private Dictionary<string, string> strLocal = new Dictionary<string, string>();
        /// <summary>
        /// Source xml in XMLWrapper
        /// </summary>
        private KeyUtilities.XMLWrapper reportXML = new KeyUtilities.XMLWrapper();
        /// <summary>
        /// Default font family for reporting
        /// </summary>
        private string fontFamily = "Trebuchet MS";

        /// <summary>
        /// Seurity item array for storing compoent names
        /// </summary>
        private string[] security = new string[3];
        /// <summary>
        /// Settings item array for storing compoent names
        /// </summary>
        private string[] settings = new string[5];
        /// <summary>
        /// Update item array for storing compoent names
        /// </summary>
        private string[] updates = new string[3];
        /// <summary>
        /// Maintenance item array for storing compoent names
        /// </summary>
        private string[] maintenance = new string[8];
        /// <summary>
        /// Global counter for showing item count.
        /// </summary>
        private int globalCounter;
        /// <summary>
        /// Startup item start
        /// </summary>
        private string startupInfor = string.Empty;
        /// <summary>
        /// Startup item end
        /// </summary>
        private string startupAdvanceInfor = string.Empty;
        /// <summary>
        /// Hard disk information for performance collumn.
        /// </summary>
        private string hardDiskInfo = string.Empty;
        /// <summary>
        /// Report information for performance collumn.
        /// </summary>
        private string performance = string.Empty;
        /// <summary>
        /// Report information for security collumn.
        /// </summary>
        private string securityInfor = string.Empty;
        /// <summary>
        /// Report information for settings collumn.
        /// </summary>
        private string settingsInfo = string.Empty;
        /// <summary>
        /// Report information for updates collumn.
        /// </summary>
        private string updatesInfo = string.Empty;
        /// <summary>
        /// Report information for maintenance collumn.
        /// </summary>
        private string maintenanceInfo = string.Empty;
        /// <summary>
        /// Hard disk help file topic.
        /// </summary>
        private string hardDiskHelpTopic = string.Empty;

        /// <summary>
        /// Flag for showing html ball image.
        /// </summary>
        private bool bExportFlg;

        /// <summary>
        /// Flag for share read resource success.
        /// </summary>
        private bool bSourceFileLoaded;

        /// <summary>
        /// GDI import used by GetDPI. GetDPI passes the LOGPIXELSX index to read the screen's
        /// horizontal pixels per logical inch.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern int GetDeviceCaps(
        IntPtr hdc, // handle to DC
        int Index
 );

        /// <summary>
        /// kernel32 import used by CheckRemainingSpace, which compares only the first out value,
        /// the bytes free to the calling user, against the size it sums.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GetDiskFreeSpaceEx(string lpDirectoryName, out UInt64 lpFreeBytesAvailable, out UInt64 lpTotalNumberOfBytes,
           out UInt64 lpTotalNumberOfFreeBytes);

        //**
        //* @brief  Constructor.
        //*
        public HTMLReport()
        {
        }

        //**
        //* @brief  Constructor.
        //*
        //* @param  generationPath    Generation folder path.
        //* @param  report            Sorce xml file path.
        //* @param  htmlName          Generation filename.
        //*
        //* @date   2010/12/27  New.
        //*/
        public HTMLReport(string generationPath, string report, string htmlName)
        {
            // Export mode writes to a path the caller chooses. It leaves out the command links in
            // CreateNewElement, the problem-report link in GetPerformance, the refresh call and
            // the support buttons in ReplaceTemplate. Only this mode can fail the free-space check
            // in CheckRemainingSpace.
            bExportFlg = true;

            // In this constructor generationPath is the full path of the HTML file including its
            // name; htmlName is not read.
            generationHTMLPath = generationPath;
            reportFileName = report;
            // The images folder goes beside the output file, so the path must contain a backslash.
            // For example, D:\out\r.html gives index 6, Remove leaves D:\out, and imagesPath
            // becomes D:\out\images.
            int indexHTMLName = generationHTMLPath.LastIndexOf(@"\");
            imagesPath = generationHTMLPath.Remove(indexHTMLName) + @"\images";
            // The source XML is always looked up in the report folder, so report is a file name
            // relative to that folder; ReplaceTemplate later rebuilds the same path for the page.
            reportPath = VCPathManager.ReportFolderPath + report;
            // The region defaults to "NotVOA". Only the value "VOA" changes the output: it adds
            // the background-programs row, the third legend cell and, in standalone mode, the
            // support buttons.
            currentregion = "NotVOA";
            if (KeyUtilities.CommonInfor.Region.VOA == KeyUtilities.CommonInfor.GetRegionEnumValue())
            {
                currentregion = "VOA";
            }
            // The paths are joined as plain strings, which is why CULTURE_FILE_NAME starts with a
            // backslash; the region folder comes from the shared VCCommonFunc instance.
            culturePath = CULTURE_PATH + vcCommon.RegionFolder + CULTURE_FILE_NAME;
            
            // The order is needed. LoadSystemCare reads strLocal, which LoadCulture fills, and
            // CheckPerformance reads reportXML, which LoadReportInfo loads. A failed XML load is
            // only recorded in bSourceFileLoaded here; ShowColor and GenerateHtml test that flag
            // later.
            LoadReportInfo();
            LoadCulture();
            LoadSystemCare();
            CheckPerformance();
        }

        //**
        //* @brief  Constructor.
        //*
        //* @param  report        Sorce xml file path.
        //* @param  htmlName      Generation filename.
        //*
        //* @date   2010/12/27  New.
        //*/
        public HTMLReport(string report, string htmlName)
        {
            // Standalone mode writes htmlName into the fixed HTML report folder with an images
            // folder beside it, and its rows get clickable fix and settings links.
            bExportFlg = false;
            
            generationHTMLPath = VCPathManager.HtmlReportFolderPath + htmlName;
            imagesPath = VCPathManager.HtmlReportFolderPath + @"images";
            reportFileName = report;
            reportPath = VCPathManager.ReportFolderPath + report;
            currentregion = "NotVOA";
            if (KeyUtilities.CommonInfor.Region.VOA == KeyUtilities.CommonInfor.GetRegionEnumValue())
            {
                currentregion = "VOA";
            }
            culturePath = CULTURE_PATH + vcCommon.RegionFolder + CULTURE_FILE_NAME;

            // Builds the string that the page hands to LaunchApp for the problem-reports link: the
            // control.exe path and its argument separated by '*', the same separator the item
            // commands use.
            windowsCrash = GetEnvironmentVar("windir") + @"\system32\control.exe*/name Microsoft.ProblemReportsAndSolutions";
            // Spaces become %20 so the string can sit inside a javascript: href. ShowReport and
            // the battery command in GetHardDiskInfo encode their commands the same way.
            windowsCrash = windowsCrash.Replace(" ", "%20");
            
            LoadReportInfo();
            LoadCulture();
            LoadSystemCare();
            CheckPerformance();
        }

        /// <summary>
        /// Reads one environment variable. If the key is absent the Hashtable lookup gives null,
        /// ToString throws, and the empty catch makes the method return an empty string instead.
        /// </summary>
        private string GetEnvironmentVar(string key)
        {
            string szValue = string.Empty;

            try
            {
                System.Collections.IDictionary variable = Environment.GetEnvironmentVariables();
                szValue = variable[key].ToString();
                
            }
            catch
            {}

            return szValue;
        }

        /// <summary>
        /// Read source xml file.
        /// </summary>
        private void LoadReportInfo()
        {
            // A fresh wrapper replaces the one from the field initializer. The load result is kept
            // in bSourceFileLoaded, which ShowColor and GenerateHtml test before they use
            // reportXML.
            reportXML = new KeyUtilities.XMLWrapper();
            bSourceFileLoaded = reportXML.LoadXmlFile(reportPath);
        }

        /// <summary>
        /// Read culture file.
        /// </summary>
        private void LoadCulture()
        {
            // Fills strLocal from the children of the indexHTML element. Each child supplies a
            // "key" and a "value" attribute. Dictionary.Add throws on a duplicate key, so each key
            // may appear only once in that section or the constructor fails.
            KeyUtilities.XMLWrapper xmlRead = new KeyUtilities.XMLWrapper();
            xmlRead.LoadXmlFile(culturePath);
            xmlRead.LoadXml(culturePath);
            // Only the direct children of indexHTML become entries; every label, placeholder value
            // and check name used by this class must come from this section.
            KeyUtilities.XMLWrapper culture_htm = xmlRead.FindChild("indexHTML");
            for(int j=0; j< culture_htm.NumChildren; j++)
            {
                strLocal.Add(culture_htm.GetChild(j).GetAttrValue("key"), culture_htm.GetChild(j).GetAttrValue("value"));
            }
            // The temporary wrapper is cleared once its strings have been copied into strLocal,
            // which lives as long as the instance.
            xmlRead.Clear();
        }

        /// <summary>
        /// Get culture string via key
        /// </summary>
        /// <param name="key">Query string key</param>
        /// <returns></returns>
        private string GetCultureValueByKey(string key)
        {
            // A missing key gives an empty string instead of throwing, so an absent translation
            // makes a label or placeholder render blank, and a check name that is blank can only
            // match an item with an empty Task.
            if (strLocal.ContainsKey(key))
            {
                return strLocal[key];
            }

            return string.Empty;
        }

        /// <summary>
        /// Update all item name by culture file
        /// </summary>
        private void LoadSystemCare()
        {
            // Each slot holds the localized display name of one check. ShowReport and
            // ShowReportResult compare these names with the Task attribute of check elements, so
            // the source XML must carry task names in the culture file's language. The array sizes
            // fix the groups at 3 security, 5 settings, 3 updates and 8 maintenance names.
            security[0] = GetCultureValueByKey("Firewall");
            security[1] = GetCultureValueByKey("Antispyware");
            security[2] = GetCultureValueByKey("Antivirus");

            settings[0] = GetCultureValueByKey("Internetsecuritysettings");
            settings[1] = GetCultureValueByKey("UserAccountControlsettings");
            settings[2] = GetCultureValueByKey("InternetConnectivity");
            settings[3] = GetCultureValueByKey("WindowsAutomaticUpdatesettings");
            settings[4] = GetCultureValueByKey("DeviceManager");

            updates[0] = GetCultureValueByKey("PELVOVANUpdate");
            updates[1] = GetCultureValueByKey("WindowsUpdate");
            updates[2] = GetCultureValueByKey("SelfHeal");

            maintenance[0] = GetCultureValueByKey("MyMemoryCenter");
            maintenance[1] = GetCultureValueByKey("BackupFiles");
            maintenance[2] = GetCultureValueByKey("Windowsrestorepoint");
            maintenance[3] = GetCultureValueByKey("DiskDefrag");
            maintenance[4] = GetCultureValueByKey("DiskCleaner");
            maintenance[5] = GetCultureValueByKey("RegistryDefrag");
            maintenance[6] = GetCultureValueByKey("RegistryCleaner");
            maintenance[7] = GetCultureValueByKey("CreateRDVD");


        }

        /// <summary>
        /// Sets performanceOn from the first Performance element. If that element is missing or has
        /// no children the state becomes "2", if its first child is tagged TurnOn it becomes "0",
        /// and otherwise it keeps the initial "1". For example, a Performance element whose first
        /// child is BootTime leaves "1". GetStartupInfo and GetHardDiskInfo branch on this value.
        /// </summary>
        private void CheckPerformance()
        {
            KeyUtilities.XMLWrapper temp = reportXML.GetNthChildWithTag("Performance", 0);
            string onAttribute = string.Empty;
            if (null == temp || 0 == temp.NumChildren)
            {
                performanceOn = "2";
                return;
            }
            else
            {
                onAttribute = temp.GetChild(0).Tag;
                if (onAttribute.Equals("TurnOn"))
                {
                    performanceOn = "0";
                }
            }

        }
 
        //**
        //* @brief  Show report result when user proccessed on the items.
        //*
        //* @date   2010/05/28  New.
        //*/
        private int ShowReportResult(string[] task)
        {
            // Returns 0 when no pending item of the group exists, -1 when every pending item has
            // Result "101", and 1 otherwise. Pending means a check under VC whose Task is in task,
            // whose Result is not "0" and whose Clicked is "0". Once iResult reaches 1 it stays 1.
            // For example, unclicked results "101", "0" and "5" in that order give -1, then skip,
            // then 1.
            int iResult = 0;
            int icount = 0;
            int jcount = 0;
            string result = string.Empty;
            string clicked = string.Empty;/*add for g1r-0051*/
            
            // Only direct children of the VC element are scanned, and only those tagged check; the
            // nested loop tests each item against every name in task.
            KeyUtilities.XMLWrapper vcGet = reportXML.GetChildWithTag("VC");
            KeyUtilities.XMLWrapper checkItem = new KeyUtilities.XMLWrapper();
            for (jcount = 0; jcount < vcGet.NumChildren; jcount++)
            {
                checkItem = vcGet.GetChild(jcount);
                if (checkItem.Tag.Equals("check"))
                {
                    for (icount = 0; icount < task.Length; icount++)
                    {
                        if (checkItem.GetAttrValue("Task").Equals(task[icount]))
                        {
                            result = checkItem.GetAttrValue("Result");
                            clicked = checkItem.GetAttrValue("Clicked");/*add for g1r-0051*/
                            // Clicked items are not counted, which matches ShowReport: it renders
                            // them as reviewed with result "0", so the group color and the rows
                            // agree.
                            if (!result.Equals("0") && clicked.Equals("0")) /*add for g1r-0051*/
                            {
                                if (result.Equals("101") && 1 != iResult) 
                                {
                                    iResult = -1;
                                }
                                else 
                                {
                                    iResult = 1;
                                }
                            }
                        }
                    }
                }
            }
            return iResult;
        }
		
        //**
        //* @brief  Compare and show color when user proccessed on the report items.
        //*
        //* @return Busy result numbers..
        //*
        //* @date   2010/05/28  New.
        //*/
        public int ShowColor()
        {
            // Returns -1 without touching the colors when the source XML did not load. Otherwise
            // it returns how many of the four groups have no pending item, from 0 to 4, and sets
            // each group's color field for ReplaceTemplate.
            if (!bSourceFileLoaded)
            {
                return -1;
            }
            
            int result = 0;
            int c = 0;

            
            // For security and settings, 0 gives green, -1 gives yellow, and 1 matches neither
            // test, so the red default from the field initializer stays.
            result = ShowReportResult(security);
            if( result == 0 )
            {
                securitycolor = NORMAL_COLOR;
                c++;
            }
            if (result == -1)
            {
                securitycolor = WARNING_COLOR;
            }

            result = ShowReportResult(settings);
            if (result == 0)
            {
                settingscolor = NORMAL_COLOR;
                c++;
            }
            if (result == -1)
            {
                settingscolor = WARNING_COLOR;
            }

            // Updates and maintenance never turn red: any nonzero result gives yellow. This agrees
            // with the suppressRed flag that ReplaceTemplate passes to ShowReport for these two
            // groups.
            result = ShowReportResult(updates);
            if (result == 0)
            {
                updatescolor = NORMAL_COLOR;
                c++;
            }
            else
            {
                updatescolor = WARNING_COLOR;
            }

            result = ShowReportResult(maintenance);
            if (result == 0)
            {
                maintenancecolor = NORMAL_COLOR;
                c++;
            }
            else
            {
                maintenancecolor = WARNING_COLOR;
            }

            return c;
        }

        //**
        //* @brief  Create a new table for each item.
        //*
        //* @param  title             The title of item.
        //* @param  result            The result of item.
        //* @param  paragraph         The description of item.
        //* @param  command           Click the more info link than will lunch the application.
        //* @param  helpTopic         Help topic value of item.
        //* @param  suppressRed       For Maintenance item not showing red color. True: ban red color
        //* @return newElement        New table for each item.
        //*
        //* @date   2010/05/28  New.
        //*/
        string CreateNewElement(string title, string result, string paragraph, string command, string helpTopic, bool suppressRed)
        {
            // Builds the HTML for one item. It makes a title row with a hidden input named
            // healthTitleN, an optional ball image healthImgN and a paragraph div healthTextN. In
            // standalone mode it adds a link block chosen by result. N is globalCounter, so names
            // stay unique across the whole page.
            string newElement = string.Empty;
            string colorBall = string.Empty;

            // The help link hands "Help*topic" to the page's LaunchApp function. For example,
            // topic MainMenu gives javascript:LaunchApp('Help*MainMenu').
            string helpLink = "javascript:LaunchApp('Help*"+helpTopic+"')";

            #region "Delete last <br>"
            // Drops one trailing "<br>" so that the row's own closing breaks aren't doubled. For
            // example, "a<br>b<br>" becomes "a<br>b". The test needs a tag after position 0 and
            // matches only the lower-case form, so "<BR/>" or a paragraph of just "<br>" is kept.
            if (paragraph.IndexOf("<br>") > 0)
            {
                int index2 = paragraph.LastIndexOf("<br>");

                if (index2 == paragraph.Length - 4)
                {
                    paragraph = paragraph.Substring(0, paragraph.Length - 4);
                }
            }
            #endregion
            // The counter is shared by all sections and never reset, so rows are numbered in the
            // order ReplaceTemplate generates them; the second call of the instance renders
            // healthTitle2, healthImg2 and healthText2.
            globalCounter++;

            // The result maps to a ball color: "0" gives green and "101" gives yellow. Empty,
            // "Battery" and "VHD" draw no ball, and any other value gives red. Startup, usage and
            // hardware rows pass "" and so never show a ball.
            if (result.Equals("0"))
            {
                colorBall = NORMAL_COLOR;
            }
            else if (result.Equals("101"))
            {
                colorBall = WARNING_COLOR;
            }
            else if (string.IsNullOrEmpty(result))
            {
                colorBall = "";
            }
            else if (result.Equals("Battery"))
            {
                colorBall = "";
            }
            else if (result.Equals("VHD"))
            {
                colorBall = "";
            }
            else
            {
                colorBall = ERR_COLOR;
            }

            // suppressRed only turns red into yellow; green and the no-ball cases stay as chosen
            // above.
            if (suppressRed && colorBall.Equals(ERR_COLOR))
            {
                colorBall = WARNING_COLOR;
            }

            #region "Show report"
            #region "Show Item name and ball"
            // The title appears both as visible text and in the hidden input named by the counter,
            // inserted as given without HTML escaping.
            newElement = newElement + String.Format(@"<tr><td colspan=""3"" class=""dynamictitle"">" + "{0}" + "</td></tr><tr><td><input type=\"hidden\" value=\"" + "{1}" + "\" name=\"healthTitle" + "{2}" + "\"/></td></tr><tr>", title, title, globalCounter);
            if (!string.IsNullOrEmpty(colorBall))
            {
                // The image file is named after the color, such as images\green.png,
                // images\yellow.png or images\red.png. The path is relative to the written HTML,
                // which is why CopyImageFiles puts an images folder beside it.
                newElement = newElement + String.Format(@"<td style=""width: 10px"" valign=""top""><img name=""healthImg" + "{0}" + @""" alt="""" src=""images\" + "{1}.png" + @""" align=""top"" />", globalCounter, colorBall);
            }
            #endregion
            #region "Show Paragraph"
            // VHD rows span three columns because no ball cell precedes them. Any row whose help
            // topic equals hardDiskHelpTopic gets a Courier New font. That includes rows with an
            // empty topic built before GetHardDiskInfo sets the field.
            if (result.Equals("VHD"))
            {
                newElement = newElement + String.Format(@"<td colspan=""3"" valign='top' class='infoparagraph'><div id=""healthText" + "{0}" + @""" >" + "{1}" + @"</div>", globalCounter, paragraph);
            }
            else if (helpTopic.Equals(hardDiskHelpTopic))
            {
                newElement = newElement + String.Format(@"<td valign='top' class='infoparagraph'><div id=""healthText" + "{0}" + @""" style=""font-family:Courier New;"" >" + "{1}" + @"</div>", globalCounter, paragraph);
            }
            else
            {
                newElement = newElement + String.Format(@"<td valign='top' class='infoparagraph'><div id=""healthText" + "{0}" + @""" >" + "{1}" + @"</div>", globalCounter, paragraph);
            }
            #endregion
            #region "Show command"
            // Links are added only in standalone mode; export rows end right after the paragraph
            // cell.
            if (!bExportFlg)
            {
                // For no result or a passed check, the row gets only the More info help link.
                if (string.IsNullOrEmpty(result) || result.Equals("0"))
                {
                    newElement = newElement + String.Format(@"<a href=""" + "{0}" + @""">" + "{1}" + @"</a>", helpLink, GetCultureValueByKey("MoreInfo"));
                }
                else if (result.Equals("102"))
                {
                    // Result "102" gets the help link and then, in a healthFixIssueN div, two
                    // actions. One opens windowsCrash with the localized BackupFiles name after a
                    // '*'. The other calls RemoveBackup to stop checking the setting.
                    newElement = newElement + String.Format(@"<div style=""float: left; text-align: left;"">");
                    newElement = newElement + String.Format(@"<a href=""" + "{0}" + @""">" + "{1}" + @"</a>", helpLink, GetCultureValueByKey("MoreInfo"));
                    newElement = newElement + String.Format(@"</div><br/>");
                    newElement = newElement + String.Format(@"<div style=""float: left; text-align: left;""" + @"id=""healthFixIssue" + "{0}" + "\">", globalCounter);
                    newElement = newElement + String.Format(@"<a href=""javascript:LaunchApp('healthClick" + "{0}" + @"', '" + "{1}*{2}" + "')\">{3}</a><br />", globalCounter, windowsCrash, GetCultureValueByKey("BackupFiles"), GetCultureValueByKey("WindowsBackupRestoreCenter"));
                    newElement = newElement + String.Format(@"<a href=""javascript:LaunchApp('healthClick" + "{0}" + @"', 'RemoveBackup*m*" + "{1}" + "')\">{2}</a><br />", globalCounter, GetCultureValueByKey("BackupFiles"), GetCultureValueByKey("Donotcheckthissetting"));
                    newElement = newElement + String.Format(@"<br/></div>");
                }
                else if (result.Equals("104"))
                {
                    /*
                     * Append for G1R-0336.
                     * When user clicks the link of Windows Startup Time or Total Startup Applications (104 status), it must go to the Performance Monitor setting
                    */
                    newElement = newElement + String.Format(@"<p><a href=""javascript:LaunchApp('RecoverPerformance')"">" + "{0}" + @"</a> {1}</a><br /></p>", GetCultureValueByKey("Clickhere"), GetCultureValueByKey("toturniton"));
                    // For result "104", the help link follows the RecoverPerformance link.
                    // GetStartupInfo and GetHardDiskInfo pass "104" for their disabled-monitor
                    // rows.
                    newElement = newElement + String.Format(@"<a href=""" + "{0}" + @""">" + "{1}" + @"</a>", helpLink, GetCultureValueByKey("MoreInfo"));
                }
                else if (result.Equals("Battery"))
                {
                    // Battery rows get the help link and, only when the part of command before the
                    // first '*' (the Link attribute) is non-empty, a Change settings link with the
                    // full command. For example, "*arg*task" gives no second link.
                    newElement = newElement + String.Format(@"<a href=""" + "{0}" + @""">" + "{1}" + @"</a>", helpLink, GetCultureValueByKey("MoreInfo"));
                    if (!string.IsNullOrEmpty(command.Split('*')[0]))
                    {
                        newElement = newElement + String.Format(@"&nbsp;&nbsp;|&nbsp;&nbsp;" + @"<a name='healthClick" + "{0}" + @"' href=""javascript:LaunchApp('ChangeSettings', '" + "{1}" + @"')"" >" + "{2}</a>", globalCounter, command, GetCultureValueByKey("ChangSettiongs"));
                    }
                }
                else if (result.Equals("VHD"))
                {
                    // VHD rows get no links at all, only the paragraph already added.
                    if (null == newElement)
                    {
                        newElement = "";
                    }
                }
                else
                {
                    // Any other result, meaning a red or yellow problem, gets the help link and a
                    // Click here link. That link hands healthClickN and the item command to
                    // LaunchApp.
                    newElement = newElement + String.Format(@"<div style=""float: left; text-align: left;"">");
                    newElement = newElement + String.Format(@"<a href=""" + "{0}" + @""">" + "{1}" + @"</a>", helpLink, GetCultureValueByKey("MoreInfo"));
                    newElement = newElement + String.Format(@"&nbsp;&nbsp;</div>");
                    newElement = newElement + String.Format(@"<div style=""float: left; text-align: left;""" + @" id=""healthFixIssue" + "{0}" + "\">", globalCounter);

                    // Each single quote in the command becomes three backslashes and a quote, so
                    // the command fits inside the single-quoted JavaScript argument of the href
                    // below.
                    command = command.Replace("'", "\\\\\\'");       //Replace ' with \'
                    newElement = newElement + String.Format(@"|&nbsp;&nbsp;<a name='healthClick" + "{0}" + @"' href=""javascript:LaunchApp('healthClick" + "{1}" + @"', '" + "{2}" + @"')"" >" + "{3}" + @"</a> " + "{4}" + @"</div>", globalCounter, globalCounter, command, GetCultureValueByKey("Clickhere"), GetCultureValueByKey("tocorrecttheissue"));

                }
            }
            #endregion
            // Every branch ends here: two line breaks close the paragraph, then the cell and the
            // row.
            newElement = newElement + String.Format(@"<br /><br /></td></tr>");
            #endregion
            return newElement;
        }

        /// <summary>
        /// PELVOVAN Care start up time and total start up application.
        /// </summary>
        private void GetStartupInfo()
        {
            // States "1" and "2" scan every Performance element. State "2" then shows a single
            // not-available row. State "1" shows boot-time and startup-app rows plus a link row
            // that calls MoreDetails(6), but only when at least one Performance element was found.
            // State "0" shows the disabled row with result "104", which adds the
            // RecoverPerformance link.
            if (!performanceOn.Equals("0"))
            {
                int childsNum = 0;
                int attrNum = 0;
                int performanceNum = 0;
                string firstBoot = string.Empty;
                string totalapp = string.Empty;
                string bootHelpTopic = string.Empty;
                string appHelpTopic = string.Empty;

                KeyUtilities.XMLWrapper temp = new KeyUtilities.XMLWrapper();
                KeyUtilities.XMLWrapper temp2 = new KeyUtilities.XMLWrapper();

                // Every top-level Performance element is read. BootTime and TotalStartupApp texts
                // are appended, so several elements give concatenated lines, and the help topic of
                // the last match wins.
                for (childsNum = 0; childsNum < reportXML.NumChildren; childsNum++)
                {
                    temp = reportXML.GetChild(childsNum);
                    if (temp.Tag.Equals("Performance"))
                    {
                        performanceNum++;
                        for (attrNum = 0; attrNum < temp.NumChildren; attrNum++)
                        {
                            temp2 = temp.GetChild(attrNum);
                            if (temp2.Tag.Equals("BootTime"))
                            {
                                // Builds two labeled lines from the first and time attributes, for
                                // example "First label = 30<BR/>Average label = 25"; the <BR/>
                                // form is not the one CreateNewElement strips.
                                firstBoot = firstBoot + GetCultureValueByKey("FirstBootTime") + " = " + temp2.GetAttrValue("first") + "<BR/>" + GetCultureValueByKey("AverageMonthBootTime") + " = " + temp2.GetAttrValue("time");
                                bootHelpTopic = temp2.GetAttrValue("HelpTopic");
                            }

                            if (temp2.Tag.Equals("TotalStartupApp"))
                            {
                                totalapp = totalapp + GetCultureValueByKey("TotalStartupApplications") + " = " + temp2.GetAttrValue("apps") + "<br>";
                                appHelpTopic = temp2.GetAttrValue("HelpTopic");
                            }

                        }
                    }
                }
                if (performanceOn.Equals("2"))
                {
                    string notAvail = GetCultureValueByKey("PerformanceMonitornotavail");
                    startupInfor = startupInfor + CreateNewElement(GetCultureValueByKey("PerformanceMonitor"), "", notAvail, "", "MainMenu", false);
                    return;
                }
                if (performanceNum > 0)
                {

                    // A "<br>" is added after firstBoot and CreateNewElement strips it again.
                    // totalapp already ends in "<br>" from the loop, and only that last one is
                    // stripped.
                    startupInfor = startupInfor + CreateNewElement(GetCultureValueByKey("WindowsStartupTime"), "", firstBoot + "<br>", "", bootHelpTopic, false);
                    startupInfor = startupInfor + CreateNewElement(GetCultureValueByKey("TotalStartupApplications"), "", totalapp, "", appHelpTopic, false);

                    startupInfor = startupInfor + @"<tr><td colspan='3' class='infoparagraphLink'><a href='javascript:MoreDetails(6)';>" + GetCultureValueByKey("GoMaintenance") + "</a></td></tr>";
                    return;
                }
            }
            else
            {
                string disabled = GetCultureValueByKey("PerformanceMonitordisabled");
                startupInfor = startupInfor + CreateNewElement(GetCultureValueByKey("PerformanceMonitor"), "104", disabled, "", "MainMenu", false);
            }
        }

        /// <summary>
        /// Runs the same scan as GetStartupInfo but for ShutdownTime children, and ignores
        /// performanceOn. With no Performance element nothing is appended, so $startupAdvanceInfo$
        /// is replaced with an empty string. An empty help topic falls back to StartupPerformance.
        /// </summary>
        private void GetStartupAdvanceInfo()
        {
            int childsNum = 0;
            int attrNum = 0;
            int performanceNum = 0;

            string shutDownBoot = string.Empty;
            string shutdownHelpTopic = string.Empty;

            KeyUtilities.XMLWrapper temp = new KeyUtilities.XMLWrapper();
            KeyUtilities.XMLWrapper temp2 = new KeyUtilities.XMLWrapper();

            for (childsNum = 0; childsNum < reportXML.NumChildren; childsNum++)
            {
                temp = reportXML.GetChild(childsNum);
                if (temp.Tag.Equals("Performance"))
                {
                    performanceNum++;
                    for (attrNum = 0; attrNum < temp.NumChildren; attrNum++)
                    {
                        temp2 = temp.GetChild(attrNum);
                        if (temp2.Tag.Equals("ShutdownTime"))
                        {
                            shutDownBoot = shutDownBoot + GetCultureValueByKey("FirstShutdownTime") + " = " + temp2.GetAttrValue("first") + "<BR/>" + GetCultureValueByKey("AverageMonthShutdownTime") + " = " + temp2.GetAttrValue("time");
                            shutdownHelpTopic = temp2.GetAttrValue("HelpTopic");
                        }
                    }
                }
            }
            if (performanceNum > 0)
            {
                if (string.IsNullOrEmpty(shutdownHelpTopic))
                {
                    shutdownHelpTopic = "StartupPerformance";
                }
                startupAdvanceInfor = startupAdvanceInfor + CreateNewElement(GetCultureValueByKey("WindowsShutdownTime"), "", shutDownBoot + "<br>", "", shutdownHelpTopic, false);
            }

        }

        /// <summary>
        /// Walks the children of the first VC element, collecting disks, networks, two kinds of
        /// battery health and the battery BCF item. Rows are emitted only when performanceOn is
        /// "1". In state "2" or "0" the whole column becomes one not-available or disabled row. The
        /// disk help topic is kept in a field so CreateNewElement can give that row its Courier
        /// font.
        /// </summary>
        private void GetHardDiskInfo()
        {
            int iusage = 0;
            int icount = 0;
            int childsNum = 0;

            string hardDiskNamePath = string.Empty;
            string hardDiskMessage = string.Empty;
            string networkInfo = string.Empty;
            string ipInfo = string.Empty;
            string gwInfo = string.Empty;
            string pingResult = string.Empty;
            string networkHelpTopic = string.Empty;
            string batteryHealthpercentage = string.Empty;
            string bcfMessage = string.Empty;
            string commandBCF = string.Empty;
            string batteryLife = string.Empty;
            string commandHealth2 = string.Empty;
            string commandHealth = string.Empty;
            string batteryHealth = string.Empty;
            string batteryLifeHealth = string.Empty;
            // In the four battery tables below, "_on" marks the current level, "_off" marks the
            // worse levels, and the disable image marks the better levels, whose labels are also
            // greyed.
            string imagesGreen = "images/orb_green_on.png";
            string imagesGreen2 = "images/orb_green_off.png";
            string imagesYellow = "images/orb_yellow_on.png";
            string imagesYellow2 = "images/orb_yellow_off.png";
            string imagesRed = "images/orb_red_on.png";
            string imagesRed2 = "images/orb_red_off.png";
            string imagesdisable = "images/Orb_disable.png";
            string batteryType = string.Empty;
            string batteryLink = string.Empty;

            KeyUtilities.XMLWrapper vcXML = reportXML.GetNthChildWithTag("VC", 0);
            KeyUtilities.XMLWrapper temp = new KeyUtilities.XMLWrapper();

            for (childsNum = 0; childsNum < vcXML.NumChildren; childsNum++)
            {
                temp = vcXML.GetChild(childsNum);
                if (vcXML.GetChild(childsNum).Tag.Equals("HardDisk"))
                {
                    hardDiskMessage = vcXML.GetChild(childsNum).GetAttrValue("ID");
                    // Usage must be an integer. int.Parse throws on a missing or non-numeric
                    // value, and ReplaceTemplate is called outside GenerateHtml's try block, so
                    // the exception reaches GenerateHtml's caller.
                    iusage = int.Parse(vcXML.GetChild(childsNum).GetAttrValue("Usage"));
                    hardDiskNamePath = hardDiskNamePath + hardDiskMessage + "&nbsp;&nbsp;";
                    hardDiskHelpTopic = vcXML.GetChild(childsNum).GetAttrValue("HelpTopic");
                    // Draws seven bar images at thresholds 0, 15, 30, 45, 60, 75 and 90. A bar is
                    // on when usage exceeds its threshold. Usage 40 lights three bars and leaves
                    // four off; usage 0 lights none; 91 or more lights all seven.
                    for (icount = 0; icount < 100;icount += 15 )
                    {
                        if (iusage > icount)
                        {
                            hardDiskNamePath += "<img src=\"images/chart_on.jpg\"/>&nbsp;&nbsp;";
                        }
                        else
                        {
                            hardDiskNamePath += "<img src=\"images/chart_off.jpg\"/>&nbsp;&nbsp;";
                        }
                    }
                    hardDiskNamePath += "<br>";
                }

                if (vcXML.GetChild(childsNum).Tag.Equals("Network"))
                {
                    ipInfo = vcXML.GetChild(childsNum).GetAttrValue("IP");
                    gwInfo = vcXML.GetChild(childsNum).GetAttrValue("GW");
                    pingResult = vcXML.GetChild(childsNum).GetAttrValue("PING");
                    networkHelpTopic = vcXML.GetChild(childsNum).GetAttrValue("HelpTopic");
                    // Each Network element adds IP, gateway and ping lines. The IP and Gateway
                    // labels are fixed text; only the ping label comes from the culture table.
                    networkInfo = networkInfo + "IP:  " + ipInfo
                                   + "<br>Gateway:  " + gwInfo
                                   + "<br>"
                                   + GetCultureValueByKey("PingName")
                                   + ":  " + pingResult
                                   + "<br>";
                }

                // BatteryLife is compared with the localized level names, so the XML must use the
                // culture file's language. If it matches none of the four, batteryHealth keeps its
                // earlier value, empty on the first pass, and no internal-health row is drawn. The
                // element's Description follows the level table.
                if(temp.Tag.Equals("InternalBatteryHealth"))
                {
                    batteryLifeHealth = temp.GetAttrValue("BatteryLife");

                    string batteryHealthText1 = "<table border=\"0\"><tr><td align='center' width='25%'>"
                           + GetCultureValueByKey("Excellent") + @"</td><td align='center' width='25%'>"
                           + GetCultureValueByKey("Good") + @"</td><td align='center' width='25%'>"
                           + GetCultureValueByKey("Poor") + @"</td><td align='center' width='25%'>"
                           + GetCultureValueByKey("Critical") + @"</td></tr>"
                           + @"<tr><td cellpadding=""0"" align='center'><img src=""" + imagesGreen + @""" alt=""""></td>"
                           + @"<td cellpadding=""0"" align='center'><img src=""" + imagesGreen2 + @""" alt=""""></td>"
                           + @"<td cellpadding=""0"" align='center'><img src=""" + imagesYellow2 + @""" alt=""""></td>"
                           + @"<td cellpadding=""0"" align='center'><img src=""" + imagesRed2 + @""" alt=""""></td></tr></table>"
                           + temp.GetAttrValue("Description");

                    string batteryHealthText2 = "<table border=\"0\"><tr><td align='center' style=\"color:#CCCCCC\" width='25%'>"
                           + GetCultureValueByKey("Excellent") + @"</td><td align='center' width='25%'>"
                           + GetCultureValueByKey("Good") + @"</td><td align='center' width='25%'>"
                           + GetCultureValueByKey("Poor") + @"</td><td align='center' width='25%'>"
                           + GetCultureValueByKey("Critical") + @"</td></tr>"
                           + @"<tr><td cellpadding=""0"" align='center'><img src=""" + imagesdisable + @""" alt=""""></td>"
                           + @"<td cellpadding=""0"" align='center'><img src=""" + imagesGreen + @""" alt=""""></td>"
                           + @"<td cellpadding=""0"" align='center'><img src=""" + imagesYellow2 + @""" alt=""""></td>"
                           + @"<td cellpadding=""0"" align='center'><img src=""" + imagesRed2 + @""" alt=""""></td></tr></table>"
                           + temp.GetAttrValue("Description");

                    string batteryHealthText3 = "<table border=\"0\"><tr><td align='center' style=\"color:#CCCCCC\" width='25%'>"
                           + GetCultureValueByKey("Excellent") + @"</td><td align='center' style=""color:#CCCCCC"" width='25%'>"
                           + GetCultureValueByKey("Good") + @"</td><td align='center' width='25%'>"
                           + GetCultureValueByKey("Poor") + @"</td><td align='center' width='25%'>"
                           + GetCultureValueByKey("Critical") + @"</td></tr>"
                           + @"<tr><td cellpadding=""0"" align='center'><img src=""" + imagesdisable + @""" alt=""""></td>"
                           + @"<td cellpadding=""0"" align='center'><img src=""" + imagesdisable + @""" alt=""""></td>"
                           + @"<td cellpadding=""0"" align='center'><img src=""" + imagesYellow + @""" alt=""""></td>"
                           + @"<td cellpadding=""0"" align='center'><img src=""" + imagesRed2 + @""" alt=""""></td></tr></table>"
                           + temp.GetAttrValue("Description");

                    string batteryHealthText4 = "<table border=\"0\"><tr><td align='center' style=\"color:#CCCCCC\" width='25%'>"
                           + GetCultureValueByKey("Excellent") + @"</td><td align='center' style=""color:#CCCCCC"" width='25%'>"
                           + GetCultureValueByKey("Good") + @"</td><td align='center' style=""color:#CCCCCC"" width='25%'>"
                           + GetCultureValueByKey("Poor") + @"</td><td align='center' width='25%'>"
                           + GetCultureValueByKey("Critical") + @"</td></tr>"
                           + @"<tr><td cellpadding=""0"" align='center'><img src=""" + imagesdisable + @""" alt=""""></td>"
                           + @"<td cellpadding=""0"" align='center'><img src=""" + imagesdisable + @""" alt=""""></td>"
                           + @"<td cellpadding=""0"" align='center'><img src=""" + imagesdisable + @""" alt=""""></td>"
                           + @"<td cellpadding=""0"" align='center'><img src=""" + imagesRed + @""" alt=""""></td></tr></table>"
                           + temp.GetAttrValue("Description");

                    if (batteryLifeHealth.Equals(GetCultureValueByKey("Excellent")))
                        batteryHealth = batteryHealthText1;
                    else if (batteryLifeHealth.Equals(GetCultureValueByKey("Good")))
                        batteryHealth = batteryHealthText2;
                    else if (batteryLifeHealth.Equals(GetCultureValueByKey("Poor")))
                        batteryHealth = batteryHealthText3;
                    else if (batteryLifeHealth.Equals(GetCultureValueByKey("Critical")))
                        batteryHealth = batteryHealthText4;

                    commandHealth = temp.GetAttrValue("HelpTopic");
                }
                // The BatteryHealth element is handled the same way but fills
                // batteryHealthpercentage. Its help topic goes into commandHealth2.
                if(temp.Tag.Equals("BatteryHealth"))
                {
                    batteryLife = temp.GetAttrValue("BatteryLife");
                    string batteryHealthText1 = "<table border=\"0\"><tr><td align='center' width='25%'>"
                           + GetCultureValueByKey("Excellent") + @"</td><td align='center' width='25%'>"
                           + GetCultureValueByKey("Good") + @"</td><td align='center' width='25%'>"
                           + GetCultureValueByKey("Poor") + @"</td><td align='center' width='25%'>"
                           + GetCultureValueByKey("Critical") + @"</td></tr>"
                           + @"<tr><td cellpadding=""0"" align='center'><img src=""" + imagesGreen + @""" alt=""""></td>"
                           + @"<td cellpadding=""0"" align='center'><img src=""" + imagesGreen2 + @""" alt=""""></td>"
                           + @"<td cellpadding=""0"" align='center'><img src=""" + imagesYellow2 + @""" alt=""""></td>"
                           + @"<td cellpadding=""0"" align='center'><img src=""" + imagesRed2 + @""" alt=""""></td></tr></table>"
                           + temp.GetAttrValue("Description");

                    string batteryHealthText2 = "<table border=\"0\"><tr><td align='center' style=\"color:#CCCCCC\" width='25%'>"
                           + GetCultureValueByKey("Excellent") + @"</td><td align='center' width='25%'>"
                           + GetCultureValueByKey("Good") + @"</td><td align='center' width='25%'>"
                           + GetCultureValueByKey("Poor") + @"</td><td align='center' width='25%'>"
                           + GetCultureValueByKey("Critical") + @"</td></tr>"
                           + @"<tr><td cellpadding=""0"" align='center'><img src=""" + imagesdisable + @""" alt=""""></td>"
                           + @"<td cellpadding=""0"" align='center'><img src=""" + imagesGreen + @""" alt=""""></td>"
                           + @"<td cellpadding=""0"" align='center'><img src=""" + imagesYellow2 + @""" alt=""""></td>"
                           + @"<td cellpadding=""0"" align='center'><img src=""" + imagesRed2 + @""" alt=""""></td></tr></table>"
                           + temp.GetAttrValue("Description");

                    string batteryHealthText3 = "<table border=\"0\"><tr><td align='center' style=\"color:#CCCCCC\" width='25%'>"
                           + GetCultureValueByKey("Excellent") + @"</td><td align='center' style=""color:#CCCCCC"" width='25%'>"
                           + GetCultureValueByKey("Good") + @"</td><td align='center' width='25%'>"
                           + GetCultureValueByKey("Poor") + @"</td><td align='center' width='25%'>"
                           + GetCultureValueByKey("Critical") + @"</td></tr>"
                           + @"<tr><td cellpadding=""0"" align='center'><img src=""" + imagesdisable + @""" alt=""""></td>"
                           + @"<td cellpadding=""0"" align='center'><img src=""" + imagesdisable + @""" alt=""""></td>"
                           + @"<td cellpadding=""0"" align='center'><img src=""" + imagesYellow + @""" alt=""""></td>"
                           + @"<td cellpadding=""0"" align='center'><img src=""" + imagesRed2 + @""" alt=""""></td></tr></table>"
                           + temp.GetAttrValue("Description");

                    string batteryHealthText4 = "<table border=\"0\"><tr><td align='center' style=\"color:#CCCCCC\" width='25%'>"
                           + GetCultureValueByKey("Excellent") + @"</td><td align='center' style=""color:#CCCCCC"" width='25%'>"
                           + GetCultureValueByKey("Good") + @"</td><td align='center' style=""color:#CCCCCC"" width='25%'>"
                           + GetCultureValueByKey("Poor") + @"</td><td align='center' width='25%'>"
                           + GetCultureValueByKey("Critical") + @"</td></tr>"
                           + @"<tr><td cellpadding=""0"" align='center'><img src=""" + imagesdisable + @""" alt=""""></td>"
                           + @"<td cellpadding=""0"" align='center'><img src=""" + imagesdisable + @""" alt=""""></td>"
                           + @"<td cellpadding=""0"" align='center'><img src=""" + imagesdisable + @""" alt=""""></td>"
                           + @"<td cellpadding=""0"" align='center'><img src=""" + imagesRed + @""" alt=""""></td></tr></table>"
                           + temp.GetAttrValue("Description");

                    if (batteryLife.Equals(GetCultureValueByKey("Excellent")))
                        batteryHealthpercentage = batteryHealthText1;
                    else if (batteryLife.Equals(GetCultureValueByKey("Good")))
                        batteryHealthpercentage = batteryHealthText2;
                    else if (batteryLife.Equals(GetCultureValueByKey("Poor")))
                        batteryHealthpercentage = batteryHealthText3;
                    else if (batteryLife.Equals(GetCultureValueByKey("Critical")))
                        batteryHealthpercentage = batteryHealthText4;

                    commandHealth2 = temp.GetAttrValue("HelpTopic");
                }
                // The BCF command is Link*Arg*Task with spaces as %20, the same format ShowReport
                // builds. HelpTopic goes into batteryType, and Link into batteryLink, which
                // decides whether the BCF row is drawn.
                if (temp.Tag.Equals("BatteryBCF"))
                {
                    bcfMessage = temp.GetAttrValue("Description");
                    commandBCF = temp.GetAttrValue("Link") + @"*" + temp.GetAttrValue("Arg") + @"*" + temp.GetAttrValue("Task");
                    commandBCF = commandBCF.Replace(@" ", @"%20");
                    batteryType = temp.GetAttrValue("HelpTopic");
                    batteryLink = temp.GetAttrValue("Link");
                }
            }
            
            // Battery health rows: BatteryHealth alone gives one row with topic commandHealth2.
            // Both kinds give one combined row, internal first, also with commandHealth2. Internal
            // alone gives a row with topic commandHealth. Neither gives no row.
            if (performanceOn.Equals("1"))
            {
                hardDiskInfo += CreateNewElement(GetCultureValueByKey("HDDUsage"), "", hardDiskNamePath, "", hardDiskHelpTopic, false);
                hardDiskInfo += CreateNewElement(GetCultureValueByKey("NetworkInfo"), "", networkInfo, "", networkHelpTopic, false);
                if (string.IsNullOrEmpty(batteryHealth) && !string.IsNullOrEmpty(batteryHealthpercentage))
                {
                    hardDiskInfo += CreateNewElement(GetCultureValueByKey("BatteryHealth"), "", batteryHealthpercentage, "", commandHealth2, false);
                }

                if (!string.IsNullOrEmpty(batteryHealth))
                {
                    if (!string.IsNullOrEmpty(batteryHealthpercentage))
                    {
                        batteryHealthpercentage = batteryHealth + "<br /><br />" + batteryHealthpercentage;
                        hardDiskInfo += CreateNewElement(GetCultureValueByKey("BatteryHealth"), "", batteryHealthpercentage, "", commandHealth2, false);
                    }
                    else
                    {
                        hardDiskInfo += CreateNewElement(GetCultureValueByKey("BatteryHealth"), "", batteryHealth, "", commandHealth, false);
                    }
                }

                /*remove BCF if its NO BATTERY*/
                if (!batteryLife.Equals(GetCultureValueByKey("NoBattery")) || !string.IsNullOrEmpty(batteryHealth))
                {
                    // The BCF row needs a non-empty Link. It is drawn when BatteryLife differs
                    // from the localized NoBattery text or when internal health exists. It passes
                    // result "Battery", so it has no ball and may get the Change settings link.
                    if (!string.IsNullOrEmpty(batteryLink))
                    {
                        hardDiskInfo += CreateNewElement(GetCultureValueByKey("BatteryBCF"), "Battery", bcfMessage, commandBCF, batteryType, false);
                    }
                }
            }
            else if (performanceOn.Equals("2"))
            {
                // State "2": the whole hardware column is just the not-available row with the
                // MainMenu help topic.
                string notAvail = GetCultureValueByKey("PerformanceMonitornotavail");
                hardDiskInfo += CreateNewElement(GetCultureValueByKey("PerformanceMonitor"), "", notAvail, "", "MainMenu", false);
                return;

            }
            else
            {
                // State "0": a disabled row with result "104", which in standalone mode adds the
                // RecoverPerformance link before the help link.
                string disabled = GetCultureValueByKey("PerformanceMonitordisabled");
                hardDiskInfo += CreateNewElement(GetCultureValueByKey("PerformanceMonitor"), "104", disabled, "", "MainMenu", false);
            }
        }

        /// <summary>
        /// Builds the usage column from every Performance element, whatever the value of
        /// performanceOn. Each check child gets its own row with last-month and this-month usage.
        /// Then come rows for most used apps, CPU-intensive programs, background programs (VOA
        /// only), application failures and Windows failures. Help topics fall back to
        /// UsagePerformance when the attribute is empty, and stay MainMenu when no such child
        /// exists.
        /// </summary>
        private void GetPerformance()
        {
            int childsNum = 0;
            int attrNum = 0;
            string lastMonthUsage = string.Empty;
            string thisMonthUsage = string.Empty;
            string busy = string.Empty;
            string taskName = string.Empty;
            string mostFre = string.Empty;
            string mostBusy = string.Empty;
            string appCrash = string.Empty;
            string winCrash = string.Empty;
            string usageHelpTopic = "MainMenu";
            string winCrashHelpTopic = "MainMenu";
            string mostFreHelpTopic = "MainMenu";
            string busyHelpTopic = "MainMenu";
            string appCrashHelpTopic = "MainMenu";
            string mostBusyHelpTopic = "MainMenu";

            float appCrashNum = 0;
            float winCrashNum = 0;
            KeyUtilities.XMLWrapper temp = new KeyUtilities.XMLWrapper();
            KeyUtilities.XMLWrapper temp2 = new KeyUtilities.XMLWrapper();

            for (childsNum = 0; childsNum < reportXML.NumChildren; childsNum++)
            {
                temp = reportXML.GetChild(childsNum);
                if (temp.Tag.Equals("Performance"))
                {
                    for (attrNum = 0; attrNum < temp.NumChildren; attrNum++)
                    {
                        temp2 = temp.GetChild(attrNum);
                        //Usage
                        if (temp2.Tag.Equals("check"))
                        {
                            lastMonthUsage = temp2.GetAttrValue("Result1");
                            thisMonthUsage = temp2.GetAttrValue("Result2");
                            taskName = temp2.GetAttrValue("Task");
                            usageHelpTopic = temp2.GetAttrValue("HelpTopic");
                            if( string.IsNullOrEmpty(usageHelpTopic) )
                            {
                                usageHelpTopic = "UsagePerformance";
                            }
                            performance = performance + CreateNewElement(taskName, "", GetCultureValueByKey("LastMonthUsage") + " = " + lastMonthUsage + "<br>" + GetCultureValueByKey("ThisMonthUsage") + " = " + thisMonthUsage, "", usageHelpTopic, false);
                        }
                        if (temp2.Tag.Equals("busyproc"))
                        {
                            // Busy, most-used and background names are collected one per line; the
                            // help topic of the last matching child is the one used.
                            busy = busy + temp2.GetAttrValue("Name") + "<br>";
                            busyHelpTopic = temp2.GetAttrValue("HelpTopic");
                            if (string.IsNullOrEmpty(busyHelpTopic))
                            {
                                busyHelpTopic = "UsagePerformance";
                            }
                        }
                        if (temp2.Tag.Equals("mostInv"))
                        {
                            mostFre = mostFre + temp2.GetAttrValue("Name") + "<br>";
                            mostFreHelpTopic = temp2.GetAttrValue("HelpTopic");
                            if (string.IsNullOrEmpty(mostFreHelpTopic))
                            {
                                mostFreHelpTopic = "UsagePerformance";
                            }
                        }
                        if (temp2.Tag.Equals("mostBusyBack"))
                        {
                            mostBusy = mostBusy + temp2.GetAttrValue("Name") + "<br>";
                            mostBusyHelpTopic = temp2.GetAttrValue("HelpTopic");
                            if (string.IsNullOrEmpty(mostBusyHelpTopic))
                            {
                                mostBusyHelpTopic = "UsagePerformance";
                            }
                        }
                        if (temp2.Tag.Equals("TotalCrashApp"))
                        {
                            appCrash = appCrash + GetCultureValueByKey("Totalapplicationfailureslastmonth") + " = " + temp2.GetAttrValue("crashNow") +"<br>"+ GetCultureValueByKey("Totalapplicationfailurestwomonthsago") + " = " + temp2.GetAttrValue("crashBefore");
                            // crashNow must parse as a float in the current culture. The sums
                            // across elements decide below whether the failure rows get the
                            // problem-reports link.
                            appCrashNum += float.Parse(temp2.GetAttrValue("crashNow"));
                            appCrashHelpTopic = temp2.GetAttrValue("HelpTopic");
                            if (string.IsNullOrEmpty(appCrashHelpTopic))
                            {
                                appCrashHelpTopic = "UsagePerformance";
                            }
                        }
                        if (temp2.Tag.Equals("TotalWindowCrash"))
                        {
                            winCrash = winCrash + GetCultureValueByKey("TotalWindowsfailureslastmonth") + " = " + temp2.GetAttrValue("crashNow") + "<br>";
                            winCrashNum += float.Parse(temp2.GetAttrValue("crashNow"));
                            winCrashHelpTopic = temp2.GetAttrValue("HelpTopic");
                            if (string.IsNullOrEmpty(winCrashHelpTopic))
                            {
                                winCrashHelpTopic = "UsagePerformance";
                            }
                        }
                    }
                }
            }
            performance = performance + CreateNewElement(GetCultureValueByKey("MostFrequentlyUsedApplications"), "", mostFre, "", mostFreHelpTopic, false);
            performance = performance + CreateNewElement(GetCultureValueByKey("MostCPUIntensivePrograms"), "", busy, "", busyHelpTopic, false);
            if (currentregion.Equals("VOA"))
            {
                performance = performance + CreateNewElement(GetCultureValueByKey("MostIntensiveBackgroundPrograms"), "", mostBusy, "", mostBusyHelpTopic, false);
            }

            // Fewer than two application failures give a plain row. Two or more get a link that
            // hands windowsCrash to LaunchApp, but only in standalone mode. For example, crashNow
            // 1 gives a plain row and 3 gives the link.
            if (appCrashNum < 2.0)
            {
                performance = performance + CreateNewElement(GetCultureValueByKey("AppFail"), "", appCrash, "", appCrashHelpTopic, false);
            }
            else
            {
                if (!bExportFlg)
                {
                    performance = performance + CreateNewElement(GetCultureValueByKey("AppFail"), "", (appCrash + @"<br><a href=""javascript:LaunchApp('" + windowsCrash + @"')"">" + GetCultureValueByKey("MicrosoftProblemandSolutions") + "</a>"), "", appCrashHelpTopic, false);
                }
                else
                {
                    performance = performance + CreateNewElement(GetCultureValueByKey("AppFail"), "", appCrash, "", appCrashHelpTopic, false);
                }
            }

            // Windows failures use the same threshold. winCrash already ends in "<br>", so its
            // link needs no leading break, while the application row adds one.
            if (winCrashNum < 2.0)
            {
                performance = performance + CreateNewElement(GetCultureValueByKey("WinFail"), "", winCrash, "", winCrashHelpTopic, false);
            }
            else
            {

                if (!bExportFlg)
                {
                    performance = performance + CreateNewElement(GetCultureValueByKey("WinFail"), "", (winCrash + @"<a href=""javascript:LaunchApp('" + windowsCrash + @"')"">" + GetCultureValueByKey("MicrosoftProblemandSolutions") + "</a>"), "", winCrashHelpTopic, false);
                }
                else
                {
                    performance = performance + CreateNewElement(GetCultureValueByKey("WinFail"), "", winCrash, "", winCrashHelpTopic, false);
                }
            }
        }

        /// <summary>
        /// Renders one row for each check under the first VC whose Task is in task, in XML order,
        /// not array order. The command is Link*Arg*Task with spaces as %20. A check that matches
        /// two entries of task would be rendered twice.
        /// </summary>
        private string ShowReport(string[] task, bool suppressRed)
        {
            int childsNum = 0;
            string reportItems = string.Empty;
            string taskName = string.Empty;
            string result = string.Empty;
            string description = string.Empty;
            string command = string.Empty;
            string helpTopic = string.Empty;

            KeyUtilities.XMLWrapper vcGet = reportXML.GetNthChildWithTag("VC", 0);
            KeyUtilities.XMLWrapper checkItem = new KeyUtilities.XMLWrapper();
            reportItems = "";
            for (childsNum = 0; childsNum < vcGet.NumChildren; childsNum++)
            {
                checkItem = vcGet.GetChild(childsNum);
                if (checkItem.Tag.Equals("check"))
                {
                    for (int icount = 0; icount < task.Length; icount++)
                    {
                        if (checkItem.GetAttrValue("Task").Equals(task[icount]))
                        {
                            taskName = checkItem.GetAttrValue("Task");
                            result = checkItem.GetAttrValue("Result");
                            description = checkItem.GetAttrValue("Description");
                            string clicked = checkItem.GetAttrValue("Clicked");
                            command = checkItem.GetAttrValue("Link") + "*" + checkItem.GetAttrValue("Arg") + "*" + taskName;
                            command = command.Replace(" ", "%20");
                            helpTopic = checkItem.GetAttrValue("HelpTopic");
                            #region "For Clicked result"
                            // An item whose Clicked is not "0" is shown as result "0" with the
                            // localized itemReviewed text, so it gets a green ball and only the
                            // help link, whatever its real result.
                            if (!clicked.Equals("0"))
                            {
                                result = "0";
                                description = GetCultureValueByKey("itemReviewed");
                            }
                            reportItems = reportItems + CreateNewElement(taskName, result, description, command, helpTopic, suppressRed);
                            #endregion
                        }
                    }
                }
            }
            return reportItems;
        }

        /// <summary>
        /// Every child of each top-level VHD element adds two lines: the task name, then a ball and
        /// a status text. The ball is green with the legendimmediateattention text only when
        /// OverallResult is exactly "Pass", otherwise yellow with NeedAttention. The lines are
        /// returned as one "VHD" row, or "" when there are no children.
        /// </summary>
        private string GetVHDInfo()
        {
            int childsNum = 0;
            int icount = 0;
            int vhdItemNum = 0;
            string VHDTaskResult = string.Empty;
            KeyUtilities.XMLWrapper temp = new KeyUtilities.XMLWrapper();
            KeyUtilities.XMLWrapper temp2 = new KeyUtilities.XMLWrapper();
            for (childsNum = 0; childsNum < reportXML.NumChildren; childsNum++)
            {
                temp = reportXML.GetChild(childsNum);
                if (temp.Tag.Equals("VHD"))
                {
                    for (icount = 0; icount < temp.NumChildren; icount++)
                    {
                        vhdItemNum++;
                        temp2 = temp.GetChild(icount);
                        string imgPath = string.Empty;
                        string resultInfo = string.Empty;
                        if (temp2.GetAttrValue("OverallResult").Equals("Pass"))
                        {
                            imgPath = "images\\green.png";
                            resultInfo = GetCultureValueByKey("legendimmediateattention");
                        }
                        else
                        {
                            imgPath = "images\\yellow.png";
                            resultInfo = GetCultureValueByKey("NeedAttention");
                        }
                        VHDTaskResult = VHDTaskResult + temp2.GetAttrValue("Task") + "<br>";
                        VHDTaskResult = VHDTaskResult + "<img src=\"" + imgPath + "\">&nbsp;" + resultInfo + "<br>";
                    }
                }
            }
            if (vhdItemNum > 0)
            {
                return CreateNewElement(GetCultureValueByKey("PELVOVANHardwareDiagnostics"), "VHD", VHDTaskResult, "", "", false);
            }
            return "";
        }
		
        //**
        //* @brief  For Get DPI number
        //*
        //* @return dpi
        //*
        //* @date   2012/06/26 New for screen dpi setting.
        //*/
        private int GetDPI()
        {
            // LOGPIXELSX is GDI's index for horizontal pixels per logical inch. A temporary Panel
            // supplies a window handle so a screen device context can be taken; it is released
            // before the Graphics and Panel are disposed.
            const int LOGPIXELSX = 88;
            Panel p = new Panel();
            Graphics g = Graphics.FromHwnd(p.Handle);
            IntPtr dc = g.GetHdc();

            int dpi = GetDeviceCaps(dc, LOGPIXELSX);
            g.ReleaseHdc(dc);
            g.Dispose();
            p.Dispose();
            return dpi;
            
        }

        private void SetFontSize()
        {
            int dpi = GetDPI();
            // Scales the point sizes by 96/dpi and truncates them. At 96 dpi the defaults 9, 10
            // and 12 stay. At 120 dpi the factor is 0.8, giving 7pt, 8pt and 9pt.
            double size = (double)96 / dpi;
            fontsize = ((int)(9.0 * size)).ToString() + "pt";
            fontsize2 = ((int)(10.0 * size)).ToString() + "pt";
            fontsize3 = ((int)(12.0 * size)).ToString() + "pt";
        }
		
        //**
        //* @brief  Add all html script at the begining of text.
        //*
        //* @return false The template could not be read
        //*
        //* @date   2010/12/29  New.
        //*/
        private bool LoadReportTemp(bool bUsingVCTemp)
        {
            // The template is appended to htmlText, which nothing clears. One instance therefore
            // builds one page, since a second GenerateHtml call would hold two templates.
            try
            {
                if (bUsingVCTemp)
                {
                    // Template paths are relative to the working directory; if reading fails, the
                    // catch returns false and htmlText has no template.
                    using (StreamReader sr = new StreamReader(REPORT_TEMP_PATH))
                    {
                        htmlText.Append(sr.ReadToEnd());
                        sr.Close();
                    }
                }
                else
                {
                    using (StreamReader sr = new StreamReader(REPORT_TEMP_RES_PATH))
                    {
                        htmlText.Append(sr.ReadToEnd());
                        sr.Close();
                    }
                }
               
            }
            catch
            {
                return false;
            }

            return true;
        }
		
        //**
        //* @brief  Replaces the main section of the template.
        //*
        //* @date   2010/12/27  New.
        //*/
        private void ReplaceTemplate(bool bUsingVCTemp)
        {
            // Fills the template in this order: font family, report path and region, localized
            // labels, generated sections, group colors, font sizes, then support buttons.
            // StringBuilder.Replace changes every occurrence. The section generators append to
            // fields and advance globalCounter, so their call order decides row numbering.
            string esupportButton = string.Empty;
            string reportfilename = string.Empty;
            string legendNoattention = string.Empty;

            #region Chenge font family
            // Culture xml can overwride fontFamily
            if (strLocal.ContainsKey("OptionalFontFamily") && !string.IsNullOrEmpty(GetCultureValueByKey("OptionalFontFamily")))
            {
                // A non-empty OptionalFontFamily value in the culture table replaces the default
                // Trebuchet MS.
                fontFamily = GetCultureValueByKey("OptionalFontFamily");
            }
            #endregion

            #region Replace main elements
            // Replace font family to avoid grrabled characters in Chinese or Korean
            htmlText.Replace("$fontFamily$", fontFamily);
            
            reportfilename = VCPathManager.ReportFolderPath + reportFileName;
            reportfilename = reportfilename.Replace("\\", "/");
            htmlText.Replace("$reportFileName$", reportfilename);
            htmlText.Replace("$currentregion$", currentregion);
            GetAndReplaceCulture("$PELVOVANCareTitle$", "PELVOVANCareTitle"); 
            GetAndReplaceCulture("$ReportDate$", "ReportDate");
            GetAndReplaceCulture("$PerformanceTitle$", "PerformanceTitle");
            GetAndReplaceCulture("$CheckUpTitle$", "CheckUpTitle");
            GetAndReplaceCulture("$Startup$", "Startup");
            GetAndReplaceCulture("$Usage$", "Usage");
            GetAndReplaceCulture("$Security$", "Security");
            GetAndReplaceCulture("$Settings$", "Settings");
            GetAndReplaceCulture("$Updates$", "Updates");
            GetAndReplaceCulture("$Maintenance$", "Maintenance");
            GetAndReplaceCulture("$PELVOVANCareReport$", "PELVOVANCareReport");
            GetAndReplaceCulture("$immediateattention$", "immediateattention");
            GetAndReplaceCulture("$haveaproblem$", "haveaproblem");
            GetAndReplaceCulture("$Noattention$", "Noattention");
            GetAndReplaceCulture("$AdvanceBtn$", "AdvanceBtn");
            GetAndReplaceCulture("$BackBtn$", "BackBtn");
            GetAndReplaceCulture("$GoMaintenance$", "GoMaintenance");
            GetAndReplaceCulture("$HTMLEsupport$", "HTMLEsupport");
            GetAndReplaceCulture("$itemReviewed$", "itemReviewed");
            //Security
            GetAndReplaceCulture("$Firewall$", "Firewall");
            GetAndReplaceCulture("$Antispyware$", "Antispyware");
            GetAndReplaceCulture("$Antivirus$", "Antivirus");
            GetAndReplaceCulture("$Internetsecuritysettings$", "Internetsecuritysettings");
            GetAndReplaceCulture("$UserAccountControlsettings$", "UserAccountControlsettings");
            GetAndReplaceCulture("$InternetConnectivity$", "InternetConnectivity");
            GetAndReplaceCulture("$WindowsAutomaticUpdatesettings$", "WindowsAutomaticUpdatesettings");
            GetAndReplaceCulture("$DeviceManager$", "DeviceManager");
            //Updates
            GetAndReplaceCulture("$PELVOVANUpdate$", "PELVOVANUpdate");
            GetAndReplaceCulture("$WindowsUpdate$", "WindowsUpdate");
            GetAndReplaceCulture("$SelfHeal$", "SelfHeal");
            //Maintenance
            GetAndReplaceCulture("$MyMemoryCenter$", "MyMemoryCenter");
            GetAndReplaceCulture("$BackupFiles$", "BackupFiles");
            GetAndReplaceCulture("$Windowsrestorepoint$", "Windowsrestorepoint");
            GetAndReplaceCulture("$DiskDefrag$", "DiskDefrag");
            GetAndReplaceCulture("$DiskCleaner$", "DiskCleaner");
            GetAndReplaceCulture("$RegistryDefrag$", "RegistryDefrag");
            GetAndReplaceCulture("$RegistryCleaner$", "RegistryCleaner");
            GetAndReplaceCulture("$CreateRDVD$", "CreateRDVD");
            GetAndReplaceCulture("$legendimmediateattention$", "legendimmediateattention");
            GetAndReplaceCulture("$legendhaveaproblem$", "legendhaveaproblem");
            
            //Only refresh when after it is run in standalone mode.
            if (!bExportFlg)
            {
                // Standalone pages run refresh(); export pages get an empty start function.
                htmlText.Replace("$startFunction$", "refresh();");
            }
            else
            {
                htmlText.Replace("$startFunction$", "");
            }

            // Only VOA gets a third legend cell with the red ball and the legendNoattention text;
            // otherwise the placeholder is removed.
            if (currentregion.Equals("VOA"))
            {
                legendNoattention = "<td class=\"infoparagraphsmall2\" style=\"vertical-align:middle; text-align:right;\"width=\"5%\"><img style=\"vertical-align:middle;\" src=\"images/red.png\" alt=\"\" /> = " + GetCultureValueByKey("legendNoattention") + @"</td>";

            }
            htmlText.Replace("$legendNoattention$", legendNoattention);

            /*Load system info*/
            KeyUtilities.XMLWrapper temp = reportXML.GetChildWithTag("VC");
            // The model comes from the Name attribute of VC's first child and the date from VC's
            // own Date attribute, so VC needs at least one child.
            htmlText.Replace("$modelValue$", temp.GetChild(0).GetAttrValue("Name"));
            htmlText.Replace("$dateValue$", temp.GetAttrValue("Date"));

            // Each generator fills its field before the matching placeholder is replaced. The
            // fields start empty, so each section appears once.
            GetStartupInfo();
            htmlText.Replace("$startupInfor$", startupInfor);
            GetStartupAdvanceInfo();
            htmlText.Replace("$startupAdvanceInfo$", startupAdvanceInfor);
            GetHardDiskInfo();
            htmlText.Replace("$hardDiskInfo$", hardDiskInfo);
            GetPerformance();
            htmlText.Replace("$performance$", performance);
            // Security and settings rows can show red. Updates and maintenance pass suppressRed,
            // so their problems show yellow. The VHD row is appended to the maintenance section.
            securityInfor = ShowReport(security, false);
            htmlText.Replace("$securityInfor$", securityInfor);
            settingsInfo = ShowReport(settings, false);
            htmlText.Replace("$settingsInfo$", settingsInfo);
            updatesInfo = ShowReport(updates, true);
            htmlText.Replace("$updatesInfo$", updatesInfo);
            maintenanceInfo = ShowReport(maintenance, true);
            maintenanceInfo = maintenanceInfo + GetVHDInfo();
            htmlText.Replace("$maintenanceInfo$", maintenanceInfo);

            //check item status
            ShowColor();
            // Only ShowColor's color fields are used here. Its count is ignored, and its load
            // check passes because GenerateHtml tested bSourceFileLoaded first.
            htmlText.Replace("$securitycolor$", securitycolor);
            htmlText.Replace("$settingscolor$", settingscolor);
            htmlText.Replace("$updatescolor$", updatescolor);
            htmlText.Replace("$maintenancecolor$", maintenancecolor);

            // SetFontSize runs for both templates, but its DPI-scaled sizes reach only the VC
            // template. The RES template always gets 7pt, 8pt and 10pt.
            SetFontSize();
            if (bUsingVCTemp)
            {
                htmlText.Replace("$fontsize$", fontsize);
                htmlText.Replace("$fontsize2$", fontsize2);
                htmlText.Replace("$fontsize3$", fontsize3);
            }
            else
            {
                htmlText.Replace("$fontsize$", fontsizeRes);
                htmlText.Replace("$fontsize2$", fontsize2Res);
                htmlText.Replace("$fontsize3$", fontsize3Res);
            }

            #endregion

            #region "Only show on VOA"
            if (!bExportFlg)
            {
                if (currentregion.Equals("VOA"))
                {
                    // The support button appears only in standalone VOA pages. The second
                    // placeholder gets a copy with id esupportdiv2. In every other case both
                    // placeholders are emptied.
                    esupportButton = @"<div id=""esupportdiv"" z-index:1000><a href=""javascript:eSupportLink();""><img onmouseout=""javascript:this.src='images/esupport.png'""onmouseover=""javascript:this.src='images/esupport_over.png'""src=""images/esupport.png""/></a></div>";
                    

                }
            }
            htmlText.Replace("$esupport$", esupportButton);
            if (!bExportFlg)
            {
                if (currentregion.Equals("VOA"))
                {
                    esupportButton = @"<div id=""esupportdiv2"" z-index:1000><a href=""javascript:eSupportLink();""><img onmouseout=""javascript:this.src='images/esupport.png'""onmouseover=""javascript:this.src='images/esupport_over.png'""src=""images/esupport.png""/></a></div>";
                    

                }
            }
            htmlText.Replace("$esupport2$", esupportButton);

            #endregion

        }

        /// <summary>
        /// Replaces every occurrence of code with the localized value, or removes it when the key
        /// is missing.
        /// </summary>
        private void GetAndReplaceCulture(string code, string key)
        {
            string value = GetCultureValueByKey(key);
            htmlText.Replace(code, value);
        }
		
        //**
        //* @brief  For only VC copy image file to folder.
        //*
        //* @date   2010/12/27  New.
        //*/
        private void CopyImageFiles()
        {
            // Copies every file of the relative html\images folder, without subfolders, into
            // imagesPath. An existing target folder is first deleted with its contents, so earlier
            // files there are lost and the copies cannot collide. Any exception goes to
            // GenerateHtml's catch.
            DirectoryInfo d = new DirectoryInfo(IMAGES_PATH);
            FileInfo[] files = d.GetFiles();
            if (Directory.Exists(imagesPath))
            {
                Directory.Delete(imagesPath, true);
                Directory.CreateDirectory(imagesPath);
            }
            else
            {
                Directory.CreateDirectory(imagesPath);
            }
            foreach (FileInfo file in files)
            {
                File.Copy(IMAGES_PATH + @"\" + file.Name, imagesPath + @"\" + file.Name);
            }
        }

        public bool CheckRemainingSpace(ref UInt64 requirementSize)
        {
            bool isEnough = true;

            UInt64 freeBytesAvailableToCaller, totalBytes, freeBytesAvailable;

            // The drive root is the text before the first ':' plus ":\". For example,
            // D:\out\r.html gives D:\.
            string driveStr = generationHTMLPath.Split(':')[0] + ":\\";
            DirectoryInfo d = new DirectoryInfo(IMAGES_PATH);
            FileInfo[] files = d.GetFiles();

            GetDiskFreeSpaceEx(driveStr, out freeBytesAvailableToCaller, out totalBytes, out freeBytesAvailable);

            foreach (FileInfo file in files)
            {
                // Adds each image file's length plus 2 to the HTML length the caller passed in.
                // For example, 50,000 plus images of 10,000 and 20,000 bytes gives 80,004.
                requirementSize += (UInt64)(file.Length + 2);
            }

            // Only export mode compares against free space; standalone mode always returns true
            // but still returns the summed size through the ref parameter.
            if (bExportFlg)
            {
                if (freeBytesAvailableToCaller < requirementSize)
                    isEnough = false;
            }

            return isEnough;
        }
        
        //**
        //* @brief  Write all string to html file.
        //*
        //* @return true Write successfully
        //* @let    false Failed
        //*
        //* @date   2010/12/27  New.
        //*/
        public bool GenerateHtml(bool bUsingVCTemp)
        {
            bool retBool = false;
            // Returns false when the source XML failed to load, the template can't be read, space
            // is short or the images or the HTML can't be written.
            if (!bSourceFileLoaded)
            {
                return retBool;
            }
            // The steps run in order: template, placeholders, space check, images, file. A failure
            // at any of them returns false.
            UInt64 requirementSize = 0;
            int requiredKBytes = 0;
            string spaceMessage = string.Empty;
            VCCommonFunc commonFunc = VCCommonFunc.Instance;

            if (!LoadReportTemp(bUsingVCTemp))
            {
                return retBool;
            }
            // Placeholders are filled before the space check, so the measured length is that of
            // the finished page, counted in characters.
            ReplaceTemplate(bUsingVCTemp);
            requirementSize = (UInt64)htmlText.Length;
            if (CheckRemainingSpace(ref requirementSize) == false)
            {
                // The amount shown is the sum divided by 1024, truncated, plus 3. For example,
                // 80,004 gives 78 + 3 = 81KB. It fills {0} of the InSufficientSpace resource text.
                requiredKBytes = Convert.ToInt32((requirementSize) / 1024) + 3;
                spaceMessage = string.Format(commonFunc.ReadResourceValue("PELVOVANResource", "InSufficientSpace"), requiredKBytes.ToString() + "KB");
                MessageBox.Show(spaceMessage);
                return retBool;
            }
            try
            {
                CopyImageFiles();
                // The images are copied before the HTML is written; a failure in either step
                // leaves retBool false.
                StreamWriter sw = new StreamWriter(generationHTMLPath);

                using (sw)
                {
                    // WriteLine writes the StringBuilder's text and a newline, using
                    // StreamWriter's default UTF-8 encoding.
                    sw.WriteLine(htmlText);
                    sw.Flush();
                    sw.Close();
                }
                // reportXML is cleared only after a successful write; on the earlier returns it
                // stays loaded.
                reportXML.Clear();
                retBool = true;
            }
            catch
            {

            }
            return retBool;
            
        }

        //**
        //* @brief  Update HTML Report index.
        //*
        //* @return true Write successfully
        //* @let    false Failed
        //*
        //* @date   2011/03/15  New.
        //*/
        public bool UpdateHTMLIndex(string xmlFileName, string nodeFileName, string version, string language, string date, ref KeyUtilities.XMLWrapper xmlOCC)
        {
            // Loads the index into xmlOCC and an XmlDocument. Entries whose ID is 25
            // (MAXHTMLREPNUM) or more are deleted, every remaining ID goes up by one, and a new
            // report with ID 1 is inserted first before saving. For example, IDs 1 to 25 lose 25,
            // become 2 to 25, and the new entry is 1, so at most 25 remain.
            bool bRet = false;

            try
            {
                XmlDocument indexDocument = new XmlDocument();
                // With an empty file name nothing is loaded, DocumentElement is null, and the next
                // access throws into the catch, so the method returns false.
                if (!string.IsNullOrEmpty(xmlFileName))
                {
                    xmlOCC.LoadXmlFile(xmlFileName);
                    indexDocument.Load(xmlFileName);
                }

                XmlNode rootNode = indexDocument.DocumentElement;
                int iNumNode = rootNode.ChildNodes.Count;

                int iDelNum = 0;
                int iNewNum = 0;

                string strID = string.Empty;

                for (int i = 0; i < iNumNode; i++)
                {
                    // Deletions are driven by the unchanged XmlDocument, so removing nodes from
                    // xmlOCC doesn't shift this loop. Every child of the root must be an element
                    // with an ID attribute.
                    strID = rootNode.ChildNodes.Item(i).Attributes["ID"].Value;
                    if (!string.IsNullOrEmpty(strID))
                    {
                        // A non-numeric ID makes int.Parse throw, which sends control to the catch
                        // and deletes the index.
                        if (int.Parse(strID) >= MAXHTMLREPNUM)
                        {
                            iDelNum = 0;
                            xmlOCC.DeleteChild("ID", strID, ref iDelNum);
                        }
                    }
                }

                int iNumChild = xmlOCC.NumChildren;
                for (int i = 0; i < iNumChild; i++)
                {
                    strID = xmlOCC.GetChild(i).GetAttrValue("ID");
                    if (!string.IsNullOrEmpty(strID))
                    {
                        // IDs are shifted before the insert so the new report can take ID 1.
                        iNewNum = int.Parse(strID) + 1;
                        xmlOCC.GetChild(i).UpdateAttribute("ID", iNewNum.ToString());
                    }
                }

                // NewChildToFirst puts the new report ahead of the existing entries, with version,
                // file name, language and date as child elements.
                KeyUtilities.XMLWrapper newReport = xmlOCC.NewChildToFirst("report", string.Empty);
                newReport.AddAttribute("ID", "1");
                newReport.NewChild("version", version);
                newReport.NewChild("file_name", nodeFileName);
                newReport.NewChild("language", language);
                newReport.NewChild("date", date);

                xmlOCC.SaveXmlForUpdate(xmlFileName);


                bRet = true;
            }
            catch
            {
                // On any failure the whole index file is deleted, not just the change.
                if (File.Exists(xmlFileName))
                {
                    File.Delete(xmlFileName);
                }

            }
            // The log line is written whether or not the update succeeded.
            VCLogFile.OutPutLogToFile(VCConstants.strHTMLProcess, "HtmlReport.cs/UpdateHTMLIndex/pass/LogFilePath=" + xmlFileName);
            return bRet;
        }

    }
}

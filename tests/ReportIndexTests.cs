/*
 * Tests UpdateHTMLIndex on index files written to the temp folder. One test checks that a new
 * report goes in as ID 1 ahead of the old entries, now renumbered. It looks at both the saved file
 * and the XMLWrapper passed by ref, and checks that a pass line is logged. The other test checks
 * that an index which isn't XML makes the call fail and removes the file.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using Xunit;

namespace VCUtility.Tests
{
    public class ReportIndexTests
    {
        private static string IndexFile(string content)
        {
            // A GUID in the name keeps the index files of separate tests and runs apart.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "-index.xml");
            File.WriteAllText(path, content);
            return path;
        }

        [Fact]
        public void NewReportComesFirstAndTheIndexKeepsTwentyFive()
        {
            StringBuilder reports = new StringBuilder("<reports>");
            for (int id = 1; id <= 25; id++)
            {
                reports.AppendFormat(@"<report ID=""{0}""><file_name>old{0}.html</file_name></report>", id);
            }
            string indexFile = IndexFile(reports.Append("</reports>").ToString());
            KeyUtilities.XMLWrapper index = new KeyUtilities.XMLWrapper();

            Assert.True(new HTMLReport().UpdateHTMLIndex(indexFile, "new.html", "2.1", "en-US", "2026/12/13", ref index));

            XmlDocument saved = new XmlDocument();
            saved.Load(indexFile);
            XmlNodeList entries = saved.DocumentElement.ChildNodes;
            // Starting from 25 entries and adding one still leaves 25: old25 is dropped and old1
            // to old24 become IDs 2 to 25.
            Assert.Equal(25, entries.Count);
            Assert.Equal("1", entries[0].Attributes["ID"].Value);
            Assert.Equal("2.1", entries[0]["version"].InnerText);
            Assert.Equal("new.html", entries[0]["file_name"].InnerText);
            Assert.Equal("en-US", entries[0]["language"].InnerText);
            Assert.Equal("2026/12/13", entries[0]["date"].InnerText);
            for (int i = 1; i < 25; i++)
            {
                Assert.Equal((i + 1).ToString(), entries[i].Attributes["ID"].Value);
                Assert.Equal("old" + i + ".html", entries[i]["file_name"].InnerText);
            }
            // The ref wrapper holds the updated index, so a caller can read it without loading the
            // file again.
            Assert.Equal(25, index.NumChildren);
            Assert.Equal("1", index.GetChild(0).GetAttrValue("ID"));
            Assert.NotNull(index.GetChild(0).FindChild("file_name"));
            Assert.Equal("2", index.GetChild(1).GetAttrValue("ID"));

            // VCLogFile writes under Log beside the test binaries, in a file named after the
            // HTMLProcess category.
            string log = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", VCConstants.strHTMLProcess + ".log"));
            Assert.Contains("UpdateHTMLIndex/pass/LogFilePath=" + indexFile, log);
        }

        [Fact]
        public void IndexThatIsNotXmlIsDeleted()
        {
            string indexFile = IndexFile("not an index");
            KeyUtilities.XMLWrapper index = new KeyUtilities.XMLWrapper();

            Assert.False(new HTMLReport().UpdateHTMLIndex(indexFile, "new.html", "2.1", "en-US", "2026/12/13", ref index));
            Assert.False(File.Exists(indexFile));
        }
    }
}

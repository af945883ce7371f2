/*
 * Checks that XsdValidation, given a file path and a schema path, sets Result to true only for a
 * file that meets the schema. Each case writes its files to the temp folder under fixed names, so
 * a later run overwrites them.
 */
using System.IO;
using Xunit;

namespace VCUtility.Tests
{
    public class XsdValidationTests
    {
        /// <summary>
        /// Requires a root report element whose ID attribute is an integer.
        /// </summary>
        private const string Schema = @"<xs:schema xmlns:xs=""http://www.w3.org/2001/XMLSchema"">
  <xs:element name=""report""><xs:complexType><xs:attribute name=""ID"" type=""xs:int"" use=""required"" /></xs:complexType></xs:element>
</xs:schema>";

        private static string Write(string name, string text)
        {
            string path = Path.Combine(Path.GetTempPath(), "vcutility-xsd-" + name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void FileThatMeetsTheSchemaIsValid()
        {
            Assert.True(new XsdValidation(Write("good.xml", @"<report ID=""1"" />"), Write("schema.xsd", Schema)).Result);
            // A schema with a target namespace, and a file in that namespace.
            string namespaced = Schema.Replace("<xs:schema ", @"<xs:schema targetNamespace=""urn:report"" ");
            Assert.True(new XsdValidation(Write("ns.xml", @"<report xmlns=""urn:report"" ID=""1"" />"), Write("ns.xsd", namespaced)).Result);
        }

        [Fact]
        public void FileThatBreaksTheSchemaIsNotValid()
        {
            // The value one is not an xs:int, so the required ID fails its type.
            Assert.False(new XsdValidation(Write("bad.xml", @"<report ID=""one"" />"), Write("schema.xsd", Schema)).Result);
        }

        [Fact]
        public void MissingFileOrEmptyPathIsNotValid()
        {
            string xsd = Write("schema.xsd", Schema);
            // Write never creates a file with this name, so the path points at no file.
            Assert.False(new XsdValidation(Path.Combine(Path.GetTempPath(), "vcutility-xsd-none.xml"), xsd).Result);
            Assert.False(new XsdValidation("", xsd).Result);
        }
    }
}

/*
 * Tests the XPath-driven FLibXML helpers on small in-memory documents: adding nodes by mode,
 * reading, changing and deleting nodes and attributes, and building a path back to a node. Also
 * covered are FLibParameters and FLibConfiguration. The helpers take the document by ref, and the
 * tests chain calls so that later paths see the changes of earlier ones. Attribute arguments are
 * name=value strings split at the first equals sign, so values may hold further equals signs.
 * Changing helpers are expected to return false when their path matches nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Xunit;

namespace FuncLib.Tests
{
    public class XmlTests
    {
        [Fact]
        public void NodesAreAddedWhereTheXPathAndModeSay()
        {
            // The new document holds only the root element; OuterXml at the end shows no
            // declaration.
            XmlDocument doc = FLibXML.XMLDocumentNew("sites");

            // false keeps the text as plain text, while true in the next call wraps it in CDATA;
            // Append adds the node as the last child of the match.
            Assert.True(FLibXML.XMLNodeAdd(ref doc, "sites", "site", "Main", new[] { "code=P01", "server=" + FLibXML.EscapeAttributeValue("sccm 01") }, false, FLibXMLModes.Append));
            // sites/site matches the first site, so the new CDATA site goes in front of Main and
            // becomes site[1].
            Assert.True(FLibXML.XMLNodeAdd(ref doc, "sites/site", "site", "<lab>", true, FLibXMLModes.InsertBefore));
            // After that insert, site[2] is the original Main site, and the note element goes
            // right after it.
            Assert.True(FLibXML.XMLNodeAdd(ref doc, "sites/site[2]", "note", FLibXMLModes.InsertAfter));
            // The value is added as markup, so raw gets a child element a rather than escaped
            // text.
            Assert.True(FLibXML.XMLElementAdd(ref doc, "sites/note", "raw", "<a>1</a>"));
            // A path that matches nothing returns false and leaves the document as it was.
            Assert.False(FLibXML.XMLNodeAdd(ref doc, "sites/missing", "site", FLibXMLModes.Append));

            Assert.Equal("<sites><site><![CDATA[<lab>]]></site><site code=\"P01\" server=\"sccm 01\">Main</site><note><raw><a>1</a></raw></note></sites>", doc.OuterXml);
        }

        [Fact]
        public void NodesAreReadChangedAndDeletedByXPath()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<sites><site code=\"P01\" zone=\"EU\">Main</site><note /></sites>");

            // Later checks find zone empty and only two attributes left, so setting attributes
            // here drops the ones not in the list.
            Assert.True(FLibXML.XMLNodeModify(ref doc, "/sites/site", "Primary", new[] { "code=P02" }, false));
            // The no-break space in the value is read back as a plain space.
            Assert.True(FLibXML.XMLNodeAttributeModify(ref doc, "/sites/site", new[] { "code=P03", "server=sccm\u00a001" }));
            Assert.False(FLibXML.XMLNodeModify(ref doc, "/sites/missing", "x"));
            Assert.Equal("Primary", FLibXML.XMLNodeGetInnerText(ref doc, "/sites/site"));
            Assert.Equal("P03", FLibXML.XMLNodeGetAttributeValue(ref doc, "/sites/site", "code"));
            Assert.Equal("sccm 01", FLibXML.XMLNodeGetAttributeValue(ref doc, "/sites/site", "server"));
            // A missing attribute gives an empty string, not null.
            Assert.Equal(string.Empty, FLibXML.XMLNodeGetAttributeValue(ref doc, "/sites/site", "zone"));
            Assert.Equal(2, FLibXML.XMLGetAttributes(ref doc, "/sites/site").Count);
            // The path is taken relative to the root element.
            Assert.True(FLibXML.CheckXPath(ref doc, "site[@code='P03']"));

            // The match becomes the root of a new document.
            XmlDocument site = FLibXML.XMLGetXmlDocumentFromXmlDocument(ref doc, "/sites/site");
            Assert.Equal("<site code=\"P03\" server=\"sccm 01\">Primary</site>", site.OuterXml);
            // Attributes owned by another document are copied onto note.
            Assert.True(FLibXML.XMLNodeAttributeAdd(ref doc, "/sites/note", site.DocumentElement.Attributes));
            Assert.Equal("P03", FLibXML.XMLNodeGetAttributeValue(ref doc, "/sites/note", "code"));
            Assert.True(FLibXML.XMLNodeModify(ref doc, "/sites/site", "<lab>", true));
            Assert.Equal("<site code=\"P03\" server=\"sccm 01\"><![CDATA[<lab>]]></site>", doc.SelectSingleNode("/sites/site").OuterXml);

            // Deletes the named child of the parent path; a second delete finds nothing and
            // returns false.
            Assert.True(FLibXML.XMLNodeDelete(ref doc, "/sites", "note"));
            Assert.False(FLibXML.XMLNodeExist(ref doc, "/sites/note"));
            Assert.False(FLibXML.XMLNodeDelete(ref doc, "/sites", "note"));
            // With note gone, the first match of the wildcard is site.
            Assert.Equal("site", FLibXML.XMLNodeName(ref doc, "/sites/*"));
        }

        [Fact]
        public void RelativePathsAndValuesWithEqualsKeepNodesInPlace()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<Inventory><Server name=\"web01\">IIS</Server><Server name=\"db01\" role=\"sql\">SQL</Server></Inventory>");

            // The split happens at the first equals sign outside the predicate: the one in
            // [@name='db01'] is skipped, and a=b stays whole as the value.
            Assert.Equal(new[] { "Server[@name='db01']/@role", "a=b" }, FLibXML.SplitXPath(ref doc, "Server[@name='db01']/@role=a=b"));
            Assert.True(FLibXML.XMLNodeModify(ref doc, "Inventory/Server[@name='web01']", new[] { "name=web01" }));
            // query=name=web* becomes an attribute query with the value name=web*; Server[1] still
            // picks the first Server after the name change above.
            Assert.True(FLibXML.XMLNodeModify(ref doc, "Inventory/Server[1]", new[] { "name=web02", "query=name=web*" }, true));
            Assert.True(FLibXML.XMLNodeAdd(ref doc, "Inventory", "Server", "App", new[] { "query=name=app*" }, false, FLibXMLModes.Append));
            Assert.True(FLibXML.XMLNodeAttributeModify(ref doc, "Inventory/Server[2]", new[] { "role=sql=2019" }));
            // An empty text leaves the element without content, so it is written self-closing at
            // the end while its two attributes remain.
            Assert.True(FLibXML.XMLNodeModify(ref doc, "Inventory/Server[2]", string.Empty));
            Assert.Equal(2, FLibXML.XMLGetAttributes(ref doc, "Inventory/Server[2]").Count);
            Assert.Equal("<Server query=\"name=app*\">App</Server>", FLibXML.XMLGetXmlDocumentFromXmlDocument(ref doc, "Inventory/Server[3]").OuterXml);
            // The child name may carry a predicate; here it removes the third Server that was
            // appended above.
            Assert.True(FLibXML.XMLNodeDelete(ref doc, "Inventory", "Server[3]"));

            Assert.Equal("<Inventory><Server name=\"web02\" query=\"name=web*\">IIS</Server><Server name=\"db01\" role=\"sql=2019\" /></Inventory>", doc.OuterXml);
        }

        [Fact]
        public void GetXPathLeadsBackToTheNode()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<?xml version=\"1.0\"?><root><a /><b /><b x=\"1\" /></root>");
            XmlAttribute attribute = doc.DocumentElement.LastChild.Attributes["x"];

            // The document has a declaration and two b siblings, so the path must count positions
            // to reach the second b and its attribute; Assert.Same checks that it is the very same
            // node.
            Assert.Same(attribute, doc.SelectSingleNode(FLibXML.GetXPath(attribute)));
        }

        [Fact]
        public void ParametersGoToXmlAndBack()
        {
            var parameters = new FLibParameters("Server", "sql01");
            parameters.Dictionary.Add("Port", 1433);

            XmlDocument xml = parameters.DictionaryToXml();

            // Entries become Source1 and Source2 in insertion order, each with its key and value
            // as text.
            Assert.Equal("<Settings><Source1><SettingKey>Server</SettingKey><SettingValue>sql01</SettingValue></Source1>"
                + "<Source2><SettingKey>Port</SettingKey><SettingValue>1433</SettingValue></Source2></Settings>", parameters.DictionaryToXmlToString());
            // Read back, every value is a string, so the int 1433 returns as "1433".
            Assert.Equal(new Dictionary<string, string> { { "Server", "sql01" }, { "Port", "1433" } }, new FLibParameters().XmlToDictionary(xml));
        }

        [Fact]
        public void ConfigurationReadsSettingsPerNamespace()
        {
            // GetTempFileName creates the file, which is overwritten with the configuration below.
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllText(file, "<configuration><namespace name=\"App.Db\"><setting name=\"Server\"><value>sql01</value></setting>"
                    + "<setting name=\"Timeout\"><value>30</value></setting><setting name=\"Server\"><value>sql02</value></setting></namespace>"
                    + "<namespace name=\"Mail\"><setting name=\"Server\"><value>smtp01</value></setting></namespace></configuration>");
                var configuration = new FLibConfiguration(file);

                // The namespace App.Db is addressed without its dot, and of the two Server
                // settings the first one, sql01, wins.
                Assert.Equal("sql01", configuration.GetSetting("AppDb.Server"));
                Assert.Equal("30", configuration.GetSetting("AppDb.Timeout"));
                Assert.Equal("smtp01", configuration.GetSetting("Mail.Server"));
                // An unknown setting gives an empty string.
                Assert.Equal(string.Empty, configuration.GetSetting("Mail.Port"));

                File.WriteAllText(file, "<settings />");
                // A root other than configuration is refused; Assert.Throws expects exactly
                // Exception, not a subclass.
                Assert.Contains("missing root element", Assert.Throws<Exception>(() => new FLibConfiguration(file)).Message);
                File.Delete(file);
                Assert.Contains("Not able to locate", Assert.Throws<Exception>(() => new FLibConfiguration(file)).Message);
            }
            finally
            {
                // The file is already deleted when the test passes; File.Delete does not throw for
                // a missing file.
                File.Delete(file);
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Xml;

namespace FuncLib
{
    /// <summary>
    /// Provides the Parameters Handling Class.
    /// </summary>
    public class FLibParameters
    {
        #region Datavariables
        /// <summary>
        /// Gets or sets the Dictionary Key.
        /// </summary>
        public string Key;

        /// <summary>
        /// Gets or sets the Dictionary Value.
        /// </summary>
        public object Value;

        #region Constants
        /// <summary>
        /// Any code can replace the whole dictionary through the setter. Setting it to null makes
        /// DictionaryToXml throw.
        /// </summary>
        private Dictionary<string, object> dictionary;
        /// <summary>
        /// Gets or sets the Dictionary.
        /// </summary>
        public Dictionary<string, object> Dictionary
        {
            get => this.dictionary;
            set => this.dictionary = value;
        }
        #endregion
        #endregion

        #region Methods
        /// <summary>
        /// Creates new instance of the FLibParameters class.
        /// </summary>
        public FLibParameters()
        {
            Dictionary = new Dictionary<string, object>();
        }

        /// <summary>
        /// Creates new instance of the FLibParameters class with overloaded parameters.
        /// </summary>
        /// <param name="Key">Dictionary Key.</param>
        /// <param name="Value">Dictionary Value.</param>
        public FLibParameters(string Key, object Value)
        {
            // Key and Value are set only by this constructor. Later changes to the dictionary do
            // not update them, and changes to them do not reach the dictionary.
            this.Key = Key;
            this.Value = Value;

            Dictionary = new Dictionary<string, object>();
            this.Dictionary.Add(Key, Value);
        }

        /// <summary>
        /// Writes Dictionary to XmlDocument.
        /// </summary>
        /// <returns>XmlDocument.</returns>
        public XmlDocument DictionaryToXml()
        {
            XmlDocument xmldocument = FLibXML.XMLDocumentNew("Settings");

            // Nodes are numbered from 1 with no gaps, because XmlToDictionary stops at the first
            // missing index. {"a":1,"b":null} gives Source1 with key "a" and value "1", and
            // Source2 with key "b" and an empty value.
            int index = 1;
            foreach (KeyValuePair<string, object> pair in this.Dictionary)
            {
                FLibXML.XMLNodeAdd(ref xmldocument, "Settings", "Source" + index.ToString(), FLibXMLModes.Append);
                FLibXML.XMLNodeAdd(ref xmldocument, "Settings/Source" + index.ToString(), "SettingKey", pair.Key, false, FLibXMLModes.Append);
                // Values are stored as ToString text, so the type is lost and a null value comes
                // back as an empty string.
                FLibXML.XMLNodeAdd(ref xmldocument, "Settings/Source" + index.ToString(), "SettingValue", pair.Value?.ToString() ?? string.Empty, false, FLibXMLModes.Append);
                index++;
            }

            return xmldocument;
        }

        /// <summary>
        /// Writes Dictionary to String.
        /// </summary>
        /// <returns>String.</returns>
        public string DictionaryToXmlToString()
        {
            return DictionaryToXml().InnerXml;
        }

        /// <summary>
        /// Writes XmlDocument into a Dictionary.
        /// </summary>
        /// <param name="xmlDocument">XmlDocument.</param>
        /// <returns>Dictionary.</returns>
        public Dictionary<string, string> XmlToDictionary(XmlDocument xmlDocument)
        {
            // Reads Source1, Source2 and so on until the first missing index. Entries after a gap
            // are never read.
            int index = 1;
            string strCheckPath = "Settings/Source" + index.ToString() + "/";

            Dictionary<string, string> parameterDictionary = new Dictionary<string, string>();

            // The trailing slash is trimmed so the check targets the SourceN node itself. The
            // untrimmed path is kept as the prefix for its child nodes.
            while (FLibXML.XMLNodeExist(ref xmlDocument, strCheckPath.TrimEnd('/')))
            {
                // Dictionary.Add throws on a repeated SettingKey. Nothing here catches it, so the
                // caller receives the exception.
                parameterDictionary.Add(FLibXML.XMLNodeGetInnerText(ref xmlDocument, strCheckPath + "SettingKey"), FLibXML.XMLNodeGetInnerText(ref xmlDocument, strCheckPath + "SettingValue"));

                index++;
                strCheckPath = "Settings/Source" + index.ToString() + "/";
            }

            return parameterDictionary;
        }
        #endregion
    }
}

/*
 * Loads an XML settings file and flattens it into an in-memory lookup of string values. The
 * constructor checks that the file exists, parses it, checks that the root element is named
 * configuration, and then calls ReadConfigurationFile. ReadConfigurationFile walks each namespace
 * element and each of its setting elements by position, and stores each setting's value text under
 * a namespace-dot-setting key. GetSetting only reads that dictionary, so the file is read once and
 * later edits to it are not seen by an existing instance.
 */
#region using directives

using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;

#endregion

namespace FuncLib
{
    public class FLibConfiguration
    {
        private readonly string m_ConfigurationFile;
        /// <summary>
        /// Keys are the namespace name with its dots removed, then a dot, then the setting name;
        /// values are the inner text of the value element.
        /// </summary>
        private readonly Dictionary<string, string> m_Dictionary;
        private XmlDocument m_ConfigurationXmlFile;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FLibConfiguration(string ConfigurationFile)
        {
            m_ConfigurationFile = string.Empty;
            m_Dictionary = new Dictionary<string, string>();
            m_ConfigurationXmlFile = new XmlDocument();
            
            // Validate config filename
            if (!File.Exists(ConfigurationFile))
            {
                throw new Exception("Not able to locate configuration file " + ConfigurationFile + ".");
            }
            m_ConfigurationFile = ConfigurationFile;

            // Validate config file
            m_ConfigurationXmlFile.Load(m_ConfigurationFile);
            // The name comparison is case-sensitive, so a root named Configuration is rejected.
            if (m_ConfigurationXmlFile.DocumentElement.Name != "configuration")
            {
                throw new Exception("Configuration file " + m_ConfigurationFile + " missing root element 'configuration'.");
            }

            // Read the config file
            ReadConfigurationFile();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetSetting(string NameSpaceDotSetting)
        {
            // A missing key gives an empty string rather than an exception, so callers cannot tell
            // an absent setting from one whose value is empty.
            if (m_Dictionary.ContainsKey(NameSpaceDotSetting))
            {
                return m_Dictionary[NameSpaceDotSetting];
            }
            return string.Empty;

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadConfigurationFile()
        {
            // XPath positions are 1-based, and each loop stops at the first index for which
            // FLibXML.XMLNodeExist reports no node.
            int NameSpaceIndex = 1;
            string nameSpaceXPath =
                "/configuration/namespace[" + NameSpaceIndex + "]";

            while (FLibXML.XMLNodeExist(ref m_ConfigurationXmlFile, nameSpaceXPath) == true)
            {
                string nameSpaceName = FLibXML.XMLNodeGetAttributeValue(ref m_ConfigurationXmlFile, 
                    nameSpaceXPath, "name");

                int SettingIndex = 1;
                string settingXPath =
                    "/configuration/namespace[@name=\"" + nameSpaceName + "\"]/setting[" + SettingIndex + "]";

                while (FLibXML.XMLNodeExist(ref m_ConfigurationXmlFile, settingXPath) == true)
                {
                    string settingName =
                        FLibXML.XMLNodeGetAttributeValue(ref m_ConfigurationXmlFile, settingXPath, "name");
                    string settingValue =
                        FLibXML.XMLNodeGetInnerText(ref m_ConfigurationXmlFile, settingXPath + "/value");

                    // Example: namespace App.Data with setting Conn is stored under AppData.Conn,
                    // so GetSetting must be called with that dotless form.
                    string nameSpaceDotSetting = nameSpaceName.Replace(".", "") + "." + settingName;
                    // When two settings produce the same key, the first one read is kept and later
                    // ones are ignored.
                    if (!m_Dictionary.ContainsKey(nameSpaceDotSetting))
                    {
                        m_Dictionary.Add(nameSpaceDotSetting, settingValue);
                    }

                    SettingIndex = SettingIndex + 1;
                    settingXPath = "/configuration/namespace[@name=\"" + nameSpaceName + "\"]/setting[" + SettingIndex + "]";
                }

                NameSpaceIndex = NameSpaceIndex + 1;
                nameSpaceXPath = "/configuration/namespace[" + NameSpaceIndex + "]";
            }
        }
    }
}

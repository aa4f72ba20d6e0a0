/*
 * Finds, reads, adds, changes and deletes XML nodes and attributes by XPath, and turns a node back
 * into a positional XPath. The lookup and edit methods catch their own exceptions and report
 * failure as false, null, an empty string or an empty document. Attribute lists are passed as
 * "name=value" strings split at the first '=', and their values pass through
 * UnEscapeAttributeValue, so non-breaking spaces in input become plain spaces. SplitXPath relies
 * on CheckXPath to separate such a path from a trailing value.
 */
using System;
using System.Runtime.CompilerServices;
using System.Xml;

namespace FuncLib
{
	public static class FLibXML
	{
		/// <summary>
		/// A non-breaking space: EscapeAttributeValue swaps each plain space for it and
		/// UnEscapeAttributeValue swaps it back.
		/// </summary>
		public const string AttributeValueEscapeSequence = "\u00a0";

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool CheckXPath(ref XmlDocument xDoc, string xPath)
		{
			try
			{
				// Evaluated relative to the root element, unlike XMLNodeExist, which starts at the
				// document; absolute paths behave the same in both. A malformed XPath or a
				// document without a root element gives false.
				return xDoc.DocumentElement.SelectSingleNode(xPath) != null;
			}
			catch
			{
				return false;
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string EscapeAttributeValue(string AttributeValue)
		{
			return AttributeValue.Replace(" ", AttributeValueEscapeSequence);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string UnEscapeAttributeValue(string AttributeValue)
		{
			return AttributeValue.Replace(AttributeValueEscapeSequence, " ");
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetXPath(XmlNode xmlNode)
		{
			if (xmlNode.NodeType == XmlNodeType.Attribute)
			{
				// An attribute has no ParentNode, so its path is its owner element's path plus
				// /@name, as in /root[1]/item[2]/@id.
				return string.Format("{0}/@{1}", new object[]
				{
					FLibXML.GetXPath(((XmlAttribute)xmlNode).OwnerElement),
					xmlNode.Name
				});
			}
			// Only the document node or a detached node has no parent; the empty string here makes
			// the root element's path start with a slash, as /root[1].
			if (xmlNode.ParentNode == null)
			{
				return "";
			}
			return string.Format("{0}/{1}[{2}]", new object[]
			{
				FLibXML.GetXPath(xmlNode.ParentNode),
				xmlNode.Name,
				FLibXML.GetNodePosition(xmlNode)
			});
		}
		
		/// <summary>
		/// Returns the 1-based index among siblings with the same name, counting up to and
		/// including the node; for children a, b, a the second a gives 2. It needs a parent, which
		/// GetXPath has already checked.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static int GetNodePosition(XmlNode xmlNode)
		{
			int position = 0;
			for (int i = 0; i < xmlNode.ParentNode.ChildNodes.Count; i++)
			{
				if (xmlNode.ParentNode.ChildNodes[i].Name == xmlNode.Name)
				{
					position++;
				}
				if (xmlNode.ParentNode.ChildNodes[i] == xmlNode)
				{
					return position;
				}
			}
			throw new InvalidOperationException("Node not found in its parent's collection");
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string[] SplitXPath(ref XmlDocument xDoc, string xpath)
		{
			string[] pathAndValue = null;
			// Only paths that address an attribute are split; anything else returns null, as does
			// input containing no '='.
			if (xpath.IndexOf("/@") == -1)
			{
				return pathAndValue;
			}
			string[] parts = xpath.Split(new char[]
			{
				'='
			});
			if (parts.Length < 2)
			{
				return pathAndValue;
			}
			pathAndValue = new string[2];
			bool pathFound = false;
			int i = 0;
			// Pieces are joined back with '=' one at a time until the growing prefix selects a
			// node, so an '=' inside a predicate stays in the path. For "/r/i[@k='a']/@v=5" the
			// first try "/r/i[@k" is not valid XPath and fails, the second try "/r/i[@k='a']/@v"
			// matches, and the value becomes "5".
			for (; !pathFound && i <= parts.GetUpperBound(0); i++)
			{
				pathAndValue[0] += parts[i];
				pathFound = FLibXML.CheckXPath(ref xDoc, pathAndValue[0]);
				if (!pathFound && i < parts.GetUpperBound(0) - 1)
				{
					pathAndValue[0] += "=";
				}
			}
			// The loop leaves i on the first unused piece, and those pieces rejoined with '=' form
			// the value. If no prefix ever matched, element 1 stays null and element 0 holds the
			// joined attempts.
			if (pathFound)
			{
				for (int j = i; j <= parts.GetUpperBound(0); j++)
				{
					pathAndValue[1] += parts[j];
					if (j < parts.GetUpperBound(0))
					{
						pathAndValue[1] += "=";
					}
				}
			}
			return pathAndValue;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static XmlDocument XMLDocumentNew(string xRootNode)
		{
			XmlDocument result;
			try
			{
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.AppendChild(xmlDocument.CreateElement(xRootNode));
				result = xmlDocument;
			}
			catch
			{
				result = new XmlDocument();
			}
			return result;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool XMLElementAdd(ref XmlDocument xDoc, string xPath, string xNodeName, string xElement)
		{
			bool result;
			try
			{
				XmlElement xmlElement = null;
				XmlNode xmlNode = null;
				try
				{
					xmlNode = xDoc.SelectSingleNode(xPath);
					if (xmlNode == null)
					{
						result = false;
						return result;
					}
				}
				catch
				{
					result = false;
					return result;
				}
				xmlElement = xDoc.CreateElement(xNodeName);
				// xElement is parsed as a markup fragment before the new element is attached, so
				// malformed markup returns false without changing the document.
				xmlElement.InnerXml = xElement;
				xmlNode.AppendChild(xmlElement);
				result = true;
			}
			catch
			{
				result = false;
			}
			return result;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static XmlAttributeCollection XMLGetAttributes(ref XmlDocument xDoc, string xPath)
		{
			try
			{
				if (FLibXML.XMLNodeExist(ref xDoc, xPath))
				{
					// The collection belongs to the node itself, so changes made through it alter
					// the document; a node that is not an element can give null here.
					return xDoc.SelectSingleNode(xPath).Attributes;
				}
				return null;
			}
			catch
			{
			}
			return null;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static XmlDocument XMLGetXmlDocumentFromXmlDocument(ref XmlDocument xDoc, string xPath)
		{
			try
			{
				if (FLibXML.XMLNodeExist(ref xDoc, xPath))
				{
					XmlNode selectedNode = xDoc.SelectSingleNode(xPath);
					XmlDocument xmlDocument = new XmlDocument();
					// The subtree is copied through its markup into a separate document, so edits
					// to the result do not reach xDoc. A selected attribute or text node does not
					// form a well-formed document, LoadXml throws, and an empty document comes
					// back.
					xmlDocument.LoadXml(xDoc.ImportNode(selectedNode, true).OuterXml);
					return xmlDocument;
				}
				return new XmlDocument();
			}
			catch
			{
			}
			return new XmlDocument();
		}
		
		/// <summary>
		/// Each shorter overload fills in an empty value, no attributes or no CDATA, and forwards
		/// to the full version below.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool XMLNodeAdd(ref XmlDocument xDoc, string xPath, string xNodeName, FLibXMLModes xMode)
		{
			return FLibXML.XMLNodeAdd(ref xDoc, xPath, xNodeName, string.Empty, new string[0], false, xMode);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool XMLNodeAdd(ref XmlDocument xDoc, string xPath, string xNodeName, string[] xNodeAttributes, FLibXMLModes xMode)
		{
			return FLibXML.XMLNodeAdd(ref xDoc, xPath, xNodeName, string.Empty, xNodeAttributes, false, xMode);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool XMLNodeAdd(ref XmlDocument xDoc, string xPath, string xNodeName, string[] xNodeAttributes, bool CData, FLibXMLModes xMode)
		{
			return FLibXML.XMLNodeAdd(ref xDoc, xPath, xNodeName, string.Empty, xNodeAttributes, CData, xMode);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool XMLNodeAdd(ref XmlDocument xDoc, string xPath, string xNodeName, string xNodeValue, FLibXMLModes xMode)
		{
			return FLibXML.XMLNodeAdd(ref xDoc, xPath, xNodeName, xNodeValue, new string[0], false, xMode);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool XMLNodeAdd(ref XmlDocument xDoc, string xPath, string xNodeName, string xNodeValue, bool CData, FLibXMLModes xMode)
		{
			return FLibXML.XMLNodeAdd(ref xDoc, xPath, xNodeName, xNodeValue, new string[0], CData, xMode);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool XMLNodeAdd(ref XmlDocument xDoc, string xPath, string xNodeName, string xNodeValue, string[] xNodeAttributes, bool CData, FLibXMLModes xMode)
		{
			bool result;
			try
			{
				XmlElement xmlElement = null;
				XmlNode xmlNode = null;
				char separator = '=';
				try
				{
					// xPath selects the reference node; where the new element goes relative to it
					// depends on xMode below.
					xmlNode = xDoc.SelectSingleNode(xPath);
					if (xmlNode == null)
					{
						result = false;
						return result;
					}
				}
				catch
				{
					result = false;
					return result;
				}
				xmlElement = xDoc.CreateElement(xNodeName);
				// Plain text is set now; a CDATA value is added only after insertion, further
				// down.
				if (!CData)
				{
					xmlElement.InnerText = FLibXML.UnEscapeAttributeValue(xNodeValue);
				}
				if (xNodeAttributes != null)
				{
					for (int i = 0; i <= xNodeAttributes.GetUpperBound(0); i++)
					{
						string[] nameAndValue;
						// Each entry splits at the first '=' only, so "expr=a=b" names attribute
						// expr with value "a=b". An entry with no '=' fails on index 1 and the
						// call returns false before the element is inserted.
						if ((nameAndValue = xNodeAttributes[i].Split(new char[]
						{
							separator
						}, 2)) != null)
						{
							XmlAttribute xmlAttribute;
							xmlAttribute = xDoc.CreateAttribute(nameAndValue[0]);
							xmlAttribute.Value = FLibXML.UnEscapeAttributeValue(nameAndValue[1]);
							xmlElement.Attributes.Append(xmlAttribute);
						}
					}
				}
				switch (xMode)
				{
				// InsertBefore and InsertAfter place the element as a sibling, which fails and
				// returns false when the reference is the root element, since a document holds one
				// root; Append makes it the last child.
				case FLibXMLModes.InsertBefore:
					xmlNode.ParentNode.InsertBefore(xmlElement, xmlNode);
					break;
				case FLibXMLModes.Append:
					xmlNode.AppendChild(xmlElement);
					break;
				case FLibXMLModes.InsertAfter:
					xmlNode.ParentNode.InsertAfter(xmlElement, xmlNode);
					break;
				}
				if (CData)
				{
					xmlElement.AppendChild(xDoc.CreateCDataSection(FLibXML.UnEscapeAttributeValue(xNodeValue)));
				}
				// A blank or whitespace-only value such as "  " sets IsEmpty, which drops any
				// content just added and writes the element as self-closing, in CDATA mode too.
				if (xNodeValue.Trim().Length == 0)
				{
					xmlElement.IsEmpty = true;
				}
				result = true;
			}
			catch
			{
				result = false;
			}
			return result;
		}
		
		/// <summary>
		/// The attribute-only overloads pass a null value so the content is left alone; the
		/// value-only ones pass an empty array so the attributes are left alone.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool XMLNodeModify(ref XmlDocument xDoc, string xPath, string[] xNodeAttributes)
		{
			return FLibXML.XMLNodeModify(ref xDoc, xPath, null, xNodeAttributes, false);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool XMLNodeModify(ref XmlDocument xDoc, string xPath, string[] xNodeAttributes, bool CData)
		{
			return FLibXML.XMLNodeModify(ref xDoc, xPath, null, xNodeAttributes, CData);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool XMLNodeModify(ref XmlDocument xDoc, string xPath, string xNodeValue)
		{
			return FLibXML.XMLNodeModify(ref xDoc, xPath, xNodeValue, new string[0], false);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool XMLNodeModify(ref XmlDocument xDoc, string xPath, string xNodeValue, bool CData)
		{
			return FLibXML.XMLNodeModify(ref xDoc, xPath, xNodeValue, new string[0], CData);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool XMLNodeModify(ref XmlDocument xDoc, string xPath, string xNodeValue, string[] xNodeAttributes, bool CData)
		{
			bool result;
			try
			{
				XmlNode xmlNode = null;
				char separator = '=';
				if (!FLibXML.XMLNodeExist(ref xDoc, xPath))
				{
					result = false;
				}
				else
				{
					try
					{
						xmlNode = xDoc.SelectSingleNode(xPath);
						if (xmlNode == null)
						{
							result = false;
							return result;
						}
					}
					catch
					{
						result = false;
						return result;
					}
					if (!CData)
					{
						try
						{
							// An empty string clears the content and makes the element
							// self-closing, which needs an element, so another node type fails the
							// cast and gives false. Null leaves the content as it is. Any other
							// value replaces all children with one text node, taken as is without
							// unescaping.
							if (xNodeValue == string.Empty)
							{
								((XmlElement)xmlNode).IsEmpty = true;
							}
							else if (xNodeValue != null)
							{
								xmlNode.InnerText = xNodeValue;
							}
						}
						catch
						{
							result = false;
							return result;
						}
					}
					if (xNodeAttributes != null && xNodeAttributes.Length != 0)
					{
						// Supplied attributes replace the whole set, since every existing one is
						// removed first. An entry without '=' ends the call with false after
						// earlier attributes were already replaced.
						xmlNode.Attributes.RemoveAll();
						for (int i = 0; i <= xNodeAttributes.GetUpperBound(0); i++)
						{
							string[] nameAndValue;
							if ((nameAndValue = xNodeAttributes[i].Split(new char[]
							{
								separator
							}, 2)) != null)
							{
								XmlAttribute xmlAttribute;
								xmlAttribute = xDoc.CreateAttribute(nameAndValue[0]);
								xmlAttribute.Value = FLibXML.UnEscapeAttributeValue(nameAndValue[1]);
								xmlNode.Attributes.Append(xmlAttribute);
							}
						}
					}
					// CDATA mode clears the existing content first, so the new section replaces it
					// rather than adding to it; this value is not unescaped.
					if (CData && xNodeValue != null)
					{
						((XmlElement)xmlNode).IsEmpty = true;
						xmlNode.AppendChild(xDoc.CreateCDataSection(xNodeValue));
					}
					result = true;
				}
			}
			catch
			{
				result = false;
			}
			return result;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool XMLNodeAttributeAdd(ref XmlDocument xDoc, string xPath, XmlAttributeCollection xNodeAttributes)
		{
			bool result;
			try
			{
				XmlNode xmlNode = null;
				if (!FLibXML.XMLNodeExist(ref xDoc, xPath))
				{
					result = false;
				}
				else
				{
					try
					{
						xmlNode = xDoc.SelectSingleNode(xPath);
						if (xmlNode == null)
						{
							result = false;
							return result;
						}
					}
					catch
					{
						result = false;
						return result;
					}
					if (xNodeAttributes != null && xNodeAttributes.Count > 0)
					{
						foreach (XmlAttribute xmlAttribute in xNodeAttributes)
						{
							// Each attribute is recreated in xDoc by name and value, so the source
							// collection may belong to another document; appending a name the node
							// already has replaces that attribute.
							XmlNode clonedAttribute = xmlAttribute.Clone();
							XmlAttribute newAttribute = xDoc.CreateAttribute(clonedAttribute.Name);
							newAttribute.Value = clonedAttribute.Value;
							xmlNode.Attributes.Append(newAttribute);
						}
					}
					result = true;
				}
			}
			catch
			{
				result = false;
			}
			return result;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool XMLNodeAttributeModify(ref XmlDocument xDoc, string xPath, string[] xNodeAttributes)
		{
			bool result;
			try
			{
				XmlNode xmlNode = null;
				char separator = '=';
				if (!FLibXML.XMLNodeExist(ref xDoc, xPath))
				{
					result = false;
				}
				else
				{
					try
					{
						xmlNode = xDoc.SelectSingleNode(xPath);
						if (xmlNode == null)
						{
							result = false;
							return result;
						}
					}
					catch
					{
						result = false;
						return result;
					}
					if (xNodeAttributes != null && xNodeAttributes.Length != 0)
					{
						// Unlike XMLNodeModify, this updates in place: an existing attribute with
						// the same name, compared case-sensitively, gets the new value, others
						// stay, and unknown names are appended. For example "id=7" on <a id="1"
						// x="2"/> gives <a id="7" x="2"/>.
						for (int i = 0; i <= xNodeAttributes.GetUpperBound(0); i++)
						{
							string[] nameAndValue;
							if ((nameAndValue = xNodeAttributes[i].Split(new char[]
							{
								separator
							}, 2)) != null)
							{
								XmlAttribute xmlAttribute;
								xmlAttribute = xDoc.CreateAttribute(nameAndValue[0]);
								xmlAttribute.Value = FLibXML.UnEscapeAttributeValue(nameAndValue[1]);
								bool attributeExists = false;
								for (int j = 0; j < xmlNode.Attributes.Count; j++)
								{
									if (xmlNode.Attributes[j].Name == xmlAttribute.Name)
									{
										xmlNode.Attributes[j].Value = xmlAttribute.Value;
										attributeExists = true;
										break;
									}
								}
								if (!attributeExists)
								{
									xmlNode.Attributes.Append(xmlAttribute);
								}
							}
						}
					}
					result = true;
				}
			}
			catch
			{
				result = false;
			}
			return result;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool XMLNodeDelete(ref XmlDocument xDoc, string xPath, string xNodeName)
		{
			bool result;
			try
			{
				XmlNode xmlNode = null;
				XmlNode oldChild = null;
				try
				{
					xmlNode = xDoc.SelectSingleNode(xPath);
					// xNodeName is an XPath evaluated from the node found at xPath, and only its
					// first match is removed. If xPath finds nothing, the null reference is caught
					// and gives false; a match that is not a direct child makes RemoveChild throw,
					// which also gives false.
					oldChild = xmlNode.SelectSingleNode(xNodeName);
					if (xmlNode == null || oldChild == null)
					{
						result = false;
						return result;
					}
				}
				catch
				{
					result = false;
					return result;
				}
				xmlNode.RemoveChild(oldChild);
				result = true;
			}
			catch
			{
				result = false;
			}
			return result;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool XMLNodeExist(ref XmlDocument xDoc, string xPath)
		{
			try
			{
				// Evaluated from the document node; a malformed XPath gives false rather than
				// throwing.
				return xDoc.SelectSingleNode(xPath) != null;
			}
			catch
			{
				return false;
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string XMLNodeGetInnerText(ref XmlDocument xDoc, string xPath)
		{
			string result = string.Empty;
			try
			{
				if (!FLibXML.XMLNodeExist(ref xDoc, xPath))
				{
					result = string.Empty;
				}
				else
				{
					// InnerText joins the text of all descendants, so <a>x<b>y</b></a> returns
					// "xy"; a missing node also gives an empty string.
					result = xDoc.SelectSingleNode(xPath).InnerText;
				}
			}
			catch
			{
				result = string.Empty;
			}
			return result;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string XMLNodeGetAttributeValue(ref XmlDocument xDoc, string xPath, string xAttribute)
		{
			string result = string.Empty;
			try
			{
				if (!FLibXML.XMLNodeExist(ref xDoc, xPath))
				{
					result = string.Empty;
				}
				else
				{
					// A missing attribute makes the indexer return null and the Value access
					// throw, so an absent attribute and an empty one both give an empty string.
					result = xDoc.SelectSingleNode(xPath).Attributes[xAttribute].Value;
				}
			}
			catch
			{
				result = string.Empty;
			}
			return result;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string XMLNodeName(ref XmlDocument xDoc, string xPath)
		{
			string result;
			try
			{
				// Returns the qualified name, including any prefix; null marks a missing node or a
				// bad XPath.
				XmlNode xmlNode = xDoc.SelectSingleNode(xPath);
				if (xmlNode != null)
				{
					result = xmlNode.Name;
				}
				else
				{
					result = null;
				}
			}
			catch
			{
				result = null;
			}
			return result;
		}
	}
}

/*
 * Extends the XAdES signed-XML class so that same-document references like "#x" can resolve to
 * elements held inside the signature's own ds:Object entries, such as XAdES qualifying properties.
 * The override asks the base lookup first. Only when that finds nothing does it walk each data
 * object's nodes, trying the attribute names Id, id and ID in turn on each node. A match on more
 * than one element within a node counts as not found.
 */
using System.Security.Cryptography.Xml;
using System.Xml;
using Microsoft.Xades;

namespace LibDMP.IHEXades
{
      public class ExtendedSignedXml: XadesSignedXml
      {
            public ExtendedSignedXml()
                  : base()
            {
            }

            public ExtendedSignedXml(XmlElement signatureElement)
                  : base(signatureElement)
            {
            }

            public ExtendedSignedXml(XmlDocument signatureDocument)
                  : base(signatureDocument)
            {
            }

            /// <summary>
            /// Resolves an identifier to the element carrying it, or returns null when neither the
            /// document nor any data object holds one.
            /// </summary>
            public override XmlElement GetIdElement(XmlDocument document, string idValue)
            {
                        // Call the native method first
                  XmlElement xmlElement = base.GetIdElement(document, idValue);

                        // If not found, look at SignedProperties etc.
                  if (xmlElement == null)
                        {
                              // m_signature is the Signature held by the SignedXml base. Its data
                              // objects are searched in list order, and the first hit is returned.
                              foreach (DataObject dataObject in m_signature.ObjectList)
                              {
                                    xmlElement = GetIdElement(dataObject.Data, idValue);
                                    if (xmlElement != null)
                                          return xmlElement;
                              }
                              return null;
                        }
                  return xmlElement;
            }

            /// <summary>
            /// A null list yields null. Otherwise the first node in list order that yields a unique
            /// match wins, so duplicates in different nodes are not compared against each other.
            /// </summary>
            private XmlElement GetIdElement(XmlNodeList data, string idValue)
            {
                  if (data == null)
                        return null;

                  foreach (XmlNode node in data)
                  {
                        XmlElement element = GetIdElement(node, idValue);
                        if (element != null)
                              return element;
                  }

                  return null;
            }

            /// <summary>
            /// Tries Id, then id, then ID. An ambiguous match under one spelling yields null for
            /// that spelling, and the next spelling is then tried.
            /// </summary>
            private XmlElement GetIdElement(XmlNode node, string idValue)
            {
                  if (node == null)
                        return null;

                  XmlElement xmlElement = FindElementByAttribute(node, "Id", idValue);
                  if (xmlElement != null)
                  {
                        return xmlElement;
                  }
                  else
                  {
                        xmlElement = FindElementByAttribute(node, "id", idValue);
                        if (xmlElement != null)
                        {
                              return xmlElement;
                        }
                        else
                        {
                              return FindElementByAttribute(node, "ID", idValue);
                        }
                  }
            }

            private static XmlElement FindElementByAttribute(XmlNode node, string attributeName, string idValue)
            {
                  // The XPath selects the node itself and every descendant element that has the
                  // attribute at all. The value is compared afterwards with an exact,
                  // case-sensitive string match.
                  XmlNodeList candidates = node.SelectNodes("descendant-or-self::*[@" + attributeName + "]");
                  if (candidates == null)
                        return null;

                  XmlElement found = null;
                  foreach (XmlNode candidate in candidates)
                  {
                        XmlElement element = candidate as XmlElement;
                        if (element != null && element.GetAttribute(attributeName) == idValue)
                        {
                              // An identifier must designate exactly one element
                              if (found != null)
                                    return null;
                              found = element;
                        }
                  }
                  return found;
            }
      }
}

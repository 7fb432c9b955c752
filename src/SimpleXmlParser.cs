using System;
using System.Xml;
using System.Xml.XPath;

namespace KbdUtil
{
    internal class SimpleXmlParser
    {
        private XPathNavigator _xPathNav;

        public SimpleXmlParser(string xmlFile)
        {
            try
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.DtdProcessing = DtdProcessing.Parse;
                settings.XmlResolver = null;
                using (XmlReader reader = XmlReader.Create(xmlFile, settings))
                {
                    XPathDocument xpathdoc = new XPathDocument(reader);
                    _xPathNav = xpathdoc.CreateNavigator();
                }
            }
            catch (Exception)
            {
                // A missing or malformed file leaves the navigator null, so every later lookup
                // throws and takes the fallback in NavigateLangCountry.
                _xPathNav = null;
            }
        }

        public string NavigateLangCountry(string selectExpr, string lang, string childNode)
        {
            string returnValue = string.Empty;
            try
            {
                XPathExpression compiled = _xPathNav.Compile(selectExpr);
                XPathNodeIterator nodeIterator = _xPathNav.Select(compiled);

                // Stops at the first LANG element whose first attribute matches lang
                // case-insensitively and that has the requested child.
                while (nodeIterator.MoveNext() && returnValue == string.Empty)
                {
                    XPathNavigator node = nodeIterator.Current;
                    if (node.MoveToFirstAttribute())
                    {
                        if ((String.Compare(node.Value, lang, true) == 0))
                        {	// at this level, the following are true:
                            // node is at the node which attribute "lang" has the value of the parameter lang		
                            node.MoveToParent();	// node is at the top of the document, assuming there is
                            // only one lang level for each lang/country pairing

                            node.MoveToFirstChild();//node is at the first lang/country element

                            if (node.Name == childNode)
                            {// this case applies to the caller to find the "lang_country" name

                                returnValue = node.Value;
                                node.MoveToParent();
                                break;
                            }
                            while (node.MoveToNext() && returnValue == string.Empty)
                            {
                                if (node.Name == childNode)
                                {// this case applies to the caller to find the "lang_country" name
                                    returnValue = node.Value;
                                    node.MoveToParent();
                                    continue;
                                }
                            }
                        }
                    }
                }


            }
            catch (Exception )
            {
                // Any failure, including a file that never loaded, gives "EN_US" for the
                // LangCountry lookup and an empty string for every other lookup.
                if(childNode == "LangCountry")
                    returnValue = "EN_US";
                else
                    returnValue = string.Empty; // if unable to read, so just let it display an empty warning
            }
            return returnValue;
        }

    }
}

// Stand-in for Mono.Xml.SecurityParser (Mono's small XML reader): LoadXml reads the text with System.Xml and
// ToXml gives the document element as a System.Security.SecurityElement tree (tags, attributes, text, children).
using System.Security;
using System.Xml;

namespace Mono.Xml
{
    public class SecurityParser
    {
        private SecurityElement root;

        public void LoadXml(string xml)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml);
            root = ToElement(document.DocumentElement);
        }

        public SecurityElement ToXml()
        {
            return root;
        }

        private static SecurityElement ToElement(XmlElement node)
        {
            SecurityElement element = new SecurityElement(node.Name);
            foreach (XmlAttribute attribute in node.Attributes)
                element.AddAttribute(attribute.Name, SecurityElement.Escape(attribute.Value));
            string text = null;
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child is XmlElement)
                    element.AddChild(ToElement((XmlElement)child));
                else if (child is XmlText || child is XmlCDataSection)
                    text += child.Value;
            }
            if (text != null)
                element.Text = SecurityElement.Escape(text);
            return element;
        }
    }
}

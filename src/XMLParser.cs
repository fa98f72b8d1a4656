/*
 * Turns an XML text into the XMLNode tree that XMLNode.GetValue walks: each element's children
 * are listed under their tag name, its attributes are under "@name" and its text under "_text".
 */
using System.Xml;

public class XMLParser
{
	public XMLNode Parse(string content)
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(content.TrimStart('\uFEFF'));
		XMLNode root = new XMLNode();
		Add(root, doc.DocumentElement);
		return root;
	}

	void Add(XMLNode parent, XmlElement element)
	{
		XMLNode node = new XMLNode();
		foreach (XmlAttribute attribute in element.Attributes)
			node["@" + attribute.Name] = attribute.Value;
		string text = string.Empty;
		foreach (XmlNode child in element.ChildNodes)
		{
			if (child is XmlElement) Add(node, (XmlElement)child);
			else if (child is XmlText || child is XmlCDataSection) text += child.Value;
		}
		node["_text"] = text.Trim();
		XMLNodeList list = parent[element.Name] as XMLNodeList;
		if (list == null) parent[element.Name] = list = new XMLNodeList();
		list.Push(node);
	}
}

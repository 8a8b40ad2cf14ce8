using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// The texts of Resources/localized_texts/text.xml: a text element for each id, with one
/// attribute for each language code.
/// </summary>
[XmlRoot("texts")]
public class XMLLocalizedStringContainer
{
    [XmlElement("text")]
    public List<XMLLocalizedStringNode> xmlLocalizedStringNodes = new List<XMLLocalizedStringNode>();
}

public class XMLLocalizedStringNode
{
    [XmlAttribute] public string id;
    [XmlAttribute] public string en;
    [XmlAttribute] public string de;
    [XmlAttribute] public string fr;
    [XmlAttribute] public string es;
    [XmlAttribute] public string pt;
    [XmlAttribute] public string it;
}

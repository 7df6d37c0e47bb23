// Replacement for TinyXmlReader (a small XML pull parser script): hands on to System.Xml's XmlReader. Each Read() stops at the next opening or closing tag; content is the text right after an opening tag.
using System.IO;
using System.Text;
using System.Xml;

public class TinyXmlReader
{
    public string tagName = string.Empty;
    public bool isOpeningTag;
    public string content = string.Empty;

    XmlReader m_reader;
    bool m_isPositioned;        // the reader already stands on the next node (read ahead for content)
    bool m_closeEmptyTag;       // <Tag/> was just reported as opening; its closing comes next

    public TinyXmlReader(string text)
    {
        XmlReaderSettings settings = new XmlReaderSettings();
        settings.ConformanceLevel = ConformanceLevel.Fragment;
        settings.DtdProcessing = DtdProcessing.Ignore;
        settings.IgnoreComments = true;
        settings.IgnoreProcessingInstructions = true;
        m_reader = XmlReader.Create(new StringReader((text ?? string.Empty).TrimStart('\uFEFF')), settings);
    }

    // Moves to the next tag; false at the end of the text.
    public bool Read()
    {
        if (m_closeEmptyTag)
        {
            m_closeEmptyTag = false;
            isOpeningTag = false;
            content = string.Empty;
            return true;
        }

        while (m_isPositioned || m_reader.Read())
        {
            m_isPositioned = false;
            if (m_reader.NodeType == XmlNodeType.Element)
            {
                tagName = m_reader.Name;
                isOpeningTag = true;
                content = string.Empty;
                if (m_reader.IsEmptyElement)
                {
                    m_closeEmptyTag = true;
                    return true;
                }
                StringBuilder text = new StringBuilder();
                while (m_reader.Read())
                {
                    XmlNodeType type = m_reader.NodeType;
                    if (type != XmlNodeType.Text && type != XmlNodeType.CDATA && type != XmlNodeType.Whitespace && type != XmlNodeType.SignificantWhitespace)
                    {
                        m_isPositioned = true;
                        break;
                    }
                    text.Append(m_reader.Value);
                }
                content = text.ToString();
                return true;
            }
            if (m_reader.NodeType == XmlNodeType.EndElement)
            {
                tagName = m_reader.Name;
                isOpeningTag = false;
                content = string.Empty;
                return true;
            }
        }
        return false;
    }

    // Moves to the next tag inside endingTag; false at its closing tag (or the end of the text).
    public bool Read(string endingTag)
    {
        return Read() && !(tagName == endingTag && !isOpeningTag);
    }
}

// Stand-in for Lotus Notes' Domino COM objects (Lotus Notes is a host program not available on this
// machine). It reads each database from an XML file; the format is described in NotesDatabase.cs.

using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace Domino
{
    /// <summary>The document interface of the Notes interop, which NotesDocument implements.</summary>
    public interface IDocument
    {
        NotesMIMEEntity GetMIMEEntity(string itemName);
    }

    /// <summary>The item types that the database file can hold, with their Notes values.</summary>
    public enum IT_TYPE
    {
        RICHTEXT = 1,
        MIME_PART = 25,
        DATETIMES = 1024,
        ATTACHMENT = 1084,
        TEXT = 1280
    }

    /// <summary>A document (note) and its items.</summary>
    public class NotesDocument : IDocument
    {
        private readonly NotesItem[] items;

        internal NotesDocument(XmlElement element)
        {
            Element = element;
            XmlElement noteinfo = element["noteinfo"];
            UniversalID = noteinfo == null ? string.Empty : noteinfo.GetAttribute("unid");
            if (UniversalID.Length == 0)
                throw new InvalidDataException("A document has no noteinfo unid.");
            NoteID = noteinfo.GetAttribute("noteid");
            items = element.SelectNodes("item").Cast<XmlElement>().Select(e => NotesItem.Read(e, this)).ToArray();
        }

        public string UniversalID { get; }

        /// <summary>All items in document order, repeated names included.</summary>
        public object[] Items
        {
            get { return items.Cast<object>().ToArray(); }
        }

        internal string NoteID { get; }

        internal XmlElement Element { get; }

        /// <summary>The first item with this name (case-insensitive), or null.</summary>
        public NotesItem GetFirstItem(string name)
        {
            return items.FirstOrDefault(i => string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public object[] GetItemValue(string name)
        {
            NotesItem item = GetFirstItem(name);
            return item == null ? new object[0] : item.Values;
        }

        /// <summary>The file attached under this name in a $FILE item, or null.</summary>
        public NotesEmbeddedObject GetAttachment(string fileName)
        {
            NotesItem item = items.FirstOrDefault(i => i.type == IT_TYPE.ATTACHMENT
                && string.Equals(i.Text, fileName, StringComparison.OrdinalIgnoreCase));
            if (item == null)
                return null;
            XmlElement file = item.Value["file"];
            XmlElement data = file["filedata"];
            return new NotesEmbeddedObject(item.Text, data == null ? new byte[0] : Convert.FromBase64String(data.InnerText));
        }

        /// <summary>The MIME entity tree of the item, or null when the item is missing or not MIME.</summary>
        public NotesMIMEEntity GetMIMEEntity(string itemName)
        {
            NotesItem item = GetFirstItem(itemName);
            if (item == null || item.type != IT_TYPE.MIME_PART)
                return null;
            return new NotesMIMEEntity(NotesMIMEEntity.Parse(item.Value.InnerText), null);
        }
    }

    /// <summary>
    /// An item: a name, a type and its values, read from one item element of the file. Text gives
    /// the values joined with ';' (dates in the current culture's format).
    /// </summary>
    public class NotesItem
    {
        private readonly object[] values;

        internal NotesItem(string name, IT_TYPE type, XmlElement value, object[] values)
        {
            Name = name;
            this.type = type;
            Value = value;
            this.values = values;
        }

        public string Name { get; }

        public IT_TYPE type { get; }

        /// <summary>For a $FILE item the single value is the file name.</summary>
        public object[] Values
        {
            get { return (object[])values.Clone(); }
        }

        public string Text
        {
            get { return string.Join(";", values.Select(v => Convert.ToString(v, CultureInfo.CurrentCulture))); }
        }

        /// <summary>The size of the value in bytes, as UTF-8 text.</summary>
        public int ValueLength
        {
            get { return Encoding.UTF8.GetByteCount(Text); }
        }

        /// <summary>The value element of the file (text, textlist, richtext, object, mime, ...).</summary>
        internal XmlElement Value { get; }

        internal static NotesItem Read(XmlElement element, NotesDocument document)
        {
            string name = element.GetAttribute("name");
            XmlElement value = element.ChildNodes.OfType<XmlElement>().FirstOrDefault();
            if (name.Length == 0 || value == null)
                throw new InvalidDataException("An item needs a name and a value.");

            switch (value.Name)
            {
                case "text":
                    return new NotesItem(name, IT_TYPE.TEXT, value, new object[] { ReadText(value) });
                case "textlist":
                    return new NotesItem(name, IT_TYPE.TEXT, value, value.SelectNodes("text").Cast<XmlNode>().Select(t => (object)ReadText(t)).ToArray());
                case "datetime":
                    return new NotesItem(name, IT_TYPE.DATETIMES, value, new object[] { ReadDate(value) });
                case "datetimelist":
                    return new NotesItem(name, IT_TYPE.DATETIMES, value, value.SelectNodes("datetime").Cast<XmlNode>().Select(d => (object)ReadDate(d)).ToArray());
                case "richtext":
                    return new NotesRichTextItem(name, value, document);
                case "object":
                    XmlElement file = value["file"];
                    if (file == null || file.GetAttribute("name").Length == 0)
                        throw new InvalidDataException("The attachment item " + name + " has no file name.");
                    return new NotesItem(name, IT_TYPE.ATTACHMENT, value, new object[] { file.GetAttribute("name") });
                case "mime":
                    return new NotesItem(name, IT_TYPE.MIME_PART, value, new object[] { NotesMIMEEntity.PlainText(NotesMIMEEntity.Parse(value.InnerText)) });
                default:
                    throw new InvalidDataException("The item " + name + " has an unknown value " + value.Name + ".");
            }
        }

        /// <summary>The text of a text element, in which break elements are line breaks.</summary>
        private static string ReadText(XmlNode value)
        {
            return string.Concat(value.ChildNodes.Cast<XmlNode>().Select(n => n.Name == "break" ? "\r\n" : n.InnerText));
        }

        private static DateTime ReadDate(XmlNode value)
        {
            return DateTime.Parse(value.InnerText, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// A rich-text item. Its Text is the plain text with paragraphs on separate lines; its embedded
    /// objects are the attachments it refers to with attachmentref elements.
    /// </summary>
    public class NotesRichTextItem : NotesItem
    {
        private readonly NotesDocument document;

        internal NotesRichTextItem(string name, XmlElement richtext, NotesDocument document)
            : base(name, IT_TYPE.RICHTEXT, richtext, new object[] { PlainText(richtext) })
        {
            this.document = document;
        }

        public object[] EmbeddedObjects
        {
            get
            {
                return Value.SelectNodes(".//attachmentref").Cast<XmlElement>()
                    .Select(r => document.GetAttachment(r.GetAttribute("name")))
                    .Where(o => o != null).Cast<object>().ToArray();
            }
        }

        private static string PlainText(XmlElement richtext)
        {
            StringBuilder text = new StringBuilder();
            AppendText(richtext, text);
            return text.ToString().TrimEnd('\r', '\n');
        }

        private static void AppendText(XmlNode node, StringBuilder text)
        {
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.NodeType == XmlNodeType.Text || child.NodeType == XmlNodeType.CDATA)
                {
                    text.Append(child.Value);
                }
                else if (child.Name == "break")
                {
                    text.Append("\r\n");
                }
                else if (child.Name == "par")
                {
                    AppendText(child, text);
                    text.Append("\r\n");
                }
                else if (child.Name != "picture" && child.Name != "attachmentref" && child.Name != "rawitemdata")
                {
                    AppendText(child, text);
                }
            }
        }
    }

    /// <summary>A file attached to a document.</summary>
    public class NotesEmbeddedObject
    {
        private readonly byte[] data;

        internal NotesEmbeddedObject(string name, byte[] data)
        {
            Name = name;
            this.data = data;
        }

        public string Name { get; }

        public void ExtractFile(string path)
        {
            File.WriteAllBytes(path, data);
        }
    }
}

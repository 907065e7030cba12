// Stand-in for Lotus Notes' Domino COM objects (Lotus Notes is a host program not available on this
// machine). It reads each database from an XML file, shaped like a DXL export:
//
//   <database title='Mail of Anna Berg'>
//     <view name='($Inbox)' folder='true'>             flags: calendar, folder, hierarchical, default
//       <noteref unid='...'/>                          (false when absent); inherited='name' gives
//     </view>                                          ViewInheritedName ("" when absent). The noterefs
//                                                      are the view's documents in navigation order.
//     <document form='Memo'>
//       <noteinfo noteid='8FA' unid='...'/>
//       <item name='Subject'><text>Hello</text></item>
//       <item name='SendTo'><textlist><text>a</text><text>b</text></textlist></item>
//       <item name='PostedDate'><datetime>2024-03-04T09:15:00</datetime></item>   (ISO 8601)
//       <item name='Body'><richtext><par><run><font size='10pt'/>Hi</run></par>
//         <par><picture><gif>BASE64</gif></picture></par><par><attachmentref name='a.pdf'/></par></richtext></item>
//       <item name='$FILE'><object><file name='a.pdf'><filedata>BASE64</filedata></file></object></item>
//       <item name='Body'><mime><![CDATA[Content-Type: text/plain ... (a MIME entity)]]></mime></item>
//     </document>
//   </database>

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace Domino
{
    /// <summary>One open handle of a database file.</summary>
    public class NotesDatabase
    {
        private readonly NotesView[] views;

        private NotesDatabase(string path, string title, NotesDocument[] documents, NotesView[] views)
        {
            FileName = Path.GetFileName(path);
            Title = title;
            Documents = documents;
            this.views = views;
        }

        public string FileName { get; }

        /// <summary>All views and folders, in the order of the file.</summary>
        public object[] Views
        {
            get { return views.Cast<object>().ToArray(); }
        }

        internal string Title { get; }

        internal NotesDocument[] Documents { get; }

        /// <summary>The view or folder with this name (case-insensitive), or null.</summary>
        public NotesView GetView(string name)
        {
            return views.FirstOrDefault(v => string.Equals(v.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public NotesDocument GetDocumentByUNID(string unid)
        {
            NotesDocument document = Documents.FirstOrDefault(d => string.Equals(d.UniversalID, unid, StringComparison.OrdinalIgnoreCase));
            if (document == null)
                throw new ArgumentException("Invalid universal id: " + unid, "unid");
            return document;
        }

        public NotesDocument GetDocumentByID(string noteId)
        {
            NotesDocument document = Documents.FirstOrDefault(d => string.Equals(d.NoteID, noteId, StringComparison.OrdinalIgnoreCase));
            if (document == null)
                throw new ArgumentException("Invalid note id: " + noteId, "noteId");
            return document;
        }

        public NotesNoteCollection CreateNoteCollection(bool selectAll)
        {
            return new NotesNoteCollection(this, selectAll);
        }

        /// <summary>Reads the whole file. Anything that is not such a database throws.</summary>
        internal static NotesDatabase Open(string path)
        {
            XmlDocument xml = new XmlDocument();
            xml.XmlResolver = null;
            xml.Load(path);
            XmlElement root = xml.DocumentElement;
            if (root.Name != "database")
                throw new InvalidDataException(path + " is not a Notes database.");

            NotesDocument[] documents = root.SelectNodes("document").Cast<XmlElement>().Select(e => new NotesDocument(e)).ToArray();
            Dictionary<string, NotesDocument> byUnid = documents.ToDictionary(d => d.UniversalID, StringComparer.OrdinalIgnoreCase);
            NotesView[] views = root.SelectNodes("view").Cast<XmlElement>().Select(e => new NotesView(e, byUnid)).ToArray();
            return new NotesDatabase(path, root.GetAttribute("title"), documents, views);
        }
    }

    /// <summary>A view or folder and its documents.</summary>
    public class NotesView
    {
        private readonly NotesDocument[] documents;

        internal NotesView(XmlElement element, Dictionary<string, NotesDocument> byUnid)
        {
            Name = element.GetAttribute("name");
            if (Name.Length == 0)
                throw new InvalidDataException("A view has no name.");
            IsCalendar = Flag(element, "calendar");
            IsFolder = Flag(element, "folder");
            IsHierarchical = Flag(element, "hierarchical");
            IsDefaultView = Flag(element, "default");
            ViewInheritedName = element.GetAttribute("inherited");
            documents = element.SelectNodes("noteref").Cast<XmlElement>().Select(r => Find(byUnid, r.GetAttribute("unid"))).ToArray();
        }

        /// <summary>The full name; nested folders separate their levels with a backslash.</summary>
        public string Name { get; }

        public bool IsCalendar { get; }

        public bool IsFolder { get; }

        public bool IsHierarchical { get; }

        public bool IsDefaultView { get; }

        public string ViewInheritedName { get; }

        public int EntryCount
        {
            get { return documents.Length; }
        }

        /// <summary>The cache size of real Notes does not apply to a file read in full.</summary>
        public NotesViewNavigator CreateViewNav(int cacheSize = 0)
        {
            return new NotesViewNavigator(documents);
        }

        private static bool Flag(XmlElement element, string name)
        {
            return element.HasAttribute(name) && XmlConvert.ToBoolean(element.GetAttribute(name));
        }

        private static NotesDocument Find(Dictionary<string, NotesDocument> byUnid, string unid)
        {
            NotesDocument document;
            if (!byUnid.TryGetValue(unid, out document))
                throw new InvalidDataException("A view refers to the missing document " + unid + ".");
            return document;
        }
    }

    /// <summary>Walks the documents of a view in order.</summary>
    public class NotesViewNavigator
    {
        private readonly NotesDocument[] documents;

        internal NotesViewNavigator(NotesDocument[] documents)
        {
            this.documents = documents;
        }

        /// <summary>The first document, or null for an empty view.</summary>
        public NotesViewEntry GetFirstDocument()
        {
            return EntryAt(0);
        }

        /// <summary>The document after entry, or null after the last one.</summary>
        public NotesViewEntry GetNextDocument(NotesViewEntry entry)
        {
            if (entry == null)
                throw new ArgumentNullException("entry");
            return EntryAt(entry.Position + 1);
        }

        private NotesViewEntry EntryAt(int position)
        {
            return position < documents.Length ? new NotesViewEntry(documents[position], position) : null;
        }
    }

    /// <summary>One document row of a view navigator.</summary>
    public class NotesViewEntry
    {
        internal NotesViewEntry(NotesDocument document, int position)
        {
            Document = document;
            Position = position;
        }

        public NotesDocument Document { get; }

        internal int Position { get; }
    }
}

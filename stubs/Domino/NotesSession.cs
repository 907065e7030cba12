// Stand-in for Lotus Notes' Domino COM objects (Lotus Notes is a host program not available on this
// machine). It reads each database from an XML file; the format is described in NotesDatabase.cs.

using System;
using System.Security;
using System.Text;

namespace Domino
{
    /// <summary>
    /// A Notes session. Every GetDatabase call reads the file anew, so two sessions (or two calls)
    /// opening the same file get independent handles with the same content.
    /// </summary>
    public class NotesSession
    {
        private bool initialized;

        /// <summary>
        /// Real Notes turns MIME bodies into rich text when this is true. The stand-in always keeps
        /// them as MIME; sessions that keep the default are only used for Body.Text and $FILE items,
        /// which read the same either way.
        /// </summary>
        public bool ConvertMime { get; set; } = true;

        /// <summary>There is no Notes ID file to unlock, so the password is not checked.</summary>
        public void Initialize(string password = "")
        {
            initialized = true;
        }

        /// <summary>
        /// Opens the database file at dbFile. Only local databases exist (server must be empty), and
        /// a missing file or a file that is not a database throws; createOnFail is not supported.
        /// </summary>
        public NotesDatabase GetDatabase(string server, string dbFile, bool createOnFail)
        {
            CheckInitialized();
            if (!string.IsNullOrEmpty(server))
                throw new NotSupportedException("Only local databases are available, not server " + server + ".");
            return NotesDatabase.Open(dbFile);
        }

        public NotesDXLExporter CreateDXLExporter()
        {
            CheckInitialized();
            return new NotesDXLExporter();
        }

        public NotesStream CreateStream()
        {
            CheckInitialized();
            return new NotesStream();
        }

        private void CheckInitialized()
        {
            if (!initialized)
                throw new InvalidOperationException("The Notes session has not been initialized.");
        }
    }

    /// <summary>A stream that GetContentAsText writes a MIME part's content into.</summary>
    public class NotesStream
    {
        internal NotesStream()
        {
        }

        internal string Text { get; set; } = string.Empty;
    }

    /// <summary>
    /// Exports documents as DXL. It works on whatever document or collection it is given, whichever
    /// session or database that came from.
    /// </summary>
    public class NotesDXLExporter
    {
        private const string Namespace = " xmlns='http://www.lotus.com/dxl'";

        internal NotesDXLExporter()
        {
        }

        /// <summary>Pictures in the database file are stored as gif already, so there is nothing to convert.</summary>
        public bool ConvertNotesbitmapsToGIF { get; set; }

        /// <summary>
        /// Gives a NotesDocument as a DXL document element, or a NotesNoteCollection as a DXL
        /// database element holding its documents, each with a DXL prolog and namespace.
        /// </summary>
        public string Export(object source)
        {
            NotesDocument document = source as NotesDocument;
            if (document != null)
            {
                string xml = document.Element.OuterXml;
                return Prolog("document") + "<document" + Namespace + xml.Substring("<document".Length);
            }

            NotesNoteCollection collection = source as NotesNoteCollection;
            if (collection != null)
            {
                StringBuilder dxl = new StringBuilder(Prolog("database"));
                dxl.Append("<database" + Namespace + " title='" + SecurityElement.Escape(collection.Database.Title) + "'>");
                foreach (NotesDocument note in collection.Documents)
                    dxl.Append(note.Element.OuterXml);
                dxl.Append("</database>");
                return dxl.ToString();
            }

            throw new ArgumentException("Only a NotesDocument or a NotesNoteCollection can be exported.", "source");
        }

        private static string Prolog(string root)
        {
            return "<?xml version='1.0' encoding='utf-8'?>\n<!DOCTYPE " + root + " SYSTEM 'xmlschemas/domino_9_0_1.dtd'>\n";
        }
    }

    /// <summary>
    /// A selection of notes for the DXL exporter. The database file holds data notes (documents)
    /// only, so selecting admin, code, design, format or index notes or forms adds nothing.
    /// </summary>
    public class NotesNoteCollection
    {
        private bool selectDataNotes;

        internal NotesNoteCollection(NotesDatabase database, bool selectAll)
        {
            Database = database;
            selectDataNotes = selectAll;
            Documents = new NotesDocument[0];
        }

        internal NotesDatabase Database { get; }

        internal NotesDocument[] Documents { get; private set; }

        public bool SelectForms
        {
            set { }
        }

        public void SelectAllAdminNotes(bool select)
        {
        }

        public void SelectAllCodeElements(bool select)
        {
        }

        public void SelectAllDataNotes(bool select)
        {
            selectDataNotes = select;
        }

        public void SelectAllDesignElements(bool select)
        {
        }

        public void SelectAllFormatElements(bool select)
        {
        }

        public void SelectAllIndexElements(bool select)
        {
        }

        public void BuildCollection()
        {
            Documents = selectDataNotes ? Database.Documents : new NotesDocument[0];
        }
    }
}

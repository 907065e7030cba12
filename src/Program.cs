/*
 * Holds the application's shared static state and the helpers that turn a groupware mail database
 * into data the forms can use. Main starts the Windows Forms message loop. GetFromNSFdb opens a
 * database through the Domino COM objects and exports every note as one DXL XmlDocument. ParseKeys
 * walks that document to pair each attached file name with the id of the note that owns it, and
 * the list form of GetDocuments opens each note by that id and writes the attachment to disk.
 * htmlStart, getBR, getString and htmlEnd build HTML bodies, and the plain classes at the end
 * carry contacts, messages, notes, calendar entries and tasks between these steps.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using System.Security.Cryptography;
using System.Text;

namespace NsfToPstConvertor
{
    /// <summary>
    /// Extension methods here can be called on any string in this code as text.ReplaceFirst(search,
    /// replace).
    /// </summary>
    public static class StringExtensionMethods
    {

        /// <summary>
        /// Replaces only the first match, which is found with a culture-sensitive IndexOf. For
        /// example, ReplaceFirst("a-b-c", "-", "+") finds pos 1 and returns "a" + "+" + "b-c",
        /// giving "a+b-c". When nothing matches, the original text comes back unchanged, and an
        /// empty search matches at position 0, so replace is simply put in front.
        /// </summary>
        public static string ReplaceFirst(this string text, string search, string replace)
        {
            int pos = text.IndexOf(search);
            if (pos < 0)
            {
                return text;
            }
            return text.Substring(0, pos) + replace + text.Substring(pos + search.Length);
        }

    }
    /// <summary>
    /// Static fields here form one shared state for the whole process, so every form that reads or
    /// changes them sees the same lists, tables and flags.
    /// </summary>
    static class Program
    {
        public static Hashtable hashPST = new Hashtable();//stores Each PST and its corresponding NSF file name
        public static ArrayList arrAllFiles = new ArrayList();//all Folders and SubFolders in NSF to be converted
        public static ArrayList arrSelectedFiles = new ArrayList();//list of selected folders to be converted
        public static bool isShow = false;//to check whether once the messages has been displayed or not
        public static bool IsSaveAttachments = false;//for Inbox attachments must be saved

        public static bool isFolder = true;//for showing Selected Migrated Folders

        /*
         * Evaluation Limitations Starts Here
         * */
        public static bool isDemo = true;
        /// <summary>
        /// The same value is also built into the MESSDemo text below, so the two agree only at
        /// start-up.
        /// </summary>
        public static int demoItems = 25;//no. of messages, calendar items, tasks, contacts per folder will get processed
        public static bool isUUID = true;//whether requirement to getting strict data on the basis of uuid to get certain no. of items in a folder or not?
        /*
         * Evaluation Limitations Ends Here
         * */

        public static bool isAllSelected = false;//to check whether all the folders have been selected in DominoNSF or PSTs

        /// <summary>
        /// Static fields are initialized in textual order, so demoItems is already 25 here and the
        /// text reads "Top 25 Messages per folder...". Because the text is built once, assigning
        /// demoItems later does not change it.
        /// </summary>
        public static string MESSDemo = "Top " + demoItems.ToString() + " Messages per folder will get processed in demo version."
                        + Environment.NewLine + "Click on Buy to purchase the full version.";
        public static string MESS = "Required Files Successfully created at desired location.";

        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread. Both rendering
        /// settings must be applied before the first window is created, and Application.Run then
        /// blocks until MainForm closes.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }

        public static ArrayList arrSelectedFolders = new ArrayList();//folders arrays to update Aspose VCards int a folder. This folder should be present in the migrated PST

        /*
         * Function: htmlStart()
         * */
        public static string htmlStart()
        {
            // Meant to be paired with htmlEnd around body text: this prefix opens html, head and
            // body, and htmlEnd closes body and html.
            string strdoc = "<html>";
            strdoc += "<head>";
            strdoc += "<meta http-equiv='Content-Type' content='text/html'; charset=utf-16>";
            strdoc += "</head>";
            strdoc += "<body>";
            return strdoc;
        }

        /*
         * Function: htmlEnd()
         * */
        public static string htmlEnd()
        {
            string strdoc = "</body></html>";
            return strdoc;
        }

        /*
         * Function: ReplaceLinks(string arg)
         * */
        public static string ReplaceLinks(string arg)
        {
            return arg;
        }

        /*
         * Function: getBR(int no)
         * Purpose: to generate given no. of <br/> that is break into new line.
         * */
        public static string getBR(int no)
		{
			// Returns an empty string when no is zero or negative, because the loop never runs.
			// getBR(3) gives three <br /> tags with no separators between them.
			StringBuilder strSB = new StringBuilder();
			for (int i = 0; i < no; i++)
				strSB.Append("<br />");
			return strSB.ToString();
		}

        /*
         * Function: getString(string)
         * Purpose: to prepare and return readable string for storing it as a body field for the conversion into MSG, EML, MBOX and HTML.
         * */
        public static string getString(string text)
		{
			string final = text; 
			// Split string into lines
			string[] lines = final.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
			StringBuilder strSB = new StringBuilder();
			foreach(string line in lines)
			{
				string output = line;
				
				// The checks run from ten tags down to three so that the longest run is shortened
				// first, and any run of three or more consecutive tags ends as two. For a line
				// with 12 tags, the ten-tag step leaves 2 + 2 = 4, and the four-tag step then
				// makes 2. With 5 tags, only the five-tag step fires, giving 2.
				if(output.Contains(getBR(10)))
					output = output.Replace(getBR(10), getBR(2));
				if(output.Contains(getBR(9)))
					output = output.Replace(getBR(9), getBR(2));
				if(output.Contains(getBR(8)))
					output = output.Replace(getBR(8), getBR(2));
				if(output.Contains(getBR(7)))
					output = output.Replace(getBR(7), getBR(2));
				if(output.Contains(getBR(6)))
					output = output.Replace(getBR(6), getBR(2));
				if(output.Contains(getBR(5)))
					output = output.Replace(getBR(5), getBR(2));
				if(output.Contains(getBR(4)))
					output = output.Replace(getBR(4), getBR(2));
				if(output.Contains(getBR(3)))
					output = output.Replace(getBR(3), getBR(2));
				if(output.Contains(getBR(2)))
					output = output.Replace(getBR(2), getBR(2));
				
				// AppendLine ends every line with Environment.NewLine, the last line included, so
				// the result always ends with a line break.
				strSB.AppendLine(output);
			}
			return strSB.ToString();
		}
        
        /*
         * Function: GetDocuments(string Filex)
         * Purpose: parses the nsf file and create the XmlDocument object.
         * */
        public static void GetDocuments(string Filex)
        {
            XmlDocument doc = GetFromNSFdb(Filex);
        }
        
        /*
         * Function: GetFromNSFdb(string strNSFdbName)
         * Purpose: parses the nsf Domino file using Domino COM Interop and return the XmlDocument object
         * That doc is then parsed for creating Xml Document of the same.
         * */
        public static XmlDocument GetFromNSFdb(string strNSFdbName)
        {
            try
            {
                Domino.NotesSession Session = null;

                // A session must be created and initialized before any database can be opened or
                // any exporter created from it.
                Session = new Domino.NotesSession();
                Session.Initialize("");

                // Specify server and database filepath
                Domino.NotesDatabase dbNotes = Session.GetDatabase("", strNSFdbName, false);
                
                ////Get collection of notes in database
                Domino.NotesNoteCollection NotesColl = dbNotes.CreateNoteCollection(true);
                // Every note class is selected, so the export holds data documents together with
                // design, code and admin notes. BuildCollection must come after these selections
                // because it fills the collection from the flags set here.
                NotesColl.SelectAllAdminNotes(true);
                NotesColl.SelectAllCodeElements(true);
                NotesColl.SelectAllDataNotes(true);
                NotesColl.SelectAllDesignElements(true);
                NotesColl.SelectAllFormatElements(true);
                NotesColl.SelectAllIndexElements(true);
                NotesColl.SelectForms = true;
                NotesColl.BuildCollection();

                // The exporter turns the whole collection into one DXL string, which is XML text
                // with the database root element that ParseKeys reads.
                Domino.NotesDXLExporter dxlDxp = Session.CreateDXLExporter();
                String dxl = dxlDxp.Export(NotesColl);
                string Temp = dxl.Replace("<!DOCTYPE database SYSTEM 'xmlschemas/domino_6_5_3.dtd'>", "").Replace("xmlns='http://www.lotus.com/dxl'", "");
                XmlDocument tempDoc = new XmlDocument();
                // With no resolver, loading the XML does not fetch the DTD or any other external
                // resource named in the exported text.
                tempDoc.XmlResolver = null;

                tempDoc.LoadXml(Temp);
                return tempDoc;
            }
            catch (Exception ex)
            {
                // Any failure, from opening the session to parsing the XML, is shown with its
                // reason and returned as null, so callers must check the result before using it.
                MessageBox.Show(ex.Message);
                return null;
            }
        }

        /*
         * Function: ParseKeys(XmlDocument, string)
         * Purpose: parses the XmlDocument Node and returns the Values object containing Values of FileName and GUID/UUID
         * */
        public static List<Values> ParseKeys(XmlDocument TempDoc, string strNSFdbName, out string DocumentName)
        {
            // Expects a root element named database with a title attribute; if either is missing,
            // this throws a NullReferenceException. The title is handed back through DocumentName.
            XmlNode temp = TempDoc["database"];
            DocumentName = temp.Attributes["title"].Value;

            List<Values> DocNames = new List<Values>();
            string noteId = "";
            string DocName = "";

            // Each child of the root is one exported note. The first inner loop takes the noteid
            // from its noteinfo element. The second looks for items named $FILE and reads every
            // object/file name under them, so a note with several attachments yields several
            // entries that share one note id. All name comparisons ignore case.
            foreach (XmlNode node in temp.ChildNodes)
            {
                if (node.HasChildNodes)
                {
                    foreach (XmlNode atchDetail in node.ChildNodes)
                    {
                        if (atchDetail.Name.Equals("noteinfo", StringComparison.CurrentCultureIgnoreCase) && atchDetail.Attributes["noteid"] != null)
                        {
                            noteId = atchDetail.Attributes["noteid"].Value;
                            break;
                        }
                    }
                    foreach (XmlNode atchDetail in node.ChildNodes)
                    {
                        if (atchDetail.HasChildNodes)
                        {
                            if (atchDetail.Name.Equals("item", StringComparison.CurrentCultureIgnoreCase) && atchDetail.Attributes["name"] != null
                                && atchDetail.Attributes["name"].Value.Equals("$FILE", StringComparison.CurrentCultureIgnoreCase))
                            {
                                foreach (XmlNode nodes in atchDetail.ChildNodes)
                                {
                                    if (nodes.Name.Equals("object", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        foreach (XmlNode actdet in nodes.ChildNodes)
                                        {
                                            if (actdet.Name.Equals("file", StringComparison.CurrentCultureIgnoreCase))
                                            {
                                                // Throws if a file element has no name attribute.
                                                DocName = actdet.Attributes["name"].Value;
                                                Values values = new Values();
                                                values.Key = DocName;
                                                values.Value = noteId;
                                                DocNames.Add(values);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return DocNames;
        }

        /*
         * Function: GetDocuments(List<Values>, string, Domino.NotesDatabase)
         * Purpose: to extract the files based on the Values of DocName and DocUUID or DocGUID
         * */
        public static void GetDocuments(List<Values> Docs, string OutputDirectory, Domino.NotesDatabase dbNotes)
        {
            // Docs is expected in the form ParseKeys produces: Key holds an attachment file name
            // and Value holds a note id that GetDocumentByID accepts.
            foreach (Values val in Docs)
            {
                // Only the last path segment of the stored name is kept, and empty, "." and ".."
                // names are skipped. The extracted file is therefore written directly under
                // OutputDirectory with that bare name.
                string fileName = Path.GetFileName(val.Key);
                if (string.IsNullOrEmpty(fileName) || fileName == "." || fileName == "..")
                    continue;
                Domino.NotesDocument tempDoc = dbNotes.GetDocumentByID(val.Value);
                Domino.NotesEmbeddedObject embObject = tempDoc.GetAttachment(val.Key);
                object[] bodyItems = (object[])tempDoc.GetItemValue("Body");
                embObject.ExtractFile(OutputDirectory + "/"  + fileName);
            }
        }
    }

    /// <summary>
    /// Pairs an attachment's file name (Key) with the id of the note that holds it (Value), as
    /// filled in by ParseKeys and consumed by GetDocuments.
    /// </summary>
    public class Values
    {
        public String Key;
        public String Value;
    }

    public class nsfClass
    {
        public string file;
        public string node;
    }

	/*
	 * Class Name: AlarmCLS
	 * Purpose: To get Folder type AlarmCLS eg., Contact Details, Inbox and many more.
	 * */
	public class AlarmCLS
	{
        public int type { get; set; }
		public int SNo { get; set; }
		public String Subject { get; set; }
        public String StartDateTime { get; set; }
        public String EndDateTime { get; set; }
        public String Body { get; set; }
        public String uuid { get; set; }
	}

	/*
	 * Class Name: ContactsClass
	 * Purpose: To get Folder type ContactsClass eg., Contact, Inbox etc.,
	 * */
	public class ContactsClass
	{
		public string FolderType { get; set; }
        public int Incr { get; set; }
		public int SNo { get; set; }
		public string FullName { get; set; }
		public string Company { get; set; }
		public string Email { get; set; }
		public string JobTitle { get; set; }
		public string WebPageAddress { get; set; }
		public string BusinessAddress { get; set; }
		public string BusinessPhoneNo { get; set; }
		public string HomePhoneNo { get; set; }
		public string BusinessFaxNo { get; set; }
		public string MobilePhoneNo { get; set; }
        public string HomeAddress { get; set; }
        public string WorkAddress_City { get; set; }
        public string WorkAddress_Address { get; set; }
        public string WorkAddress_Country { get; set; }
        public string WorkAddress_PostalCode { get; set; }
        public string WorkAddress_StateOrProvince { get; set; }
        public string WorkAddress_Street { get; set; }
        public string DepartmentName { get; set; }
        public string HomeAddress_City { get; set; }
        public string HomeAddress_Country { get; set; }
        public string HomeAddress_PostalCode { get; set; }
        public string HomeAddress_StateOrProvince { get; set; }
        public string HomeAddress_Street { get; set; }
        public string HomeFax { get; set; }
	}

	/*
	 * Class Name: InBoxJournalClass
	 * Purpose: To get Folder type InBoxJournalClass eg., Attachent Details, Inbox and many more.
	 * */
	public class InBoxJournalClass
	{
		public string FolderType { get; set; }
        public int Incr { get; set; }
		public int SNo { get; set; }
		public String To { get; set; }
		public String From { get; set; }
		public String Subject { get; set; }
        public String GUID { get; set; }
        public String Body { get; set; }
        public string Header { get; set; }
        public string Additional { get; set; }
        public string DDate { get; set; }
	}

	/*
	 * Class Name: NotesClass
	 * Purpose: To get Folder type NotesClass eg., Draft, Sent etc.,
	 * */
	public class NotesClass
	{
		public string FolderType { get; set; }
        public int Incr { get; set; }
		public int SNo { get; set; }
		public String Subject { get; set; }
        public String Body { get; set; }
        public string DDate { get; set; }
	}

	/*
	 * Class Name: CalendarClass
	 * Purpose: To get Folder type NotesClass eg., Calendar, Sent etc.,
	 * */
    public class CalendarClass
    {
        public string FolderType { get; set; }
        public int Incr { get; set; }
        public int SNo { get; set; }
        public String Subject { get; set; }
        public String SenderName { get; set; }
        public String Body { get; set; }
        public string DDate { get; set; }
    }

	/*
	 * Class Name: TasksClass
	 * Purpose: To get Folder type NotesClass eg., Tasks, Sent etc.,
	 * */
    public class TasksClass
    {
        public string FolderType { get; set; }
        public int Incr { get; set; }
        public int SNo { get; set; }
        public String Subject { get; set; }
        public String SenderName { get; set; }
        public String Body { get; set; }
        public string DDate { get; set; }
    }

	/*
	 * Class Name: FolderInfoClass
	 * Purpose: To store the PSTNAme and FolderNames present in an NSF file
	 * */
    public class FolderInfoClass
    {
        public string FolderName { get; set; }
        public string Parent { get; set; }
    }
}

/*
 * Declares the main window's private delegate signatures, each carrying one preview update such as
 * a grid row, a tree entry, a message index or a context-menu name. It also declares two plain row
 * classes that hold one previewed mail or contact as settable properties, with no logic or
 * validation of their own.
 */
using System;
using System.Windows.Forms;
using MessageBox = System.Windows.Forms.MessageBox;

namespace NsfToPstConvertor
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Only the signatures are declared here, so any method wrapped in one of these delegates
        /// must match its parameter list exactly.
        /// </summary>
        private delegate void _SetValue(int type, string folder);
        private delegate void _SetTreeView(int type, string file, int index);
        private delegate void _ClearGrid();
        private delegate void _DisplayMessageDetails(int Index);
        private delegate void _SetDataGridView(MessageCLS objM);
        private delegate void _SetDataGridViewAlarm(AlarmCLS objM);
        private delegate void _BindContextMenu(string type);
        private delegate void _SetDataGridViewContact(ContactCLS objM);
        /// <summary>
        /// Takes a ContactsClass, which is a different type from the ContactCLS row used by
        /// _SetDataGridViewContact.
        /// </summary>
        private delegate void _BindGridContacts(ContactsClass obj);

    }



    /// <summary>
    /// Every property starts as its default, so unset text fields are null and unset numbers are 0.
    /// </summary>
    class MessageCLS
    {
        public int type { get; set; }
        public string Subject { get; set; }
        public string To { get; set; }
        public string CC { get; set; }
        public string BCC { get; set; }
        public string From { get; set; }
        public string Body { get; set; }
        public int SNo { get; set; }
        public string FolderType { get; set; }
        public string Attachment { get; set; }

        /// <summary>
        /// Dates are kept as strings, so this class never parses, checks or orders them.
        /// </summary>
        public string postedDate { get; set; }

        public string uuid { get; set; }

        public string StartDateTime { get; set; }

        public string EndDateTime { get; set; }
    }

    /// <summary>
    /// Holds one contact row with the same type, SNo, FolderType and uuid fields as MessageCLS,
    /// plus contact-only details.
    /// </summary>
    class ContactCLS
    {
        public int type { get; set; }
        public int SNo { get; set; }
        public string FullName { get; set; }
        public string MailAddress { get; set; }
        public string Body { get; set; }
        public string FolderType { get; set; }

        public string CompanyName { get; set; }
        public string OfficePhoneNumber { get; set; }
        public string uuid { get; set; }
    }

}

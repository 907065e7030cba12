/*
 * Exports Lotus Notes mail databases, chosen elsewhere in the program, to PST, MBOX, EML, EMLX,
 * MSG, HTML or PDF output. The Export button handler copies the form's options into fields and
 * starts one background thread. That thread walks every selected database, then every selected
 * folder view in it, then every document in that view. Each document is classified as a contact, a
 * calendar entry or a mail. It is built into an Aspose MapiContact, MapiCalendar or MailMessage
 * and written into a shared PersonalStorage, an MBOX writer, or its own file named by
 * getFileNameFinal. The worker reaches the UI only through SetValue and EnableDisabledControls,
 * which marshal with Invoke. Fields such as FileType, OutputLocation, FinalOutputLocation, PST,
 * isSMTP and arrDUP are shared without locks, so they must be set before the thread starts.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Text.RegularExpressions;

using Domino;

using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Email.Mime;
using Aspose.Email.Storage;
using Aspose.Email.Storage.Mbox;
using Aspose.Email.Storage.Pst;
using System.Security.Cryptography;
using NReco.PdfGenerator;

namespace NsfToPstConvertor
{


    public partial class ConvertForm : Form
    {
        /// <summary>
        /// Full path of the text log for the current run. convertButton_Click creates it in the
        /// chosen output folder, and every catch that logs appends to it, so it stays empty until
        /// the first export starts.
        /// </summary>
        string logFile = string.Empty;

        /// <summary>
        /// Folder picked in the Browse dialog. The log file goes here, and the shell opens this
        /// folder when a run finishes.
        /// </summary>
        string OutputLocationLogs = string.Empty;

        #region variable declaration

        private IContainer components = null;
        /// <summary>
        /// These delegate types let the worker thread call EnableDisabledControls and SetValue
        /// again on the UI thread through Control.Invoke.
        /// </summary>
        private delegate void _EnableDisabledControls(bool enabled);
        private delegate void _SetValue(int type, string folder);

        /// <summary>
        /// Scheme code taken from Program.hashPST for the chosen naming option, such as
        /// "Subject_Date1_Auto" or "UUID". getFileNameFinal splits it on underscores to choose each
        /// part of a file name.
        /// </summary>
        string outputFileFormat = string.Empty;
        ArrayList arrMailsFolder = new ArrayList();
        /// <summary>
        /// PST being written for the current database. Export_PST_EML_MBOX_File creates it per
        /// database and disposes it after that database's last folder; FormClosing disposes it as
        /// well.
        /// </summary>
        PersonalStorage PST = null;
        /// <summary>
        /// Folder that per-message files and multiple-mode MBOX files of the current view are
        /// written to. It is reassigned for every view and reaches getFileNameFinal as its
        /// outputPath argument.
        /// </summary>
        string FinalOutputLocation = string.Empty;
        private Label label1;
        private TextBox txtOutput;
        private Button btnBrowse;
        private Button btnConvertNow;
        private OpenFileDialog openFileDialog1;
        private ProgressBar progressBar1;
        private ImageList imageList1;
        private SaveFileDialog saveFileDialog1;
        private FolderBrowserDialog folderBrowserDialog1;
        private ProgressBar progressBar2;
        private GroupBox grpMBox;
        private RadioButton rdSingle;
        private RadioButton rdMultiple;
        private GroupBox grpMain;
        private RadioButton rdVCF;
        private RadioButton rdMBox;
        private RadioButton rdMSG;
        private RadioButton rdEMLx;
        private RadioButton rdEML;
        private RadioButton rdPST;
        private SaveFileDialog saveFileDialog2;

        /// <summary>
        /// Copied from chkDate when an export starts. When true, mails whose DeliveryTime lies
        /// outside strDtFrom..strDtTo are skipped for MBOX, PST and per-message output.
        /// </summary>
        private bool isDateRangeSelected = false;

        /// <summary>
        /// Inclusive bounds of the date filter. They are copied from the pickers on the UI thread
        /// so the worker never reads the controls.
        /// </summary>
        private DateTime strDtFrom = new DateTime();
        private DateTime strDtTo = new DateTime();

        /// <summary>
        /// Worker thread running Export_PST_EML_MBOX. It is kept so FormClosing can abort it.
        /// </summary>
        Thread TH = null;

        /// <summary>
        /// Read-only TextBox used as the status line; only SetValue writes to it.
        /// </summary>
        private TextBox lblMess;

        /// <summary>
        /// Root output folder. Each database gets a subfolder named after its file name without the
        /// extension.
        /// </summary>
        private string OutputLocation = string.Empty;

        string DFolder = string.Empty;

        string GlobalNSFFileName = string.Empty;
        private List<string> paths = new List<string>();

        /// <summary>
        /// Database used only by PopulateTreeView to read view entry counts; it must be assigned
        /// before that method runs.
        /// </summary>
        public NotesDatabase dbLOTUS = null;
        /// <summary>
        /// Running count of items written across all databases in one run. It is reset on each
        /// click, drives the status text, and supplies the index for Auto file names.
        /// </summary>
        int incrTotal = 0;

        private RadioButton rdPDF;
        private RadioButton rdHTML;
        private CheckBox chkSaveAttachments;
        private Panel pnlOutputFormat;
        private ComboBox drpFileFormat;
        private Label label2;
        private GroupBox grpDate;
        private Label label3;
        private CheckBox chkDate;
        private Label label5;
        private DateTimePicker dtFrom;
        private DateTimePicker dtTo;
        /// <summary>
        /// Set per document when its Form item is "person"; it sends the document down the contact
        /// path.
        /// </summary>
        public bool isContactMessage = false;
        /// <summary>
        /// Rich text Body item of the latest non-MIME document. The cast that assigns it is the
        /// test: if the cast fails, the code moves to the HTML text fallback.
        /// </summary>
        private NotesRichTextItem BODY = null;
        /// <summary>
        /// Set by checkMime when a document has more than one item named Body. It selects the
        /// SMTP-style body branch and skips the later HTML attachment pass.
        /// </summary>
        private bool isSMTP = false;
        /// <summary>
        /// "single" writes one MBOX file per database and "multiple" one per view. It is taken from
        /// the radio buttons when the export starts.
        /// </summary>
        string MBoxType = string.Empty;
        private GroupBox groupBox1;
        /// <summary>
        /// Output kind for the run: "pst", "mbox", "eml", "emlx", "msg", "html" or "pdf". Every
        /// branch in the worker compares against these exact lowercase strings.
        /// </summary>
        public string FileType { get; set; }

        /// <summary>
        /// MD5 keys of start_end_subject for calendar entries already written. The list is cleared
        /// when the form loads and when a run starts, so it spans every database of one run, and a
        /// repeated entry in another folder is skipped.
        /// </summary>
        ArrayList arrDUP = new ArrayList();
        string outType = string.Empty;

        #endregion

        #region main function buttons and thread functions

        public ConvertForm()
        {
            InitializeComponent();
            // Pumps pending window messages once, after the controls are built.
            System.Windows.Forms.Application.DoEvents();
        }
        /// <summary>
        /// Builds a full output path for one message from the scheme code in outputFileFormat and
        /// makes sure no file exists there yet. A three-part code gives From or Subject, then a
        /// date or the subject, then a date or the number index+1. A two-part code gives Subject,
        /// then a date, index+1 or six GUID characters. Example: code "Subject_Date1_Auto", subject
        /// "Report" and index 4 give outputPath\Report_&lt;today as dd-MM-yyyy&gt;_5.eml. Any
        /// exception returns an empty string.
        /// </summary>
        private string getFileNameFinal(Aspose.Email.Mapi.MapiMessage emlMapi, int index, string outputPath, string outType, string UUID)
        {
            try
            {
                // Converts back to a MailMessage only to read its Subject, From and Sender values
                // for the name.
                Aspose.Email.MailMessage messageMail = emlMapi.ToMailMessage(new Aspose.Email.Mapi.MailConversionOptions());

                // The UUID scheme uses the caller's UniversalID or GUID alone and returns before
                // the collision loop below.
                if (outputFileFormat == "UUID")
                {
                    return outputPath + "\\" + UUID + "." + outType;
                }

                string subject = getValidSubject(messageMail);
                // An empty cleaned subject becomes No_Subject, so a subject-first name never
                // starts with an underscore.
                if (string.IsNullOrEmpty(subject)) subject = "No_Subject";

                string from = getValidFrom(messageMail);

                // Both date parts use the export date, not the message date. Date1 puts the day
                // first and Date2 the month first.
                string dateImport1 = DateTime.Now.ToString("dd-MM-yyyy");
                string dateImport2 = DateTime.Now.ToString("MM-dd-yyyy");

                // Every code added in ConvertForm_Load has two or three parts, so arr1[1] exists
                // in the two-part branch.
                string[] arr1 = outputFileFormat.Split('_');

                string fileName = string.Empty;
                if (arr1.Length == 3)
                {
                    // In three-part codes the first part is Subject or From. From is appended only
                    // when getValidFrom found a usable name.
                    if (arr1[0].Trim() == "Subject")
                    {
                        if (subject != string.Empty) fileName = fileName + subject + "_";
                    }
                    else if (arr1[0].Trim() == "From")
                    {
                        if (from != string.Empty) fileName = fileName + from + "_";
                    }

                    // Second part is a date, or the subject for the From_Subject codes; each is
                    // followed by an underscore.
                    if (arr1[1].Trim() == "Date1") fileName = fileName + dateImport1 + "_";
                    else if (arr1[1].Trim() == "Date2") fileName = fileName + dateImport2 + "_";
                    else if (arr1[1].Trim() == "Subject") fileName = fileName + subject + "_";

                    // Third part ends the name without an underscore. Auto uses index + 1, and the
                    // worker passes incrTotal + 1, so while incrTotal is 0 the name ends in _2.
                    if (arr1[2].Trim() == "Date1") fileName += dateImport1;
                    else if (arr1[2].Trim() == "Date2") fileName += dateImport2;
                    else if (arr1[2].Trim() == "Auto") fileName += (index + 1).ToString();
                }
                else
                {
                    // Two-part codes always start with the subject, whatever the first part says;
                    // a blank subject adds nothing.
                    if (subject.Trim() != string.Empty) fileName = fileName + subject + "_";

                    if (arr1[1].Trim() == "Date1") fileName += dateImport1;
                    else if (arr1[1].Trim() == "Date2") fileName += dateImport2;
                    else if (arr1[1].Trim() == "Auto") fileName += (index + 1).ToString();
                    else if (arr1[1].Trim() == "ID") fileName += Guid.NewGuid().ToString().Substring(0, 6).Trim();
                }

                // The tgz type is written with the eml extension.
                if (outType == "tgz") outType = "eml";
                string ffn = outputPath + "\\" + fileName + "." + outType;
                // Name and extension are kept apart so a random suffix can go before the
                // extension.
                string f1 = Path.GetFileNameWithoutExtension(ffn);
                string f2 = Path.GetExtension(ffn);

                // Loops until the name is free. Each clash appends _ and five GUID characters to
                // the original base name, so Report_7.eml becomes Report_7_a1b2c.eml. The suffix
                // is rebuilt from f1 every time, so suffixes never stack.
                while (true)
                {
                    if (File.Exists(ffn))
                    {
                        ffn = outputPath + "\\" + f1 + "_" + Guid.NewGuid().ToString().Trim().Substring(0, 5) + f2;
                    }
                    else break;
                }

                return ffn;
            }
            catch { return string.Empty; }
        }
        /// <summary>
        /// Makes the subject into a filename-safe string of at most 100 characters. It returns
        /// empty when nothing usable remains or when any step throws.
        /// </summary>
        private string getValidSubject(Aspose.Email.MailMessage messageMail)
        {
            try
            {
                string subject = messageMail.Subject;
                bool isValid = IsValidFilename(subject);
                // Invalid characters become underscores, then anything other than letters, digits,
                // underscore, space and hyphen is dropped.
                if (!isValid) subject = GetSafeFilename(subject);

                isValid = IsValidFilename(subject);

                if (subject.Trim() == string.Empty) return string.Empty;
                // Truncates to 100 characters and cleans again. This second pass can only remove
                // characters, because the invalid ones are already gone.
                if (subject.Length > 100) subject = subject.Substring(0, 100);
                subject = GetSafeFilename(subject);

                return subject;
            }
            catch
            { return string.Empty; }
        }
        /// <summary>
        /// Takes the first non-empty value of From display name, Sender display name, From address
        /// and Sender address, then cleans it like getValidSubject. If any of these property reads
        /// throws, the whole result is empty and the remaining fallbacks are not tried.
        /// </summary>
        private string getValidFrom(Aspose.Email.MailMessage messageMail)
        {
            try
            {
                string from = messageMail.From.DisplayName.Trim();
                if (from.Trim() == string.Empty)
                    from = messageMail.Sender.DisplayName.Trim();
                if (from.Trim() == string.Empty)
                    from = messageMail.From.Address.Trim();
                if (from.Trim() == string.Empty)
                    from = messageMail.Sender.Address.Trim();

                bool isValid = IsValidFilename(from);
                if (!isValid) from = GetSafeFilename(from);

                isValid = IsValidFilename(from);

                if (from.Trim() == string.Empty) return string.Empty;
                if (from.Length > 100) from = from.Substring(0, 100);
                from = GetSafeFilename(from);

                return from;
            }
            catch
            { return string.Empty; }
        }
        /// <summary>
        /// Builds a character class from the platform's invalid filename characters, escaped with
        /// Regex.Escape so characters such as the backslash stay literal. Returns true only if none
        /// of them occur. A null name makes IsMatch throw, which the callers catch.
        /// </summary>
        public static bool IsValidFilename(string testName)
        {
            Regex containsABadCharacter = new Regex("[" + Regex.Escape(new string(Path.GetInvalidFileNameChars())) + "]");
            return !(containsABadCharacter.IsMatch(testName));
        }
        /// <summary>
        /// Splitting on invalid characters and joining with "_" turns each invalid character into
        /// one underscore. The regex then drops everything outside ASCII letters, digits,
        /// underscore, space and hyphen, so "Re: Q1 plan?" becomes "Re_ Q1 plan_".
        /// </summary>
        public string GetSafeFilename(string filename)
        {
            string finalStr = string.Join("_", filename.Split(Path.GetInvalidFileNameChars()));
            finalStr = Regex.Replace(finalStr, @"[^0-9a-zA-Z-_ ]+", string.Empty);
            return finalStr;
        }
        /// <summary>
        /// Normalises a path-like string to forward slashes and strips one leading and one trailing
        /// slash, so "\Inbox\Sub\" becomes "Inbox/Sub".
        /// </summary>
        private string RemoveHASH(string str)
        {
            string nstr = str;
            nstr = nstr.Replace(@"\", "/");
            nstr = nstr.Replace("//", "/");
            if (nstr.StartsWith("/")) nstr = nstr.Substring(1, nstr.Length - 1);
            if (nstr.EndsWith("/")) nstr = nstr.Substring(0, nstr.Length - 1);
            return nstr;
        }
        /// <summary>
        /// Returns the MD5 of the text, using the system's default ANSI encoding, as upper-case hex
        /// pairs joined by hyphens (like "AB-CD-…"). Null or empty input gives an empty string. The
        /// worker uses it only as a compact duplicate key for calendar entries.
        /// </summary>
        public static string GetMD5Hash(string TextToHash)
        {
            if ((TextToHash == null) || (TextToHash.Length == 0))
            {
                return string.Empty;
            }

            MD5 md5Hasher = new MD5CryptoServiceProvider();

            byte[] bytesToHash = System.Text.Encoding.Default.GetBytes(TextToHash);

            byte[] bytes = md5Hasher.ComputeHash(bytesToHash);

            return BitConverter.ToString(bytes);
        }
        /// <summary>
        /// Saves the message to a GUID-named file in the temp folder, then copies it to targetFile
        /// with File.Copy, overwriting any file already there. EML and EMLX use the EML
        /// options and everything else the MSG options. Failures are appended to the log.
        /// </summary>
        private void saveLongPath(string ext, Aspose.Email.MailMessage messageMail, string targetFile, EmlSaveOptions optE, MsgSaveOptions optM)
        {
            try
            {
                string tmp = Path.GetTempPath() + Guid.NewGuid().ToString() + "." + ext;
                if (ext == "eml" || ext == "emlx")
                {
                    messageMail.Save(tmp, optE);
                }
                else
                    messageMail.Save(tmp, optM);

                File.Copy(tmp, targetFile, true);
                try
                {
                    // The temp copy is removed after the copy; if the delete fails, the file is
                    // left behind.
                    System.IO.File.Delete(tmp);
                }
                catch { }
            }
            catch (Exception ee)
            {
                try { System.IO.File.AppendAllText(logFile, Environment.NewLine + ee.ToString()); }
                catch { }
            }
        }
        /// <summary>
        /// Sets the title by trial state, creates the temp EMLX folder, clears the calendar
        /// duplicate list and fills the naming combo box. Each display text is also stored in
        /// Program.hashPST, mapped to its scheme code. convertButton_Click looks the selected text
        /// up in that table, so the two strings must stay identical. The table is cleared first so
        /// every load starts from an empty table.
        /// </summary>
        private void ConvertForm_Load(object sender, EventArgs e)
        {
            try
            {
                if (Program.isDemo) this.Text = "Export Now with Trial Version";
                else this.Text = "Export Now with Full Version";


                string TPath = Path.GetTempPath() + "EMLX\\";
                if (!Directory.Exists(TPath)) Directory.CreateDirectory(TPath);

                arrDUP.Clear();

                drpFileFormat.Items.Clear();
                Program.hashPST.Clear();

                string k = "Subject + Unique ID";
                drpFileFormat.Items.Add(k);
                Program.hashPST.Add(k, "Subject_ID");

                k = "Subject + Date (dd-mm-yyyy)";
                drpFileFormat.Items.Add(k);
                Program.hashPST.Add(k, "Subject_Date1");

                k = "Subject + Date (mm-dd-yyyy)";
                drpFileFormat.Items.Add(k);
                Program.hashPST.Add(k, "Subject_Date2");

                k = "Subject + Date (dd-mm-yyyy) + Auto Incremental Value";
                drpFileFormat.Items.Add(k);
                Program.hashPST.Add(k, "Subject_Date1_Auto");

                k = "Subject + Date(mm-dd-yyyy) + Auto Incremental Value";
                drpFileFormat.Items.Add(k);
                Program.hashPST.Add(k, "Subject_Date2_Auto");

                k = "From + Subject + Date (dd-mm-yyyy)";
                drpFileFormat.Items.Add(k);
                Program.hashPST.Add(k, "From_Subject_Date1");

                k = "From + Subject + Date (mm-dd-yyyy)";
                drpFileFormat.Items.Add(k);
                Program.hashPST.Add(k, "From_Subject_Date2");


                k = "Subject + Auto Incremental Value";
                drpFileFormat.Items.Add(k);
                Program.hashPST.Add(k, "Subject_Auto");

                k = "Document Unique ID";
                drpFileFormat.Items.Add(k);
                Program.hashPST.Add(k, "UUID");


                // Index 0 makes "Subject + Unique ID" the default scheme.
                drpFileFormat.SelectedIndex = 0;
            }
            catch { }
        }
        /// <summary>
        /// Adds a node keyed by ParentFolder with value as its text, and picks its imageList1 icon
        /// from words in the lowercased name: contacts 1, calendar 2, tasks 3, journal 4, notes 5,
        /// rss 6, otherwise 0. The first match wins, so "Contact Notes" gets icon 1. An empty value
        /// adds nothing.
        /// </summary>
        public void AddNode(string ParentFolder, System.Windows.Forms.TreeNodeCollection nodes, string value, FolderInfo folderInfo, int count)
        {
            try
            {
                if (value.Length > 0)
                {
                    nodes.Add(ParentFolder, value);

                    if (value.ToLower().Trim().Contains("contacts"))
                    {
                        nodes[nodes.Count - 1].ImageIndex = 1;
                    }
                    else if (value.ToLower().Trim().Contains("calendar"))
                    {
                        nodes[nodes.Count - 1].ImageIndex = 2;
                    }
                    else if (value.ToLower().Trim().Contains("tasks"))
                    {
                        nodes[nodes.Count - 1].ImageIndex = 3;
                    }
                    else if (value.ToLower().Trim().Contains("journal"))
                    {
                        nodes[nodes.Count - 1].ImageIndex = 4;
                    }
                    else if (value.ToLower().Trim().Contains("notes"))
                    {
                        nodes[nodes.Count - 1].ImageIndex = 5;
                    }
                    else if (value.ToLower().Trim().Contains("rss"))
                        nodes[nodes.Count - 1].ImageIndex = 6;

                    else
                    {
                        nodes[nodes.Count - 1].ImageIndex = 0;
                    }
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Copies every option the worker needs from the controls into fields on the UI thread,
        /// creates the run's log file, then starts one worker thread. Only the first checked radio
        /// button in the chain counts, and if none is checked no thread starts. A missing output
        /// folder stops here, with a message, before any state changes.
        /// </summary>
        public void convertButton_Click(object sender, EventArgs e)
        {
            try
            {
                // rdSingle and rdMultiple are in one group, so anything other than Single means
                // one MBOX per view.
                if (rdSingle.Checked == true) MBoxType = "single"; else MBoxType = "multiple";

                if (txtOutput.Text.Trim() == string.Empty)
                {
                    MessageBox.Show("Please enter output location");
                    return;
                }

                incrTotal = 0;
                arrDUP.Clear();
                // Three GUID characters keep repeated runs into the same folder from reusing one
                // log name. A doubled backslash from a drive root, as in C:\\LogFile…, is
                // collapsed to one.
                logFile = this.OutputLocationLogs + "\\LogFile" + Guid.NewGuid().ToString().Substring(0, 3) + ".txt";
                logFile = logFile.Replace("\\\\", "\\");
                try
                {
                    File.WriteAllText(logFile, "Start Logging..." + Environment.NewLine);
                }
                catch { }

                // Stored in Program so returnHTML and the worker read the same setting.
                Program.IsSaveAttachments = chkSaveAttachments.Checked;

                isDateRangeSelected = chkDate.Checked;


                try
                {
                    // Maps the combo text back to its scheme code. If the lookup fails, the
                    // previous outputFileFormat stays.
                    if (drpFileFormat.SelectedItem != null)
                    {
                        outputFileFormat = Program.hashPST[drpFileFormat.SelectedItem.ToString()].ToString();
                    }
                }
                catch { }



                // Read here on the UI thread; the worker only uses these copies.
                strDtFrom = dtFrom.Value;
                strDtTo = dtTo.Value;

                // Every branch starts the same worker; only FileType differs, and the worker
                // switches on it.
                if (rdHTML.Checked == true)
                {
                    FileType = "html";
                    TH = new Thread(new ThreadStart(this.Export_PST_EML_MBOX));
                    TH.Start();
                }
                else if (rdPDF.Checked == true)
                {
                    FileType = "pdf";
                    TH = new Thread(new ThreadStart(this.Export_PST_EML_MBOX));
                    TH.Start();
                }
                else if (rdEML.Checked == true)
                {
                    FileType = "eml";
                    TH = new Thread(new ThreadStart(this.Export_PST_EML_MBOX));
                    TH.Start();
                }
                else if (rdEMLx.Checked == true)
                {
                    FileType = "emlx";
                    TH = new Thread(new ThreadStart(this.Export_PST_EML_MBOX));
                    TH.Start();
                }
                else if (rdMSG.Checked == true)
                {
                    FileType = "msg";
                    TH = new Thread(new ThreadStart(this.Export_PST_EML_MBOX));
                    TH.Start();
                }
                else if (rdMBox.Checked == true)
                {
                    FileType = "mbox";
                    TH = new Thread(new ThreadStart(this.Export_PST_EML_MBOX));
                    TH.Start();
                }
                else if (rdPST.Checked == true)
                {
                    FileType = "pst";
                    TH = new Thread(new ThreadStart(this.Export_PST_EML_MBOX));
                    TH.Start();
                }

            }
            catch { }
        }
        /// <summary>
        /// Enables or disables the input controls around a run. From the worker, InvokeRequired is
        /// true, so the call is sent synchronously to the UI thread with Invoke, which then takes
        /// the else branch.
        /// </summary>
        private void EnableDisabledControls(bool enabled)
        {
            try
            {
                if (btnConvertNow.InvokeRequired)
                {
                    _EnableDisabledControls d = EnableDisabledControls;
                    this.Invoke(d, new object[] { enabled });
                }
                else
                {
                    btnBrowse.Enabled = enabled;
                    btnConvertNow.Enabled = enabled;
                    grpMBox.Enabled = enabled;
                    grpMain.Enabled = enabled;
                    chkSaveAttachments.Enabled = enabled;
                    pnlOutputFormat.Enabled = enabled;
                    grpDate.Enabled = enabled;
                }
            }
            catch { }
        }
        /// <summary>
        /// Status updates coded by type. -1 shows the marquee bar and the processing text at the
        /// start of each database. -2 hides both bars, shows completion and opens the log folder.
        /// Any other value is shown as a count with the folder name, so SetValue(37, "Inbox") shows
        /// "37 messages processed.[Inbox]". Like EnableDisabledControls, it calls itself again on
        /// the UI thread through Invoke.
        /// </summary>
        private void SetValue(int type, string folder)
        {
            try
            {
                if (progressBar1.InvokeRequired)
                {
                    _SetValue d = SetValue;
                    this.Invoke(d, new object[] { type, folder });
                }
                else
                {
                    if (type == -2)
                    {
                        progressBar1.Visible = false;
                        progressBar2.Visible = false;
                        lblMess.Text = "All Messages Processed";
                        // Blocks the UI thread for 100 ms before the folder opens.
                        Thread.Sleep(100);
                        // Starts the folder path through the shell, which opens it in Explorer.
                        System.Diagnostics.Process.Start(OutputLocationLogs);
                    }
                    else if (type == -1)
                    {
                        progressBar1.Visible = false;

                        progressBar2.Visible = true;
                        lblMess.Visible = true;
                        lblMess.Text = "Processing...please wait...";
                    }
                    else if (type == 1)
                    {
                        // Singular wording for exactly one item; the folder suffix is left out
                        // when no folder is given.
                        if (folder.Trim() == string.Empty) lblMess.Text = type.ToString() + " message processed."; else lblMess.Text = type.ToString() + " message processed.[" + folder + "]";
                    }
                    else
                    {
                        lblMess.Text = type.ToString() + " messages processed.[" + folder + "]";
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Entry point of the worker thread. It disables the inputs, exports each database path in
        /// Program.arrSelectedFiles in list order, then reports completion and enables the inputs
        /// again. Export_PST_EML_MBOX_File catches its own errors, so one failing database does not
        /// stop the next.
        /// </summary>
        private void Export_PST_EML_MBOX()
        {

            EnableDisabledControls(false);


            foreach (string nsfFile in Program.arrSelectedFiles)
            {
                Export_PST_EML_MBOX_File(nsfFile);
            }
            SetValue(-2, string.Empty);
            EnableDisabledControls(true);

            try { File.AppendAllText(logFile, Environment.NewLine + "Ends Logs"); }
            catch { }
            // In trial mode the limit message is shown after the run, from the worker thread.
            if (Program.isDemo) MessageBox.Show(Program.MESSDemo);

        }
        /// <summary>
        /// Exports one database. It prepares the container, which is a new PST or, for single mode,
        /// one MBOX writer, and opens two Notes sessions on the same file. For each folder path
        /// selected for this file, it walks two navigators over the same view in step. nve1 from
        /// the first session feeds classification and most item reads; nvEmailsViewEntry from the
        /// second feeds the Body text and the $FILE attachments. Each document becomes a contact, a
        /// calendar entry or a mail, and is written at the end of the pass.
        /// </summary>
        private void Export_PST_EML_MBOX_File(string nsfFile)
        {
            // Database file name without extension; every output for this file goes under
            // OutputLocation\NsfFileName.
            string NsfFileName = Path.GetFileNameWithoutExtension(nsfFile);
            FolderInfo fiPST = null;
            Aspose.Email.Storage.Mbox.MboxStorageWriter mboxWriter = null;

            string html_pdfAttachmentPath = string.Empty;

            try
            {
                // Shows the marquee bar and the processing text for this database.
                SetValue(-1, string.Empty);

                string attachmentsFolderPath = string.Empty;
                // Only HTML and PDF write attachments as separate files, all into one Attachments
                // folder per database, such as Out\mail\Attachments for mail.nsf.
                // attachmentsFolderPath stays empty for other formats.
                if (Program.IsSaveAttachments)
                {
                    if (FileType == "pdf" || FileType == "html")
                    {
                        attachmentsFolderPath = OutputLocation + "\\" + NsfFileName + "\\Attachments";
                        if (!Directory.Exists(attachmentsFolderPath))
                            Directory.CreateDirectory(attachmentsFolderPath);
                    }
                }


                if (FileType == "pst")
                {
                    // Five GUID characters in the PST name let several runs over one database sit
                    // side by side, such as Out\mail\mail_1a2b3.pst.
                    string ffName = OutputLocation + "\\" + NsfFileName + "\\" + NsfFileName +"_"+ Guid.NewGuid().ToString().Substring(0,5)+ ".pst";
                    if (!Directory.Exists(OutputLocation + "\\" + NsfFileName)) Directory.CreateDirectory(OutputLocation + "\\" + NsfFileName);
                    // Creates a Unicode PST. Contacts is created up front, so the later lookup for
                    // contact documents finds a standard folder.
                    PST = PersonalStorage.Create(ffName, FileFormatVersion.Unicode);
                    PST.CreatePredefinedFolder("Contacts", StandardIpmFolder.Contacts);
                }
                else if (FileType == "mbox")
                {
                    string ffName = OutputLocation + "\\" + NsfFileName + "\\" + NsfFileName + "_" + Guid.NewGuid().ToString().Substring(0, 5) + ".mbox";
                    if (!Directory.Exists(OutputLocation + "\\" + NsfFileName)) Directory.CreateDirectory(OutputLocation + "\\" + NsfFileName);
                    // In single mode one writer takes every folder of this database; multiple mode
                    // opens a writer per view further down.
                    if (MBoxType == "single") 
                        mboxWriter = new Aspose.Email.Storage.Mbox.MboxrdStorageWriter(ffName, false);
                }

                //Start to read NSFs
                Domino.NotesSession nsfSession = null;
                // Initialize must run before the session opens any database.
                nsfSession = new Domino.NotesSession();
                nsfSession.Initialize("");

                try
                {
                    // With ConvertMime false, MIME items stay MIME, so GetMIMEEntity can read them
                    // in the body step. A failure to set it is ignored.
                    nsfSession.ConvertMime = false;
                }
                catch { }

                // Second session on the same file, left at its default MIME setting. Body text and
                // attachment extraction read from this session's documents.
                Domino.NotesSession lnSession1 = new Domino.NotesSession();
                lnSession1.Initialize("");

                NotesDatabase db = nsfSession.GetDatabase("", nsfFile, false);

                NotesDatabase dbemails = lnSession1.GetDatabase("", nsfFile, false);

                MapiCalendar mapiCalendar = null;
                string eventSubject = string.Empty;

                // Collects the folder paths selected for this file from the global selection list,
                // in that list's order.
                ArrayList pList = new ArrayList();
                foreach (nsfClass f1 in Program.arrSelectedFolders)
                {
                    if (f1.file == nsfFile) pList.Add(f1.node);
                }

                foreach (string node in pList)
                {
                    try
                    {
                        // Drops one trailing backslash; an empty path is skipped.
                        string fd = node;
                        if (fd.EndsWith(@"\")) fd = fd.Substring(0, fd.Length - 1);
                        if (fd.Trim() == string.Empty) continue;

                        // Per-message formats mirror the Notes folder path on disk, so view
                        // "Archive\Projects" of mail.nsf goes to Out\mail\Archive\Projects.
                        if (FileType == "eml" || FileType == "emlx" || FileType == "msg" || FileType == "pdf" || FileType == "html")
                        {
                            FinalOutputLocation = OutputLocation + "\\" + NsfFileName + "\\" + fd;
                            if (!Directory.Exists(FinalOutputLocation))
                            {
                                Directory.CreateDirectory(FinalOutputLocation);
                            }
                        }

                        // Views that the first session cannot open are skipped.
                        NotesView nv1 = db.GetView(fd);
                        if (nv1 == null) continue;


                        NotesViewNavigator nvNav1 = nv1.CreateViewNav();
                        // Both navigators start at the first document and advance together at the
                        // end of each pass. The two entries point at the same document as long as
                        // both views list the same entries in the same order.
                        NotesViewEntry nve1 = nvNav1.GetFirstDocument();




                        NotesView nvEmails = dbemails.GetView(fd);
                        NotesViewNavigator nvEmailsViewNavigator = nvEmails.CreateViewNav();
                        NotesViewEntry nvEmailsViewEntry = nvEmailsViewNavigator.GetFirstDocument();

                        // Last segment of the view name, used as the MBOX file name and in the
                        // status text, so "Archive\Projects" gives "Projects". If splitting fails,
                        // the full name is kept.
                        string folderNameOrg = nv1.Name;

                        try
                        {
                            if (folderNameOrg.Contains("\\"))
                            {
                                string[] arrT = folderNameOrg.Split('\\');
                                int len = arrT.Length - 1;

                                folderNameOrg = arrT[len].Trim();
                            }
                        }
                        catch { folderNameOrg = nv1.Name; }


                        isContactMessage = false;

                        bool isCalendar = false;

                        // Finds or builds the PST folder chain for this view. "($" and ")" are
                        // removed first, then each segment loses any remaining parentheses and
                        // dollar signs, so "($Inbox)" becomes Inbox and "Archive\(Old)" becomes
                        // Archive, then Old. GetSubFolder is tried before AddSubFolder, so an
                        // existing folder is reused.
                        if (FileType == "pst")
                        {
                            fd = fd.Replace("($", string.Empty).Replace(")", string.Empty);

                            string[] arrTemp = fd.Split('\\');
                            fiPST = PST.RootFolder;
                            foreach (string s in arrTemp)
                            {
                                string cs = s;
                                cs = cs.Replace("(", string.Empty).Replace(")", string.Empty).Replace("$", string.Empty);

                                FolderInfo fiTempPST = fiPST.GetSubFolder(cs, true);
                                if (fiTempPST == null)
                                    fiPST = fiPST.AddSubFolder(cs);
                                else
                                    fiPST = fiPST.GetSubFolder(cs, true);
                            }
                        }
                        if (FileType == "mbox")
                        {

                            // Multiple mode writes one MBOX per view, named after folderNameOrg,
                            // in the mirrored folder. It is disposed after this view's document
                            // loop.
                            if (MBoxType == "multiple")
                            {
                                FinalOutputLocation = OutputLocation + "\\" + NsfFileName + "\\" + fd;
                                if (!Directory.Exists(FinalOutputLocation))
                                {
                                    Directory.CreateDirectory(FinalOutputLocation);
                                }
                                mboxWriter = new Aspose.Email.Storage.Mbox.MboxrdStorageWriter(FinalOutputLocation + "\\" + folderNameOrg + ".mbox", false);
                            }
                        }
                        // z counts documents in trial mode, and the loop stops at
                        // Program.demoItems per view.
                        int z = 0;
                        while (nve1 != null)
                        {
                            try
                            {
                                if (Program.isDemo) { if (z >= Program.demoItems) break; }
                                bool isHTML = false;
                                // Same document read through the second session. If reading its
                                // Body text throws, bodyText stays empty and isHTML stays
                                // false.
                                NotesDocument dctNotes1 = nvEmailsViewEntry.Document;

                                string bodyText = string.Empty;

                                try
                                {
                                    // GetFirstItem returns null when Body is missing, and the
                                    // .Text access then throws, which leaves isHTML false.
                                    bodyText = dctNotes1.GetFirstItem("Body").Text;
                                    isHTML = true;
                                }
                                catch { }

                                bool isMime = false;
                                // True when any item name contains MIME_Version. The call also
                                // sets isSMTP as a side effect, which the body step reads.
                                isMime = checkMime(nve1);

                                NotesDocument dctNotes = nve1.Document;

                                NotesItem formType = dctNotes.GetFirstItem("Form");
                                
                                bool isTranscript = false;
                                // Any item whose name contains Transcript and whose text is "1"
                                // marks a transcript; transcripts take their date from
                                // StartDateTime instead of PostedDate.
                                foreach (NotesItem item in dctNotes.Items)
                                {

                                    try
                                    {
                                        if (item.Name.Contains("Transcript") && item.Text == "1") isTranscript = true;
                                    }
                                    catch { }
                                }
                                
                                // Reset per document so the previous document's classification
                                // does not carry over.
                                isCalendar = false;
                                isContactMessage = false;
                                try
                                {
                                    // Form "appointment" marks a calendar entry and "person" a
                                    // contact, compared case-insensitively. Documents in the
                                    // Alarms view are treated as mail. A missing Form item throws
                                    // on .Text and leaves both flags false.
                                    if (formType.Text != null && formType.Text.ToLower().Trim() == "appointment" && fd != "Alarms")
                                        isCalendar = true;
                                    else if (formType.Text != null && formType.Text.ToLower().Trim() == "person" && fd != "Alarms")
                                        isContactMessage = true;
                                }
                                catch { }

                                // For PST, each document picks its own target folder. Contacts go
                                // to Contacts and appointments to the folder named Calander.
                                // Everything else goes back to the view's folder chain, because an
                                // earlier contact or appointment may have moved fiPST.
                                if (FileType == "pst")
                                {
                                    if (isContactMessage)
                                    {
                                        try
                                        {
                                            fiPST = PST.RootFolder.GetSubFolder("Contacts", true);
                                            if (fiPST == null) fiPST = PST.CreatePredefinedFolder("Contacts", StandardIpmFolder.Contacts);
                                        }
                                        catch { }
                                    }
                                    else if (isCalendar)
                                    {
                                        try
                                        {
                                            // Lookup and creation use the same name, so later
                                            // appointments reuse the folder the first one created.
                                            fiPST = PST.RootFolder.GetSubFolder("Calander", true);
                                            if (fiPST == null) fiPST = PST.CreatePredefinedFolder("Calander", StandardIpmFolder.Appointments);
                                        }
                                        catch { }
                                    }
                                    else
                                    {
                                        try
                                        {

                                            // Same segment cleaning as the per-view setup above.
                                            // It is repeated per document to restore fiPST after a
                                            // contact or appointment moved it.
                                            fd = fd.Replace("($", string.Empty).Replace(")", string.Empty);

                                            string[] arrTemp = fd.Split('\\');
                                            fiPST = PST.RootFolder;
                                            foreach (string s in arrTemp)
                                            {
                                                string cs = s;
                                                cs = cs.Replace("(", string.Empty).Replace(")", string.Empty).Replace("$", string.Empty);

                                                FolderInfo fiTempPST = fiPST.GetSubFolder(cs, true);
                                                if (fiTempPST == null)
                                                    fiPST = fiPST.AddSubFolder(cs);
                                                else
                                                    fiPST = fiPST.GetSubFolder(cs, true);
                                            }
                                        }
                                        catch (Exception ee)
                                        {
                                            try
                                            {
                                                File.AppendAllText(logFile, ee.ToString());
                                            }
                                            catch { }
                                        }
                                    }
                                }


                                ////***************** CONTACT
                                MapiContact mapiContact = new MapiContact();
                                // A fresh contact and message are created on every pass; only the
                                // one that matches the classification is filled and exported.
                                MailMessage messageMail = new MailMessage();

                                // Item array of the first-session document, scanned later for
                                // $FILE, rich text and attachment items.
                                object[] items = dctNotes.Items;

                                if (isContactMessage)
                                {
                                    // Contacts are converted only for PST. The export step also
                                    // writes contacts only to PST, so with other formats a person
                                    // document produces no output.
                                    if (FileType == "pst")
                                    {
                                        try
                                        {

                                            // FullName wins as the display name. Without it, the
                                            // display name is built as "First Middle Last" from
                                            // the parts found, so parts "A", "B" and "C" give "A B
                                            // C", and a missing middle part gives "A C".
                                            bool isSavedName = false;

                                            try
                                            {
                                                NotesItem name1 = dctNotes.GetFirstItem("FullName");
                                                if (name1 != null && name1.Text != string.Empty)
                                                {
                                                    mapiContact.NameInfo.DisplayName = name1.Text;
                                                    isSavedName = true;
                                                }
                                            }
                                            catch { }

                                            string nameFromParts = string.Empty;
                                            //******************* FirstName
                                            try
                                            {
                                                NotesItem FirstName = dctNotes.GetFirstItem("FirstName");
                                                if (FirstName != null && FirstName.Text != string.Empty)
                                                {
                                                    mapiContact.NameInfo.GivenName = FirstName.Text;
                                                    nameFromParts = nameFromParts + FirstName.Text.Trim() + " ";
                                                }
                                            }
                                            catch { }
                                            try
                                            {
                                                NotesItem Categories = dctNotes.GetFirstItem("Categories");
                                                if (Categories != null && Categories.ValueLength > 0)
                                                {
                                                    // The whole category text goes in as a single entry;
                                                    // it is not split into separate categories.
                                                    string[] categoryList = { Categories.Text };
                                                    mapiContact.Categories = categoryList;
                                                    
                                                }
                                            }
                                            catch { }
                                            //******************* MiddleName
                                            try
                                            {
                                                NotesItem MiddleName = dctNotes.GetFirstItem("MiddleInitial");
                                                if (MiddleName != null && MiddleName.Text != string.Empty)
                                                {
                                                    mapiContact.NameInfo.MiddleName = MiddleName.Text;
                                                    nameFromParts = nameFromParts + MiddleName.Text.Trim() + " ";
                                                }
                                            }
                                            catch { }
                                            //******************* LastName
                                            try
                                            {
                                                NotesItem LastName = dctNotes.GetFirstItem("LastName");
                                                if (LastName != null && LastName.Text != string.Empty)
                                                {
                                                    mapiContact.NameInfo.Surname = LastName.Text;
                                                    nameFromParts += LastName.Text.Trim();
                                                }
                                            }
                                            catch { }


                                            try
                                            {
                                                if (!isSavedName) mapiContact.NameInfo.DisplayName = nameFromParts.Trim();
                                            }
                                            catch { }

                                            // JobTitle is read here and Title further down. When
                                            // both exist Title wins, because it is written last.
                                            try
                                            {
                                                NotesItem contactItem = dctNotes.GetFirstItem("JobTitle");
                                                if (contactItem != null && contactItem.Text != string.Empty)
                                                    mapiContact.ProfessionalInfo.Title = contactItem.Text.Trim();
                                            }
                                            catch { }

                                            try
                                            {
                                                NotesItem contactItem = dctNotes.GetFirstItem("CellPhoneNumber");
                                                if (contactItem != null && contactItem.Text != string.Empty)
                                                    mapiContact.Telephones.MobileTelephoneNumber = contactItem.Text;
                                            }
                                            catch { }
                                            #region otherDetails
                                            // Office items fill the work address and fax; the
                                            // plain City, Country, Zip, State and StreetAddress
                                            // items fill the home address. Each field is read in
                                            // its own try, so one missing or failing item does not
                                            // stop the rest.
                                            try
                                            {
                                                NotesItem contactItem = dctNotes.GetFirstItem("OfficeCity");
                                                if (contactItem != null && contactItem.Text != string.Empty)
                                                    mapiContact.PhysicalAddresses.WorkAddress.City = contactItem.Text;
                                            }
                                            catch { }
                                            //**********************
                                            try
                                            {
                                                NotesItem contactItem = dctNotes.GetFirstItem("MailAddress");
                                                if (contactItem != null && contactItem.Text != string.Empty)
                                                    mapiContact.ElectronicAddresses.Email1 = contactItem.Text;
                                            }
                                            catch { }



                                            try
                                            {
                                                NotesItem contactItem = dctNotes.GetFirstItem("Title");
                                                if (contactItem != null && contactItem.Text != string.Empty)
                                                    mapiContact.ProfessionalInfo.Title = contactItem.Text;
                                            }
                                            catch { }
                                            try
                                            {
                                                NotesItem contactItem = dctNotes.GetFirstItem("CompanyName");
                                                if (contactItem != null && contactItem.Text != string.Empty)
                                                    mapiContact.ProfessionalInfo.CompanyName = contactItem.Text;
                                            }
                                            catch { }

                                            try
                                            {
                                                NotesItem contactItem = dctNotes.GetFirstItem("OfficeCountry");
                                                if (contactItem != null && contactItem.Text != string.Empty)
                                                    mapiContact.PhysicalAddresses.WorkAddress.Country = contactItem.Text;
                                            }
                                            catch { }
                                            try
                                            {
                                                NotesItem contactItem = dctNotes.GetFirstItem("OfficeZip");
                                                if (contactItem != null && contactItem.Text != string.Empty)
                                                    mapiContact.PhysicalAddresses.WorkAddress.PostalCode = contactItem.Text.Trim();
                                            }
                                            catch { }
                                            try
                                            {
                                                NotesItem contactItem = dctNotes.GetFirstItem("OfficeState");
                                                if (contactItem != null && contactItem.Text != string.Empty)
                                                    mapiContact.PhysicalAddresses.WorkAddress.StateOrProvince = contactItem.Text.Trim();
                                            }
                                            catch { }
                                            try
                                            {
                                                NotesItem contactItem = dctNotes.GetFirstItem("OfficeStreetAddress");
                                                if (contactItem != null && contactItem.Text != string.Empty)
                                                    mapiContact.PhysicalAddresses.WorkAddress.Street = contactItem.Text.Trim();
                                            }
                                            catch { }



                                            try
                                            {
                                                NotesItem contactItem = dctNotes.GetFirstItem("OfficeFaxPhoneNumber");
                                                if (contactItem != null && contactItem.Text != string.Empty)
                                                    mapiContact.ElectronicAddresses.BusinessFax.FaxNumber = contactItem.Text.Trim();
                                            }
                                            catch { }

                                            try
                                            {
                                                NotesItem contactItem = dctNotes.GetFirstItem("OfficePhoneNumber");
                                                if (contactItem != null && contactItem.Text != string.Empty)
                                                    mapiContact.Telephones.BusinessTelephoneNumber = contactItem.Text.Trim();
                                            }
                                            catch { }
                                            //**********************
                                            try
                                            {
                                                NotesItem contactItem = dctNotes.GetFirstItem("Department");
                                                if (contactItem != null && contactItem.Text != string.Empty)
                                                    mapiContact.ProfessionalInfo.DepartmentName = contactItem.Text.Trim();
                                            }
                                            catch { }

                                            //********************
                                            try
                                            {
                                                NotesItem contactItem = dctNotes.GetFirstItem("City");
                                                if (contactItem != null && contactItem.Text != string.Empty)
                                                    mapiContact.PhysicalAddresses.HomeAddress.City = contactItem.Text.Trim();
                                            }
                                            catch { }
                                            try
                                            {
                                                NotesItem contactItem = dctNotes.GetFirstItem("Country");
                                                if (contactItem != null && contactItem.Text != string.Empty)
                                                    mapiContact.PhysicalAddresses.HomeAddress.Country = contactItem.Text.Trim();
                                            }
                                            catch { }

                                            try
                                            {
                                                NotesItem contactItem = dctNotes.GetFirstItem("Zip");
                                                if (contactItem != null && contactItem.Text != string.Empty)
                                                    mapiContact.PhysicalAddresses.HomeAddress.PostalCode = contactItem.Text.Trim();
                                            }
                                            catch { }
                                            try
                                            {
                                                NotesItem contactItem = dctNotes.GetFirstItem("State");
                                                if (contactItem != null && contactItem.Text != string.Empty)
                                                    mapiContact.PhysicalAddresses.HomeAddress.StateOrProvince = contactItem.Text.Trim();
                                            }
                                            catch { }
                                            try
                                            {
                                                NotesItem contactItem = dctNotes.GetFirstItem("StreetAddress");
                                                if (contactItem != null && contactItem.Text != string.Empty)
                                                    mapiContact.PhysicalAddresses.HomeAddress.Street = contactItem.Text.Trim();
                                            }
                                            catch { }



                                            try
                                            {
                                                NotesItem contactItem = dctNotes.GetFirstItem("HomeFAXPhoneNumber");
                                                if (contactItem != null && contactItem.Text != string.Empty)
                                                    mapiContact.ElectronicAddresses.HomeFax.FaxNumber = contactItem.Text.Trim();
                                            }
                                            catch { }

                                            try
                                            {
                                                NotesItem contactItem = dctNotes.GetFirstItem("PhoneNumber");
                                                if (contactItem != null && contactItem.Text != string.Empty)
                                                    mapiContact.Telephones.HomeTelephoneNumber = contactItem.Text.Trim();
                                            }
                                            catch { }
                                            try
                                            {
                                                NotesItem contactItem = dctNotes.GetFirstItem("WebSite");
                                                if (contactItem != null && contactItem.Text != string.Empty)
                                                    mapiContact.PersonalInfo.BusinessHomePage = contactItem.Text.Trim();
                                            }
                                            catch { }
                                            #endregion otherDetails

                                        }
                                        catch (Exception ee)
                                        {
                                            try
                                            {
                                                File.AppendAllText(logFile, ee.ToString());
                                            }
                                            catch { }
                                        }
                                    }
                                }
                                else if (isCalendar)
                                {
                                    if (FileType == "pst")
                                    {
                                        try
                                        {

                                            // Calendar export, PST only. It gathers start, end,
                                            // subject and body as text, then writes one
                                            // MapiCalendar per distinct start/end/subject key.
                                            mapiCalendar = new MapiCalendar();
                                            StringBuilder sbCal = new StringBuilder();

                                            string startDate = string.Empty;
                                            string endDate = string.Empty;
                                            string subjectCal = string.Empty;
                                            string calBody = string.Empty;

                                            try
                                            {
                                                NotesItem name1 = dctNotes.GetFirstItem("StartDateTime");

                                                if (name1 != null && name1.Text != string.Empty)
                                                {
                                                    startDate = name1.Text.Trim();
                                                }
                                            }
                                            catch { }
                                            try
                                            {
                                                NotesItem name1 = dctNotes.GetFirstItem("EndDateTime");

                                                if (name1 != null && name1.Text != string.Empty)
                                                {
                                                    endDate = name1.Text.Trim();
                                                }
                                            }
                                            catch { }

                                            try
                                            {
                                                NotesItem name1 = dctNotes.GetFirstItem("Subject");
                                                if (name1 != null && name1.Text != string.Empty)
                                                {
                                                    subjectCal = name1.Text.Trim();
                                                    // eventSubject is shared across the loop and is set
                                                    // here so later steps see this entry's subject.
                                                    eventSubject = subjectCal;
                                                }
                                            }
                                            catch { }

                                            try
                                            {
                                                NotesItem name1 = dctNotes.GetFirstItem("Body");
                                                if (name1 != null && name1.Text != string.Empty)
                                                    calBody = name1.Text.Trim();
                                            }
                                            catch { }

                                            bool saveMultiple = false;

                                            // A semicolon in the StartDateTime text means the item
                                            // holds several values. Each start/end pair then
                                            // becomes its own entry.
                                            if (startDate.Trim().Contains(";"))
                                                saveMultiple = true;

                                            if (!saveMultiple)
                                            {
                                                // The key is start_end_subject, hashed. An identical
                                                // triple seen anywhere earlier in the run is
                                                // skipped and not counted.
                                                string cp = startDate.Trim() + "_" + endDate.Trim() + "_" + subjectCal.Trim();

                                                string hashKey = GetMD5Hash(cp.Trim());

                                                if (!arrDUP.Contains(hashKey))
                                                {
                                                    arrDUP.Add(hashKey);

                                                    try
                                                    {
                                                        if (startDate != string.Empty)
                                                        {
                                                            // Convert.ToDateTime uses the current culture. Text
                                                            // it cannot parse leaves StartDate unset; the entry
                                                            // still goes ahead.
                                                            mapiCalendar.StartDate = Convert.ToDateTime(startDate);
                                                        }
                                                    }
                                                    catch { }
                                                    try
                                                    {
                                                        if (endDate != string.Empty)
                                                        {
                                                            mapiCalendar.EndDate = Convert.ToDateTime(endDate);
                                                        }
                                                    }
                                                    catch { }
                                                    try
                                                    {
                                                        if (subjectCal != string.Empty)
                                                        {
                                                            mapiCalendar.Subject = subjectCal;
                                                            eventSubject = mapiCalendar.Subject;
                                                        }
                                                    }
                                                    catch { }


                                                    try
                                                    {
                                                        mapiCalendar.Body = calBody;
                                                    }
                                                    catch { }


                                                    try
                                                    {
                                                        // Written to fiPST, which the folder step pointed at
                                                        // the appointments folder for this document.
                                                        fiPST.AddMapiMessageItem(mapiCalendar);

                                                        incrTotal = incrTotal + 1;
                                                        SetValue(incrTotal, folderNameOrg);
                                                    }
                                                    catch { }
                                                }
                                            }

                                            if (saveMultiple)
                                            {
                                                // Start and end values are paired by index. If the
                                                // end list is shorter than the start list, the
                                                // lookup throws inside the loop and the outer catch
                                                // ends the calendar step for this document.
                                                string[] arrStart = startDate.Split(';');
                                                string[] arrEnd = endDate.Split(';');

                                                for (int i = 0; i < arrStart.Length; i++)
                                                {
                                                    startDate = arrStart[i].Trim();
                                                    endDate = arrEnd[i].Trim();

                                                    string cp = startDate.Trim() + "_" + endDate.Trim() + "_" + subjectCal.Trim();

                                                    string hashKey = GetMD5Hash(cp.Trim());

                                                    if (!arrDUP.Contains(hashKey))
                                                    {
                                                        arrDUP.Add(hashKey);

                                                        // The same MapiCalendar object is filled and added
                                                        // again for each occurrence. A field not set for one
                                                        // occurrence keeps the value from the previous one.
                                                        try
                                                        {
                                                            if (startDate != string.Empty)
                                                            {
                                                                mapiCalendar.StartDate = Convert.ToDateTime(startDate);
                                                            }
                                                        }
                                                        catch { }
                                                        try
                                                        {
                                                            if (endDate != string.Empty)
                                                            {
                                                                mapiCalendar.EndDate = Convert.ToDateTime(endDate);
                                                            }
                                                        }
                                                        catch { }
                                                        try
                                                        {
                                                            if (subjectCal != string.Empty)
                                                            {
                                                                mapiCalendar.Subject = subjectCal;
                                                                eventSubject = mapiCalendar.Subject;
                                                            }
                                                        }
                                                        catch { }


                                                        try
                                                        {
                                                            mapiCalendar.Body = calBody;
                                                        }
                                                        catch { }


                                                        try
                                                        {
                                                            fiPST.AddMapiMessageItem(mapiCalendar);

                                                            incrTotal = incrTotal + 1;
                                                            SetValue(incrTotal, folderNameOrg);
                                                        }
                                                        catch { }
                                                    }
                                                }
                                            }
                                        }
                                        catch { }

                                    }
                                }
                                else
                                {
                                    ////***************** MAIL

                                    try
                                    {
                                        // Mail path: fills To, CC, BCC, subject, sender and date
                                        // from Notes items, then builds the body and the
                                        // attachments.
                                        try
                                        {
                                            messageMail.IsDraft = false;
                                        }
                                        catch { }

                                        string strTo = string.Empty;

                                        try
                                        {
                                            // InetSendTo is tried first. The prefixes CN=, OU= and
                                            // O= are stripped, so "CN=User/O=Org" becomes
                                            // "User/Org".
                                            if (strTo == string.Empty)
                                            {
                                                try
                                                {
                                                    NotesItem itm1 = dctNotes.GetFirstItem("InetSendTo");
                                                    if (itm1 != null && itm1.Text != string.Empty) strTo = itm1.Text.Trim();

                                                }
                                                catch { }
                                                strTo = strTo.Replace("CN=", string.Empty).Replace("OU=", string.Empty).Replace("O=", string.Empty);
                                                strTo = strTo.Replace(".;", ";");
                                            }
                                            // Quotes are removed and the list is rebuilt without
                                            // blank or lone "." entries, so "User1; ; ." becomes
                                            // "User1".
                                            strTo = strTo.Replace("\"", string.Empty).Trim();
                                            string[] arrSentTo = strTo.Split(';');
                                            strTo = string.Empty;
                                            foreach (string s in arrSentTo)
                                            {
                                                if (s.Trim() != string.Empty && s.Trim() != "." && s.Trim() != ".;")
                                                {
                                                    strTo = strTo + s.Trim() + ";";
                                                }
                                            }
                                            if (strTo.EndsWith(";")) strTo = strTo.Substring(0, strTo.Length - 1);
                                        }
                                        catch { }

                                        try
                                        {
                                            // SendTo is the fallback when InetSendTo gave nothing
                                            // usable.
                                            if (strTo == string.Empty)
                                            {
                                                try
                                                {
                                                    NotesItem itm1 = dctNotes.GetFirstItem("SendTo");
                                                    if (itm1 != null && itm1.Text != string.Empty) strTo = itm1.Text.Trim();
                                                }
                                                catch { }
                                                strTo = strTo.Replace("CN=", string.Empty).Replace("OU=", string.Empty).Replace("O=", string.Empty);
                                                strTo = strTo.Replace(".;", ";").Replace("\"", string.Empty).Trim();
                                            }
                                        }
                                        catch { }
                                        try
                                        {
                                            // If the assignment throws, the error is ignored and
                                            // To stays unset.
                                            messageMail.To = strTo;
                                        }
                                        catch { }
                                        //*******************************************************
                                        try
                                        {
                                            // CopyTo comes first. InetCopyTo is used only when
                                            // CopyTo is empty and its own text is longer than
                                            // three characters.
                                            string copyTo = string.Empty;
                                            if (copyTo == string.Empty)
                                            {
                                                try
                                                {
                                                    NotesItem itm1 = dctNotes.GetFirstItem("CopyTo");
                                                    if (itm1 != null && itm1.Text != string.Empty) copyTo = itm1.Text.Trim();
                                                }
                                                catch { }
                                                copyTo = copyTo.Replace("CN=", string.Empty).Replace("OU=", string.Empty).Replace("O=", string.Empty);
                                                copyTo = copyTo.Replace(".;", ";").Replace("\"", string.Empty).Trim();
                                            }

                                            try
                                            {
                                                if (copyTo == string.Empty)
                                                {
                                                    try
                                                    {
                                                        NotesItem itm1 = dctNotes.GetFirstItem("InetCopyTo");
                                                        if (itm1 != null && itm1.Text != string.Empty && itm1.Text.Trim().Length > 3) copyTo = itm1.Text.Trim();
                                                    }
                                                    catch { }
                                                    copyTo = copyTo.Replace("CN=", string.Empty).Replace("OU=", string.Empty).Replace("O=", string.Empty);
                                                    copyTo = copyTo.Replace(".;", ";");
                                                }
                                                copyTo = copyTo.Replace("\"", string.Empty).Trim();

                                                messageMail.CC = copyTo;
                                            }
                                            catch { }
                                        }
                                        catch { }
                                        //*******************************************************
                                        try
                                        {
                                            // Same order for blind copies: BlindCopyTo first, then
                                            // InetBlindCopyTo when that text is longer than three
                                            // characters.
                                            string blindCopyTo = string.Empty;
                                            if (blindCopyTo == string.Empty)
                                            {
                                                try
                                                {
                                                    NotesItem itm1 = dctNotes.GetFirstItem("BlindCopyTo");
                                                    if (itm1 != null && itm1.Text != string.Empty) blindCopyTo = itm1.Text.Trim();
                                                }
                                                catch { }
                                                blindCopyTo = blindCopyTo.Replace("CN=", string.Empty).Replace("OU=", string.Empty).Replace("O=", string.Empty);
                                                blindCopyTo = blindCopyTo.Replace(".;", ";").Replace("\"", string.Empty).Trim();
                                            }
                                            try
                                            {

                                                if (blindCopyTo == string.Empty)
                                                {
                                                    try
                                                    {
                                                        NotesItem itm1 = dctNotes.GetFirstItem("InetBlindCopyTo");
                                                        if (itm1 != null && itm1.Text != string.Empty && itm1.Text.Trim().Length > 3) blindCopyTo = itm1.Text.Trim();
                                                    }
                                                    catch { }
                                                    blindCopyTo = blindCopyTo.Replace("CN=", string.Empty).Replace("OU=", string.Empty).Replace("O=", string.Empty);
                                                    blindCopyTo = blindCopyTo.Replace(".;", ";");
                                                }
                                                blindCopyTo = blindCopyTo.Replace("\"", string.Empty).Trim();

                                                messageMail.Bcc = blindCopyTo;
                                            }
                                            catch { }
                                        }
                                        catch { }
                                        //*******************************************************
                                        try
                                        {
                                            NotesItem itm1 = dctNotes.GetFirstItem("Subject");
                                            if (itm1 != null && itm1.Text != string.Empty)
                                            {
                                                // eventSubject is also used for the missing-subject
                                                // fallback further down.
                                                messageMail.Subject = itm1.Text;
                                                eventSubject = itm1.Text;
                                            }
                                        }
                                        catch { }
                                        //*******************************************************
                                        bool addRawFrom = false;
                                        bool isInetFrom = false;
                                        bool tryInetFrom = false;
                                        // From is set from the Notes From item. Only if that
                                        // assignment throws are tryInetFrom and addRawFrom set.
                                        // Then the raw From text is added as a From header,
                                        // INetFrom replaces the From address when present, and a
                                        // second From header is added with the INetFrom text.
                                        try
                                        {
                                            NotesItem itm1 = dctNotes.GetFirstItem("From");
                                            try
                                            {
                                                if (itm1 != null && itm1.Text != string.Empty)
                                                    messageMail.From = itm1.Text.Replace("\"", string.Empty).Trim();

                                            }
                                            catch { tryInetFrom = true; addRawFrom = true; }
                                            try
                                            {
                                                if (!isInetFrom && addRawFrom)
                                                {
                                                    if (itm1.Text.Trim() != string.Empty) isInetFrom = true;
                                                    string from1 = itm1.Text.Trim();

                                                    if (!from1.Contains("@"))
                                                    {
                                                        from1 = itm1.Text.Trim();
                                                    }
                                                    {
                                                        messageMail.Headers.Add("From", from1.Replace("\"", string.Empty).Trim());
                                                    }
                                                }
                                            }
                                            catch { }
                                            if (tryInetFrom)
                                            {
                                                try
                                                {
                                                    NotesItem itm13 = dctNotes.GetFirstItem("INetFrom");
                                                    if (itm13 != null && itm13.Text != string.Empty)
                                                    {
                                                        messageMail.From = itm13.Text.Replace("\"", string.Empty).Trim();
                                                        isInetFrom = false;
                                                    }
                                                }
                                                catch { }

                                                if (!isInetFrom)
                                                {
                                                    try
                                                    {
                                                        NotesItem itm13 = dctNotes.GetFirstItem("INetFrom");
                                                        string from1 = itm13.Text.Trim();

                                                        if (!from1.Contains("@"))
                                                        {
                                                            from1 = itm13.Text.Trim();
                                                        }
                                                        if (from1 != string.Empty) isInetFrom = true;

                                                        messageMail.Headers.Add("From", from1.Replace("\"", string.Empty).Trim());
                                                    }
                                                    catch { }
                                                }
                                            }
                                        }
                                        catch
                                        {
                                        }

                                        try
                                        {
                                            NotesItem itms = dctNotes.GetFirstItem("Sender");
                                            // Sender item when present, otherwise the From value;
                                            // if reading Sender throws, From is copied as well.
                                            if (itms != null && itms.Text != string.Empty) messageMail.Sender = itms.Text.Replace("\"", string.Empty).Trim(); else messageMail.Sender = messageMail.From;
                                        }
                                        catch
                                        {
                                            try
                                            {
                                                messageMail.Sender = messageMail.From;
                                            }
                                            catch { }
                                        }

                                        // Transcripts take StartDateTime and fall back to
                                        // EndDateTime only when parsing throws. Other mails take
                                        // PostedDate, then DeliveredDate.
                                        if (isTranscript)
                                        {
                                            try
                                            {
                                                NotesItem TDate = dctNotes.GetFirstItem("StartDateTime");

                                                if (TDate != null && TDate.Text != string.Empty)
                                                {
                                                    messageMail.Date = Convert.ToDateTime(TDate.Text);
                                                }
                                            }
                                            catch
                                            {
                                                try
                                                {
                                                    NotesItem TDate = dctNotes.GetFirstItem("EndDateTime");

                                                    if (TDate != null && TDate.Text != string.Empty)
                                                    {
                                                        messageMail.Date = Convert.ToDateTime(TDate.Text);
                                                    }
                                                }
                                                catch { }
                                            }
                                        }
                                        else
                                        {
                                            try
                                            {

                                                try
                                                {
                                                    NotesItem TDate = dctNotes.GetFirstItem("PostedDate");
                                                    // Current-culture parse. A missing PostedDate leaves
                                                    // Date unset and does not try DeliveredDate, because
                                                    // that fallback runs only on an exception.
                                                    if (TDate != null && TDate.Text != string.Empty)
                                                    {
                                                        messageMail.Date = Convert.ToDateTime(TDate.Text);
                                                    }
                                                }
                                                catch
                                                {
                                                    try
                                                    {
                                                        NotesItem TDate = dctNotes.GetFirstItem("DeliveredDate");
                                                        if (TDate != null && TDate.Text != string.Empty)
                                                            messageMail.Date = Convert.ToDateTime(TDate.Text);
                                                    }
                                                    catch
                                                    {

                                                        try
                                                        {
                                                            NotesItem TDate = dctNotes.GetFirstItem("DeliveredDate");
                                                            System.Globalization.CultureInfo provider = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
                                                            messageMail.Date = DateTime.Parse(TDate.Text, provider);
                                                        }
                                                        catch { }
                                                    }
                                                }
                                            }
                                            catch { }
                                        }

                                        string body = string.Empty;

                                        // Non-MIME documents: if the Body item casts to
                                        // NotesRichTextItem, it is rich text and is handled later
                                        // through DXL. If the cast fails, the second-session text
                                        // is used as an HTML body, with line breaks as <br />.
                                        if (!isMime)
                                        {
                                            //This is text body part
                                            try
                                            {
                                                BODY = (NotesRichTextItem)dctNotes.GetFirstItem("Body");
                                                // With isHTML false and body still empty, the rich
                                                // text goes to the DXL conversion further down.
                                                isHTML = false;
                                            }
                                            catch
                                            {
                                                try
                                                {
                                                    body = bodyText.Trim().Replace("\r\n", "<br />").Replace("<break />", "<br />");

                                                    messageMail.IsBodyHtml = true;
                                                    messageMail.HtmlBody = body;
                                                }
                                                catch { }

                                            }
                                        }
                                        else
                                        {
                                            // SMTP-style documents with several Body items use the
                                            // Body text transformed by Program.getString. Each
                                            // "[IMAGE]" marker in turn is replaced by a cid
                                            // reference to the next $FILE attachment.
                                            if (isSMTP)
                                            {
                                                try
                                                {
                                                    body = Program.getString(bodyText.Trim().Replace("\r\n", "<br />"));

                                                    body = body.Replace("<br /><br />" + "\u00A0" + "<br /><br />", "<br /><br />");

                                                    messageMail.BodyEncoding = Encoding.GetEncoding(1252);
                                                    messageMail.IsBodyHtml = true;

                                                    AlternateView avBody = AlternateView.CreateAlternateViewFromString(body, new ContentType("text/html"));
                                                    avBody.ContentType.CharSet = Encoding.UTF8.WebName;
                                                    ArrayList arrEmbeded = new ArrayList();
                                                    foreach (NotesItem item in items)
                                                    {
                                                        try
                                                        {
                                                            if (item.Name == "$FILE")
                                                            {
                                                                #region embededAttachmentFile
                                                                // The first value of each $FILE item is the
                                                                // attachment name; the attachment itself is read
                                                                // from the second-session document.
                                                                NotesItem il = dctNotes1.GetFirstItem("$File");

                                                                object[] it = item.Values;
                                                                string nFile1 = it[0].ToString();
                                                                NotesEmbeddedObject eo1 = dctNotes1.GetAttachment(nFile1);
                                                                if (eo1 != null)
                                                                {
                                                                    string localAttachment = System.IO.Path.GetTempPath() + "tempAttachments_to_be_deleted\\";
                                                                    if (!Directory.Exists(localAttachment)) Directory.CreateDirectory(localAttachment);

                                                                    // GetAttachmentTempPath keeps only the file-name
                                                                    // part of the name, and an empty, "." or ".." name
                                                                    // becomes a GUID.
                                                                    string attach_File_Path_New = GetAttachmentTempPath(localAttachment, nFile1);
                                                                    eo1.ExtractFile(attach_File_Path_New);
                                                                    string myCid = Guid.NewGuid().ToString();

                                                                    // Every embedded file is labelled image/jpeg,
                                                                    // whatever its actual type.
                                                                    LinkedResource image1 = new LinkedResource(attach_File_Path_New, "image/jpeg");
                                                                    image1.ContentId = myCid;

                                                                    image1.TransferEncoding = TransferEncoding.Base64;
                                                                    arrEmbeded.Add(image1);

                                                                    string imageString = "<img src=\"cid:" + myCid + "\"/>";

                                                                    // Replaces only the first remaining [IMAGE] marker,
                                                                    // so markers and $FILE items pair up in order;
                                                                    // markers left over stay as text.
                                                                    body = ReplaceFirst(body, "[IMAGE]", imageString);

                                                                    try
                                                                    {
                                                                        File.Delete(attach_File_Path_New);
                                                                    }
                                                                    catch { }
                                                                }
                                                                #endregion embededAttachmentFile
                                                            }
                                                        }
                                                        catch
                                                        {

                                                        }
                                                    }

                                                    // The HTML view with linked images is added before
                                                    // the plain avBody view.
                                                    AlternateView avBodyHtmlNew = AlternateView.CreateAlternateViewFromString(body, null, MediaTypeNames.Text.Html);
                                                    foreach (LinkedResource imageNew in arrEmbeded)
                                                    {
                                                        avBodyHtmlNew.LinkedResources.Add(imageNew);
                                                    }



                                                    messageMail.AlternateViews.Add(avBodyHtmlNew);
                                                    messageMail.AlternateViews.Add(avBody);
                                                }
                                                catch
                                                {
                                                    body = string.Empty;
                                                }
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    // MIME path: reads the Body MIME entity through the
                                                    // first session, whose MIME conversion is switched
                                                    // off.
                                                    nsfSession.ConvertMime = false;

                                                    NotesStream istr = nsfSession.CreateStream();

                                                    NotesMIMEEntity mimeEntity = dctNotes.GetMIMEEntity("Body");
                                                    if (mimeEntity != null)
                                                    {
                                                        // Walks a multipart tree depth first: child, else
                                                        // next sibling, else the parent's next sibling.
                                                        // Every text part found overwrites body, so the last
                                                        // text part in walk order wins; a text/plain then
                                                        // text/html pair leaves the HTML.
                                                        if (mimeEntity.ContentType == "multipart")
                                                        {
                                                            NotesMIMEEntity resultMimeEntity2 = mimeEntity.GetFirstChildEntity();
                                                            for (; resultMimeEntity2 != null; )
                                                            {
                                                                if (resultMimeEntity2.ContentType == "text")
                                                                {
                                                                    resultMimeEntity2.DecodeContent();
                                                                    body = resultMimeEntity2.ContentAsText;

                                                                }

                                                                NotesMIMEEntity internalResultMimeEntity = resultMimeEntity2.GetFirstChildEntity();


                                                                if (internalResultMimeEntity == null)
                                                                {
                                                                    internalResultMimeEntity = resultMimeEntity2.GetNextSibling();
                                                                    if (internalResultMimeEntity == null)
                                                                    {
                                                                        internalResultMimeEntity = resultMimeEntity2.GetParentEntity();
                                                                        if (internalResultMimeEntity != null)
                                                                        {
                                                                            internalResultMimeEntity = internalResultMimeEntity.GetNextSibling();
                                                                        }
                                                                    }
                                                                }
                                                                resultMimeEntity2 = internalResultMimeEntity;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            try
                                                            {
                                                                // Single-part body: decodes the transfer encoding,
                                                                // then turns line breaks into <br /> unless the text
                                                                // already contains "<html".
                                                                mimeEntity.DecodeContent();
                                                                mimeEntity.GetContentAsText(istr, true);

                                                                body = mimeEntity.ContentAsText;
                                                                if (!body.ToLower().Contains("<html"))
                                                                    body = body.Replace("\r\n", "<br />");

                                                                isHTML = true;
                                                            }
                                                            catch
                                                            {
                                                                try
                                                                {
                                                                    body = mimeEntity.ContentAsText.Replace("\r\n", "<br />");
                                                                }
                                                                catch { }

                                                            }
                                                        }
                                                    }


                                                    messageMail.HtmlBody = body;

                                                    messageMail.IsBodyHtml = true;
                                                }
                                                catch { }
                                            }
                                        }
                                        #region body

                                        // Wraps a non-trivial HTML body in Program's page start
                                        // and page end, with its links rewritten by
                                        // Program.ReplaceLinks.
                                        if (isHTML && body.Trim().Length > 1)
                                        {
                                            body = Program.htmlStart() + Program.ReplaceLinks(body) + Program.htmlEnd();
                                        }

                                        bool isCopyText = false;

                                        // If the body is still empty (rich text, or reads that
                                        // failed), the document is exported to DXL and its Body
                                        // rich text XML is turned into HTML. Each element is
                                        // replaced by matching its exact OuterXml text in body.
                                        if (body == null || body.Trim() == string.Empty)
                                        {
                                            try
                                            {
                                                NotesDXLExporter dx = nsfSession.CreateDXLExporter();


                                                // Notes bitmaps are converted to GIF, so the gif
                                                // pass below can inline them.
                                                dx.ConvertNotesbitmapsToGIF = true;
                                                string dxlText = dx.Export(dctNotes);

                                                // Removes the DOCTYPE and the DXL namespace so that
                                                // unprefixed XPath such as //document/item matches.
                                                Regex rx1 = new Regex("<!DOCTYPE[^>[]*(\\[[^]]*\\])?>");
                                                dxlText = rx1.Replace(dxlText, string.Empty).Trim();


                                                dxlText = dxlText.Replace("xmlns='http://www.lotus.com/dxl'", string.Empty).Trim();

                                                XmlDocument xmlDocX = new XmlDocument();
                                                // With XmlResolver set to null, loading does not
                                                // fetch external DTDs or entities.
                                                xmlDocX.XmlResolver = null;

                                                xmlDocX.LoadXml(dxlText);

                                                XmlNodeList nodesX = xmlDocX.SelectNodes("//document/item");

                                                XmlNode itemsX = null;

                                                foreach (XmlNode nodeX in nodesX)
                                                {
                                                    // Reads each item's name attribute; the first item
                                                    // named Body supplies its inner XML as the body.
                                                    itemsX = nodeX.Attributes["name"].FirstChild;

                                                    string name = itemsX.Value;

                                                    if (name == "Body")
                                                    {
                                                        nodeX.Normalize();
                                                        body = nodeX.InnerXml;
                                                        break;
                                                    }
                                                }

                                                try
                                                {
                                                    XmlDocument xmlDoc = new XmlDocument();
                                                    // Parses the Body XML. If it is not well formed,
                                                    // this whole conversion is skipped and body keeps
                                                    // the raw XML.
                                                    xmlDoc.LoadXml(body);

                                                    try
                                                    {
                                                        // isCopyText is set when the Body holds nothing but
                                                        // a rawitemdata element. Further down, such a body
                                                        // can fall back to the plain text.
                                                        string rem = getBetweenStringx(body, "<rawitemdata", "</rawitemdata>");

                                                        rem = "<rawitemdata" + rem + "</rawitemdata>";

                                                        string temp1 = body.Replace(rem, string.Empty);

                                                        if (temp1 == string.Empty) isCopyText = true;
                                                    }
                                                    catch
                                                    {
                                                        isCopyText = false;
                                                    }


                                                    // nodes[0] is the first richtext element, but the
                                                    // "//" queries below search the whole document from
                                                    // its root. With no richtext element, nodes[0] is
                                                    // null and each pass ends in its catch.
                                                    XmlNodeList nodes = xmlDoc.SelectNodes("//richtext");
                                                    StringBuilder sb = new StringBuilder();

                                                    try
                                                    {
                                                        //Gif
                                                        XmlNodeList nodes1 = nodes[0].SelectNodes("//gif");
                                                        foreach (XmlNode node1 in nodes1)
                                                        {
                                                            try
                                                            {
                                                                // The base64 text of each gif element becomes an
                                                                // inline image. The element is replaced in body by a
                                                                // cid img tag, and a new HTML alternate view of the
                                                                // body so far is added, carrying that image.
                                                                byte[] photo = Convert.FromBase64String(node1.InnerText.Trim());
                                                                string myCid = Guid.NewGuid().ToString();

                                                                LinkedResource image1 = new LinkedResource(new MemoryStream(photo), "image/gif");
                                                                image1.ContentId = myCid;

                                                                image1.TransferEncoding = TransferEncoding.Base64;

                                                                string imageString = "<img src=\"cid:" + myCid + "\"/>";

                                                                body = body.Replace(node1.OuterXml, imageString);
                                                                AlternateView avBodyHtml = AlternateView.CreateAlternateViewFromString(body, null, MediaTypeNames.Text.Html);
                                                                avBodyHtml.LinkedResources.Add(image1);
                                                                messageMail.AlternateViews.Add(avBodyHtml);
                                                            }
                                                            catch
                                                            {
                                                            }
                                                        }
                                                    }
                                                    catch
                                                    {
                                                    }



                                                    try
                                                    {
                                                        //Jpeg
                                                        XmlNodeList nodes1 = nodes[0].SelectNodes("//jpeg");
                                                        // jpeg elements get the same treatment, with the img
                                                        // tag wrapped in a div.
                                                        foreach (XmlNode node1 in nodes1)
                                                        {
                                                            try
                                                            {
                                                                byte[] photo = Convert.FromBase64String(node1.InnerText.Trim());
                                                                string myCid = Guid.NewGuid().ToString();

                                                                LinkedResource image1 = new LinkedResource(new MemoryStream(photo), MediaTypeNames.Image.Jpeg);
                                                                image1.ContentId = myCid;

                                                                image1.TransferEncoding = TransferEncoding.Base64;

                                                                string imageString = "<div><img src=\"cid:" + myCid + "\"/></div>";

                                                                body = body.Replace(node1.OuterXml, imageString);
                                                                AlternateView avBodyHtml = AlternateView.CreateAlternateViewFromString(body, null, MediaTypeNames.Text.Html);
                                                                avBodyHtml.LinkedResources.Add(image1);
                                                                messageMail.AlternateViews.Add(avBodyHtml);
                                                            }
                                                            catch
                                                            {
                                                            }
                                                        }
                                                    }
                                                    catch
                                                    {
                                                    }


                                                    try
                                                    {
                                                        //png
                                                        XmlNodeList nodes1 = nodes[0].SelectNodes("//png");
                                                        // png elements get the same treatment as jpeg.
                                                        foreach (XmlNode node1 in nodes1)
                                                        {
                                                            try
                                                            {
                                                                byte[] photo = Convert.FromBase64String(node1.InnerText.Trim());
                                                                string myCid = Guid.NewGuid().ToString();

                                                                LinkedResource image1 = new LinkedResource(new MemoryStream(photo), MediaTypeNames.Image.Jpeg);
                                                                image1.ContentId = myCid;

                                                                image1.TransferEncoding = TransferEncoding.Base64;

                                                                body = body.Replace(node1.OuterXml, "<div><img src=\"cid:" + myCid + "\"/></div>");
                                                                AlternateView avBodyHtml = AlternateView.CreateAlternateViewFromString(body, null, MediaTypeNames.Text.Html);
                                                                avBodyHtml.LinkedResources.Add(image1);
                                                                messageMail.AlternateViews.Add(avBodyHtml);
                                                            }
                                                            catch
                                                            {
                                                            }
                                                        }
                                                    }
                                                    catch
                                                    {
                                                    }


                                                    //run
                                                    try
                                                    {


                                                        // Each run becomes a span styled by GetStyle from
                                                        // its font child. Replace matches exact text, so
                                                        // identical runs are all replaced on the first
                                                        // match.
                                                        XmlNodeList nodeRunList = nodes[0].SelectNodes("//run");
                                                        foreach (XmlNode nodeRun in nodeRunList)
                                                        {
                                                            try
                                                            {
                                                                string v = GetStyle(nodeRun);
                                                                string s1 = "<span " + v + ">" + nodeRun.InnerXml + "</span>";
                                                                body = body.Replace(nodeRun.OuterXml, s1);
                                                            }
                                                            catch
                                                            {
                                                            }
                                                        }
                                                    }
                                                    catch
                                                    {
                                                    }
                                                    #region changing_other_tags
                                                    // Reparses the body after the run replacement. If
                                                    // the result is not well-formed XML, LoadXml throws
                                                    // and the remaining tag passes are skipped.
                                                    XmlDocument xmlDocNew = new XmlDocument();
                                                    xmlDocNew.LoadXml(body);

                                                    XmlNode rootNode = xmlDocNew.DocumentElement;


                                                    //par
                                                    try
                                                    {
                                                        // par and pardef elements become divs with an 8px
                                                        // bottom margin. Nodes come from the reparsed
                                                        // document, so Replace hits only where their
                                                        // OuterXml still appears unchanged in body.
                                                        XmlNodeList nodeParList = rootNode.SelectNodes("//par");
                                                        foreach (XmlNode nodePar in nodeParList)
                                                        {
                                                            try
                                                            {
                                                                body = body.Replace(nodePar.OuterXml, "<div style='margin-bottom:8px;'>" + nodePar.InnerXml + "</div>");
                                                            }
                                                            catch
                                                            {
                                                            }
                                                        }
                                                    }
                                                    catch
                                                    {
                                                    }
                                                    //pardef
                                                    try
                                                    {
                                                        XmlNodeList nodeParDefList = rootNode.SelectNodes("//pardef");
                                                        foreach (XmlNode nodePar in nodeParDefList)
                                                        {
                                                            try
                                                            {
                                                                body = body.Replace(nodePar.OuterXml, "<div style='margin-bottom:8px;'>" + nodePar.InnerXml + "</div>");
                                                            }
                                                            catch
                                                            {
                                                            }
                                                        }
                                                    }
                                                    catch
                                                    {
                                                    }
                                                    //urllink
                                                    try
                                                    {
                                                        XmlNodeList nodeUrlList = rootNode.SelectNodes("//urllink");
                                                        foreach (XmlNode nodePar in nodeUrlList)
                                                        {
                                                            try
                                                            {
                                                                // urllink becomes an anchor using its href
                                                                // attribute. A missing href throws and leaves that
                                                                // element as it is.
                                                                body = body.Replace(nodePar.OuterXml, "<a href=\"" + System.Security.SecurityElement.Escape(nodePar.Attributes["href"].Value) + "\">" + System.Security.SecurityElement.Escape(nodePar.InnerText) + "</a>");
                                                            }
                                                            catch
                                                            {
                                                            }
                                                        }
                                                    }
                                                    catch
                                                    {
                                                    }
                                                    //formula 
                                                    try
                                                    {
                                                        XmlNodeList nodeFormulaList = rootNode.SelectNodes("//formula");
                                                        foreach (XmlNode nodePar in nodeFormulaList)
                                                        {
                                                            try
                                                            {
                                                                // formula and font elements are removed along with
                                                                // their contents.
                                                                body = body.Replace(nodePar.OuterXml, string.Empty);
                                                            }
                                                            catch
                                                            {
                                                            }
                                                        }
                                                    }
                                                    catch
                                                    {
                                                    }
                                                    //font  
                                                    try
                                                    {
                                                        XmlNodeList nodeFontList = rootNode.SelectNodes("//font");
                                                        foreach (XmlNode nodePar in nodeFontList)
                                                        {
                                                            try
                                                            {
                                                                body = body.Replace(nodePar.OuterXml, string.Empty);
                                                            }
                                                            catch
                                                            {
                                                            }
                                                        }
                                                    }
                                                    catch
                                                    {
                                                    }
                                                    #endregion changing_other_tags

                                                }
                                                catch
                                                {

                                                }
                                                // Drops empty divs that are followed by a line
                                                // break.
                                                body = body.Replace("<div></div><br />", "");

                                                // A body that held only rawitemdata and still
                                                // contains the literal AAAAAAA is replaced by the
                                                // second-session Body text.
                                                if (isCopyText && body.Contains("AAAAAAA"))
                                                {
                                                    body = bodyText;
                                                }

                                                // Line breaks become <br />, then Program.getString
                                                // transforms the text.
                                                body = Program.getString(body.Trim().Replace("\r\n", "<br />").Replace("<break />", "<br />"));

                                                #region tableHTML
                                                try
                                                {
                                                    // Table stages rewrite cells, rows, columns and
                                                    // tables into td, tr, th and table, dropping empty
                                                    // ones. Each stage reparses body and needs it to be
                                                    // well-formed XML; a failure skips only that stage.
                                                    XmlDocument xmlDocTDCELL = new XmlDocument();
                                                    xmlDocTDCELL.LoadXml(body);

                                                    XmlNode rootNodeTDCELL = xmlDocTDCELL.DocumentElement;
                                                    try
                                                    {
                                                        XmlNodeList nodeBranch = rootNodeTDCELL.SelectNodes("//tablecell");
                                                        foreach (XmlNode nodeT in nodeBranch)
                                                        {
                                                            try
                                                            {
                                                                if (nodeT.InnerText.Trim() == string.Empty)
                                                                    body = body.Replace(nodeT.OuterXml, string.Empty);
                                                                else
                                                                {
                                                                    string tdWidth = string.Empty;
                                                                    try
                                                                    {
                                                                        // Keeps the cell's width attribute when it has one.
                                                                        tdWidth = nodeT.Attributes["width"].Value;
                                                                    }
                                                                    catch { }

                                                                    if (tdWidth != string.Empty)
                                                                    {

                                                                        body = body.Replace(nodeT.OuterXml, "<td width='" + tdWidth + "'>" + nodeT.InnerXml.Trim() + "</td>");
                                                                    }
                                                                    else
                                                                        body = body.Replace(nodeT.OuterXml, "<td>" + nodeT.InnerXml.Trim() + "</td>");
                                                                }
                                                            }
                                                            catch
                                                            {
                                                            }
                                                        }
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                                catch
                                                {

                                                }
                                                try
                                                {
                                                    XmlDocument xmlDocTDROW = new XmlDocument();
                                                    // Rows are handled after cells, so their inner XML
                                                    // already holds td elements.
                                                    xmlDocTDROW.LoadXml(body);

                                                    XmlNode rootNodeTDROW = xmlDocTDROW.DocumentElement;
                                                    try
                                                    {
                                                        XmlNodeList nodeBranch = rootNodeTDROW.SelectNodes("//tablerow");
                                                        foreach (XmlNode nodeT in nodeBranch)
                                                        {
                                                            try
                                                            {
                                                                if (nodeT.InnerText.Trim() == string.Empty)
                                                                    body = body.Replace(nodeT.OuterXml, string.Empty);
                                                                else
                                                                    body = body.Replace(nodeT.OuterXml, "<tr>" + nodeT.InnerXml.Trim() + "</tr>");
                                                            }
                                                            catch
                                                            {
                                                            }
                                                        }
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                                catch
                                                {

                                                }
                                                try
                                                {
                                                    XmlDocument xmlDocCOL = new XmlDocument();
                                                    // Header columns become th.
                                                    xmlDocCOL.LoadXml(body);

                                                    XmlNode rootNodeCOL = xmlDocCOL.DocumentElement;
                                                    try
                                                    {
                                                        XmlNodeList nodeBranch = rootNodeCOL.SelectNodes("//tablecolumn");
                                                        foreach (XmlNode nodeT in nodeBranch)
                                                        {
                                                            try
                                                            {
                                                                if (nodeT.InnerText.Trim() == string.Empty)
                                                                    body = body.Replace(nodeT.OuterXml, string.Empty);
                                                                else
                                                                    body = body.Replace(nodeT.OuterXml, "<th>" + nodeT.InnerXml.Trim() + "</th>");
                                                            }
                                                            catch
                                                            {
                                                            }
                                                        }
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                                catch
                                                {

                                                }
                                                try
                                                {
                                                    XmlDocument xmlDocTAb = new XmlDocument();
                                                    // Non-empty tables are rewritten as "<table >" so
                                                    // that the width and border step below finds them.
                                                    xmlDocTAb.LoadXml(body);

                                                    XmlNode rootNodeTAb = xmlDocTAb.DocumentElement;
                                                    try
                                                    {
                                                        XmlNodeList nodeBranch = rootNodeTAb.SelectNodes("//table");
                                                        foreach (XmlNode nodeT in nodeBranch)
                                                        {
                                                            try
                                                            {
                                                                if (nodeT.InnerText.Trim() == string.Empty)
                                                                    body = body.Replace(nodeT.OuterXml, string.Empty);
                                                                else
                                                                    body = body.Replace(nodeT.OuterXml, "<table >" + nodeT.InnerXml + "</table>");
                                                            }
                                                            catch
                                                            {
                                                            }
                                                        }
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                                catch
                                                {

                                                }

                                                try
                                                {
                                                    // Renames any table element names left by failed
                                                    // stages, and gives every table full width and a
                                                    // border, so "<table >" becomes "<table width='100%'
                                                    // border='1' >".
                                                    body = body.Replace("tablecell", "td");
                                                    body = body.Replace("tablerow", "tr");
                                                    body = body.Replace("tablecolumn", "th");
                                                    body = body.Replace("<table ", "<table width='100%' border='1' ");
                                                }
                                                catch { }
                                                #endregion tableHTML
                                                try
                                                {
                                                    // The converted text becomes the HTML body.
                                                    messageMail.HtmlBody = body;
                                                    messageMail.IsBodyHtml = true;

                                                }
                                                catch { }

                                            }
                                            catch
                                            {
                                                try
                                                {
                                                    // Last fallback when DXL export or parsing fails:
                                                    // the Body text as a plain, non-HTML body.
                                                    NotesItem itm1 = dctNotes.GetFirstItem("BODY");
                                                    body = itm1.Text;

                                                    try
                                                    {
                                                        messageMail.Body = body;
                                                        messageMail.IsBodyHtml = false;

                                                    }
                                                    catch { }

                                                }
                                                catch { }
                                            }
                                        }

                                        #endregion body

                                        // Placeholder subject when no subject was found.
                                        if (eventSubject == string.Empty) eventSubject = "Subject Missing";

                                        // For HTML bodies that are not SMTP-style, $FILE
                                        // attachments replace [IMAGE] markers in order, as in the
                                        // SMTP branch, and form one more alternate view.
                                        if (isHTML && !isSMTP) //If html
                                        {
                                            #region attachments
                                            ArrayList arrEmbeded = new ArrayList();
                                            foreach (NotesItem item in items)
                                            {
                                                try
                                                {
                                                    if (item.Name == "$FILE")
                                                    {
                                                        #region embededAttachmentFile
                                                        NotesItem il = dctNotes1.GetFirstItem("$File");

                                                        object[] it = item.Values;
                                                        string nFile1 = it[0].ToString();
                                                        NotesEmbeddedObject eo1 = dctNotes1.GetAttachment(nFile1);
                                                        if (eo1 != null)
                                                        {
                                                            string localAttachment = System.IO.Path.GetTempPath() + "tempAttachments_to_be_deleted\\";
                                                            if (!Directory.Exists(localAttachment)) Directory.CreateDirectory(localAttachment);

                                                            string attach_File_Path_New = GetAttachmentTempPath(localAttachment, nFile1);
                                                            eo1.ExtractFile(attach_File_Path_New);
                                                            string myCid = Guid.NewGuid().ToString();

                                                            LinkedResource image1 = new LinkedResource(attach_File_Path_New, "image/jpeg");
                                                            image1.ContentId = myCid;

                                                            image1.TransferEncoding = TransferEncoding.Base64;
                                                            arrEmbeded.Add(image1);

                                                            string imageString = "<img src=\"cid:" + myCid + "\"/>";

                                                            body = ReplaceFirst(body, "[IMAGE]", imageString);

                                                            try
                                                            {
                                                                File.Delete(attach_File_Path_New);
                                                            }
                                                            catch { }
                                                        }
                                                        #endregion embededAttachmentFile
                                                    }
                                                }
                                                catch { }
                                            }

                                            AlternateView avBodyHtml = AlternateView.CreateAlternateViewFromString(body, null, MediaTypeNames.Text.Html);
                                            foreach (LinkedResource image in arrEmbeded)
                                            {
                                                avBodyHtml.LinkedResources.Add(image);
                                            }
                                            messageMail.AlternateViews.Add(avBodyHtml);
                                            #endregion attachments
                                        }

                                        // A second pass over all items builds avBodyHtml2 from the
                                        // current body. $FILE attachments are linked without
                                        // content IDs, rich text embedded objects are linked by
                                        // cid, and ATTACHMENT items become ordinary attachments.
                                        // The inline images of the views made earlier are linked
                                        // too, since this body refers to all of them.
                                        AlternateView avBodyHtml2 = AlternateView.CreateAlternateViewFromString(body, null, MediaTypeNames.Text.Html);
                                        foreach (AlternateView earlierView in messageMail.AlternateViews)
                                            foreach (LinkedResource earlierImage in earlierView.LinkedResources)
                                                avBodyHtml2.LinkedResources.Add(earlierImage);

                                        ArrayList arrEmbeded2 = new ArrayList();
                                        ArrayList arrEmbeded3 = new ArrayList();
                                        foreach (NotesItem item in items)
                                        {
                                            #region embededAttachmentFile
                                            try
                                            {
                                                if (item.Name == "$FILE")
                                                {
                                                    NotesItem il = dctNotes1.GetFirstItem("$File");

                                                    object[] it = item.Values;
                                                    string nFile1 = it[0].ToString();
                                                    NotesEmbeddedObject eo1 = dctNotes1.GetAttachment(nFile1);
                                                    if (eo1 != null)
                                                    {
                                                        string localAttachment = System.IO.Path.GetTempPath() + "tempAttachments_to_be_deleted\\";
                                                        if (!Directory.Exists(localAttachment)) Directory.CreateDirectory(localAttachment);

                                                        string attach_File_Path_New = GetAttachmentTempPath(localAttachment, nFile1);
                                                        eo1.ExtractFile(attach_File_Path_New);

                                                        LinkedResource image1 = new LinkedResource(attach_File_Path_New, "image/jpeg");

                                                        avBodyHtml2.LinkedResources.Add(image1);

                                                        try
                                                        {
                                                            File.Delete(attach_File_Path_New);
                                                        }
                                                        catch { }
                                                    }
                                                }
                                            }
                                            catch { }
                                            try
                                            {
                                                #region modern For Richtext
                                                // Rich text embedded objects are linked in order.
                                                // The n-th new object gets the content ID that
                                                // getBetweenString finds in body after "cid:" plus
                                                // n.
                                                if (item.type == IT_TYPE.RICHTEXT)
                                                {
                                                    try
                                                    {
                                                        foreach (dynamic v in ((dynamic)item).EmbeddedObjects)
                                                        {
                                                            try
                                                            {

                                                                string localAttachment = System.IO.Path.GetTempPath() + "tempAttachments_to_be_deleted\\";
                                                                if (!Directory.Exists(localAttachment)) Directory.CreateDirectory(localAttachment);

                                                                if (v != null)
                                                                {
                                                                    try
                                                                    {
                                                                        NotesEmbeddedObject eo = dctNotes.GetAttachment(v.Name);
                                                                        string Attachment_name = v.Name;
                                                                        string Attachment_FullPath = GetAttachmentTempPath(localAttachment, Attachment_name);
                                                                        // arrEmbeded2 keeps the same temp path from being
                                                                        // linked twice for one document; a file already at
                                                                        // the temp path is overwritten with this object.
                                                                        if (!arrEmbeded2.Contains(Attachment_FullPath))
                                                                        {
                                                                            if (!File.Exists(Attachment_FullPath))
                                                                            {
                                                                                try
                                                                                {
                                                                                    eo.ExtractFile(Attachment_FullPath);

                                                                                    string pli = "cid:" + arrEmbeded2.Count;

                                                                                    string imgCID = getBetweenString(body, pli, "\"");

                                                                                    arrEmbeded2.Add(Attachment_FullPath);

                                                                                    LinkedResource image1 = new LinkedResource(Attachment_FullPath, "image/jpeg");
                                                                                    image1.ContentId = imgCID;

                                                                                    avBodyHtml2.LinkedResources.Add(image1);
                                                                                }
                                                                                catch { }
                                                                            }
                                                                            else
                                                                            {
                                                                                try
                                                                                {
                                                                                    eo.ExtractFile(Attachment_FullPath);
                                                                                    string pli = "cid:" + arrEmbeded2.Count;

                                                                                    string imgCID = getBetweenString(body, pli, "\"");

                                                                                    arrEmbeded2.Add(Attachment_FullPath);

                                                                                    LinkedResource image1 = new LinkedResource(Attachment_FullPath, "image/jpeg");
                                                                                    image1.ContentId = imgCID;

                                                                                    avBodyHtml2.LinkedResources.Add(image1);
                                                                                }
                                                                                catch { }
                                                                            }
                                                                        }


                                                                        try
                                                                        {
                                                                            File.Delete(Attachment_FullPath);
                                                                        }
                                                                        catch { }
                                                                    }
                                                                    catch { }
                                                                }
                                                            }
                                                            catch
                                                            {
                                                            }

                                                        }

                                                    }
                                                    catch { }
                                                }
                                                #endregion modern For Richtext



                                                #region modern For Attachment
                                                // ATTACHMENT items are extracted once per temp path
                                                // and added as ordinary attachments. The item's
                                                // first value is the file name.
                                                if (item.type == IT_TYPE.ATTACHMENT)
                                                {
                                                    try
                                                    {
                                                        string localAttachment = System.IO.Path.GetTempPath() + "tempAttachments_to_be_deleted\\";
                                                        if (!Directory.Exists(localAttachment)) Directory.CreateDirectory(localAttachment);

                                                        string value = ((object[])item.Values)[0].ToString();

                                                        string Attachment_Path = GetAttachmentTempPath(localAttachment, value);
                                                        if (!arrEmbeded3.Contains(Attachment_Path))
                                                        {
                                                            try
                                                            {
                                                                arrEmbeded3.Add(Attachment_Path);

                                                                if (!File.Exists(Attachment_Path))
                                                                {
                                                                    try
                                                                    {
                                                                        dctNotes.GetAttachment(value).ExtractFile(Attachment_Path);
                                                                        messageMail.Attachments.Add(new Attachment(Attachment_Path));
                                                                    }
                                                                    catch { }
                                                                }
                                                                else
                                                                {
                                                                    dctNotes.GetAttachment(value).ExtractFile(Attachment_Path);
                                                                    messageMail.Attachments.Add(new Attachment(Attachment_Path));
                                                                }
                                                            }
                                                            catch { }
                                                        }

                                                        try
                                                        {
                                                            File.Delete(Attachment_Path);
                                                        }
                                                        catch { }
                                                    }
                                                    catch { }
                                                }
                                                #endregion modern For Attachment
                                            }
                                            catch { }
                                            #endregion embededAttachmentFile
                                        }
                                        // Added last, after the alternate views made earlier for
                                        // this message.
                                        messageMail.AlternateViews.Add(avBodyHtml2);

                                    }
                                    catch { }
                                }

                                ////***************** START TO EXPORT
                                if (isContactMessage)
                                {
                                    // Contacts export only to PST, into the folder chosen for this
                                    // document earlier.
                                    if (FileType == "pst")
                                    {
                                        try
                                        {
                                            fiPST.AddMapiMessageItem(mapiContact);

                                            incrTotal = incrTotal + 1;
                                            SetValue(incrTotal, folderNameOrg);
                                        }
                                        catch { }
                                    }
                                }
                                else if (isCalendar)
                                {

                                }
                                else
                                {
                                    // Mail export. The message is converted to a MapiMessage in
                                    // Unicode, keeping original addresses, dates and signature,
                                    // without body compression. Calendar entries never reach here;
                                    // they were written and counted in the calendar step.
                                    MapiConversionOptions opt = new MapiConversionOptions();
                                    opt.Format = OutlookMessageFormat.Unicode;
                                    opt.PreserveEmbeddedMessageFormat = true;
                                    opt.PreserveOriginalAddresses = true;
                                    opt.PreserveOriginalDates = true;
                                    opt.PreserveSignature = true;
                                    opt.UseBodyCompression = false;

                                    MapiMessage message = MapiMessage.FromMailMessage(messageMail, opt);

                                    if (FileType == "mbox")
                                    {
                                        bool saveMbox = true;
                                        if (isDateRangeSelected)
                                        {

                                            // Range test on DeliveryTime, inclusive at both ends.
                                            // Picker values include a time of day, so a To picker
                                            // set at noon excludes mails later that day.
                                            if (message.DeliveryTime >= strDtFrom && message.DeliveryTime <= strDtTo) saveMbox = true; else saveMbox = false;
                                        }

                                        // Converted back to a MailMessage, because the MBOX writer
                                        // takes one.
                                        if (saveMbox)
                                            mboxWriter.WriteMessage(message.ToMailMessage(new Aspose.Email.Mapi.MailConversionOptions()));
                                    }
                                    else if (FileType == "pst")
                                    {
                                        try
                                        {
                                            bool saveMore = true;
                                            if (isDateRangeSelected)
                                            {

                                                if (message.DeliveryTime >= strDtFrom && message.DeliveryTime <= strDtTo) saveMore = true; else saveMore = false;
                                            }

                                            if (saveMore)
                                                fiPST.AddMessage(message);

                                            try
                                            {
                                                // Disposes the source message's attachments after
                                                // the PST copy.
                                                messageMail.Attachments.Dispose();
                                            }
                                            catch { }
                                        }
                                        catch { }
                                    }
                                    else
                                    {
                                        #region normalFiles
                                        if (eventSubject == null || eventSubject.Trim() == string.Empty) eventSubject = "No_Subject";

                                        bool isValid = IsValidFilename(eventSubject);

                                        if (!isValid) eventSubject = GetSafeFilename(eventSubject);



                                        isValid = IsValidFilename(eventSubject);

                                        if (!isValid) eventSubject = "No_Subject";


                                        #region wdu
                                        string oString = string.Empty;
                                        string fileName = string.Empty;
                                        try
                                        {
                                            // The document's UniversalID names the file under the
                                            // UUID scheme; a GUID replaces it if reading it
                                            // throws. incrTotal + 1 is the index, which
                                            // getFileNameFinal raises by one more for Auto names.
                                            fileName = getFileNameFinal(message, incrTotal + 1, FinalOutputLocation, FileType, dctNotes.UniversalID);
                                        }
                                        catch
                                        {
                                            fileName = getFileNameFinal(message, incrTotal + 1, FinalOutputLocation, FileType, Guid.NewGuid().ToString());
                                        }
                                        #endregion wdu

                                        bool save = true;
                                        if (isDateRangeSelected)
                                        {

                                            if (message.DeliveryTime >= strDtFrom && message.DeliveryTime <= strDtTo) save = true; else save = false;
                                        }

                                        if (save)
                                        {
                                            // EMLX files get EML content. PDF and HTML go through
                                            // returnHTML with the shared attachments folder.
                                            if (FileType == "eml")
                                                message.Save(fileName, SaveOptions.DefaultEml);
                                            else if (FileType == "emlx")
                                                message.Save(fileName, SaveOptions.DefaultEml);
                                            else if (FileType == "msg")
                                                message.Save(fileName, SaveOptions.DefaultMsg);
                                            else if (FileType == "pdf")
                                                SavePDF(attachmentsFolderPath, message.ToMailMessage(new Aspose.Email.Mapi.MailConversionOptions()), fileName);
                                            else if (FileType == "html")
                                                SaveHTML(attachmentsFolderPath, message.ToMailMessage(new Aspose.Email.Mapi.MailConversionOptions()), fileName);
                                        }

                                        #endregion normalFiles
                                    }

                                    // Counted for every mail that reaches this point, including
                                    // mails the date filter skipped.
                                    incrTotal = incrTotal + 1;
                                    SetValue(incrTotal, folderNameOrg);
                                }

                                ////***************** END TO EXPORT
                            }
                            catch (Exception ee)
                            {
                                try { File.AppendAllText(logFile, ee.ToString()); }
                                catch { }
                            }

                            try
                            {
                                // Both navigators move together; if either call throws, this
                                // view's loop ends.
                                nve1 = nvNav1.GetNextDocument(nve1);
                                nvEmailsViewEntry = nvEmailsViewNavigator.GetNextDocument(nvEmailsViewEntry);
                            }
                            catch { break; }
                            // Only trial mode counts documents toward the limit.
                            if (Program.isDemo) z++;
                        }


                        if (FileType == "mbox")
                        {
                            // Closes this view's MBOX file.
                            if (MBoxType == "multiple") mboxWriter.Dispose();
                        }
                    }
                    catch (Exception ee)
                    {

                        try
                        {
                            File.AppendAllText(logFile, ee.ToString());
                        }
                        catch { }
                    }
                }
                // The PST and the single-mode MBOX are closed only after all views of this
                // database are done.
                if (FileType == "pst")
                {
                    PST.Dispose();
                }
                if (FileType == "mbox")
                {
                    if (MBoxType == "single") mboxWriter.Dispose();
                }


                try
                {
                    nsfSession = null;
                }
                catch { }
            }
            catch (Exception ee)
            {
                try
                {
                    File.AppendAllText(logFile, ee.ToString());
                }
                catch { }
                // A database that fails to open still releases the container made for it.
                try
                {
                    if (FileType == "pst") PST.Dispose();
                    if (mboxWriter != null) mboxWriter.Dispose();
                }
                catch { }
            }
        }
        /// <summary>
        /// Writes the page from returnHTML to fileName, creating or truncating the file; the
        /// StreamWriter uses UTF-8 by default. Errors are logged.
        /// </summary>
        private void SaveHTML(string AttFolder, MailMessage mailMessage, string fileName)
        {
            try
            {
                FileStream fs = new FileStream(fileName, FileMode.Create);
                StreamWriter streamWriter = new StreamWriter(fs);

                streamWriter.WriteLine(returnHTML(mailMessage, AttFolder));
                streamWriter.Close();
                fs.Close();
            }
            catch (Exception ee)
            {
                try { File.AppendAllText(logFile, Environment.NewLine + ee.ToString()); }
                catch { }
            }
        }
        /// <summary>
        /// Renders returnHTML's page to PDF with NReco's converter, which runs its tool from
        /// ApplicationData\common\pdf (created if missing). Exceptions whose text contains "Exit
        /// with code 1" are not logged; all others are logged with the file name.
        /// </summary>
        private void SavePDF(string AttFolder, MailMessage mailMessage, string fileName)
        {
            try
            {
                string basePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

                basePath += "\\common\\pdf";

                if (!Directory.Exists(basePath)) Directory.CreateDirectory(basePath);


                string html = returnHTML(mailMessage, AttFolder);

                HtmlToPdfConverter pdfHtmlToPdfConverter = new HtmlToPdfConverter();
                pdfHtmlToPdfConverter.PdfToolPath = basePath;
                pdfHtmlToPdfConverter.License.SetLicenseKey("YOUR_LICENSE_OWNER", "YOUR_LICENSE_KEY");

                pdfHtmlToPdfConverter.GeneratePdf(html, null, fileName);
            }
            catch (Exception ee)
            {
                try
                {
                    if (!ee.ToString().Contains("Exit with code 1"))
                        File.AppendAllText(logFile, Environment.NewLine + Environment.NewLine + Environment.NewLine + "File Name:- " + fileName + Environment.NewLine + ee.ToString());
                }
                catch { }
            }
        }
        /// <summary>
        /// Removes every character that is invalid in file names or paths, so "a:b?.txt" becomes
        /// "ab.txt". Returns empty if anything throws.
        /// </summary>
        private string returnValidFileName(string filename)
        {
            try
            {
                string illegal = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());

                foreach (char c in illegal)
                {
                    filename = filename.Replace(c.ToString(), "");
                }

                return filename;
            }
            catch (Exception ee)
            {

                try
                {
                    File.AppendAllText(logFile, Environment.NewLine + ee.ToString());

                }
                catch { }
            }
            return string.Empty;
        }
        /// <summary>
        /// Builds a standalone HTML page. It starts with styled Subject, From, Date and To lines
        /// and an optional CC line. When attachments are saved, each one is written into AttFolder
        /// and its name listed. A rule and the body part of Aspose's own HTML rendering follow. If
        /// the whole build throws, the plain Body is returned instead.
        /// </summary>
        private string returnHTML(MailMessage mailMessage, string AttFolder)
        {
            try
            {
                StringBuilder sb = new StringBuilder();

                sb.AppendLine("<!DOCTYPE html><html lang=\"en\"><head><html><head>");

                sb.AppendLine("</head><body><span style='line-height:150%;font-size:16px;font-weight:bold;font-family:verdana;margin-bottom:10px'>Subject:  </span><span style='line-height:150%;font-size:18px;font-weight:300;font-family:verdana;margin-bottom:10px'>" + System.Net.WebUtility.HtmlEncode(mailMessage.Subject) + "</span><br />");
                sb.AppendLine("<span style='line-height:150%;font-size:16px;font-weight:bold;font-family:verdana;margin-bottom:10px'>From:  </span><span style='line-height:150%;font-size:18px;font-weight:300;font-family:verdana;margin-bottom:10px'>" + System.Net.WebUtility.HtmlEncode(Convert.ToString(mailMessage.From)) + "</span><br />");


                sb.AppendLine("<span style='line-height:150%;font-size:16px;font-weight:bold;font-family:verdana;margin-bottom:10px'>Date:  </span><span style='line-height:150%;font-size:18px;font-weight:300;font-family:verdana;margin-bottom:10px'>" + mailMessage.Date + "</span><br />");



                sb.AppendLine("<span style='line-height:150%;font-size:16px;font-weight:bold;font-family:verdana;margin-bottom:10px'>To:  </span><span style='line-height:150%;font-size:18px;font-weight:300;font-family:verdana;margin-bottom:10px'>" + System.Net.WebUtility.HtmlEncode(Convert.ToString(mailMessage.To)) + "</span><br />");

                if (mailMessage.CC != null && mailMessage.CC.ToString() != string.Empty)
                    sb.AppendLine("<span style='line-height:150%;font-size:16px;font-weight:bold;font-family:verdana;margin-bottom:10px'>CC:  </span><span style='line-height:150%;font-size:18px;font-weight:300;font-family:verdana;margin-bottom:10px'>" + System.Net.WebUtility.HtmlEncode(mailMessage.CC.ToString()) + "</span><br /><br />");

                if (Program.IsSaveAttachments)
                {
                    try
                    {


                        // The heading appears only when there is at least one attachment.
                        if (mailMessage.Attachments.Count > 0)
                            sb.Append("<span style='line-height:150%;font-size:16px;font-weight:bold;font-family:verdana;margin-bottom:10px'>Attachments:  </span>");


                        foreach (Attachment att in mailMessage.Attachments)
                        {
                            string valName = returnValidFileName(att.Name);
                            string outputPathX = AttFolder + "\\" + valName;



                            // Finds a free name by numbering, so report.pdf, then report_1.pdf,
                            // report_2.pdf and so on.
                            int i = 1;
                            while (true)
                            {
                                if (File.Exists(outputPathX))
                                {

                                    valName = returnValidFileName(Path.GetFileNameWithoutExtension(att.Name)) + "_" + i + Path.GetExtension(att.Name);


                                    outputPathX = AttFolder + "\\" + valName;
                                    i++;
                                }
                                else break;
                            }


                            try
                            {
                                sb.Append(valName);
                            }
                            catch (Exception ee2) { File.AppendAllText(logFile, ee2.ToString()); }

                            try
                            {
                                att.Save(outputPathX);
                            }
                            catch (Exception ee2) { File.AppendAllText(logFile, ee2.ToString()); }



                            sb.AppendLine("<br /><br />");
                        }
                    }
                    catch (Exception ee) { File.AppendAllText(logFile, ee.ToString()); }
                }


                try
                {
                    string str1 = string.Empty;

                    string tempPath = Path.GetTempPath();
                    string tempFile = tempPath + Guid.NewGuid().ToString() + ".html";

                    // The message is rendered to a temp HTML file only to cut out the text between
                    // <body> and </body>.
                    mailMessage.Save(tempFile, SaveOptions.DefaultHtml);
                    sb.AppendLine("<hr />");

                    try
                    {

                        string htmlContent = File.ReadAllText(tempFile);
                        // getBetweenString slices from right after the "<body>" tag. If </body> is
                        // missing, Substring throws, the catch logs it, and str1 stays empty.
                        str1 = getBetweenString(htmlContent, "<body>", "</body>");
                        File.Delete(tempFile);
                    }
                    catch (Exception ee) { File.AppendAllText(logFile, ee.ToString()); }


                    sb.Append(str1);
                    sb.Append("</body></html>");
                }
                catch (Exception ee) { File.AppendAllText(logFile, ee.ToString()); }

                return sb.ToString();
            }
            catch (Exception ee)
            {
                try { File.AppendAllText(logFile, Environment.NewLine + ee.ToString()); }
                catch { }
            }

            return mailMessage.Body;
        }
        /// <summary>
        /// Browse handler: the selected folder becomes the displayed path, the log folder and the
        /// output root. A cancelled dialog leaves SelectedPath unchanged, which is empty on first
        /// use, and convertButton_Click then refuses to start.
        /// </summary>
        public void btnBrowse_Click(object sender, EventArgs e)
        {

            folderBrowserDialog1.ShowDialog();

            txtOutput.Text = folderBrowserDialog1.SelectedPath;
            OutputLocationLogs = folderBrowserDialog1.SelectedPath;

            OutputLocation = OutputLocationLogs;
        }
        /// <summary>
        /// Hover effect: switches to a flat GhostWhite background; MouseLeave turns visual styles
        /// back on.
        /// </summary>
        private void button1_MouseEnter(object sender, EventArgs e)
        {
            try
            {
                Button btn = (Button)sender;

                btn.UseVisualStyleBackColor = false;
                btn.BackColor = Color.GhostWhite;
            }
            catch { }

        }
        private void button1_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                Button btn = (Button)sender;

                btn.UseVisualStyleBackColor = true;
            }
            catch { }

        }
        #endregion main vars

        /// <summary>
        /// Aborts the worker and disposes the current PST. Each step has its own try, so closing
        /// still works when no run has started and TH or PST is null.
        /// </summary>
        private void ConvertForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                TH.Abort();
            }
            catch { }

            try
            {
                PST.Dispose();
            }
            catch { }
        }

        /// <summary>
        /// Adds each view path under the given node as a chain of nodes, split on pathSeparator and
        /// keyed by the cumulative path plus a trailing separator. Each new node's text shows the
        /// whole view's document count, so parent nodes created along the way show the leaf view's
        /// count. Existing nodes are found with a recursive key search and reused, so "A\B" then
        /// "A\C" give one A with children B and C.
        /// </summary>
        private void PopulateTreeView(TreeNode parentNode, IEnumerable<string> paths, char pathSeparator)
        {
            TreeNode lastNode = null;
            string subPathAgg = string.Empty;
            int dominoDocumentCount = 0;
            foreach (string path in paths)
            {
                NotesView view = dbLOTUS.GetView(path);
                dominoDocumentCount = view.EntryCount;

                subPathAgg = string.Empty;
                foreach (String subPath in path.Split(pathSeparator))
                {
                    subPathAgg += subPath + pathSeparator;

                    TreeNode[] nodes = parentNode.Nodes.Find(subPathAgg, true);

                    if (nodes.Length == 0)

                        if (lastNode == null)
                            lastNode = parentNode.Nodes.Add(subPathAgg, subPath + "(" + dominoDocumentCount.ToString() + ")");
                        else
                            lastNode = lastNode.Nodes.Add(subPathAgg, subPath + "(" + dominoDocumentCount.ToString() + ")");
                    else
                        lastNode = nodes[0];
                }
                lastNode = null;
            }
        }
        /// <summary>
        /// Scans a document's items. Returns true if any item name contains MIME_Version, and sets
        /// isSMTP when more than one item is named Body. isSMTP is reset first, so it always
        /// describes the last document checked.
        /// </summary>
        private bool checkMime(NotesViewEntry e1)
        {

            bool isValid = false;
            try
            {
                NotesDocument dx = e1.Document;
                isSMTP = false;
                int count = 0;

                try
                {
                    foreach (dynamic item in (Array)dx.Items)
                    {

                        try
                        {
                            NotesItem il = item;
                            if (il.Name.Contains("MIME_Version")) isValid = true;
                            if (il.Name.Trim() == "Body") count++;
                        }
                        catch { }
                    }

                    if (count > 1) isSMTP = true;

                }
                catch { }
            }
            catch { }
            return isValid;
        }
        /// <summary>
        /// Builds a span style from the first child of a DXL run, its font element. Size in points
        /// times 1.5 becomes px, rounded to even by Convert.ToInt32, so 10pt gives 15px and 11pt
        /// gives 16px. Style maps to bold, underline or italic, and other values go in unchanged.
        /// The font name is used, and white is turned to black. A missing size keeps 18px, and any
        /// other failure returns a fixed 18px Arial black style.
        /// </summary>
        private string GetStyle(System.Xml.XmlNode runChild)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                XmlNode node = runChild.FirstChild;
                string fontSize = "18px";

                try
                {
                    if (node.Attributes["size"] != null)
                    {
                        string fs = node.Attributes["size"].Value.Replace("pt", string.Empty);

                        double v = (Convert.ToInt32(fs) * 1.5);
                        int v1 = Convert.ToInt32(v);
                        fontSize = v1.ToString() + "px";
                    }
                }
                catch { }


                string sty = string.Empty;

                if (node.Attributes["style"] != null)
                    sty = node.Attributes["style"].Value;

                if (sty.ToLower() == "bold") sty = "font-weight:bold;";
                else if (sty.ToLower() == "underline") sty = "text-decoration-line: underline;";
                else if (sty.ToLower() == "italic") sty = "font-style:italic;";

                string fontFam = "font-family: Arial, Helvetica, sans-serif;";
                if (node.Attributes["name"] != null)
                {
                    fontFam = node.Attributes["name"].Value;
                    fontFam = "font-family:" + fontFam + ";";
                }



                string colHex = "black";
                if (node.Attributes["color"] != null) colHex = node.Attributes["color"].Value;
                if (colHex.ToLower() == "white") colHex = "black";

                string s = "style=\"font-size:" + fontSize + ";" + fontFam + sty + "color:" + colHex + ";\"";


                return s;
            }
            catch { }
            return "style=\"font-size:18px;font-family:arial;color:black\"";
        }


        /// <summary>
        /// Replaces only the first occurrence and returns the text unchanged when search is absent,
        /// so ReplaceFirst("[IMAGE] x [IMAGE]", "[IMAGE]", "&lt;img&gt;") gives "&lt;img&gt; x
        /// [IMAGE]".
        /// </summary>
        public string ReplaceFirst(string text, string search, string replace)
        {
            int pos = text.IndexOf(search);
            if (pos < 0)
            {
                return text;
            }
            return text.Substring(0, pos) + replace + text.Substring(pos + search.Length);
        }
        /// <summary>
        /// Returns the text between the first occurrence of first and a later occurrence of last.
        /// The search for last starts first.Length characters past the end of first. A missing last
        /// makes Substring throw, which the DXL caller treats as not copy-text.
        /// </summary>
        private string getBetweenStringx(string St, string first, string last)
        {
            int startId = St.IndexOf(first) + first.Length;
            int startId2 = St.IndexOf(last, (startId + first.Length));
            string str = St.Substring(startId, startId2 - startId);

            return str;
        }
        /// <summary>
        /// Slices St from the end of the first occurrence of first up to the next occurrence of
        /// last after it, so getBetweenString("&lt;img src=\"cid:0ab\"/&gt;", "cid:0", "\"") gives "ab".
        /// </summary>
        private string getBetweenString(string St, string first, string last)
        {
            int startId = St.IndexOf(first.Trim()) + first.Trim().Length;
            int startId2 = St.IndexOf(last.Trim(), startId);
            string str = St.Substring(startId, startId2 - startId);

            return str;
        }
        /// <summary>
        /// Keeps only the file-name part of name and places it under folder. Null, blank, "." or
        /// ".." become a new GUID, so the result never names the folder itself or its parent;
        /// "..\x\a.pdf" gives folder\a.pdf.
        /// </summary>
        private static string GetAttachmentTempPath(string folder, string name)
        {
            string fileName = Path.GetFileName(name ?? string.Empty);
            if (fileName.Trim() == string.Empty || fileName == "." || fileName == "..")
                fileName = Guid.NewGuid().ToString();
            return Path.Combine(folder, fileName);
        }

        /// <summary>
        /// EMLX uses the naming panel and hides the MBOX choice.
        /// </summary>
        private void rdEMLx_Click(object sender, EventArgs e)
        {

            grpMBox.Visible = false;

            pnlOutputFormat.Enabled = true;

            grpMBox.Visible = false;
        }

        /// <summary>
        /// MSG uses the naming panel and hides the MBOX choice.
        /// </summary>
        private void rdMSG_Click(object sender, EventArgs e)
        {

            grpMBox.Visible = false;

            pnlOutputFormat.Enabled = true;

            grpMBox.Visible = false;
        }

        /// <summary>
        /// Wired to both the HTML and PDF radios: enables attachment saving and the naming panel.
        /// </summary>
        private void rdHTML_Click(object sender, EventArgs e)
        {
            chkSaveAttachments.Enabled = true;

            pnlOutputFormat.Enabled = true;

            grpMBox.Visible = false;
        }

        /// <summary>
        /// Wired to the MBOX radio: shows the single/multiple choice and disables the naming panel
        /// and attachment saving.
        /// </summary>
        private void rdMBox_Click_1(object sender, EventArgs e)
        {
            chkSaveAttachments.Enabled = false;

            pnlOutputFormat.Enabled = false;

            grpMBox.Visible = true;
        }

        /// <summary>
        /// PST uses neither the naming panel nor the MBOX choice; the attachment checkbox keeps its
        /// current state.
        /// </summary>
        private void rdPST_Click(object sender, EventArgs e)
        {

            grpMBox.Visible = false;

            pnlOutputFormat.Enabled = false;

            grpMBox.Visible = false;
        }

        /// <summary>
        /// EML uses the naming panel and hides the MBOX choice.
        /// </summary>
        private void rdEML_Click(object sender, EventArgs e)
        {

            grpMBox.Visible = false;

            pnlOutputFormat.Enabled = true;

            grpMBox.Visible = false;
        }

        private void rdMBox_Click(object sender, EventArgs e)
        {
            grpMBox.Visible = true;

            pnlOutputFormat.Enabled = false;

            grpMBox.Visible = false;
        }

        /// <summary>
        /// In trial mode the date filter is refused and unticked at once. convertButton_Click reads
        /// Checked, so no filter applies.
        /// </summary>
        private void chkDate_Click(object sender, EventArgs e)
        {
            if (Program.isDemo)
            {
                MessageBox.Show("This functionality is available in full version only");
                chkDate.Checked = false;
            }
        }
    }
}

/*
 * Fills the main grid from a background loader and exports the selected Notes document. Selecting
 * a tree node records the folder name and database index, then restarts the loader thread. The
 * loader feeds rows through SetDataGridView, SetDataGridViewContact or SetDataGridViewAlarm, which
 * move to the UI thread and follow a protocol: -1 clears, -2 adds a row, -3 fills it. A hidden
 * UUID column links each row back to its Notes document. Saving looks that document up again,
 * renders it into an Aspose MailMessage and converts it to a MAPI message, then writes MSG, EML,
 * HTML or PDF, or saves only the attachments.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Domino;
using NsfToPstConvertor;
using System.Diagnostics;
using Aspose;
using Aspose.Email;
using Aspose.Email.Mapi;
using Microsoft;
using Microsoft.Win32;
using System.Xml;
using NReco.PdfGenerator;


namespace NsfToPstConvertor
{
    public partial class MainForm : Form
    {


        #region treeView

        /// <summary>
        /// Returns the text between the first match of first and the next match of last. For
        /// example, "a[bc]d" with "[" and "]" gives Start 2 and End 4, so the result is "bc". If
        /// Substring throws, the whole input comes back unchanged.
        /// </summary>
        private string getBetweenStringx(string St, string first, string last)
        {
            try
            {
                int Start = St.IndexOf(first) + first.Length;
                int End = St.IndexOf(last, Start);
                string result = St.Substring(Start, End - Start);
                return result;
            }

            catch
            {
                return St;
            }
        }
        /// <summary>
        /// Replaces only the first match of search, so ReplaceFirst("a-b-c", "-", "+") gives
        /// "a+b-c". If there is no match, the text is returned as it is.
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
        /// Works the same way as getBetweenStringx: it cuts between first and the next match of
        /// last, and returns St unchanged if the cut throws.
        /// </summary>
        private string getBetweenString(string St, string first, string last)
        {
            try
            {
                int Start = St.IndexOf(first) + first.Length;
                int End = St.IndexOf(last, Start);
                string result = St.Substring(Start, End - Start);
                return result;
            }

            catch
            {
                return St;
            }
        }
        /// <summary>
        /// Returns true when any item name contains "MIME_Version". As a side effect it sets the
        /// isSMTP field, which is cleared first on every call, so that it reflects only this
        /// document.
        /// </summary>
        private bool checkMime(NotesDocument doc)
        {
            bool retVal = false;
            try
            {
                isSMTP = false;
                int totalBodyTags = 0;

                // Items that throw while being read are skipped, so one bad item cannot stop the
                // scan.
                foreach (NotesItem item in (object[])doc.Items)
                {

                    try
                    {
                        if (item.Name.Contains("MIME_Version"))
                            retVal = true;

                        if (item.Name.Trim() == "Body")
                            totalBodyTags++;
                    }
                    catch
                    {

                    }
                }

                // isSMTP becomes true only when at least two items are named exactly "Body" after
                // trimming.
                if (totalBodyTags > 1)
                    isSMTP = true;
            }
            catch
            {


            }
            return retVal;
        }


        /// <summary>
        /// Builds an inline HTML style attribute from the first child of runChild, taken as the
        /// font node. A font with size "10pt", name "Arial", style "bold" and color "red" gives
        /// style="font-size:15px;font-family:Arial;font-weight:bold;color:red;". If the node or an
        /// attribute lookup throws, a fixed 18px Arial black style is returned.
        /// </summary>
        private string GetStyle(XmlNode runChild)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                XmlNode font = runChild.FirstChild;
                string fontSize = "18px";

                try
                {
                    // Points are scaled by 1.5 to get pixels, so "10pt" becomes 15px. A size that
                    // Convert.ToInt32 rejects, such as "10.5pt", throws inside the inner try and
                    // leaves the default 18px.
                    if (font.Attributes["size"] != null)
                    {
                        string fontSizeStr = font.Attributes["size"].Value.Replace("pt", string.Empty);
                        double fontValueLocal = Convert.ToInt32(fontSizeStr) * 1.5;
                        int FontIntValue = Convert.ToInt32(fontValueLocal);
                        fontSize = FontIntValue.ToString() + "px";
                    }
                }
                catch
                {

                }

                string SelectedStyle = string.Empty;
                if (font.Attributes["style"] != null) SelectedStyle = font.Attributes["style"].Value;

                // Only bold, underline and italic are mapped to CSS, ignoring case. Any other
                // style value is inserted into the attribute as it is.
                if (SelectedStyle.ToLower() == "bold")
                    SelectedStyle = "font-weight:bold;";
                else if (SelectedStyle.ToLower() == "underline")
                    SelectedStyle = "text-decoration-line: underline;";
                else if (SelectedStyle.ToLower() == "italic")
                    SelectedStyle = "font-style:italic;";

                string fontType = "font-family: Arial, Helvetica, sans-serif;";
                if (font.Attributes["name"] != null)
                {
                    fontType = font.Attributes["name"].Value;
                    fontType = "font-family:" + fontType + ";";
                }

                string ColorStyle = "black";
                if (font.Attributes["color"] != null)
                    ColorStyle = font.Attributes["color"].Value;

                // White text is written as black.
                if (ColorStyle.ToLower() == "white")
                    ColorStyle = "black";

                string str = "style=\"font-size:" + fontSize + ";" + fontType + "" + SelectedStyle + "color:" + ColorStyle + ";\"";
                return str;
            }
            catch
            {

            }
            return "style=\"font-size:18px;font-family:arial;color:black\"";
        }


        /// <summary>
        /// Reads the folder name into NodeValue and the database index into tagIndex. The index is
        /// the second '^'-separated part of the node tag, so a tag "x^2" gives tagIndex 2. A count
        /// in parentheses in the node text, such as "Inbox (12)", is shown in lblTotal. If anything
        /// here throws, the loader is still restarted with whatever values were already set.
        /// </summary>
        private void treeViewLeftMenu_AfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                lblTotal.Text = string.Empty;
                string total = string.Empty;
                NodeValue = e.Node.Name.Trim();
                tagIndex = Convert.ToInt32(e.Node.Tag.ToString().Split('^')[1]);
                string selectedNode = e.Node.Text.Trim();
                total = Between(selectedNode, "(", ")");

                if (total.Trim() != string.Empty)
                    lblTotal.Text = "Total number of messages: " + total;
            }
            catch
            {

            }
            try
            {
                // Aborts any loader still running so that two threads do not fill the grid at
                // once. Abort on a thread that has finished, or on a null field, throws and is
                // ignored.
                loaderThread.Abort();
            }
            catch
            {

            }
            // AfterSelect runs off the UI thread, which is why the grid setters check
            // InvokeRequired.
            loaderThread = new Thread(new ThreadStart(AfterSelect));
            loaderThread.Start();
        }

        /// <summary>
        /// Copies a node's check state to its direct children. Setting Checked on a child raises
        /// AfterCheck for that child, so the change cascades through the whole subtree.
        /// </summary>
        private void treeViewLeftMenu_AfterCheck(object sender, TreeViewEventArgs e)
        {
            try
            {
                foreach (TreeNode node in e.Node.Nodes)
                {
                    try
                    {
                        node.Checked = e.Node.Checked;
                    }
                    catch { }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Adds the image column first, so it becomes the leftmost column. Every cell shows image 7
        /// of imageList1 as the column's default image.
        /// </summary>
        private void addLogoInGrid()
        {
            DataGridViewImageColumn logoColumn = new DataGridViewImageColumn();
            Image logo = imageList1.Images[7];
            logoColumn.Image = logo;
            dataGridView1.Columns.Add(logoColumn);
            logoColumn.HeaderText = "";
            logoColumn.Name = "img";
            logoColumn.Width = 20;
        }

        /// <summary>
        /// Loader calls arrive in a fixed order: one call with type -1 when the folder changes,
        /// then a -2 and a -3 call for each item. Only the -3 call reads the row values. All
        /// exceptions are swallowed, so a bad row is left partly filled without any error.
        /// </summary>
        private void SetDataGridView(MessageCLS objM)
        {
            try
            {
                if (dataGridView1.InvokeRequired)
                {
                    _SetDataGridView d = new _SetDataGridView(SetDataGridView);
                    this.Invoke(d, new object[] { objM });
                }
                else
                {
                    // For a node whose name contains "Calendar", the To column is hidden and the
                    // date column is shown. In other folders it is the other way round.
                    bool isCalendar = false;
                    if (NodeValue.Contains("Calendar"))
                        isCalendar = true;

                    int type = objM.type; string title = objM.Subject; string toAddress = objM.To; string fromAddress = objM.From; string body = objM.Body; int count = objM.SNo; string folderType = objM.FolderType;


                    // Null optional fields are stored as empty strings, so the -3 branch can call
                    // ToString on them without a null check.
                    string attachment = string.Empty; if (objM.Attachment != null) attachment = objM.Attachment;
                    string cc = string.Empty; if (objM.CC != null) cc = objM.CC;
                    string bcc = string.Empty; if (objM.BCC != null) bcc = objM.BCC;
                    string postedDate = string.Empty; if (objM.postedDate != null) postedDate = objM.postedDate;
                    string StartDateTime = string.Empty; if (objM.StartDateTime != null) StartDateTime = objM.StartDateTime;
                    string EndDateTime = string.Empty; if (objM.EndDateTime != null) EndDateTime = objM.EndDateTime;

                    if (type == -1)
                    {
                        dataGridView1.Rows.Clear();
                        dataGridView1.Columns.Clear();
                        previewPanel.DocumentText = string.Empty;
                    }
                    else if (type == -2)
                    {
                        // Columns are created only once per folder. The check uses the name
                        // "Subject", so a -1 call must clear the previous folder's columns first,
                        // or they stay in place.
                        if (!dataGridView1.Columns.Contains("Subject"))
                        {
                            addLogoInGrid();
                            dataGridView1.Columns.Add("PostedDate", "Date");
                            dataGridView1.Columns.Add("Sno", "Sno");
                            dataGridView1.Columns.Add("To", "To");
                            dataGridView1.Columns.Add("From", "From");
                            dataGridView1.Columns.Add("Subject", "Subject");
                            dataGridView1.Columns.Add("Body", "Body");
                            dataGridView1.Columns.Add("FolderType", "FolderType");
                            dataGridView1.Columns.Add("Attachment", "Attachment");
                            dataGridView1.Columns.Add("CC", "CC");
                            dataGridView1.Columns.Add("BCC", "BCC");
                            dataGridView1.Columns.Add("UUID", "UUID");
                            dataGridView1.Columns.Add("StartDateTime", "StartDateTime");
                            dataGridView1.Columns.Add("EndDateTime", "EndDateTime");
                            if (isCalendar)
                                dataGridView1.Columns["To"].Visible = false;
                            else
                                dataGridView1.Columns["PostedDate"].Visible = false;
                            if (dataGridView1.Columns["Body"].Visible) dataGridView1.Columns["Body"].Visible = false;
                            if (dataGridView1.Columns["FolderType"].Visible) dataGridView1.Columns["FolderType"].Visible = false;
                            if (dataGridView1.Columns["Attachment"].Visible) dataGridView1.Columns["Attachment"].Visible = false;

                            dataGridView1.Columns["UUID"].Visible = false;
                            dataGridView1.Columns["Subject"].Width = 400;
                            dataGridView1.Columns["Sno"].Width = 50;
                            dataGridView1.Columns["Sno"].Visible = false;
                            dataGridView1.Columns["CC"].Visible = false;
                            dataGridView1.Columns["BCC"].Visible = false;

                            dataGridView1.Columns["StartDateTime"].Visible = false;
                            dataGridView1.Columns["EndDateTime"].Visible = false;

                        }
                        // Adds a blank row, which the next -3 call fills in as the last row.
                        dataGridView1.Rows.Add();
                    }
                    else if (type == -3)
                    {
                        // Writes every value into the last row. This depends on the -2 call for
                        // this item having added that row just before.
                        dataGridView1.Rows[dataGridView1.Rows.Count - 1].Cells["Sno"].Value = count;
                        dataGridView1.Rows[dataGridView1.Rows.Count - 1].Cells["Subject"].Value = title;
                        dataGridView1.Rows[dataGridView1.Rows.Count - 1].Cells["To"].Value = toAddress;
                        dataGridView1.Rows[dataGridView1.Rows.Count - 1].Cells["From"].Value = fromAddress;
                        dataGridView1.Rows[dataGridView1.Rows.Count - 1].Cells["Body"].Value = body;
                        dataGridView1.Rows[dataGridView1.Rows.Count - 1].Cells["FolderType"].Value = folderType;
                        dataGridView1.Rows[dataGridView1.Rows.Count - 1].Cells["Attachment"].Value = attachment.ToString();
                        dataGridView1.Rows[dataGridView1.Rows.Count - 1].Cells["CC"].Value = cc.ToString();
                        dataGridView1.Rows[dataGridView1.Rows.Count - 1].Cells["BCC"].Value = bcc.ToString();
                        dataGridView1.Rows[dataGridView1.Rows.Count - 1].Cells["PostedDate"].Value = postedDate;
                        // The hidden UUID cell holds the document's universal ID. SaveFile uses it
                        // to fetch the document again.
                        dataGridView1.Rows[dataGridView1.Rows.Count - 1].Cells["UUID"].Value = objM.uuid;
                        dataGridView1.Rows[dataGridView1.Rows.Count - 1].Cells["StartDateTime"].Value = StartDateTime;
                        dataGridView1.Rows[dataGridView1.Rows.Count - 1].Cells["EndDateTime"].Value = EndDateTime;
                    }
                }
            }
            catch
            {

            }
        }


        /// <summary>
        /// Uses the same -1/-2/-3 protocol as SetDataGridView, with contact columns. Column setup
        /// is keyed on "FullName".
        /// </summary>
        private void SetDataGridViewContact(ContactCLS objM)
        {
            try
            {
                if (dataGridView1.InvokeRequired)
                {
                    _SetDataGridViewContact d = new _SetDataGridViewContact(SetDataGridViewContact);
                    this.Invoke(d, new object[] { objM });
                }
                else
                {

                    int type = objM.type; string fullName = objM.FullName; string emailAddress = objM.MailAddress; string body = objM.Body; int count = objM.SNo; string folderType = objM.FolderType;
                    if (type == -1)
                    {
                        dataGridView1.Rows.Clear();
                        dataGridView1.Columns.Clear();
                        previewPanel.DocumentText = string.Empty;
                    }
                    else if (type == -2)
                    {
                        if (!dataGridView1.Columns.Contains("FullName"))
                        {
                            addLogoInGrid();
                            dataGridView1.Columns.Add("Sno", "Sno");
                            dataGridView1.Columns.Add("FullName", "FullName");
                            dataGridView1.Columns.Add("MailAddress", "MailAddress");
                            dataGridView1.Columns.Add("Body", "Body");
                            dataGridView1.Columns.Add("FolderType", "FolderType");
                            dataGridView1.Columns.Add("UUID", "UUID");
                            if (dataGridView1.Columns["Body"].Visible) dataGridView1.Columns["Body"].Visible = false;
                            dataGridView1.Columns["MailAddress"].Width = 300;
                            dataGridView1.Columns["Sno"].Visible = false;
                            dataGridView1.Columns["FolderType"].Visible = false;
                            dataGridView1.Columns["UUID"].Visible = false;
                            // OfficePhoneNumber and CompanyName are added after UUID, so they
                            // appear to the right of it.
                            dataGridView1.Columns.Add("OfficePhoneNumber", "OfficePhoneNumber");
                            dataGridView1.Columns.Add("CompanyName", "CompanyName");

                            dataGridView1.Columns["OfficePhoneNumber"].Width = 200;
                            dataGridView1.Columns["CompanyName"].Width = 400;

                        }
                        dataGridView1.Rows.Add();
                    }
                    else if (type == -3)
                    {
                        dataGridView1.Rows[dataGridView1.Rows.Count - 1].Cells["Sno"].Value = count;
                        dataGridView1.Rows[dataGridView1.Rows.Count - 1].Cells["FullName"].Value = fullName;
                        dataGridView1.Rows[dataGridView1.Rows.Count - 1].Cells["MailAddress"].Value = emailAddress;
                        dataGridView1.Rows[dataGridView1.Rows.Count - 1].Cells["Body"].Value = body;
                        dataGridView1.Rows[dataGridView1.Rows.Count - 1].Cells["FolderType"].Value = folderType;
                        dataGridView1.Rows[dataGridView1.Rows.Count - 1].Cells["CompanyName"].Value = objM.CompanyName;
                        dataGridView1.Rows[dataGridView1.Rows.Count - 1].Cells["OfficePhoneNumber"].Value = objM.OfficePhoneNumber;
                        dataGridView1.Rows[dataGridView1.Rows.Count - 1].Cells["UUID"].Value = objM.uuid;
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Uses the same -1/-2/-3 protocol for calendar entries. Setup is keyed on "Subject", the
        /// same name the mail grid uses, so a preceding -1 is what keeps the two layouts apart.
        /// </summary>
        private void SetDataGridViewAlarm(AlarmCLS objM)
        {
            try
            {
                if (dataGridView1.InvokeRequired)
                {
                    _SetDataGridViewAlarm d = new _SetDataGridViewAlarm(SetDataGridViewAlarm);
                    this.Invoke(d, new object[] { objM });
                }
                else
                {
                    int count = objM.SNo; int type = objM.type; string title = objM.Subject; string StartDateTimeStr = objM.StartDateTime; string EndDateTimeStr = objM.EndDateTime; string body = objM.Body;
                    string uuid = objM.uuid;

                    if (type == -1)
                    {
                        dataGridView1.Rows.Clear();
                        dataGridView1.Columns.Clear();
                        previewPanel.DocumentText = string.Empty;
                    }
                    else if (type == -2)
                    {
                        if (!dataGridView1.Columns.Contains("Subject"))
                        {
                            addLogoInGrid();
                            dataGridView1.Columns.Add("Sno", "Sno");
                            dataGridView1.Columns.Add("Subject", "Subject");
                            dataGridView1.Columns.Add("StartDateTime", "StartDateTime");
                            dataGridView1.Columns.Add("EndDateTime", "EndDateTime");

                            dataGridView1.Columns.Add("FolderType", "FolderType");
                            dataGridView1.Columns.Add("Body", "Body");
                            dataGridView1.Columns["Sno"].Width = 50;
                            dataGridView1.Columns["Subject"].Width = 350;
                            dataGridView1.Columns["FolderType"].Visible = false;

                            dataGridView1.Columns["Body"].Visible = false;

                            dataGridView1.Columns["Sno"].Visible = false;
                            dataGridView1.Columns.Add("UUID", "UUID");
                            dataGridView1.Columns["UUID"].Visible = false;

                        }
                        dataGridView1.Rows.Add();
                    }
                    else if (type == -3)
                    {
                        dataGridView1.Rows[dataGridView1.Rows.Count - 1].Cells["Sno"].Value = count;
                        dataGridView1.Rows[dataGridView1.Rows.Count - 1].Cells["Subject"].Value = title;
                        dataGridView1.Rows[dataGridView1.Rows.Count - 1].Cells["StartDateTime"].Value = StartDateTimeStr;
                        dataGridView1.Rows[dataGridView1.Rows.Count - 1].Cells["EndDateTime"].Value = EndDateTimeStr;

                        // FolderType is always set to "Calendar" here, whatever the incoming
                        // object holds.
                        dataGridView1.Rows[dataGridView1.Rows.Count - 1].Cells["FolderType"].Value = "Calendar";
                        dataGridView1.Rows[dataGridView1.Rows.Count - 1].Cells["Body"].Value = body;
                        dataGridView1.Rows[dataGridView1.Rows.Count - 1].Cells["UUID"].Value = uuid;
                    }
                }
            }
            catch
            {

            }
        }

        #endregion

        #region MouseHover

        /// <summary>
        /// Opens the product web page in the default browser.
        /// </summary>
        private void pictureBox1_Click(object sender, EventArgs e)
        {
            Process.Start("https://www.mailtools.example/nsf/");
        }

        /// <summary>
        /// Returns the text between the first match of FirstString and the first match of
        /// LastString. For "Inbox (12)" with "(" and ")", Pos1 is 7 and Pos2 is 9, so the result is
        /// "12". It has no try block, so a missing delimiter throws to the caller. The AfterSelect
        /// handler catches that.
        /// </summary>
        public string Between(string Text, string FirstString, string LastString)
        {
            string STR = Text;
            string FirstString1 = FirstString;
            string LastString1 = LastString;
            string FinalString;
            int Pos1 = STR.IndexOf(FirstString) + FirstString.Length;
            int Pos2 = STR.IndexOf(LastString);
            FinalString = STR.Substring(Pos1, Pos2 - Pos1);
            return FinalString;
        }

        /// <summary>
        /// The hover handlers show a hand cursor over clickable controls. The leave handlers
        /// restore the arrow.
        /// </summary>
        private void pictureBox1_MouseHover(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        private void pictureBox1_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

        private void btnHelp_MouseHover(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        private void btnHelp_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

        private void toolStripButton3_MouseHover(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }
        private void btnExit_MouseHover(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        private void treeViewLeftMenu_MouseHover(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        #endregion



        /// <summary>
        /// Each context-menu item passes a key to SaveFile: msg, eml, html and pdf pick an output
        /// format, and att saves only the attachments.
        /// </summary>
        private void contextMenuMSG_Click(object sender, EventArgs e)
        {
            SaveFile("msg");
        }

        private void contextMenuEML_Click(object sender, EventArgs e)
        {
            SaveFile("eml");
        }



        private void contextMenuHTML_Click(object sender, EventArgs e)
        {
            SaveFile("html");
        }

        private void contextMenuPDF_Click(object sender, EventArgs e)
        {
            SaveFile("pdf");
        }

        private void contextMenuAttachments_Click(object sender, EventArgs e)
        {
            SaveFile("att");
        }

        /// <summary>
        /// Looks up the selected document through the database at tagIndex and the hidden UUID cell
        /// of row selectedIndex. RenderSingleDoc fills the out parameters, and the code then uses
        /// its MailMessage. That message is converted once to a Unicode MAPI message, which keeps
        /// the original addresses, dates and signature. Any exception is shown in a message box.
        /// </summary>
        private void SaveFile(string type)
        {
            try
            {
                // The "att" key leaves the filter unchanged, because the attachment path uses a
                // folder dialog instead of the save dialog.
                if (type == "eml")
                    saveFileDialog2.Filter = "EML Files (*.eml)|*.eml|EMLx Files (*.emlx)|*.emlx";
                else if (type == "msg")
                    saveFileDialog2.Filter = "MSG Files (*.msg)|*.msg";
                else if (type == "html")
                    saveFileDialog2.Filter = "HTML Files (*.html)|*.html";
                else if (type == "pdf")
                    saveFileDialog2.Filter = "PDF Files (*.pdf)|*.pdf";

                this.dbLOTUSTemp = (NotesDatabase)dbLOTUSArray[tagIndex];

                string unid = dataGridView1.Rows[selectedIndex].Cells["UUID"].Value.ToString();
                NotesDocument doc = dbLOTUSTemp.GetDocumentByUNID(unid);



                MapiMessage msg = null;
                MessageCLS message = new MessageCLS();
                bool isMapiContact, isMapiCalendar;
                Aspose.Email.MailMessage mailMessage;
                Aspose.Email.Mapi.MapiContact objMapiContact;
                Aspose.Email.Mapi.MapiCalendar objMapiCalendar;
                RenderSingleDoc(null, null, string.Empty, string.Empty, out isMapiContact, out isMapiCalendar, out mailMessage, out objMapiContact, out objMapiCalendar, false, doc);

                MapiConversionOptions opts = new MapiConversionOptions();
                opts.Format = OutlookMessageFormat.Unicode;
                opts.PreserveEmbeddedMessageFormat = true;
                opts.PreserveOriginalAddresses = true;
                opts.PreserveOriginalDates = true;
                opts.PreserveSignature = true;
                opts.UseBodyCompression = false;
                msg = MapiMessage.FromMailMessage(mailMessage, opts);

                // The attachments come from the converted MAPI message, not from the MailMessage.
                if (type == "att")
                {
                    DialogResult resultAttachments = folderBrowserDialog2.ShowDialog();

                    if (!(resultAttachments == DialogResult.Cancel))
                    {
                        string outFolder = folderBrowserDialog2.SelectedPath;

                        foreach (var item in msg.Attachments)
                        {
                            string tempName = returnValidFileName(item.FileName);

                            string strFullPath = outFolder + "\\" + tempName;

                            // Adds a rising suffix until the name is free. If report.pdf exists,
                            // the next names tried are report_1.pdf, then report_2.pdf. The suffix
                            // is built from the original name each time, so suffixes never pile
                            // up.
                            int i = 1;
                            while (true)
                            {
                                if (File.Exists(strFullPath))
                                {
                                    tempName = returnValidFileName(Path.GetFileNameWithoutExtension(item.FileName)) + "_" + i + Path.GetExtension(item.FileName);
                                    strFullPath = outFolder + "\\" + tempName;
                                    i++;
                                }
                                else
                                    break;

                            }
                            try
                            {
                                // A failed save goes to the message box below instead of the
                                // success message.
                                item.Save(strFullPath);
                            }
                            catch
                            {
                                throw;
                            }
                        }

                        MessageBox.Show("Successfully Saved");
                    }
                }
                else
                {
                    DialogResult result = saveFileDialog2.ShowDialog();

                    if (!(result == DialogResult.Cancel))
                    {
                        string filename = saveFileDialog2.FileName;

                        // The format follows the chosen file name's ending, not the menu key. Both
                        // .eml and .emlx are written in EML form, and the separate emlx check is
                        // needed because EndsWith("eml") is false for "file.emlx".
                        if (filename.EndsWith("eml") || filename.EndsWith("emlx"))
                            msg.Save(filename, Aspose.Email.SaveOptions.DefaultEml);
                        else if (filename.EndsWith("msg"))
                            msg.Save(filename, Aspose.Email.SaveOptions.DefaultMsg);
                        else if (filename.EndsWith("html"))
                        {
                            string AttFolder = string.Empty;
                            var attachments = mailMessage.Attachments;


                            // An Attachments folder next to the output file is created only when
                            // attachments exist. Otherwise AttFolder stays empty, which returnHTML
                            // never uses because it loops over no attachments.
                            if (attachments.Count > 0)
                            {

                                AttFolder = System.IO.Path.GetDirectoryName(filename) + "\\Attachments";
                                if (!Directory.Exists(AttFolder))
                                    Directory.CreateDirectory(AttFolder);
                            }
                            // HTML and PDF are built from the Aspose MailMessage, not the MAPI
                            // message, so attachment names come from the MailMessage attachments.
                            SaveHTML(AttFolder, mailMessage, filename);
                        }
                        else if (filename.EndsWith("pdf"))
                        {
                            string AttFolder = string.Empty;
                            var attachments = mailMessage.Attachments;


                            if (attachments.Count > 0)
                            {

                                AttFolder = System.IO.Path.GetDirectoryName(filename) + "\\Attachments";
                                if (!Directory.Exists(AttFolder))
                                    Directory.CreateDirectory(AttFolder);
                            }
                            SavePDF(AttFolder, mailMessage, filename);
                        }

                        MessageBox.Show("Successfully Saved");
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }


        /// <summary>
        /// Writes the page from returnHTML to fileName, replacing any existing file. StreamWriter
        /// uses its default UTF-8 encoding. Errors go to the caller, which shows them instead of
        /// success, and the file is closed on the way.
        /// </summary>
        private void SaveHTML(string AttFolder, Aspose.Email.MailMessage mailMessage, string fileName)
        {
            using (FileStream objFileStream = new FileStream(fileName, FileMode.Create))
            {
                StreamWriter objStreamWriter = new StreamWriter(objFileStream);
                string finalStr = returnHTML(mailMessage, AttFolder);
                objStreamWriter.WriteLine(finalStr);
                objStreamWriter.Close();
                objFileStream.Close();
            }
        }



        /// <summary>
        /// Removes every character that is invalid in a file name or a path. For example,
        /// "a:b?.txt" becomes "ab.txt". A null name throws inside the try, and an empty string is
        /// returned.
        /// </summary>
        private string returnValidFileName(string filename)
        {
            try
            {
                //remove invalid character from filename
                string invalidChars = new string(System.IO.Path.GetInvalidFileNameChars()) + new string(System.IO.Path.GetInvalidPathChars());
                foreach (char c in invalidChars)
                {
                    filename = filename.Replace(c.ToString(), "");
                }
                return filename;
            }
            catch
            {

            }
            return string.Empty;
        }
        /// <summary>
        /// Builds a page with encoded Subject, From, To and optional CC headers, and the date as
        /// plain text. Next come the attachment names, then a rule and the body. Each attachment is
        /// written into AttFolder with the same numbered-suffix scheme that SaveFile uses. If
        /// building the page throws, the plain mailMessage.Body is returned instead.
        /// </summary>
        private string returnHTML(Aspose.Email.MailMessage mailMessage, string AttFolder)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("<!DOCTYPE html><html lang=\"en\"><head><html><head>");
                sb.AppendLine("</head><body><span style='line-height:150%;font-size:16px;font-weight:bold;font-family:verdana;margin-bottom:10px'>Subject:  </span><span style='line-height:150%;font-size:18px;font-weight:300;font-family:verdana;margin-bottom:10px'>" + System.Net.WebUtility.HtmlEncode(Convert.ToString(mailMessage.Subject)) + "</span><br />");
                sb.AppendLine("<span style='line-height:150%;font-size:16px;font-weight:bold;font-family:verdana;margin-bottom:10px'>From:  </span><span style='line-height:150%;font-size:18px;font-weight:300;font-family:verdana;margin-bottom:10px'>" + System.Net.WebUtility.HtmlEncode(Convert.ToString(mailMessage.From)) + "</span><br />");
                sb.AppendLine("<span style='line-height:150%;font-size:16px;font-weight:bold;font-family:verdana;margin-bottom:10px'>Date:  </span><span style='line-height:150%;font-size:18px;font-weight:300;font-family:verdana;margin-bottom:10px'>" + mailMessage.Date + "</span><br />");
                sb.AppendLine("<span style='line-height:150%;font-size:16px;font-weight:bold;font-family:verdana;margin-bottom:10px'>To:  </span><span style='line-height:150%;font-size:18px;font-weight:300;font-family:verdana;margin-bottom:10px'>" + System.Net.WebUtility.HtmlEncode(Convert.ToString(mailMessage.To)) + "</span><br />");
                // The CC line is written only when CC is non-null and its string form is not
                // empty.
                if (!(mailMessage.CC == null || !(mailMessage.CC.ToString() != string.Empty))) sb.AppendLine("<span style='line-height:150%;font-size:16px;font-weight:bold;font-family:verdana;margin-bottom:10px'>CC:  </span><span style='line-height:150%;font-size:18px;font-weight:300;font-family:verdana;margin-bottom:10px'>" + System.Net.WebUtility.HtmlEncode(Convert.ToString(mailMessage.CC)) + "</span><br /><br />");

                if (mailMessage.Attachments.Count > 0)
                {
                    try
                    {
                        if (mailMessage.Attachments.Count > 0)
                            sb.Append("<span style='line-height:150%;font-size:16px;font-weight:bold;font-family:verdana;margin-bottom:10px'>Attachments:  </span>");
                        foreach (var item9 in mailMessage.Attachments)
                        {
                            string tempName = returnValidFileName(item9.Name);
                            string strFullPath = AttFolder + "\\" + tempName;

                            int i = 1;
                            while (true)
                            {
                                if (File.Exists(strFullPath))
                                {
                                    tempName = returnValidFileName(Path.GetFileNameWithoutExtension(item9.Name)) + "_" + i + Path.GetExtension(item9.Name);
                                    strFullPath = AttFolder + "\\" + tempName;
                                    i++;
                                }
                                else
                                    break;

                            }
                            try
                            {
                                // The listed name is the final name after any suffix, so it
                                // matches the file written into AttFolder.
                                sb.Append(System.Net.WebUtility.HtmlEncode(tempName));
                            }
                            catch
                            {

                            }
                            try
                            {
                                item9.Save(strFullPath);
                            }
                            catch
                            {

                            }



                            sb.AppendLine("<br /><br />");
                        }


                    }
                    catch
                    {
                    }
                }


                try
                {
                    string completedHtmlBody = string.Empty;
                    // The message is written to a temporary .html file with a GUID name, so that
                    // parallel saves cannot collide. The file is deleted after it is read.
                    string tempPath = System.IO.Path.GetTempPath();
                    string htmlFile = tempPath + Guid.NewGuid().ToString() + ".html";

                    mailMessage.Save(htmlFile, Aspose.Email.SaveOptions.DefaultHtml);
                    sb.AppendLine("<hr />");


                    try
                    {
                        var htmlStrLocal = System.IO.File.ReadAllText(htmlFile);
                        // The body added to the page comes from the htmlBodySelected field, not
                        // from the text just read from the temporary file.
                        completedHtmlBody = htmlBodySelected;
                        System.IO.File.Delete(htmlFile);
                    }
                    catch
                    {

                    }

                    sb.Append(completedHtmlBody);
                    sb.Append("</body></html>");
                }
                catch
                {

                }

                string str = sb.ToString();

                return str;
            }
            catch
            {

            }
            return mailMessage.Body;
        }

        /// <summary>
        /// Renders the returnHTML page to a PDF with NReco's HtmlToPdfConverter. Attachments are
        /// written into AttFolder as a side effect of building the page. Errors go to SaveFile,
        /// which shows them instead of success.
        /// </summary>
        private void SavePDF(string AttFolder, Aspose.Email.MailMessage mailMessage, string fileName)
        {
            try
            {
                // The tool folder under the user's application data is created if needed and set
                // as PdfToolPath, so the converter looks there for its HTML-to-PDF executable.
                var pdfToolFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                pdfToolFolder += "\\common\\pdf";
                if (!System.IO.Directory.Exists(pdfToolFolder))
                    System.IO.Directory.CreateDirectory(pdfToolFolder);

                string html = returnHTML(mailMessage, AttFolder);

                var htmlToPdf = new NReco.PdfGenerator.HtmlToPdfConverter();

                htmlToPdf.PdfToolPath = pdfToolFolder;

                // The licence is applied before GeneratePdf. The null argument means the PDF has
                // no cover page.
                htmlToPdf.License.SetLicenseKey(
                   "YOUR_NRECO_LICENSE_OWNER",
                   "YOUR_NRECO_LICENSE_KEY");
                htmlToPdf.GeneratePdf(html, null, fileName);
            }
            catch
            {
                throw;
            }
        }

    }

}

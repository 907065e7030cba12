/*
 * Supplies the conversion dialog's option handlers, the application entry point, and helpers that
 * read a Notes database and pull out its file attachments. Clicking an export-type or scope radio
 * button rewrites an explanatory label, and the EMLx and MSG choices also hide the MBox options.
 * GetFromNSFdb exports a whole database as DXL and loads it into an XmlDocument. ParseKeys walks
 * that document and pairs each attachment file name with its note id. GetDocuments then looks each
 * pair up in the open database and extracts the file into an output folder.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Linq;

using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;

namespace NsfToPstConvertor
{
    /// <summary>
    /// Form for choosing the export type and output location of a conversion.
    /// </summary>
    public partial class ConvertForm : Form
    {
        private delegate void _SetValue(int type, string folder);

        /// <summary>Event handler. Called by rdEMLx for click events.</summary>
        /// <remarks>
        /// Initializes the lblTypeOfNSF and grpMBox objects
        /// </remarks>
        /// <param name="sender">      Source for the event.</param>
        /// <param name="e">           Event information.</param>

        private void rdEMLx_Click(object sender, EventArgs e)
        {
            // The label text is replaced outright, so whatever an earlier option click wrote is
            // lost.
            lblTypeOfNSF.Text = @"*** EMLx File Format option will extract EMLx(s) Files from the NSF File";
            // The Single/Multiple choice sits in the group captioned MBox Type, so it is hidden
            // when EMLx output is chosen.
            grpMBox.Visible = false;
        }
        /// <summary>Event handler. Called by rdMSG for click events.</summary>
        /// <remarks>
        /// Initializes the lblTypeOfNSF abd grpMBox objects
        /// </remarks>
        /// <param name="sender">      Source for the event.</param>
        /// <param name="e">           Event information.</param>

        private void rdMSG_Click(object sender, EventArgs e)
        {
            lblTypeOfNSF.Text = @"*** MSG File Format option will extract MSG(s) Files from the NSF File";
            // Hidden for the same reason as for EMLx, since MSG output has no MBox type choice.
            grpMBox.Visible = false;
        }
        
        /// <summary>Event handler. Called by rdSelected for click events.</summary>
        /// <remarks>
        /// Initializes the lblSelectedOptions Label object
        /// </remarks>
        /// <param name="sender">      Source for the event.</param>
        /// <param name="e">           Event information.</param>

        private void rdSelected_Click_1(object sender, EventArgs e)
        {
            // Environment.NewLine breaks the explanation onto two lines of the auto-sized label.
            lblSelectedOptions.Text = @"*** Selected Folders means it will include the Selected folders and process NSF file" + Environment.NewLine +
                                        "while creating the PST file";
        }

        /// <summary>Event handler. Called by rdCompleted for click events.</summary>
        /// <remarks>
        /// Initializes the lblSelectedOptions Label object
        /// </remarks>
        /// <param name="sender">      Source for the event.</param>
        /// <param name="e">           Event information.</param>

        private void rdCompleted_Click_1(object sender, EventArgs e)
        {
            lblSelectedOptions.Text = @"*** Complete PST File means it will include all the folders and process complete NSF file" + Environment.NewLine +
                                      "while creating the PST file";
        }
        
        /// <summary>Gets the hash.</summary>
        /// <remarks>
        /// Computes the MD5 hash of the given text.
        /// </remarks>
        /// <param name="TextToHash">  The text to hash.</param>
        /// <returns>
        /// An empty string if the passed value is null or empty, otherwise
        /// the hash bytes converted to a string separated by '-'
        /// </returns>

        public static string GetMD5Hash(string TextToHash)
        {
            // Null and empty input return an empty string before any hashing is attempted.
            if (TextToHash == null || TextToHash.Length == 0)
                return string.Empty;

            MD5 md5 = new MD5CryptoServiceProvider();
            // Encoding.Default depends on the platform and system settings, so text with non-ASCII
            // characters can give different bytes, and so a different hash, on different machines.
            byte[] bytes = System.Text.Encoding.Default.GetBytes(TextToHash);
            byte[] hash = md5.ComputeHash(bytes);

            // The 16 hash bytes become uppercase hex pairs joined by hyphens, 16 × 2 + 15 = 47
            // characters, for example "9E-10-…".
            return BitConverter.ToString(hash);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer container is released only on an explicit dispose, not from a
            // finalizer, and only if it was created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NsfToPstConvertor.ConvertForm));
            this.label1 = new System.Windows.Forms.Label();
            this.txtOutput = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.btnConvertNow = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.progressBar2 = new System.Windows.Forms.ProgressBar();
            this.lblMess1 = new System.Windows.Forms.Label();
            this.grpMBox = new System.Windows.Forms.GroupBox();
            this.rdSingle = new System.Windows.Forms.RadioButton();
            this.rdMultiple = new System.Windows.Forms.RadioButton();
            this.lblSelectedOptions = new System.Windows.Forms.Label();
            this.lblTypeOfNSF = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.rdPST = new System.Windows.Forms.RadioButton();
            this.rdVCF = new System.Windows.Forms.RadioButton();
            this.rdMBox = new System.Windows.Forms.RadioButton();
            this.rdMSG = new System.Windows.Forms.RadioButton();
            this.rdEMLx = new System.Windows.Forms.RadioButton();
            this.rdEML = new System.Windows.Forms.RadioButton();
            this.saveFileDialog2 = new System.Windows.Forms.SaveFileDialog();
            this.lblMess = new System.Windows.Forms.TextBox();
            this.grpMBox.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(31, 247);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(116, 13);
            this.label1.TabIndex = 11;
            this.label1.Text = "Select Output Location";
            // 
            // txtOutput
            // 
            this.txtOutput.BackColor = System.Drawing.Color.White;
            this.txtOutput.Location = new System.Drawing.Point(34, 267);
            this.txtOutput.Name = "txtOutput";
            this.txtOutput.ReadOnly = true;
            this.txtOutput.Size = new System.Drawing.Size(483, 20);
            this.txtOutput.TabIndex = 12;
            // 
            // btnBrowse
            // 
            this.btnBrowse.Image = ((System.Drawing.Image)(resources.GetObject("btnBrowse.Image")));
            this.btnBrowse.Location = new System.Drawing.Point(416, 293);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(101, 30);
            this.btnBrowse.TabIndex = 13;
            this.btnBrowse.Text = "Browse";
            this.btnBrowse.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnBrowse.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // btnConvertNow
            // 
            this.btnConvertNow.Image = ((System.Drawing.Image)(resources.GetObject("btnConvertNow.Image")));
            this.btnConvertNow.Location = new System.Drawing.Point(229, 409);
            this.btnConvertNow.Name = "btnConvertNow";
            this.btnConvertNow.Size = new System.Drawing.Size(101, 30);
            this.btnConvertNow.TabIndex = 15;
            this.btnConvertNow.Text = "Convert Now";
            this.btnConvertNow.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnConvertNow.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnConvertNow.UseVisualStyleBackColor = true;
            this.btnConvertNow.Click += new System.EventHandler(this.convertButton_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            this.openFileDialog1.Filter = "Personal Storage File (*.pst)|*.pst";
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(30, 381);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(487, 13);
            this.progressBar1.TabIndex = 16;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "browse.png");
            this.imageList1.Images.SetKeyName(1, "1454350782_contact-new.png");
            this.imageList1.Images.SetKeyName(2, "1454350808_calendar-clock.png");
            this.imageList1.Images.SetKeyName(3, "1454350864_tasks.png");
            this.imageList1.Images.SetKeyName(4, "journal.png");
            this.imageList1.Images.SetKeyName(5, "notes.png");
            this.imageList1.Images.SetKeyName(6, "rss.png");
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.Filter = "PST File Format (*.pst)|*.pst";
            // 
            // progressBar2
            // 
            this.progressBar2.Location = new System.Drawing.Point(30, 381);
            this.progressBar2.MarqueeAnimationSpeed = 1;
            this.progressBar2.Maximum = 1;
            this.progressBar2.Name = "progressBar2";
            this.progressBar2.Size = new System.Drawing.Size(487, 13);
            this.progressBar2.Step = 1;
            this.progressBar2.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBar2.TabIndex = 48;
            this.progressBar2.Visible = false;
            // 
            // lblMess1
            // 
            this.lblMess1.AutoSize = true;
            this.lblMess1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMess1.ForeColor = System.Drawing.Color.Red;
            this.lblMess1.Location = new System.Drawing.Point(38, 297);
            this.lblMess1.Name = "lblMess1";
            this.lblMess1.Size = new System.Drawing.Size(0, 16);
            this.lblMess1.TabIndex = 51;
            // 
            // grpMBox
            // 
            this.grpMBox.Controls.Add(this.rdSingle);
            this.grpMBox.Controls.Add(this.rdMultiple);
            this.grpMBox.Location = new System.Drawing.Point(249, 218);
            this.grpMBox.Name = "grpMBox";
            this.grpMBox.Size = new System.Drawing.Size(283, 36);
            this.grpMBox.TabIndex = 57;
            this.grpMBox.TabStop = false;
            this.grpMBox.Text = "MBox Type";
            this.grpMBox.Visible = false;
            // 
            // rdSingle
            // 
            this.rdSingle.AutoSize = true;
            this.rdSingle.Location = new System.Drawing.Point(70, 9);
            this.rdSingle.Name = "rdSingle";
            this.rdSingle.Size = new System.Drawing.Size(54, 17);
            this.rdSingle.TabIndex = 1;
            this.rdSingle.Text = "Single";
            this.rdSingle.UseVisualStyleBackColor = true;
            // 
            // rdMultiple
            // 
            this.rdMultiple.AutoSize = true;
            this.rdMultiple.Checked = true;
            this.rdMultiple.Location = new System.Drawing.Point(182, 9);
            this.rdMultiple.Name = "rdMultiple";
            this.rdMultiple.Size = new System.Drawing.Size(61, 17);
            this.rdMultiple.TabIndex = 0;
            this.rdMultiple.TabStop = true;
            this.rdMultiple.Text = "Multiple";
            this.rdMultiple.UseVisualStyleBackColor = true;
            // 
            // lblSelectedOptions
            // 
            this.lblSelectedOptions.AutoSize = true;
            this.lblSelectedOptions.Font = new System.Drawing.Font("Times New Roman", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSelectedOptions.ForeColor = System.Drawing.Color.Brown;
            this.lblSelectedOptions.Location = new System.Drawing.Point(46, 161);
            this.lblSelectedOptions.Name = "lblSelectedOptions";
            this.lblSelectedOptions.Size = new System.Drawing.Size(439, 30);
            this.lblSelectedOptions.TabIndex = 56;
            this.lblSelectedOptions.Text = "*** Selected Folders means it will include all the folders which are checked in t" +
                "he treeview\r\nshown at the leftside of the form while exporting EML/EMLx/MSG/V-Ca" +
                "rd/MBox files.";
            // 
            // lblTypeOfNSF
            // 
            this.lblTypeOfNSF.AutoSize = true;
            this.lblTypeOfNSF.Font = new System.Drawing.Font("Times New Roman", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTypeOfNSF.ForeColor = System.Drawing.Color.Brown;
            this.lblTypeOfNSF.Location = new System.Drawing.Point(46, 119);
            this.lblTypeOfNSF.Name = "lblTypeOfNSF";
            this.lblTypeOfNSF.Size = new System.Drawing.Size(441, 30);
            this.lblTypeOfNSF.TabIndex = 55;
            this.lblTypeOfNSF.Text = "*** EML File Format means it will export all the messages of the PST File into EM" +
                "L File \r\nFormat.";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.rdPST);
            this.groupBox2.Controls.Add(this.rdVCF);
            this.groupBox2.Controls.Add(this.rdMBox);
            this.groupBox2.Controls.Add(this.rdMSG);
            this.groupBox2.Controls.Add(this.rdEMLx);
            this.groupBox2.Controls.Add(this.rdEML);
            this.groupBox2.Location = new System.Drawing.Point(31, 9);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(486, 93);
            this.groupBox2.TabIndex = 54;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Export Type";
            // 
            // rdPST
            // 
            this.rdPST.AutoSize = true;
            this.rdPST.Checked = true;
            this.rdPST.Location = new System.Drawing.Point(34, 36);
            this.rdPST.Name = "rdPST";
            this.rdPST.Size = new System.Drawing.Size(98, 17);
            this.rdPST.TabIndex = 8;
            this.rdPST.TabStop = true;
            this.rdPST.Text = "Convert to PST";
            this.rdPST.UseVisualStyleBackColor = true;
            this.rdPST.Click += new System.EventHandler(this.rdPST_Click);
            // 
            // rdVCF
            // 
            this.rdVCF.AutoSize = true;
            this.rdVCF.Location = new System.Drawing.Point(322, -67);
            this.rdVCF.Name = "rdVCF";
            this.rdVCF.Size = new System.Drawing.Size(124, 17);
            this.rdVCF.TabIndex = 7;
            this.rdVCF.Text = "Export v-cards (*.vcf)";
            this.rdVCF.UseVisualStyleBackColor = true;
            // 
            // rdMBox
            // 
            this.rdMBox.AutoSize = true;
            this.rdMBox.Location = new System.Drawing.Point(333, 52);
            this.rdMBox.Name = "rdMBox";
            this.rdMBox.Size = new System.Drawing.Size(147, 17);
            this.rdMBox.TabIndex = 5;
            this.rdMBox.Text = "MBox File Format (*.mbox)";
            this.rdMBox.UseVisualStyleBackColor = true;
            this.rdMBox.Click += new System.EventHandler(this.rdMBox_Click);
            // 
            // rdMSG
            // 
            this.rdMSG.AutoSize = true;
            this.rdMSG.Location = new System.Drawing.Point(333, 19);
            this.rdMSG.Name = "rdMSG";
            this.rdMSG.Size = new System.Drawing.Size(138, 17);
            this.rdMSG.TabIndex = 4;
            this.rdMSG.Text = "MSG File Format (*.msg)";
            this.rdMSG.UseVisualStyleBackColor = true;
            this.rdMSG.Click += new System.EventHandler(this.rdMSG_Click);
            // 
            // rdEMLx
            // 
            this.rdEMLx.AutoSize = true;
            this.rdEMLx.Location = new System.Drawing.Point(153, 52);
            this.rdEMLx.Name = "rdEMLx";
            this.rdEMLx.Size = new System.Drawing.Size(146, 17);
            this.rdEMLx.TabIndex = 3;
            this.rdEMLx.Text = "EMLx File  Format (*.emlx)";
            this.rdEMLx.UseVisualStyleBackColor = true;
            this.rdEMLx.Click += new System.EventHandler(this.rdEMLx_Click);
            // 
            // rdEML
            // 
            this.rdEML.AutoSize = true;
            this.rdEML.Location = new System.Drawing.Point(153, 19);
            this.rdEML.Name = "rdEML";
            this.rdEML.Size = new System.Drawing.Size(136, 17);
            this.rdEML.TabIndex = 2;
            this.rdEML.Text = "EML File  Format (*.eml)";
            this.rdEML.UseVisualStyleBackColor = true;
            this.rdEML.Click += new System.EventHandler(this.rdEML_Click);
            // 
            // saveFileDialog2
            // 
            this.saveFileDialog2.Filter = "MBOX File Format (*.mbox)|*.mbox";
            // 
            // lblMess
            // 
            this.lblMess.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.lblMess.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lblMess.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMess.ForeColor = System.Drawing.Color.ForestGreen;
            this.lblMess.Location = new System.Drawing.Point(31, 335);
            this.lblMess.Multiline = true;
            this.lblMess.Name = "lblMess";
            this.lblMess.Size = new System.Drawing.Size(510, 33);
            this.lblMess.TabIndex = 58;
            this.lblMess.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // ConvertForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.ClientSize = new System.Drawing.Size(560, 465);
            this.Controls.Add(this.lblMess);
            this.Controls.Add(this.grpMBox);
            this.Controls.Add(this.lblSelectedOptions);
            this.Controls.Add(this.lblTypeOfNSF);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.lblMess1);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.btnConvertNow);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.txtOutput);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.progressBar2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConvertForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Conversion Form - Trial Version";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ConvertForm_FormClosing);
            this.Load += new System.EventHandler(this.ConvertForm_Load);
            this.grpMBox.ResumeLayout(false);
            this.grpMBox.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }

    /// <summary>
    /// Helper methods for NSF conversions.
    /// </summary>
    static class Program
    {
        #region Variables

        public static bool isFolder = true;
        public static int demo_count = 10;
        public static bool isAllSelected = false;
        /// <summary>
        /// Built once when the class is first used, from demo_count's starting value of 10, giving
        /// "Top 10 Messages per folder…"; later changes to demo_count do not update this text.
        /// </summary>
        public static string MESS = "Top " + demo_count + " Messages per folder will get processed in demo version." + Environment.NewLine + "Click on Buy Now from file menu to purchase the full version.";

        #endregion

        /// <summary>
        /// Windows Forms dialogs and the COM objects used below need a single-threaded apartment on
        /// the UI thread.
        /// </summary>
        [STAThread]
        static void Main()
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            // This must run before any window is created, or Windows Forms throws an
            // InvalidOperationException.
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
            System.Windows.Forms.Application.Run(new MainForm());
        }
        
        #region NSF Documents

        /// <summary>
        /// Loads the DXL export of the given NSF database.
        /// </summary>
        /// <param name="Filex">Name of the NSF database.</param>
        public static void GetDocuments(string Filex)
        {
            var doc = GetFromNSFdb(Filex);
        }

        /// <summary>
        /// Gets from ns fdb.
        /// </summary>
        /// <param name="strNSFdbName">Name of the string ns FDB.</param>
        /// <returns>An XmlDocument.</returns>

        public static System.Xml.XmlDocument GetFromNSFdb(string strNSFdbName)
        {
            try
            {
                Domino.NotesSession session = null;
                // The Notes session is created through COM from a class id, so this fails unless
                // the matching client is registered on the machine.
                session = (Domino.NotesSession)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("29131539-2EED-1069-BF5D-00DD011186B7")));
                session.Initialize("");
                

                // The false argument asks Notes not to create a new database when the file cannot
                // be opened.
                Domino.NotesDatabase db = session.GetDatabase("", strNSFdbName, false);
                
                // Every selection switch below is turned on, so the collection covers admin, code,
                // data, design, format and index notes as well as forms.
                var noteCol = db.CreateNoteCollection(true);
                
                noteCol.SelectAllAdminNotes(true);
                noteCol.SelectAllCodeElements(true);
                noteCol.SelectAllDataNotes(true);
                noteCol.SelectAllDesignElements(true);
                noteCol.SelectAllFormatElements(true);
                noteCol.SelectAllIndexElements(true);
                noteCol.SelectForms = true;
                // The selection switches take effect only here, so any switch must be set before
                // this call.
                noteCol.BuildCollection();

                Domino.NotesDXLExporter oExporter = session.CreateDXLExporter();

                // The entire collection is exported into one in-memory string, so memory use grows
                // with the database size.
                string strDXL = oExporter.Export(noteCol);

                // Removing the DOCTYPE keeps the loader from looking for the DTD, and removing the
                // default namespace lets ParseKeys find elements by plain names such as "database"
                // and "noteinfo".
                string dxlText = strDXL.Replace("<!DOCTYPE database SYSTEM 'xmlschemas/domino_6_5_3.dtd'>", "").Replace("xmlns='http://www.lotus.com/dxl'", "");

                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                // With no resolver, the XML loader fetches no external DTDs or entities.
                doc.XmlResolver = null;
                doc.LoadXml(dxlText);

                return doc;
            }
            catch (Exception ex)
            {
                // Every failure, from a missing client to a bad path or malformed DXL, is shown
                // with its reason and returned as null, so callers must check for null before
                // parsing.
                MessageBox.Show(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Parse keys.
        /// </summary>
        /// <param name="TempDoc">      The temporary document.</param>
        /// <param name="strNSFdbName"> Name of the string ns FDB.</param>
        /// <param name="DocumentName"> Name of the document.</param>
        /// <returns>A list of.</returns>
        
        public static List<Values> ParseKeys(System.Xml.XmlDocument TempDoc, string strNSFdbName, out string DocumentName)
        {
            // Returns the first child element named database; on a document that still carries the
            // DXL namespace this is null and the next line throws.
            var rootNode = TempDoc["database"];

            // The root element must carry a title attribute, or this throws a
            // NullReferenceException.
            DocumentName = rootNode.Attributes["title"].Value;

            List<Values> Docs = new List<Values>();

            // noteId is declared outside the loop, so a note with no noteid reuses the id of the
            // previous note for its attachments.
            string noteId = "";
            string FileName = "";

            // Each child of the root is one exported note; children without child nodes are
            // skipped.
            foreach (System.Xml.XmlNode node in rootNode.ChildNodes)
            {
                if (node.HasChildNodes)
                {
                    foreach (var child in node.ChildNodes)
                    {
                        System.Xml.XmlNode firstlevelnode = (System.Xml.XmlNode)child;

                        // The first pass takes the noteid from the first noteinfo element that has
                        // one, then stops.
                        if (firstlevelnode.Name.Equals("noteinfo", StringComparison.CurrentCultureIgnoreCase))
                        {
                            if (firstlevelnode.Attributes["noteid"] != null)
                            {
                                noteId = firstlevelnode.Attributes["noteid"].Value;
                                break;
                            }
                        }
                    }

                    // The second pass looks only at item elements named $FILE, compared
                    // case-insensitively with the current culture, and reads their object/file
                    // children.
                    foreach (var child in node.ChildNodes)
                    {
                        System.Xml.XmlNode firstlevelnode = (System.Xml.XmlNode)child;

                        if (firstlevelnode.HasChildNodes)
                        {
                            if (firstlevelnode.Name.Equals("item", StringComparison.CurrentCultureIgnoreCase) && firstlevelnode.Attributes["name"] != null)
                            {
                                if (firstlevelnode.Attributes["name"].Value.Equals("$FILE", StringComparison.CurrentCultureIgnoreCase))
                                {
                                    foreach (System.Xml.XmlNode filenode in firstlevelnode.ChildNodes)
                                    {
                                        if (filenode.Name.Equals("object", StringComparison.CurrentCultureIgnoreCase))
                                        {
                                            foreach (System.Xml.XmlNode filex in filenode.ChildNodes)
                                            {
                                                if (filex.Name.Equals("file", StringComparison.CurrentCultureIgnoreCase))
                                                {
                                                    // Each file element must have a name attribute, or
                                                    // this throws. For example, a note whose noteid is
                                                    // 20FA and which has two $FILE items naming a.pdf
                                                    // and b.txt adds (a.pdf, 20FA) and (b.txt, 20FA).
                                                    FileName = filex.Attributes["name"].Value;

                                                    Values V = new Values();
                                                    V.Key = FileName;
                                                    V.Value = noteId;

                                                    Docs.Add(V);
                                                }
                                            }
                                        }
                                    }
                                } 
                            }
                        }
                    }
                }       
            }

            return Docs;
        }

        /// <summary>
        /// Gets the documents.
        /// </summary>
        /// <param name="Docs">            The Docs.</param>
        /// <param name="OutputDirectory"> The output directory.</param>
        /// <param name="dbNotes">         The database notes.</param>

        public static void GetDocuments(List<Values> Docs, string OutputDirectory, Domino.NotesDatabase dbNotes)
        {
            foreach (var dv in Docs)
            {
                // Value holds the note id recorded by ParseKeys, and Key holds the attachment's
                // file name.
                var doc = dbNotes.GetDocumentByID(dv.Value);

                var emb = doc.GetAttachment(dv.Key);

                object[] items = doc.GetItemValue("Body");

                // The file is written under OutputDirectory using only the last segment of the
                // attachment name, so attachments with the same name from different notes map to
                // the same path.
                emb.ExtractFile(OutputDirectory + "/" + AttachmentFileName(dv.Key));
            }
        }

        /// <summary>
        /// Returns the last segment of an attachment name, without any folder parts.
        /// </summary>
        /// <param name="name">The attachment name.</param>
        /// <returns>The file name part of the attachment name.</returns>

        private static string AttachmentFileName(string name)
        {
            // Null or empty names are returned unchanged.
            if (string.IsNullOrEmpty(name))
                return name;

            // When there is no separator, LastIndexOfAny returns -1 and the +1 keeps the whole
            // name. For "C:\temp\a.txt" the last separator is at index 7, so the result is
            // "a.txt".
            return name.Substring(name.LastIndexOfAny(new[] { '/', '\\', ':' }) + 1);
        }

        #endregion


    }

    /// <summary>
    /// Values.
    /// </summary>

    public class Values
    {
        /// <summary>
        /// Attachment file name taken from a $FILE item's file element.
        /// </summary>
        public string Key;
        /// <summary>
        /// Note id of the note that holds the attachment.
        /// </summary>
        public string Value;
    }
}

namespace NsfToPstConvertor
{
    partial class ConvertForm
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConvertForm));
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
            this.grpMBox = new System.Windows.Forms.GroupBox();
            this.rdSingle = new System.Windows.Forms.RadioButton();
            this.rdMultiple = new System.Windows.Forms.RadioButton();
            this.grpMain = new System.Windows.Forms.GroupBox();
            this.rdPDF = new System.Windows.Forms.RadioButton();
            this.rdHTML = new System.Windows.Forms.RadioButton();
            this.rdPST = new System.Windows.Forms.RadioButton();
            this.rdVCF = new System.Windows.Forms.RadioButton();
            this.rdMBox = new System.Windows.Forms.RadioButton();
            this.rdMSG = new System.Windows.Forms.RadioButton();
            this.rdEMLx = new System.Windows.Forms.RadioButton();
            this.rdEML = new System.Windows.Forms.RadioButton();
            this.saveFileDialog2 = new System.Windows.Forms.SaveFileDialog();
            this.lblMess = new System.Windows.Forms.TextBox();
            this.chkSaveAttachments = new System.Windows.Forms.CheckBox();
            this.pnlOutputFormat = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.drpFileFormat = new System.Windows.Forms.ComboBox();
            this.grpDate = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.chkDate = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.dtFrom = new System.Windows.Forms.DateTimePicker();
            this.dtTo = new System.Windows.Forms.DateTimePicker();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.grpMBox.SuspendLayout();
            this.grpMain.SuspendLayout();
            this.pnlOutputFormat.SuspendLayout();
            this.grpDate.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Times New Roman", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Location = new System.Drawing.Point(33, 341);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(149, 19);
            this.label1.TabIndex = 11;
            this.label1.Text = "Select Output Location";
            // 
            // txtOutput
            // 
            this.txtOutput.BackColor = System.Drawing.Color.White;
            this.txtOutput.Font = new System.Drawing.Font("Times New Roman", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtOutput.Location = new System.Drawing.Point(190, 339);
            this.txtOutput.Name = "txtOutput";
            this.txtOutput.ReadOnly = true;
            this.txtOutput.Size = new System.Drawing.Size(545, 25);
            this.txtOutput.TabIndex = 126;
            this.txtOutput.TabStop = false;
            // 
            // btnBrowse
            // 
            this.btnBrowse.Font = new System.Drawing.Font("Times New Roman", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnBrowse.Image = ((System.Drawing.Image)(resources.GetObject("btnBrowse.Image")));
            this.btnBrowse.Location = new System.Drawing.Point(743, 337);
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
            this.btnConvertNow.Font = new System.Drawing.Font("Times New Roman", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnConvertNow.Image = ((System.Drawing.Image)(resources.GetObject("btnConvertNow.Image")));
            this.btnConvertNow.Location = new System.Drawing.Point(365, 470);
            this.btnConvertNow.Name = "btnConvertNow";
            this.btnConvertNow.Size = new System.Drawing.Size(168, 40);
            this.btnConvertNow.TabIndex = 15;
            this.btnConvertNow.Text = "Export";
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
            this.progressBar1.Location = new System.Drawing.Point(36, 439);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(809, 13);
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
            this.progressBar2.Location = new System.Drawing.Point(37, 439);
            this.progressBar2.MarqueeAnimationSpeed = 1;
            this.progressBar2.Maximum = 1;
            this.progressBar2.Name = "progressBar2";
            this.progressBar2.Size = new System.Drawing.Size(808, 13);
            this.progressBar2.Step = 1;
            this.progressBar2.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBar2.TabIndex = 48;
            this.progressBar2.Visible = false;
            // 
            // grpMBox
            // 
            this.grpMBox.BackColor = System.Drawing.Color.Transparent;
            this.grpMBox.Controls.Add(this.rdSingle);
            this.grpMBox.Controls.Add(this.rdMultiple);
            this.grpMBox.Font = new System.Drawing.Font("Times New Roman", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grpMBox.ForeColor = System.Drawing.Color.Black;
            this.grpMBox.Location = new System.Drawing.Point(406, 142);
            this.grpMBox.Name = "grpMBox";
            this.grpMBox.Size = new System.Drawing.Size(438, 39);
            this.grpMBox.TabIndex = 57;
            this.grpMBox.TabStop = false;
            this.grpMBox.Text = "Select MBOX Type";
            this.grpMBox.Visible = false;
            // 
            // rdSingle
            // 
            this.rdSingle.AutoSize = true;
            this.rdSingle.Location = new System.Drawing.Point(217, 13);
            this.rdSingle.Name = "rdSingle";
            this.rdSingle.Size = new System.Drawing.Size(61, 21);
            this.rdSingle.TabIndex = 1;
            this.rdSingle.Text = "Single";
            this.rdSingle.UseVisualStyleBackColor = true;
            // 
            // rdMultiple
            // 
            this.rdMultiple.AutoSize = true;
            this.rdMultiple.Checked = true;
            this.rdMultiple.Location = new System.Drawing.Point(329, 13);
            this.rdMultiple.Name = "rdMultiple";
            this.rdMultiple.Size = new System.Drawing.Size(73, 21);
            this.rdMultiple.TabIndex = 0;
            this.rdMultiple.TabStop = true;
            this.rdMultiple.Text = "Multiple";
            this.rdMultiple.UseVisualStyleBackColor = true;
            // 
            // grpMain
            // 
            this.grpMain.BackColor = System.Drawing.Color.Transparent;
            this.grpMain.Controls.Add(this.rdPDF);
            this.grpMain.Controls.Add(this.rdHTML);
            this.grpMain.Controls.Add(this.rdPST);
            this.grpMain.Controls.Add(this.rdVCF);
            this.grpMain.Controls.Add(this.rdMBox);
            this.grpMain.Controls.Add(this.rdMSG);
            this.grpMain.Controls.Add(this.rdEMLx);
            this.grpMain.Controls.Add(this.rdEML);
            this.grpMain.Font = new System.Drawing.Font("Times New Roman", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grpMain.ForeColor = System.Drawing.Color.Black;
            this.grpMain.Location = new System.Drawing.Point(31, 9);
            this.grpMain.Name = "grpMain";
            this.grpMain.Size = new System.Drawing.Size(813, 121);
            this.grpMain.TabIndex = 54;
            this.grpMain.TabStop = false;
            this.grpMain.Text = "Select Export Options";
            // 
            // rdPDF
            // 
            this.rdPDF.AutoSize = true;
            this.rdPDF.Font = new System.Drawing.Font("Times New Roman", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rdPDF.Location = new System.Drawing.Point(63, 54);
            this.rdPDF.Name = "rdPDF";
            this.rdPDF.Size = new System.Drawing.Size(176, 23);
            this.rdPDF.TabIndex = 10;
            this.rdPDF.Text = "PDF File Format (*.pdf)";
            this.rdPDF.UseVisualStyleBackColor = true;
            this.rdPDF.Click += new System.EventHandler(this.rdHTML_Click);
            // 
            // rdHTML
            // 
            this.rdHTML.AutoSize = true;
            this.rdHTML.Font = new System.Drawing.Font("Times New Roman", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rdHTML.Location = new System.Drawing.Point(519, 84);
            this.rdHTML.Name = "rdHTML";
            this.rdHTML.Size = new System.Drawing.Size(195, 23);
            this.rdHTML.TabIndex = 9;
            this.rdHTML.Text = "HTML File  Format (*.htm)";
            this.rdHTML.UseVisualStyleBackColor = true;
            this.rdHTML.Click += new System.EventHandler(this.rdHTML_Click);
            // 
            // rdPST
            // 
            this.rdPST.AutoSize = true;
            this.rdPST.Checked = true;
            this.rdPST.Font = new System.Drawing.Font("Times New Roman", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rdPST.Location = new System.Drawing.Point(63, 25);
            this.rdPST.Name = "rdPST";
            this.rdPST.Size = new System.Drawing.Size(123, 23);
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
            this.rdVCF.Size = new System.Drawing.Size(162, 23);
            this.rdVCF.TabIndex = 7;
            this.rdVCF.Text = "Export v-cards (*.vcf)";
            this.rdVCF.UseVisualStyleBackColor = true;
            // 
            // rdMBox
            // 
            this.rdMBox.AutoSize = true;
            this.rdMBox.Font = new System.Drawing.Font("Times New Roman", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rdMBox.Location = new System.Drawing.Point(519, 55);
            this.rdMBox.Name = "rdMBox";
            this.rdMBox.Size = new System.Drawing.Size(208, 23);
            this.rdMBox.TabIndex = 5;
            this.rdMBox.Text = "MBOX File Format (*.mbox)";
            this.rdMBox.UseVisualStyleBackColor = true;
            this.rdMBox.Click += new System.EventHandler(this.rdMBox_Click_1);
            // 
            // rdMSG
            // 
            this.rdMSG.AutoSize = true;
            this.rdMSG.Font = new System.Drawing.Font("Times New Roman", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rdMSG.Location = new System.Drawing.Point(519, 26);
            this.rdMSG.Name = "rdMSG";
            this.rdMSG.Size = new System.Drawing.Size(185, 23);
            this.rdMSG.TabIndex = 4;
            this.rdMSG.Text = "MSG File Format (*.msg)";
            this.rdMSG.UseVisualStyleBackColor = true;
            this.rdMSG.Click += new System.EventHandler(this.rdMSG_Click);
            // 
            // rdEMLx
            // 
            this.rdEMLx.AutoSize = true;
            this.rdEMLx.Font = new System.Drawing.Font("Times New Roman", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rdEMLx.Location = new System.Drawing.Point(274, 55);
            this.rdEMLx.Name = "rdEMLx";
            this.rdEMLx.Size = new System.Drawing.Size(198, 23);
            this.rdEMLx.TabIndex = 3;
            this.rdEMLx.Text = "EMLx File  Format (*.emlx)";
            this.rdEMLx.UseVisualStyleBackColor = true;
            this.rdEMLx.Click += new System.EventHandler(this.rdEMLx_Click);
            // 
            // rdEML
            // 
            this.rdEML.AutoSize = true;
            this.rdEML.Font = new System.Drawing.Font("Times New Roman", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rdEML.Location = new System.Drawing.Point(274, 26);
            this.rdEML.Name = "rdEML";
            this.rdEML.Size = new System.Drawing.Size(183, 23);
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
            this.lblMess.Location = new System.Drawing.Point(36, 382);
            this.lblMess.Multiline = true;
            this.lblMess.Name = "lblMess";
            this.lblMess.ReadOnly = true;
            this.lblMess.Size = new System.Drawing.Size(809, 33);
            this.lblMess.TabIndex = 586;
            this.lblMess.TabStop = false;
            this.lblMess.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // chkSaveAttachments
            // 
            this.chkSaveAttachments.AutoSize = true;
            this.chkSaveAttachments.BackColor = System.Drawing.Color.Transparent;
            this.chkSaveAttachments.Checked = true;
            this.chkSaveAttachments.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkSaveAttachments.Enabled = false;
            this.chkSaveAttachments.Font = new System.Drawing.Font("Times New Roman", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkSaveAttachments.ForeColor = System.Drawing.Color.Black;
            this.chkSaveAttachments.Location = new System.Drawing.Point(57, 154);
            this.chkSaveAttachments.Name = "chkSaveAttachments";
            this.chkSaveAttachments.Size = new System.Drawing.Size(343, 23);
            this.chkSaveAttachments.TabIndex = 59;
            this.chkSaveAttachments.Text = "Save Attachments (Used for html or pdf file formats)";
            this.chkSaveAttachments.UseVisualStyleBackColor = false;
            // 
            // pnlOutputFormat
            // 
            this.pnlOutputFormat.BackColor = System.Drawing.Color.Transparent;
            this.pnlOutputFormat.Controls.Add(this.label2);
            this.pnlOutputFormat.Controls.Add(this.drpFileFormat);
            this.pnlOutputFormat.Enabled = false;
            this.pnlOutputFormat.Location = new System.Drawing.Point(6, 27);
            this.pnlOutputFormat.Name = "pnlOutputFormat";
            this.pnlOutputFormat.Size = new System.Drawing.Size(362, 69);
            this.pnlOutputFormat.TabIndex = 10019;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Location = new System.Drawing.Point(34, 38);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(287, 13);
            this.label2.TabIndex = 10020;
            this.label2.Text = "*** Used in eml/emlx/msg/html and pdf file format";
            // 
            // drpFileFormat
            // 
            this.drpFileFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.drpFileFormat.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.drpFileFormat.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.drpFileFormat.FormattingEnabled = true;
            this.drpFileFormat.Location = new System.Drawing.Point(3, 11);
            this.drpFileFormat.Name = "drpFileFormat";
            this.drpFileFormat.Size = new System.Drawing.Size(350, 24);
            this.drpFileFormat.TabIndex = 61;
            // 
            // grpDate
            // 
            this.grpDate.BackColor = System.Drawing.Color.Transparent;
            this.grpDate.Controls.Add(this.label3);
            this.grpDate.Controls.Add(this.chkDate);
            this.grpDate.Controls.Add(this.label5);
            this.grpDate.Controls.Add(this.dtFrom);
            this.grpDate.Controls.Add(this.dtTo);
            this.grpDate.Font = new System.Drawing.Font("Times New Roman", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grpDate.ForeColor = System.Drawing.Color.Black;
            this.grpDate.Location = new System.Drawing.Point(453, 189);
            this.grpDate.Margin = new System.Windows.Forms.Padding(2, 5, 2, 5);
            this.grpDate.Name = "grpDate";
            this.grpDate.Padding = new System.Windows.Forms.Padding(2, 5, 2, 5);
            this.grpDate.Size = new System.Drawing.Size(391, 120);
            this.grpDate.TabIndex = 10020;
            this.grpDate.TabStop = false;
            this.grpDate.Text = "Date Filter";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Image = ((System.Drawing.Image)(resources.GetObject("label3.Image")));
            this.label3.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label3.Location = new System.Drawing.Point(119, 62);
            this.label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 19);
            this.label3.TabIndex = 85;
            this.label3.Text = "       To";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // chkDate
            // 
            this.chkDate.AutoSize = true;
            this.chkDate.Font = new System.Drawing.Font("Times New Roman", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkDate.ForeColor = System.Drawing.Color.Black;
            this.chkDate.Location = new System.Drawing.Point(10, 45);
            this.chkDate.Margin = new System.Windows.Forms.Padding(2, 5, 2, 5);
            this.chkDate.Name = "chkDate";
            this.chkDate.Size = new System.Drawing.Size(81, 19);
            this.chkDate.TabIndex = 83;
            this.chkDate.Text = "Date Range";
            this.chkDate.UseVisualStyleBackColor = true;
            this.chkDate.Click += new System.EventHandler(this.chkDate_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Georgia", 8.75F);
            this.label5.Image = ((System.Drawing.Image)(resources.GetObject("label5.Image")));
            this.label5.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label5.Location = new System.Drawing.Point(119, 22);
            this.label5.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(62, 15);
            this.label5.TabIndex = 84;
            this.label5.Text = "        From";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // dtFrom
            // 
            this.dtFrom.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dtFrom.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtFrom.Location = new System.Drawing.Point(195, 21);
            this.dtFrom.Margin = new System.Windows.Forms.Padding(2, 5, 2, 5);
            this.dtFrom.Name = "dtFrom";
            this.dtFrom.Size = new System.Drawing.Size(184, 21);
            this.dtFrom.TabIndex = 63;
            // 
            // dtTo
            // 
            this.dtTo.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dtTo.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtTo.Location = new System.Drawing.Point(194, 56);
            this.dtTo.Margin = new System.Windows.Forms.Padding(2, 5, 2, 5);
            this.dtTo.Name = "dtTo";
            this.dtTo.Size = new System.Drawing.Size(185, 21);
            this.dtTo.TabIndex = 64;
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.Controls.Add(this.pnlOutputFormat);
            this.groupBox1.Font = new System.Drawing.Font("Times New Roman", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox1.ForeColor = System.Drawing.Color.Black;
            this.groupBox1.Location = new System.Drawing.Point(57, 189);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(374, 120);
            this.groupBox1.TabIndex = 10021;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Naming Convention (Applicable only for mails)";
            // 
            // ConvertForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(869, 526);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.grpDate);
            this.Controls.Add(this.chkSaveAttachments);
            this.Controls.Add(this.lblMess);
            this.Controls.Add(this.grpMBox);
            this.Controls.Add(this.grpMain);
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
            this.Text = "Export Now";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ConvertForm_FormClosing);
            this.Load += new System.EventHandler(this.ConvertForm_Load);
            this.grpMBox.ResumeLayout(false);
            this.grpMBox.PerformLayout();
            this.grpMain.ResumeLayout(false);
            this.grpMain.PerformLayout();
            this.pnlOutputFormat.ResumeLayout(false);
            this.pnlOutputFormat.PerformLayout();
            this.grpDate.ResumeLayout(false);
            this.grpDate.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Domino;

namespace NsfToPstConvertor
{
    partial class MainForm
    {
        public MainForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.supportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.liveChatToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.buyNowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutUsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnSave = new System.Windows.Forms.ToolStripButton();
            this.btnHelp = new System.Windows.Forms.ToolStripButton();
            this.btnBuyNow = new System.Windows.Forms.ToolStripButton();
            this.btnSupport = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton3 = new System.Windows.Forms.ToolStripButton();
            this.btnExit = new System.Windows.Forms.ToolStripButton();
            this.toolStripTextBox1 = new System.Windows.Forms.ToolStripTextBox();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.treeViewLeftMenu = new System.Windows.Forms.TreeView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.previewPanel = new System.Windows.Forms.WebBrowser();
            this.lblTotal = new System.Windows.Forms.Label();
            this.lblLoading = new System.Windows.Forms.Label();
            this.contextMAIL = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.contextMenuMSG = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuEML = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuHTML = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuPDF = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuAttachments = new System.Windows.Forms.ToolStripMenuItem();
            this.contextICS = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.saveAsICSToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsMSGToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextVCF = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.saveAsVCFToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveContactAsMSGToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog2 = new System.Windows.Forms.SaveFileDialog();
            this.folderBrowserDialog2 = new System.Windows.Forms.FolderBrowserDialog();
            this.menuStrip1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.contextMAIL.SuspendLayout();
            this.contextICS.SuspendLayout();
            this.contextVCF.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripMenuItem,
            this.exportToolStripMenuItem,
            this.helpToolStripMenuItem,
            this.supportToolStripMenuItem,
            this.liveChatToolStripMenuItem,
            this.buyNowToolStripMenuItem,
            this.aboutUsToolStripMenuItem,
            this.exitToolStripMenuItem});
            this.menuStrip1.Name = "menuStrip1";
            this.openToolStripMenuItem.Text = "Open";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            this.exportToolStripMenuItem.Text = "Export";
            this.exportToolStripMenuItem.Click += new System.EventHandler(this.exportToolStripMenuItem_Click);
            this.helpToolStripMenuItem.Text = "Help";
            this.helpToolStripMenuItem.Click += new System.EventHandler(this.helpToolStripMenuItem_Click);
            this.supportToolStripMenuItem.Text = "Support";
            this.supportToolStripMenuItem.Click += new System.EventHandler(this.supportToolStripMenuItem_Click);
            this.liveChatToolStripMenuItem.Text = "Live Chat";
            this.liveChatToolStripMenuItem.Click += new System.EventHandler(this.liveChatToolStripMenuItem_Click);
            this.buyNowToolStripMenuItem.Text = "Buy Now";
            this.buyNowToolStripMenuItem.Click += new System.EventHandler(this.buyNowToolStripMenuItem_Click);
            this.aboutUsToolStripMenuItem.Text = "About Us";
            this.aboutUsToolStripMenuItem.Click += new System.EventHandler(this.aboutUsToolStripMenuItem_Click);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnSave,
            this.btnHelp,
            this.btnBuyNow,
            this.btnSupport,
            this.toolStripButton3,
            this.btnExit,
            this.toolStripTextBox1});
            this.toolStrip1.Name = "toolStrip1";
            this.btnSave.Text = "Export";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            this.btnHelp.Text = "Help";
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            this.btnHelp.MouseHover += new System.EventHandler(this.btnHelp_MouseHover);
            this.btnHelp.MouseLeave += new System.EventHandler(this.btnHelp_MouseLeave);
            this.btnBuyNow.Text = "Buy Now";
            this.btnBuyNow.Click += new System.EventHandler(this.btnBuyNow_Click);
            this.btnSupport.Text = "Support";
            this.btnSupport.Click += new System.EventHandler(this.btnSupport_Click);
            this.toolStripButton3.Text = "Live Chat";
            this.toolStripButton3.Click += new System.EventHandler(this.toolStripButton3_Click);
            this.toolStripButton3.MouseHover += new System.EventHandler(this.toolStripButton3_MouseHover);
            this.btnExit.Text = "Exit";
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            this.btnExit.MouseHover += new System.EventHandler(this.btnExit_MouseHover);
            this.toolStripTextBox1.Name = "toolStripTextBox1";
            this.toolStripTextBox1.Size = new System.Drawing.Size(200, 25);
            this.toolStripTextBox1.TextBox.MinimumSize = new System.Drawing.Size(200, 0);
            this.toolStripTextBox1.TextChanged += new System.EventHandler(this.toolStripTextBox1_TextChanged);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Panel1.Controls.Add(this.treeViewLeftMenu);
            this.splitContainer1.Panel1.Controls.Add(this.pictureBox1);
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            this.splitContainer1.Size = new System.Drawing.Size(1100, 630);
            this.splitContainer1.SplitterDistance = 260;
            // 
            // treeViewLeftMenu
            // 
            this.treeViewLeftMenu.CheckBoxes = true;
            this.treeViewLeftMenu.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewLeftMenu.ImageList = this.imageList1;
            this.treeViewLeftMenu.Name = "treeViewLeftMenu";
            this.treeViewLeftMenu.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeViewLeftMenu_AfterCheck);
            this.treeViewLeftMenu.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewLeftMenu_AfterSelect);
            this.treeViewLeftMenu.MouseHover += new System.EventHandler(this.treeViewLeftMenu_MouseHover);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "folder.png");
            this.imageList1.Images.SetKeyName(1, "contact.png");
            this.imageList1.Images.SetKeyName(2, "calendar.png");
            this.imageList1.Images.SetKeyName(3, "journal.png");
            this.imageList1.Images.SetKeyName(4, "task.png");
            this.imageList1.Images.SetKeyName(5, "mail.png");
            this.imageList1.Images.SetKeyName(6, "file.png");
            this.imageList1.Images.SetKeyName(7, "logo.png");
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(260, 60);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            this.pictureBox1.MouseHover += new System.EventHandler(this.pictureBox1_MouseHover);
            this.pictureBox1.MouseLeave += new System.EventHandler(this.pictureBox1_MouseLeave);
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer2.Panel1.Controls.Add(this.dataGridView1);
            this.splitContainer2.Panel1.Controls.Add(this.lblTotal);
            this.splitContainer2.Panel2.Controls.Add(this.previewPanel);
            this.splitContainer2.Size = new System.Drawing.Size(836, 630);
            this.splitContainer2.SplitterDistance = 300;
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellContentClick);
            this.dataGridView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dataGridView1_MouseDown);
            // 
            // previewPanel
            // 
            this.previewPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.previewPanel.Name = "previewPanel";
            // 
            // lblTotal
            // 
            this.lblTotal.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblTotal.Name = "lblTotal";
            this.lblTotal.Size = new System.Drawing.Size(600, 20);
            // 
            // lblLoading
            // 
            this.lblLoading.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblLoading.Name = "lblLoading";
            this.lblLoading.Size = new System.Drawing.Size(900, 20);
            this.lblLoading.Text = "Loading, please wait...";
            this.lblLoading.Visible = false;
            // 
            // contextMAIL
            // 
            this.contextMAIL.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contextMenuMSG,
            this.contextMenuEML,
            this.contextMenuHTML,
            this.contextMenuPDF,
            this.contextMenuAttachments});
            this.contextMAIL.Name = "contextMAIL";
            this.contextMenuMSG.Text = "Save as MSG";
            this.contextMenuMSG.Click += new System.EventHandler(this.contextMenuMSG_Click);
            this.contextMenuEML.Text = "Save as EML";
            this.contextMenuEML.Click += new System.EventHandler(this.contextMenuEML_Click);
            this.contextMenuHTML.Text = "Save as HTML";
            this.contextMenuHTML.Click += new System.EventHandler(this.contextMenuHTML_Click);
            this.contextMenuPDF.Text = "Save as PDF";
            this.contextMenuPDF.Click += new System.EventHandler(this.contextMenuPDF_Click);
            this.contextMenuAttachments.Text = "Save Attachments";
            this.contextMenuAttachments.Click += new System.EventHandler(this.contextMenuAttachments_Click);
            // 
            // contextICS
            // 
            this.contextICS.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.saveAsICSToolStripMenuItem,
            this.saveAsMSGToolStripMenuItem});
            this.contextICS.Name = "contextICS";
            this.saveAsICSToolStripMenuItem.Text = "Save as ICS";
            this.saveAsICSToolStripMenuItem.Click += new System.EventHandler(this.saveAsICSToolStripMenuItem_Click);
            this.saveAsMSGToolStripMenuItem.Text = "Save as MSG";
            this.saveAsMSGToolStripMenuItem.Click += new System.EventHandler(this.saveAsMSGToolStripMenuItem_Click);
            // 
            // contextVCF
            // 
            this.contextVCF.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.saveAsVCFToolStripMenuItem,
            this.saveContactAsMSGToolStripMenuItem});
            this.contextVCF.Name = "contextVCF";
            this.saveAsVCFToolStripMenuItem.Text = "Save as VCF";
            this.saveAsVCFToolStripMenuItem.Click += new System.EventHandler(this.saveAsVCFToolStripMenuItem_Click);
            this.saveContactAsMSGToolStripMenuItem.Text = "Save as MSG";
            this.saveContactAsMSGToolStripMenuItem.Click += new System.EventHandler(this.saveContactAsMSGToolStripMenuItem_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.Filter = "NSF Files (*.nsf)|*.nsf";
            this.openFileDialog1.Multiselect = true;
            // 
            // MainForm
            // 
            this.ClientSize = new System.Drawing.Size(1100, 700);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.lblLoading);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "NSF to PST Convertor";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.contextMAIL.ResumeLayout(false);
            this.contextICS.ResumeLayout(false);
            this.contextVCF.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem supportToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem liveChatToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem buyNowToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutUsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btnSave;
        private System.Windows.Forms.ToolStripButton btnHelp;
        private System.Windows.Forms.ToolStripButton btnBuyNow;
        private System.Windows.Forms.ToolStripButton btnSupport;
        private System.Windows.Forms.ToolStripButton toolStripButton3;
        private System.Windows.Forms.ToolStripButton btnExit;
        internal System.Windows.Forms.ToolStripTextBox toolStripTextBox1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        internal System.Windows.Forms.TreeView treeViewLeftMenu;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        internal System.Windows.Forms.DataGridView dataGridView1;
        internal System.Windows.Forms.WebBrowser previewPanel;
        internal System.Windows.Forms.Label lblTotal;
        internal System.Windows.Forms.Label lblLoading;
        internal System.Windows.Forms.ContextMenuStrip contextMAIL;
        private System.Windows.Forms.ToolStripMenuItem contextMenuMSG;
        private System.Windows.Forms.ToolStripMenuItem contextMenuEML;
        private System.Windows.Forms.ToolStripMenuItem contextMenuHTML;
        private System.Windows.Forms.ToolStripMenuItem contextMenuPDF;
        internal System.Windows.Forms.ToolStripMenuItem contextMenuAttachments;
        internal System.Windows.Forms.ContextMenuStrip contextICS;
        private System.Windows.Forms.ToolStripMenuItem saveAsICSToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveAsMSGToolStripMenuItem;
        internal System.Windows.Forms.ContextMenuStrip contextVCF;
        private System.Windows.Forms.ToolStripMenuItem saveAsVCFToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveContactAsMSGToolStripMenuItem;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        internal System.Windows.Forms.SaveFileDialog saveFileDialog2;
        internal System.Windows.Forms.FolderBrowserDialog folderBrowserDialog2;

        private NotesSession m_session;
        private NotesSession m_session_1;
        private NotesDatabase dbLOTUS;
        private NotesDatabase dbLOTUS_1;
        private NotesDatabase dbLOTUSTemp;
        private NotesRichTextItem BODY;
        private ArrayList dbLOTUSArray = new ArrayList();
        private ArrayList dbLOTUS_1Array = new ArrayList();
        private ArrayList arrDUP = new ArrayList();
        private List<string> paths = new List<string>();
        private string ParentFolder;
        private string globalView;
        private string NodeValue = string.Empty;
        private string htmlBodySelected;
        private int tagIndex;
        private int selectedIndex;
        private int incrTotal;
        private bool isSMTP;
        internal Thread openFilesThread;
        private Thread loaderThread;
    }
}

using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace NsfToPstConvertor.Tests
{
    public class MainWindowTests
    {
        [Fact]
        public void Start_OpensTheMainWindowWithItsParts()
        {
            using (MainForm form = new MainForm())
            {
                form.Show();
                Application.DoEvents();
                MenuStrip menu = Ui.Get<MenuStrip>(form, "menuStrip1");
                Assert.Equal(new[] { "Open", "Export", "Help", "Support", "Live Chat", "Buy Now", "About Us", "Exit" },
                    menu.Items.Cast<ToolStripItem>().Select(i => i.Text));
                Assert.Same(Ui.Get<ToolStrip>(form, "toolStrip1"), form.toolStripTextBox1.Owner);
                Assert.True(form.treeViewLeftMenu.CheckBoxes);
                Assert.Contains("calendar.png", form.treeViewLeftMenu.ImageList.Images.Keys.Cast<string>());
                Assert.NotNull(Ui.Get<PictureBox>(form, "pictureBox1").Image);
                Assert.IsType<WebBrowser>(form.previewPanel);
            }
        }

        [Fact]
        public void Open_ShowsTheViewsOfTheDatabaseWithCountsAndIcons()
        {
            using (Dialogs dialogs = new Dialogs())
            using (MainForm form = Ui.Open(dialogs, Ui.Sample))
            {
                Assert.Single(form.treeViewLeftMenu.Nodes.Cast<TreeNode>());
                TreeNode root = form.treeViewLeftMenu.Nodes[0];
                Assert.Equal("sample.nsf", root.Text);
                Assert.Equal(new[] { "Inbox(4)", "Sent(2)", "Drafts(1)", "Calendar(2)", "Contacts(2)", "Folders", "To do's(2)" },
                    root.Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.Equal("Projects(2)", Ui.Node(form, "Folders\\").Nodes[0].Text);
                Assert.Equal("calendar.png", Ui.Node(form, "($Calendar)\\").ImageKey);
                Assert.Equal("contact.png", Ui.Node(form, "($Contacts)\\").ImageKey);
                Assert.True(root.Checked && root.Nodes.Cast<TreeNode>().All(n => n.Checked));
                Assert.False(form.lblLoading.Visible);
            }
        }

        [Fact]
        public void Open_SkipsAFileThatIsNoDatabase()
        {
            string file = Path.Combine(Ui.TempDir(), "notes.nsf");
            File.WriteAllText(file, "just some text");
            using (Dialogs dialogs = new Dialogs())
            using (MainForm form = Ui.Open(dialogs, "\"" + file + "\" \"" + Ui.Sample + "\""))
            {
                Assert.Equal(new[] { file, Ui.Sample }, Program.arrSelectedFiles.Cast<string>());
                TreeNode root = form.treeViewLeftMenu.Nodes.Cast<TreeNode>().Single();
                Assert.Equal("sample.nsf", root.Text);
                Assert.Equal(7, root.Nodes.Count);
                Assert.False(form.lblLoading.Visible);
            }
        }

        [Fact]
        public void AboutUs_OpensTheAboutDialog()
        {
            using (Dialogs dialogs = new Dialogs())
            using (MainForm form = new MainForm())
            {
                form.Show();
                Ui.Get<ToolStripMenuItem>(form, "aboutUsToolStripMenuItem").PerformClick();
                Assert.Equal(new[] { "About Us" }, dialogs.Messages);
            }
        }

        [Fact]
        public void WebPagesAndExit_AreWiredToTheirHandlers()
        {
            using (MainForm form = new MainForm())
            {
                Assert.Equal("exitToolStripMenuItem_Click", Handler(form, "exitToolStripMenuItem", "Click"));
                Assert.Equal("btnExit_Click", Handler(form, "btnExit", "Click"));
                Assert.Equal("MainForm_FormClosing", Handler(form, null, "FormClosing"));
                Assert.Equal("buyNowToolStripMenuItem_Click", Handler(form, "buyNowToolStripMenuItem", "Click"));
                Assert.Equal("liveChatToolStripMenuItem_Click", Handler(form, "liveChatToolStripMenuItem", "Click"));
                Assert.Equal("pictureBox1_Click", Handler(form, "pictureBox1", "Click"));
            }
        }

        /// <summary>
        /// Name of the form method that handles the event of the component in the field.
        /// </summary>
        static string Handler(MainForm form, string field, string evt)
        {
            object component = field == null ? (object)form : Ui.Get<object>(form, field);
            PropertyInfo events = typeof(System.ComponentModel.Component).GetProperty("Events", BindingFlags.Instance | BindingFlags.NonPublic);
            System.ComponentModel.EventHandlerList list = (System.ComponentModel.EventHandlerList)events.GetValue(component);
            for (Type t = component.GetType(); t != null; t = t.BaseType)
            {
                foreach (FieldInfo key in t.GetFields(BindingFlags.Static | BindingFlags.NonPublic))
                {
                    if (key.Name.Replace("_", "").Equals("Event" + evt, StringComparison.OrdinalIgnoreCase) || key.Name.Equals(evt + "Event", StringComparison.OrdinalIgnoreCase))
                    {
                        Delegate d = list[key.GetValue(null)];
                        if (d != null)
                            return d.Method.Name;
                    }
                }
            }
            return null;
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;
using MimeKit;
using Xunit;

namespace NsfToPstConvertor.Tests
{
    public class ExportTests
    {
        const string Trial = "Top 25 Messages per folder will get processed in demo version.";

        static string[] Files(string dir, string folder, string pattern)
        {
            return Directory.GetFiles(Path.Combine(dir, "sample", folder), pattern).Select(Path.GetFileName).OrderBy(n => n).ToArray();
        }

        static void CheckOnly(MainForm form, params string[] keys)
        {
            form.treeViewLeftMenu.Nodes[0].Checked = false;
            foreach (string key in keys)
                Ui.Node(form, key).Checked = true;
        }

        static List<MimeMessage> Mbox(string file)
        {
            List<MimeMessage> messages = new List<MimeMessage>();
            using (FileStream stream = File.OpenRead(file))
            {
                MimeParser parser = new MimeParser(stream, MimeFormat.Mbox);
                while (!parser.IsEndOfStream)
                    messages.Add(parser.ParseMessage());
            }
            return messages;
        }

        [Fact]
        public void Export_OpensTheTrialDialogWithTheCheckedFoldersOnly()
        {
            using (Dialogs dialogs = new Dialogs())
            using (MainForm form = Ui.Open(dialogs, Ui.Sample))
            {
                CheckOnly(form, "($Inbox)\\", "Folders\\");
                bool modal = false;
                string title = null;
                dialogs.Export = convert => { modal = convert.Modal; title = convert.Text; convert.Close(); };
                Ui.Get<ToolStripMenuItem>(form, "exportToolStripMenuItem").PerformClick();
                Assert.True(modal);
                Assert.Equal("Export Now with Trial Version", title);
                Assert.Equal(new[] { "($Inbox)\\", "Folders\\", "Projects\\" }, Program.arrSelectedFolders.Cast<nsfClass>().Select(f => f.node));
                Assert.All(Program.arrSelectedFolders.Cast<nsfClass>(), f => Assert.Equal(Ui.Sample, f.file));
            }
        }

        [Fact]
        public void Export_ToPstHoldsTheFolderTreeAndEveryItem()
        {
            string dir = Ui.TempDir(), earlier = Ui.TempDir();
            using (Dialogs dialogs = new Dialogs())
            using (MainForm form = Ui.Open(dialogs, Ui.Sample))
            {
                // A run into another folder first, in the same dialog: the second run still holds every calendar entry.
                Assert.Equal("All Messages Processed", Ui.Export(form, dialogs, dir, "rdPST", convert =>
                {
                    Ui.Get<FolderBrowserDialog>(convert, "folderBrowserDialog1").SelectedPath = earlier;
                    Ui.Get<Button>(convert, "btnBrowse").PerformClick();
                    Ui.Get<Button>(convert, "btnConvertNow").PerformClick();
                    Ui.Wait(Ui.Get<System.Threading.Thread>(convert, "TH"));
                    Ui.Get<FolderBrowserDialog>(convert, "folderBrowserDialog1").SelectedPath = dir;
                    Ui.Get<Button>(convert, "btnBrowse").PerformClick();
                }));
                Assert.StartsWith(Trial, dialogs.Messages.Last());
            }
            Assert.Single(Directory.GetFiles(dir, "LogFile*.txt"));
            XElement root = XDocument.Load(Directory.GetFiles(Path.Combine(dir, "sample"), "sample_*.pst").Single()).Root.Element("folder");
            Func<string, XElement> folder = name => root.Elements("folder").Single(f => (string)f.Attribute("name") == name);
            Assert.Equal(new[] { "Quarterly sales meeting moved to Thursday", "New logo for the trade fair stand", "Delivery schedule for April", "Agenda for the supplier review" },
                folder("Inbox").Elements("message").Select(m => (string)m.Attribute("subject")));
            Assert.Equal(2, folder("Sent").Elements("message").Count());
            Assert.Equal(2, folder("Projects").Elements("message").Count());
            Assert.Equal(new[] { "Maria Lopez", "Peter J. Novak" }, folder("Contacts").Elements("contact").Select(c => (string)c.Attribute("name")));
            Assert.Equal(new[] { "Supplier review with Fabrikam", "Dentist" }, folder("Calander").Elements("appointment").Select(a => (string)a.Attribute("subject")));
            Assert.Contains("agenda.pdf", (string)folder("Inbox").Elements("message").Last());
        }

        [Fact]
        public void Export_ToMboxSingleOrOnePerFolder()
        {
            string single = Ui.TempDir(), multiple = Ui.TempDir();
            using (Dialogs dialogs = new Dialogs())
            using (MainForm form = Ui.Open(dialogs, Ui.Sample))
            {
                CheckOnly(form, "($Inbox)\\", "($Sent)\\");
                Ui.Export(form, dialogs, single, "rdMBox", convert => Ui.Get<RadioButton>(convert, "rdSingle").PerformClick());
                Ui.Export(form, dialogs, multiple, "rdHTML", convert =>
                {
                    Assert.False(Ui.Get<GroupBox>(convert, "grpMBox").Visible);
                    Ui.Get<RadioButton>(convert, "rdMBox").PerformClick();
                    Assert.True(Ui.Get<GroupBox>(convert, "grpMBox").Visible);
                    Assert.False(Ui.Get<Panel>(convert, "pnlOutputFormat").Enabled);
                    Assert.False(Ui.Get<CheckBox>(convert, "chkSaveAttachments").Enabled);
                });
            }
            List<MimeMessage> all = Mbox(Directory.GetFiles(Path.Combine(single, "sample"), "sample_*.mbox").Single());
            Assert.Equal(6, all.Count);
            Assert.Equal("Re: Quarterly sales meeting moved to Thursday", all.Last().Subject);
            Assert.Equal(4, Mbox(Path.Combine(multiple, "sample", "($Inbox)", "($Inbox).mbox")).Count);
            Assert.Equal("Re: Delivery schedule for April", Mbox(Path.Combine(multiple, "sample", "($Sent)", "($Sent).mbox"))[0].Subject);
        }

        [Fact]
        public void Export_ToEmlEmlxAndMsgWritesAFilePerMail()
        {
            // agenda.pdf left in the temp folder by an earlier document is not what this mail gets.
            string stale = Path.Combine(Path.GetTempPath(), "tempAttachments_to_be_deleted");
            Directory.CreateDirectory(stale);
            File.WriteAllText(Path.Combine(stale, "agenda.pdf"), "stale");
            using (Dialogs dialogs = new Dialogs())
            using (MainForm form = Ui.Open(dialogs, Ui.Sample))
            {
                CheckOnly(form, "($Inbox)\\");
                foreach (string format in new[] { "EML", "EMLx", "MSG" })
                {
                    string dir = Ui.TempDir();
                    Ui.Export(form, dialogs, dir, "rd" + format);
                    string[] files = Files(dir, "($Inbox)", "*." + format.ToLower());
                    Assert.Equal(4, files.Length);
                    Assert.Matches("^Agenda for the supplier review_[0-9a-f]{6}\\." + format.ToLower() + "$", files[0]);
                    string first = Path.Combine(dir, "sample", "($Inbox)", files[0]);
                    if (format == "MSG")
                        Assert.Equal("Agenda for the supplier review", SaveTests.MsgText(first, "0037"));
                    else
                        Assert.Equal("agenda.pdf", MimeMessage.Load(first).Attachments.Single().ContentDisposition.FileName);
                    Assert.False(Directory.Exists(Path.Combine(dir, "sample", "($Sent)")));
                }
            }
        }

        [Fact]
        public void Export_ToHtmlAndPdfWithAttachmentsWhenTicked()
        {
            string html = Ui.TempDir(), pdf = Ui.TempDir();
            using (Dialogs dialogs = new Dialogs())
            using (MainForm form = Ui.Open(dialogs, Ui.Sample))
            {
                CheckOnly(form, "($Inbox)\\");
                Ui.Export(form, dialogs, html, "rdHTML");
                Ui.Export(form, dialogs, pdf, "rdPDF", convert => Ui.Get<CheckBox>(convert, "chkSaveAttachments").Checked = false);
            }
            string page = File.ReadAllText(Path.Combine(html, "sample", "($Inbox)", Files(html, "($Inbox)", "Agenda*.html").Single()));
            Assert.Contains("Agenda for the supplier review", page);
            Assert.Contains("agenda.pdf", page);
            Assert.Equal(761, new FileInfo(Path.Combine(html, "sample", "Attachments", "agenda.pdf")).Length);
            string[] pdfs = Files(pdf, "($Inbox)", "*.pdf");
            Assert.Equal(4, pdfs.Length);
            Assert.Equal("%PDF", Encoding.ASCII.GetString(File.ReadAllBytes(Path.Combine(pdf, "sample", "($Inbox)", pdfs[0])), 0, 4));
            Assert.False(Directory.Exists(Path.Combine(pdf, "sample", "Attachments")));
        }

        [Fact]
        public void Export_ReadsAUsDateThatTheCurrentCultureCannotAndAnEncodedMimePart()
        {
            string dir = Ui.TempDir();
            string file = Path.Combine(dir, "sample.nsf");
            File.WriteAllText(file, File.ReadAllText(Ui.Sample)
                .Replace("7bit\n\n<html><body>\n<p>", "quoted-printable\n\n<html><body>\n<p class=3D\"greeting\">")
                .Replace("<datetime>2024-03-14T09:12:47</datetime>", "<text>12/31/2024 9:15:00 AM</text>")
                .Replace("<datetime>2024-03-14T09:12:50</datetime>", "<text>12/31/2024 9:15:00 AM</text>"));
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.DefaultThreadCurrentCulture;
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                using (Dialogs dialogs = new Dialogs())
                using (MainForm form = Ui.Open(dialogs, file))
                {
                    CheckOnly(form, "($Inbox)\\");
                    Ui.Export(form, dialogs, dir, "rdEML");
                }
            }
            finally
            {
                System.Globalization.CultureInfo.DefaultThreadCurrentCulture = culture;
            }
            MimeMessage mail = MimeMessage.Load(Path.Combine(dir, "sample", "($Inbox)", Files(dir, "($Inbox)", "Agenda*.eml").Single()));
            Assert.Equal(new DateTime(2024, 12, 31, 9, 15, 0), mail.Date.DateTime);
            Assert.Contains("<p class=\"greeting\">Dear Anna,</p>", MimeMessage.Load(Path.Combine(dir, "sample", "($Inbox)", Files(dir, "($Inbox)", "Delivery*.eml").Single())).HtmlBody);
        }

        [Fact]
        public void Export_NamesTheFilesByTheChosenScheme()
        {
            string d1 = DateTime.Now.ToString("dd-MM-yyyy"), d2 = DateTime.Now.ToString("MM-dd-yyyy");
            string[] expected =
            {
                "^Hotel options in Hannover_[0-9a-f]{6}$",
                "^Hotel options in Hannover_" + d1 + "$",
                "^Hotel options in Hannover_" + d2 + "$",
                "^Hotel options in Hannover_" + d1 + "_3$",
                "^Hotel options in Hannover_" + d2 + "_3$",
                "^Karin Holm_Hotel options in Hannover_" + d1 + "$",
                "^Karin Holm_Hotel options in Hannover_" + d2 + "$",
                "^Hotel options in Hannover_3$",
                "^8A1C2F3D4E5B6A7980C1D2E3F4A5B652$",
            };
            using (Dialogs dialogs = new Dialogs())
            using (MainForm form = Ui.Open(dialogs, Ui.Sample))
            {
                CheckOnly(form, "Folders\\");
                for (int scheme = 0; scheme < expected.Length; scheme++)
                {
                    string dir = Ui.TempDir();
                    Ui.Export(form, dialogs, dir, "rdEML", convert => Ui.Get<ComboBox>(convert, "drpFileFormat").SelectedIndex = scheme);
                    string[] names = Files(dir, "Projects", "*.eml").Select(Path.GetFileNameWithoutExtension).ToArray();
                    Assert.Equal(2, names.Length);
                    Assert.Matches(expected[scheme], names.Single(n => n.Contains("Hotel") || n.EndsWith("52")));
                }
            }
        }

        [Fact]
        public void Export_WithoutAnOutputFolderAsksForOneAndEndsARunInAFolderItCannotWrite()
        {
            using (Dialogs dialogs = new Dialogs())
            using (MainForm form = Ui.Open(dialogs, Ui.Sample))
            {
                System.Threading.Thread worker = null;
                dialogs.Export = convert =>
                {
                    Ui.Get<Button>(convert, "btnConvertNow").PerformClick();
                    worker = Ui.Get<System.Threading.Thread>(convert, "TH");
                    convert.Close();
                };
                Ui.Get<ToolStripButton>(form, "btnSave").PerformClick();
                Assert.Equal(new[] { "Please enter output location" }, dialogs.Messages);
                Assert.Null(worker);
                // Not even the log file can be written in /proc; the run still ends as usual.
                CheckOnly(form, "($Inbox)\\");
                Assert.Equal("All Messages Processed", Ui.Export(form, dialogs, "/proc", "rdEML"));
                Assert.StartsWith(Trial, dialogs.Messages.Last());
            }
        }

        [Fact]
        public void Trial_ExportsAtMost25ItemsAFolderAndRefusesTheDateFilter()
        {
            string dir = Ui.TempDir();
            XDocument db = XDocument.Load(Ui.Sample);
            XElement inbox = db.Root.Elements("view").First();
            XElement mail = db.Root.Elements("document").First();
            for (int i = 0; i < 26; i++)
            {
                XElement copy = new XElement(mail);
                string unid = "1000000000000000000000000000" + i.ToString("D4");
                copy.Element("noteinfo").SetAttributeValue("unid", unid);
                db.Root.Add(copy);
                inbox.Add(new XElement("noteref", new XAttribute("unid", unid)));
            }
            string file = Path.Combine(dir, "sample.nsf");
            db.Save(file);
            bool dateTicked = true;
            using (Dialogs dialogs = new Dialogs())
            using (MainForm form = Ui.Open(dialogs, file))
            {
                CheckOnly(form, "($Inbox)\\");
                Ui.Export(form, dialogs, dir, "rdEML", convert =>
                {
                    Ui.Call(Ui.Get<CheckBox>(convert, "chkDate"), "OnClick", EventArgs.Empty);
                    dateTicked = Ui.Get<CheckBox>(convert, "chkDate").Checked;
                });
                Assert.Equal("This functionality is available in full version only", dialogs.Messages.First());
            }
            Assert.False(dateTicked);
            Assert.Equal(25, Files(dir, "($Inbox)", "*.eml").Length);
        }
    }
}

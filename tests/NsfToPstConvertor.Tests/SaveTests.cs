/*
 * Tests the main window's save commands end to end. Each test opens the sample database with
 * Ui.Open while a Dialogs instance answers every dialog, selects a folder with Ui.Browse, and
 * right-clicks a grid row to run one context-menu command. It then leaves the using blocks, which
 * disposes the form and the dialog timer, and reads the written files back: MimeKit for MIME
 * files, OpenMcdf for .msg compound files, plain text for HTML, ICS and VCF. Save returns only the
 * message boxes raised by its own command, so a test can assert each command's status separately.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using MimeKit;
using OpenMcdf;
using Xunit;

namespace NsfToPstConvertor.Tests
{
    /// <summary>
    /// Each test saves into its own directory from Ui.TempDir, so names such as agenda.pdf collide
    /// only where a test places a file there on purpose.
    /// </summary>
    public class SaveTests
    {
        /// <summary>
        /// Right-clicks the row and picks the menu item; the save dialog gets path typed in.
        /// </summary>
        static string Save(MainForm form, Dialogs dialogs, int row, string item, string path)
        {
            // RightClick must run first because it chooses the context menu and the row the item
            // acts on. Path must be set before the click, since the Dialogs timer types it into
            // whatever file dialog the click opens.
            Ui.RightClick(form, row);
            dialogs.Path = path;
            // Clears under the same lock Dialogs takes when it records a message box, so the
            // joined result holds only this command's boxes.
            lock (dialogs.Messages) dialogs.Messages.Clear();
            Ui.Get<ToolStripMenuItem>(form, item).PerformClick();
            // Returns an empty string when no box appeared, and "Successfully Saved" when one
            // success box appeared.
            return string.Join(";", dialogs.Messages);
        }

        /// <summary>
        /// A text property of an Outlook .msg file (a compound file), such as 0037 for the subject.
        /// </summary>
        public static string MsgText(string file, string property, string storage = null)
        {
            // Opens the compound file read-only. With no storage name the stream is read from the
            // root; otherwise it comes from a named sub-storage, such as one recipient or
            // attachment.
            using (RootStorage root = RootStorage.OpenRead(file))
            {
                Storage parent = storage == null ? root : root.OpenStorage(storage);
                // 001F is the Unicode string type tag, so property 0037 reads the stream
                // "__substg1.0_0037001F".
                using (CfbStream stream = parent.OpenStream("__substg1.0_" + property + "001F"))
                using (MemoryStream bytes = new MemoryStream())
                {
                    stream.CopyTo(bytes);
                    // Decodes as UTF-16LE without trimming, so the exact-match asserts only pass
                    // if the stream holds nothing but the text.
                    return Encoding.Unicode.GetString(bytes.ToArray());
                }
            }
        }

        /// <summary>
        /// Row 3 of the inbox is the mail that has an attachment, as the RightClick test confirms.
        /// </summary>
        [Fact]
        public void SaveMail_AsMsgEmlAndEmlx()
        {
            string dir = Ui.TempDir();
            using (Dialogs dialogs = new Dialogs())
            using (MainForm form = Ui.Open(dialogs, Ui.Sample))
            {
                Ui.Browse(form, "($Inbox)\\");
                // Only the MSG save's status is asserted; the two EML saves that follow are
                // checked later through their files.
                Assert.Equal("Successfully Saved", Save(form, dialogs, 3, "contextMenuMSG", Path.Combine(dir, "agenda.msg")));
                // agenda.pdf left in the temp folder by an earlier mail is not what this one gets.
                File.WriteAllText(Path.Combine(Path.GetTempPath(), "tempAttachments_to_be_deleted", "agenda.pdf"), "stale");
                Save(form, dialogs, 3, "contextMenuEML", Path.Combine(dir, "agenda.eml"));
                // The EML item is given an .emlx name, and the loop below still parses the result
                // as plain MIME.
                Save(form, dialogs, 3, "contextMenuEML", Path.Combine(dir, "agenda.emlx"));
            }
            string msg = Path.Combine(dir, "agenda.msg");
            // 0037 is the subject and 1000 the plain-text body.
            Assert.Equal("Agenda for the supplier review", MsgText(msg, "0037"));
            Assert.Contains("please add the packaging figures", MsgText(msg, "1000"));
            // Recipient storages are numbered from #00000000, so this reads 3003, the address, of
            // the second recipient.
            Assert.Equal("peter.novak@northwind.example", MsgText(msg, "3003", "__recip_version1.0_#00000001"));
            // 3707 is the attachment's long file name, read from the first attachment storage.
            Assert.Equal("agenda.pdf", MsgText(msg, "3707", "__attach_version1.0_#00000000"));
            foreach (string eml in new[] { "agenda.eml", "agenda.emlx" })
            {
                MimeMessage mime = MimeMessage.Load(Path.Combine(dir, eml));
                Assert.Equal("Agenda for the supplier review", mime.Subject);
                // Single fails if the message has no From mailbox or more than one.
                Assert.Equal("jonas.weber@northwind.example", mime.From.Mailboxes.Single().Address);
                Assert.Equal("peter.novak@northwind.example", mime.Cc.Mailboxes.Single().Address);
                Assert.Contains("please add the packaging figures", mime.TextBody);
                Assert.Equal("agenda.pdf", mime.Attachments.Single().ContentDisposition.FileName);
            }
        }

        [Fact]
        public void SaveMail_AsHtmlAndPdfWithTheAttachmentsBeside()
        {
            string dir = Ui.TempDir();
            using (Dialogs dialogs = new Dialogs())
            using (MainForm form = Ui.Open(dialogs, Ui.Sample))
            {
                Ui.Browse(form, "($Inbox)\\");
                Assert.Equal("Successfully Saved", Save(form, dialogs, 3, "contextMenuHTML", Path.Combine(dir, "agenda.html")));
                Assert.Equal("Successfully Saved", Save(form, dialogs, 3, "contextMenuPDF", Path.Combine(dir, "agenda.pdf")));
                // A folder that is not there, or no PDF tool, is reported instead of success.
                Assert.Contains("meeting.html", Save(form, dialogs, 0, "contextMenuHTML", Path.Combine(dir, "missing", "meeting.html")));
                string path = Environment.GetEnvironmentVariable("PATH");
                // PATH now holds only the fresh temp folder, so no external tool can be found by
                // name. The finally block restores PATH even when the assert fails, because later
                // tests run in the same process.
                Environment.SetEnvironmentVariable("PATH", dir);
                try
                {
                    Assert.NotEqual("Successfully Saved", Save(form, dialogs, 0, "contextMenuPDF", Path.Combine(dir, "meeting.pdf")));
                }
                finally
                {
                    Environment.SetEnvironmentVariable("PATH", path);
                }
            }
            string html = File.ReadAllText(Path.Combine(dir, "agenda.html"));
            Assert.Contains("Agenda for the supplier review", html);
            Assert.Contains("Jonas Weber &lt;jonas.weber@northwind.example&gt;", html);
            Assert.Contains("peter.novak@northwind.example", html);
            Assert.Contains("please add the packaging figures", html);
            Assert.Contains("Attachments:  </span>agenda.pdf<br />", html);
            // The HTML save writes the attachment into an Attachments folder beside the page, at
            // the 761-byte size the other tests also expect.
            Assert.Equal(761, new FileInfo(Path.Combine(dir, "Attachments", "agenda.pdf")).Length);
            // A real PDF starts with the four ASCII bytes %PDF.
            Assert.Equal("%PDF", Encoding.ASCII.GetString(File.ReadAllBytes(Path.Combine(dir, "agenda.pdf")), 0, 4));
            // The PDF save of the same mail finds agenda.pdf already in Attachments, so the test
            // expects the numbered name agenda_1.pdf.
            Assert.True(File.Exists(Path.Combine(dir, "Attachments", "agenda_1.pdf")));
        }

        [Fact]
        public void SaveAttachments_NumbersANameThatIsTaken()
        {
            string dir = Ui.TempDir();
            // Occupies the first name so the attachment save must pick another one.
            File.WriteAllText(Path.Combine(dir, "agenda.pdf"), "taken");
            using (Dialogs dialogs = new Dialogs())
            using (MainForm form = Ui.Open(dialogs, Ui.Sample))
            {
                Ui.Browse(form, "($Inbox)\\");
                // The folder dialog is accepted as preset, so the target folder is set here and
                // Save passes no path to type.
                form.folderBrowserDialog2.SelectedPath = dir;
                Assert.Equal("Successfully Saved", Save(form, dialogs, 3, "contextMenuAttachments", null));
                // A second save of the same attachment moves on to the next free number,
                // agenda_2.pdf.
                Save(form, dialogs, 3, "contextMenuAttachments", null);
            }
            // The existing file keeps its content; numbering never overwrites it.
            Assert.Equal("taken", File.ReadAllText(Path.Combine(dir, "agenda.pdf")));
            Assert.Equal(761, new FileInfo(Path.Combine(dir, "agenda_1.pdf")).Length);
            Assert.Equal(761, new FileInfo(Path.Combine(dir, "agenda_2.pdf")).Length);

            // The attachments that ParseKeys lists are written under their file names.
            string parts = Ui.TempDir();
            Domino.NotesSession session = new Domino.NotesSession();
            session.Initialize("");
            string title;
            // Skips the window and lists the attachments through Program directly. The title
            // output is not checked.
            Program.GetDocuments(Program.ParseKeys(Program.GetFromNSFdb(Ui.Sample), Ui.Sample, out title), parts, session.GetDatabase("", Ui.Sample, false));
            Assert.Equal(761, new FileInfo(Path.Combine(parts, "agenda.pdf")).Length);
        }

        [Fact]
        public void SaveMail_FollowsTheEndingOfTheChosenName()
        {
            string dir = Ui.TempDir();
            using (Dialogs dialogs = new Dialogs())
            using (MainForm form = Ui.Open(dialogs, Ui.Sample))
            {
                Ui.Browse(form, "($Inbox)\\");
                // The MSG item is given an .eml name, and the file is expected to be MIME because
                // the format follows the chosen extension.
                Save(form, dialogs, 0, "contextMenuMSG", Path.Combine(dir, "meeting.eml"));
            }
            Assert.Equal("Quarterly sales meeting moved to Thursday", MimeMessage.Load(Path.Combine(dir, "meeting.eml")).Subject);
        }

        [Fact]
        public void SaveCalendarEntry_AsIcsAndMsg()
        {
            string dir = Ui.TempDir();
            using (Dialogs dialogs = new Dialogs())
            using (MainForm form = Ui.Open(dialogs, Ui.Sample))
            {
                Ui.Browse(form, "($Calendar)\\");
                // Calendar and contact saves report "Successfully saved" with a lower-case s, and
                // Assert.Equal is case-sensitive.
                Assert.Equal("Successfully saved", Save(form, dialogs, 0, "saveAsICSToolStripMenuItem", Path.Combine(dir, "review.ics")));
                Save(form, dialogs, 0, "saveAsMSGToolStripMenuItem", Path.Combine(dir, "review.msg"));
                // Entries in the to-do folder use the same ICS menu item as calendar entries.
                Ui.Browse(form, "To do's\\");
                Save(form, dialogs, 0, "saveAsICSToolStripMenuItem", Path.Combine(dir, "task.ics"));
            }
            Assert.Contains("SUMMARY:Send the signed framework contract to Fabrikam", File.ReadAllText(Path.Combine(dir, "task.ics")));
            string ics = File.ReadAllText(Path.Combine(dir, "review.ics"));
            Assert.Contains("SUMMARY:Supplier review with Fabrikam", ics);
            Assert.Contains("DTSTART:20240321T100000", ics);
            Assert.Contains("DTEND:20240321T113000", ics);
            Assert.Contains("price list 2024/25", ics);
            Assert.Equal("Supplier review with Fabrikam", MsgText(Path.Combine(dir, "review.msg"), "0037"));
        }

        [Fact]
        public void SaveContact_AsVcfAndMsg()
        {
            string dir = Ui.TempDir();
            using (Dialogs dialogs = new Dialogs())
            using (MainForm form = Ui.Open(dialogs, Ui.Sample))
            {
                Ui.Browse(form, "($Contacts)\\");
                Assert.Equal("Successfully saved", Save(form, dialogs, 0, "saveAsVCFToolStripMenuItem", Path.Combine(dir, "maria.vcf")));
                Save(form, dialogs, 0, "saveContactAsMSGToolStripMenuItem", Path.Combine(dir, "maria.msg"));
            }
            string vcf = File.ReadAllText(Path.Combine(dir, "maria.vcf"));
            Assert.Contains("FN:Maria Lopez", vcf);
            Assert.Contains("EMAIL;TYPE=INTERNET:maria.lopez@fabrikam.example", vcf);
            Assert.Contains("ORG:Fabrikam Logistics", vcf);
            Assert.Contains("+34 91 555 0142", vcf);
            // 3001 is the display name stored in the contact's .msg file.
            Assert.Equal("Maria Lopez", MsgText(Path.Combine(dir, "maria.msg"), "3001"));
        }

        [Fact]
        public void SaveCalendarEntry_ComesFromTheDatabaseOfTheSelectedFolder()
        {
            string dir = Ui.TempDir();
            string second = Path.Combine(dir, "second.nsf");
            // The copy differs from the sample only in the replaced subject, so the saved subject
            // shows which database the entry came from.
            File.WriteAllText(second, File.ReadAllText(Ui.Sample).Replace("Supplier review with Fabrikam", "Moved review"));
            using (Dialogs dialogs = new Dialogs())
            using (MainForm form = Ui.Open(dialogs, "\"" + Ui.Sample + "\" \"" + second + "\""))
            {
                // Both quoted paths are passed in one string, and each becomes a root tree node in
                // the order given.
                Assert.Equal(new[] { "sample.nsf", "second.nsf" }, form.treeViewLeftMenu.Nodes.Cast<TreeNode>().Select(n => n.Text));
                // Ui.Node searches under the first root, so the folder chosen belongs to
                // sample.nsf and the original subject is expected.
                Ui.Browse(form, "($Calendar)\\");
                Save(form, dialogs, 0, "saveAsICSToolStripMenuItem", Path.Combine(dir, "review.ics"));
            }
            Assert.Contains("SUMMARY:Supplier review with Fabrikam", File.ReadAllText(Path.Combine(dir, "review.ics")));
        }

        [Fact]
        public void RightClick_PicksTheMenuByTheRowKind()
        {
            using (Dialogs dialogs = new Dialogs())
            using (MainForm form = Ui.Open(dialogs, Ui.Sample))
            {
                Ui.Browse(form, "($Inbox)\\");
                // Calls the private MouseDown handler with a right click at the centre of the row.
                Ui.RightClick(form, 0);
                // Mail rows get the mail menu. Row 0 has no attachment, so its attachment item is
                // hidden, while row 3 shows it.
                Assert.Same(form.contextMAIL, form.dataGridView1.ContextMenuStrip);
                Assert.False(form.contextMenuAttachments.Available);
                Ui.RightClick(form, 3);
                Assert.True(form.contextMenuAttachments.Available);
                Ui.Browse(form, "($Calendar)\\");
                Ui.RightClick(form, 1);
                Assert.Same(form.contextICS, form.dataGridView1.ContextMenuStrip);
                Ui.Browse(form, "($Contacts)\\");
                Ui.RightClick(form, 1);
                Assert.Same(form.contextVCF, form.dataGridView1.ContextMenuStrip);
            }
        }
    }
}

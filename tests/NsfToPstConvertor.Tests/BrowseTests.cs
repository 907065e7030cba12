using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace NsfToPstConvertor.Tests
{
    public class BrowseTests
    {
        [Fact]
        public void Browse_FillsTheGridWithTheRowsOfTheFolderKind()
        {
            // A copy in which the dentist repeats a month later, a task sits in ($Alarms) and an HTML part is quoted-printable.
            string file = Path.Combine(Ui.TempDir(), "sample.nsf");
            File.WriteAllText(file, File.ReadAllText(Ui.Sample)
                .Replace("7bit\n\n<html><body>\n<p>", "quoted-printable\n\n<html><body>\n<p class=3D\"greeting\">")
                .Replace("'StartDateTime'><datetime>2024-03-26T08:30:00</datetime>", "'StartDateTime'><datetimelist><datetime>2024-03-26T08:30:00</datetime><datetime>2024-04-23T08:30:00</datetime></datetimelist>")
                .Replace("<datetime>2024-03-26T09:15:00</datetime>", "<datetimelist><datetime>2024-03-26T09:15:00</datetime><datetime>2024-04-23T09:15:00</datetime></datetimelist>")
                .Replace("<view name='($Calendar)'", "<view name='($Alarms)'><noteref unid='8A1C2F3D4E5B6A7980C1D2E3F4A5B661'/></view><view name='($Calendar)'"));
            using (Dialogs dialogs = new Dialogs())
            using (MainForm form = Ui.Open(dialogs, file))
            {
                Ui.Browse(form, "($Inbox)\\");
                Assert.Equal("Total number of messages: 4", form.lblTotal.Text);
                Assert.Equal("4 messages processed.[($Inbox)]", form.lblLoading.Text);
                Assert.Equal(new[] { "Quarterly sales meeting moved to Thursday", "New logo for the trade fair stand", "Delivery schedule for April", "Agenda for the supplier review" },
                    Ui.Column(form, "Subject"));
                Assert.Equal(new[] { "N/A", "N/A", "N/A", "agenda.pdf" }, Ui.Column(form, "Attachment"));
                Assert.Equal("peter.novak@northwind.example", Ui.Column(form, "CC")[3]);
                Assert.Contains("<p class=\"greeting\">Dear Anna,</p>", Ui.Column(form, "Body")[2]);
                Assert.All(Ui.Column(form, "FolderType"), t => Assert.Equal("Mails", t));

                Ui.Browse(form, "($Calendar)\\");
                Assert.False(form.dataGridView1.Columns.Contains("To"));
                Assert.Equal(new[] { "Supplier review with Fabrikam", "Dentist" }, Ui.Column(form, "Subject"));
                Assert.All(Ui.Column(form, "FolderType"), t => Assert.Equal("Calendar", t));
                Assert.Equal(new DateTime(2024, 3, 26, 8, 30, 0).ToString(), Ui.Column(form, "StartDateTime")[1]);
                Assert.Equal("2 messages processed.[($Calendar)]", form.lblLoading.Text);

                Ui.Browse(form, "($Alarms)\\");
                Assert.Equal(new[] { "Calendar" }, Ui.Column(form, "FolderType"));
                Assert.Equal(new DateTime(2024, 3, 18, 9, 0, 0).ToString(), Ui.Column(form, "StartDateTime")[0]);

                Ui.Browse(form, "($Contacts)\\");
                Assert.Equal(new[] { "Maria Lopez", "Peter J. Novak" }, Ui.Column(form, "FullName"));
                Assert.Equal(new[] { "Fabrikam Logistics", "Northwind" }, Ui.Column(form, "CompanyName"));

                Ui.Browse(form, "Projects\\");
                Assert.Equal(2, form.dataGridView1.Rows.Count);
                Assert.Equal("Total number of messages: 2", form.lblTotal.Text);
            }
        }

        [Fact]
        public void Preview_ShowsTheFirstRowThenTheClickedRow()
        {
            using (Dialogs dialogs = new Dialogs())
            using (MainForm form = Ui.Open(dialogs, Ui.Sample))
            {
                Ui.Browse(form, "($Inbox)\\");
                Assert.Contains("the quarterly sales meeting moves", form.previewPanel.DocumentText);
                Assert.Equal(Ui.Column(form, "Body")[0], form.previewPanel.DocumentText);

                typeof(DataGridView).GetMethod("OnCellContentClick", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(form.dataGridView1, new object[] { new DataGridViewCellEventArgs(5, 3) });
                Assert.Equal(Ui.Column(form, "Body")[3], form.previewPanel.DocumentText);
                Assert.Contains("supplier review", form.previewPanel.DocumentText);
            }
        }

        [Fact]
        public void Search_HidesRowsWithoutTheTextFromFourCharactersOn()
        {
            using (Dialogs dialogs = new Dialogs())
            using (MainForm form = Ui.Open(dialogs, Ui.Sample))
            {
                Ui.Browse(form, "($Inbox)\\");
                form.toolStripTextBox1.Text = "age";
                Assert.Equal(4, form.dataGridView1.Rows.Cast<DataGridViewRow>().Count(r => r.Visible));
                form.toolStripTextBox1.Text = "AGENDA";
                Assert.Equal(new[] { "Agenda for the supplier review" },
                    form.dataGridView1.Rows.Cast<DataGridViewRow>().Where(r => r.Visible).Select(r => r.Cells["Subject"].Value));
                form.toolStripTextBox1.Text = "";
                Assert.Equal(4, form.dataGridView1.Rows.Cast<DataGridViewRow>().Count(r => r.Visible));
            }
        }

        [Fact]
        public void CheckBoxes_PassAFileRootsCheckToAllItsFolders()
        {
            using (Dialogs dialogs = new Dialogs())
            using (MainForm form = Ui.Open(dialogs, Ui.Sample))
            {
                TreeNode root = form.treeViewLeftMenu.Nodes[0];
                root.Checked = false;
                Assert.False(Ui.Node(form, "Projects\\").Checked);
                Assert.All(root.Nodes.Cast<TreeNode>(), n => Assert.False(n.Checked));
                Ui.Node(form, "Folders\\").Checked = true;
                Assert.True(Ui.Node(form, "Projects\\").Checked);
            }
        }
    }
}

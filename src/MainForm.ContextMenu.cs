/*
 * Right-clicking a grid row selects it, records its index and picks the grid's context menu from
 * the row's FolderType cell: calendar, contact or mail. The menu handlers then call
 * SaveFileCALContact with a file format and an item kind. SaveFileCALContact reads the row at the
 * stored index, so it relies on the mouse-down handler having run first. It fetches the document
 * by the row's UUID, renders it into calendar and contact objects, and writes the chosen one after
 * a save dialog.
 */
#region

using System;
using System.Net.Mail;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Xml.Serialization;
using Domino;

#endregion

namespace NsfToPstConvertor {
    public partial class MainForm : Form {
        private void dataGridView1_MouseDown(object sender, MouseEventArgs e) {
            if (e.Button == MouseButtons.Right) {
                DataGridView.HitTestInfo hitTest = dataGridView1.HitTest(e.X, e.Y);
                // Clicks on headers or empty space give a negative row index, so nothing changes
                // and the previous menu stays attached.
                if (hitTest.RowIndex < 0)
                    return;
                dataGridView1.ClearSelection();
                dataGridView1.Rows[hitTest.RowIndex].Selected = true;
                // Menu handlers reach the clicked row only through selectedIndex.
                selectedIndex = hitTest.RowIndex;
                SetMapiProperties(selectedIndex);
                // The attachments item is hidden by default, and only a mail row with a real
                // attachment value shows it again.
                contextMenuAttachments.Visible = false;
                htmlBodySelected = dataGridView1.Rows[hitTest.RowIndex].Cells["Body"].Value.ToString();
                if (dataGridView1.Rows[hitTest.RowIndex].Cells["FolderType"].Value.ToString() == "Calendar") {
                    dataGridView1.ContextMenuStrip = contextICS;
                } else if (dataGridView1.Rows[hitTest.RowIndex].Cells["FolderType"].Value.ToString() == "Contacts") {
                    dataGridView1.ContextMenuStrip = contextVCF;
                } else {
                    dataGridView1.ContextMenuStrip = contextMAIL;
                    string attachment = dataGridView1.Rows[hitTest.RowIndex].Cells["Attachment"].Value.ToString();
                    // "N/A" or a blank value such as "  ", which trims to empty, means there is no
                    // attachment.
                    if (attachment != "N/A" && attachment.Trim() != string.Empty)
                        contextMenuAttachments.Visible = true;
                }
            }
        }

        private void saveAsICSToolStripMenuItem_Click(object sender, EventArgs e) {
            SaveFileCALContact("ICS", "CAL");
        }

        private void saveAsMSGToolStripMenuItem_Click(object sender, EventArgs e) {
            SaveFileCALContact("MSG", "CAL");
        }

        /// <summary>
        /// type picks the file format (ICS, VCF or MSG), and kind picks calendar for "CAL" or
        /// contact for any other value.
        /// </summary>
        private void SaveFileCALContact(string type, string kind) {
            string UNID = dataGridView1.Rows[selectedIndex].Cells["UUID"].Value.ToString();
            NotesDocument _doc = dbLOTUSTemp.GetDocumentByUNID(UNID);

            Aspose.Email.Mapi.MapiContact contact;
            Aspose.Email.MailMessage mailMessage;
            Aspose.Email.Mapi.MapiCalendar mapiCalendar;
            MessageCLS msgCLS = new MessageCLS();
            bool isMapiContact, isMapiCalendar;

            // Rendering runs before the dialog, and its out parameters supply the mapiCalendar and
            // contact objects saved below. The folder's view name goes along, so an entry that its
            // view makes a calendar entry, such as a to-do, is saved as the row shows it.
            RenderSingleDoc(null, null, string.Empty, GlobalView, out isMapiContact, out isMapiCalendar,
                            out mailMessage, out contact, out mapiCalendar, false, _doc);

            // For example, type "VCF" gives the filter "VCF Files (*.vcf)|*.vcf".
            saveFileDialog2.Filter = type + " Files (*." + type.ToLower() + ")|*." + type.ToLower();
            DialogResult result = saveFileDialog2.ShowDialog();
            if (result != DialogResult.Cancel) {
                string fileName = saveFileDialog2.FileName;
                if (kind == "CAL") {
                    if (type == "ICS")
                        mapiCalendar.Save(fileName, Aspose.Email.Calendar.AppointmentSaveFormat.Ics);
                    else
                        mapiCalendar.Save(fileName, Aspose.Email.Calendar.AppointmentSaveFormat.Msg);
                } else {
                    // For contacts, any type other than "VCF" is saved as MSG.
                    if (type == "VCF")
                        contact.Save(fileName, Aspose.Email.Mapi.ContactSaveFormat.VCard);
                    else
                        contact.Save(fileName, Aspose.Email.Mapi.ContactSaveFormat.Msg);
                }
                MessageBox.Show("Successfully saved");
            }
        }

        private void saveAsVCFToolStripMenuItem_Click(object sender, EventArgs e) {
            SaveFileCALContact("VCF", "CON");
        }

        private void saveContactAsMSGToolStripMenuItem_Click(object sender, EventArgs e) {
            SaveFileCALContact("MSG", "CON");
        }

        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e) {
            if (e.RowIndex >= 0)
                DisplayMessageDetails(e.RowIndex);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

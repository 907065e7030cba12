/*
 * Loads each selected mail database on a worker thread and turns its mail, contact, calendar, task
 * and journal views into a checkable tree, one root per file. The file loop runs off the UI
 * thread, and every tree change is marshalled back through SetTreeView, which is called
 * synchronously. OPENFILE fills the shared paths list, and PopulateTreeView consumes it before the
 * next file clears it. Each folder node's Tag records its source file and its position in
 * dbLOTUSArray. On export, the tree is walked again and the checked folders are gathered into
 * Program.arrSelectedFolders for ConvertForm. The remaining handlers filter the grid, open web
 * pages or end the process.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Schema;
using Aspose.Email;
using Aspose.Email.Mapi;
using Domino;

namespace NsfToPstConvertor
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Any exception from the openFilesThread.Abort call is swallowed. The selection list is
        /// rebuilt from scratch, so it holds only the current checks when the modal ConvertForm
        /// opens.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                openFilesThread.Abort();
            }
            catch
            {
            }
            Program.arrSelectedFolders.Clear();
            CallRecursive(this.treeViewLeftMenu);
            ConvertForm convertForm = new ConvertForm();
            convertForm.ShowDialog();
        }

        /// <summary>
        /// Adds a node to the selection if it is checked and has a Tag, then always recurses, so a
        /// checked folder under an unchecked parent is still picked up. File root nodes have no Tag
        /// and are never added themselves. The stored file is the Tag text before the first '^'.
        /// For example, the Tag "C:\\a.nsf^0" yields "C:\\a.nsf", and node gets the key, such as
        /// "($Inbox)\\".
        /// </summary>
        private void PrintRecursive(TreeNode treeNode)
        {
            try
            {
                try
                {
                    if (treeNode.Checked && treeNode.Tag != null)
                    {
                        string tags = treeNode.Tag.ToString().Split('^')[0].ToString();
                        nsfClass nclass = new nsfClass();
                        nclass.file = tags;
                        nclass.node = treeNode.Name;
                        Program.arrSelectedFolders.Add(nclass);
                    }
                }
                catch
                {
                }
                foreach (TreeNode treeNodes in treeNode.Nodes)
                {
                    try
                    {
                        this.PrintRecursive(treeNodes);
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

        /// <summary>
        /// Starts PrintRecursive at each top-level node, which is each opened file. A failure under
        /// one file does not stop the others.
        /// </summary>
        private void CallRecursive(TreeView treeView)
        {
            try
            {
                TreeNodeCollection nodes = treeView.Nodes;
                IEnumerator enumerator = nodes.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        TreeNode current = (TreeNode)enumerator.Current;
                        try
                        {
                            this.PrintRecursive(current);
                        }
                        catch
                        {
                        }
                    }
                }
                finally
                {
                    if (enumerator is IDisposable)
                    {
                        (enumerator as IDisposable).Dispose();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Filters grid rows by the lower-cased, trimmed search text.
        /// </summary>
        private void toolStripTextBox1_TextChanged(object sender, EventArgs e)
        {
            try
            {
                string lower = this.toolStripTextBox1.Text.ToLower().Trim();
                // Empty text after trimming shows every row again.
                if (lower == string.Empty)
                {
                    try
                    {
                        IEnumerator enumerator = ((IEnumerable)this.dataGridView1.Rows).GetEnumerator();
                        try
                        {
                            while (enumerator.MoveNext())
                            {
                                DataGridViewRow dataGridViewRow = (DataGridViewRow)enumerator.Current;
                                try
                                {
                                    dataGridViewRow.Visible = true;
                                }
                                catch
                                {
                                }
                            }
                        }
                        finally
                        {
                            if (enumerator is IDisposable)
                            {
                                (enumerator as IDisposable).Dispose();
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                else if (this.toolStripTextBox1.Text.Trim().Length > 3)
                {
                    try
                    {
                        IEnumerator enumerator = ((IEnumerable)this.dataGridView1.Rows).GetEnumerator();
                        try
                        {
                            while (enumerator.MoveNext())
                            {
                                DataGridViewRow enumeratorCurrent = (DataGridViewRow)enumerator.Current;
                                try
                                {
                                    bool flag = false;
                                    for (int i = 0; i < this.dataGridView1.Columns.Count; i++)
                                    {
                                        try
                                        {
                                            // A null cell value throws here and is caught, so it
                                            // counts as no match. A row stays visible if any
                                            // column contains the text.
                                            if (enumeratorCurrent.Cells[i].Value.ToString().ToLower().Contains(lower))
                                            {
                                                flag = true;
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    enumeratorCurrent.Visible = flag;
                                }
                                catch
                                {
                                }
                            }
                        }
                        finally
                        {
                            if (enumerator is IDisposable)
                            {
                                (enumerator as IDisposable).Dispose();
                            }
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

        private void aboutUsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                About aboutForm = new About();
                aboutForm.ShowDialog();
            }
            catch
            {
            }
        }

        /// <summary>
        /// The buy, help, support and live-chat handlers each open a fixed web page in the default
        /// browser. Failures, such as no registered browser, are ignored.
        /// </summary>
        private void buyNowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                Process.Start("https://www.toolvendor.example/nsf/how/");
            }
            catch
            {
            }
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            try
            {
                Process.Start("https://www.toolvendor.example/nsf/how/");
            }
            catch
            {
            }
        }

        private void supportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                Process.Start("https://www.toolvendor.example/contact-us/");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Export reuses the save button path, so it aborts openFilesThread, rebuilds the selection
        /// and shows ConvertForm.
        /// </summary>
        private void exportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                this.btnSave_Click(sender, e);
            }
            catch
            {
            }
        }

        private void liveChatToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                Process.Start("https://www.toolvendor.example/contact-us/");
            }
            catch
            {
            }
        }

        private void helpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                Process.Start("https://www.toolvendor.example/nsf/how/");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Environment.Exit ends the process at once, including the worker thread started by
        /// OpenNSFFile.
        /// </summary>
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                Environment.Exit(0);
            }
            catch
            {
            }
        }

        private void btnBuyNow_Click(object sender, EventArgs e)
        {
            try
            {
                Process.Start("https://www.toolvendor.example/nsf/order/");
            }
            catch
            {
            }
        }

        private void btnSupport_Click(object sender, EventArgs e)
        {
            try
            {
                Process.Start("https://www.toolvendor.example/contact-us/");
            }
            catch
            {
            }
        }

        private void toolStripButton3_Click(object sender, EventArgs e)
        {
            try
            {
                Process.Start("https://www.toolvendor.example/contact-us/");
            }
            catch
            {
            }
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            try
            {
                Environment.Exit(0);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Any close of the form opens the order page and then ends the process with exit code 0.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                Process.Start("https://www.toolvendor.example/nsf/order/");
                Environment.Exit(0);
            }
            catch
            {
            }
        }

        /// <summary>
        /// The loading label is shown here and hidden by SetTreeView once the first file's tree is
        /// built. The thread is not marked as background, so it keeps running while its work lasts.
        /// </summary>
        private void OpenNSFFile()
        {
            lblLoading.Visible = true;
            openFilesThread = new Thread(new ThreadStart(openAllFiles));
            openFilesThread.Start();
        }

        /// <summary>
        /// Puts the picked files into Program.arrSelectedFiles and loads them.
        /// </summary>
        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                Program.arrSelectedFiles.Clear();
                Program.arrSelectedFiles.AddRange(openFileDialog1.FileNames);
                OpenNSFFile();
            }
        }

        /// <summary>
        /// Runs on the worker thread. It clears the database lists and the tree, then opens the
        /// files in Program.arrSelectedFiles order. Each file gets the count of databases opened so
        /// far, its position in dbLOTUSArray, which ties its tree node to it; a file that does not
        /// open takes no position. The final -2 call scrolls the first root into view.
        /// </summary>
        private void openAllFiles()
        {
            dbLOTUSArray.Clear();
            dbLOTUS_1Array.Clear();
            SetTreeView(0, "", 0);
            IEnumerator enumerator = Program.arrSelectedFiles.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    string fileNSF = (string)enumerator.Current;
                    OPENFILE(fileNSF, dbLOTUSArray.Count);
                }
            }
            finally
            {
                if (enumerator is IDisposable)
                {
                    (enumerator as IDisposable).Dispose();
                }
            }
            SetTreeView(-2, "", 0);
        }

        /// <summary>
        /// Opens one database through two separate sessions. Only the first session has ConvertMime
        /// turned off. Both handles are appended at the same position in their lists. Any failure
        /// skips the whole file silently.
        /// </summary>
        private void OPENFILE(string fileNSF, int index)
        {
            try
            {
                m_session = new NotesSession();
                m_session.Initialize("");
                m_session_1 = new NotesSession();
                m_session_1.Initialize("");
                try
                {
                    m_session.ConvertMime = false;
                }
                catch
                {
                }
                // paths is shared with SetTreeView. Clearing it here is fine because the previous
                // file's SetTreeView call ran through Invoke and had finished before this file
                // started.
                paths.Clear();
                dbLOTUS = m_session.GetDatabase("", fileNSF, false);
                dbLOTUS_1 = m_session_1.GetDatabase("", fileNSF, false);
                dbLOTUSArray.Add(dbLOTUS);
                dbLOTUS_1Array.Add(dbLOTUS_1);
                ParentFolder = dbLOTUS.FileName;
                object[] array = dbLOTUS.Views as object[];
                // Each view is kept at most once in this pass, and the first matching rule wins.
                // The rules are a name containing "contacts", then any calendar view, then the
                // listed system views, then plain user folders. User folders are prefixed
                // "Folders\\" so they nest under one tree node.
                for (int i = 0; i < array.Length; i++)
                {
                    object obj = array[i];
                    NotesView notesView = obj as NotesView;
                    if (notesView.Name.ToLower().Contains("contacts"))
                    {
                        string name = notesView.Name;
                        paths.Add(name);
                    }
                    else if (notesView.IsCalendar)
                    {
                        string name = notesView.Name;
                        paths.Add(name);
                    }
                    else if (notesView.Name.Equals("($Alarms)") || notesView.Name.Equals("($All)") || notesView.Name.Equals("($Drafts)") || notesView.Name.Equals("($Follow-Up)") || notesView.Name.Equals("($Inbox)") || notesView.Name.Equals("($JunkMail)") || notesView.Name.Equals("($Sent)") || notesView.Name.Equals("($Trash)") || notesView.Name.Equals("($Journal)"))
                    {
                        string name = notesView.Name;
                        paths.Add(name);
                    }
                    else if ((!notesView.IsHierarchical && notesView.IsFolder && !notesView.IsDefaultView) && !(notesView.ViewInheritedName == null))
                    {
                        string name = notesView.Name;
                        paths.Add("Folders\\" + name);
                    }
                }
                // A second pass appends views whose name contains "To do's" after all the others,
                // so they appear last under the file node.
                for (int i = 0; i < array.Length; i++)
                {
                    object obj = array[i];
                    NotesView notesView = obj as NotesView;
                    if (notesView.Name.Contains("To do's"))
                    {
                        string name = notesView.Name;
                        paths.Add(name);
                    }
                }
                SetTreeView(1, fileNSF, index);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Turns each separator-split path into nested nodes under the file's root node. It shows
        /// each view's entry count, for which it reopens the view by name with the "Folders\\"
        /// prefix removed.
        /// </summary>
        private void PopulateTreeView(TreeNode rootNode, IEnumerable<string> paths, char pathSeparator, string fileName, int index)
        {
            TreeNode treeNode = null;
            IEnumerator<string> enumerator = paths.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    string text = enumerator.Current;
                    dbLOTUSTemp = (NotesDatabase)dbLOTUSArray[index];
                    int entryCount = dbLOTUSTemp.GetView(text.Replace("Folders\\", string.Empty)).EntryCount;
                    string str = string.Empty;
                    // Node keys are cumulative paths ending in the separator. For
                    // "Folders\\Projects", the segments give the keys "Folders\\" and then
                    // "Folders\\Projects\\". Find searches the whole subtree of this file's root.
                    string[] array = text.Split(pathSeparator);
                    for (int i = 0; i < array.Length; i++)
                    {
                        string text2 = array[i];
                        str = str + text2 + pathSeparator;
                        TreeNode[] array2 = rootNode.Nodes.Find(str, true);
                        if (array2.Length == 0)
                        {
                            if (treeNode == null)
                            {
                                // At the top level, "Folders" gets a plain text with no count.
                                // Other views drop the "(", ")" and "$" characters and gain a
                                // count, so "($Inbox)" with 12 entries becomes "Inbox(12)" with
                                // the key "($Inbox)\\".
                                if (text2 == "Folders")
                                {
                                    treeNode = rootNode.Nodes.Add(str, text2.Replace(")", string.Empty).Replace("(", string.Empty).Replace("$", string.Empty));
                                }
                                else
                                {
                                    treeNode = rootNode.Nodes.Add(str.Replace("Folders\\", string.Empty), text2.Replace(")", string.Empty).Replace("(", string.Empty).Replace("$", string.Empty) + "(" + entryCount + ")");
                                }
                            }
                            else
                            {
                                // Child nodes drop the "Folders\\" part from their key and strip
                                // only the parentheses. "Folders\\Projects" with 5 entries is
                                // added with the key "Projects\\" and the text "Projects(5)".
                                treeNode = treeNode.Nodes.Add(str.Replace("Folders\\", string.Empty), text2.Replace(")", string.Empty).Replace("(", string.Empty) + "(" + entryCount + ")");
                            }
                        }
                        else
                        {
                            treeNode = array2[0];
                        }
                        // Every node on the path, including a reused one, gets the file path and
                        // database index joined by '^', and is checked. PrintRecursive later reads
                        // the part before '^'.
                        treeNode.Tag = fileName + "^" + index;
                        treeNode.Checked = true;
                        // The icon is chosen from the display text in this order. A text holding
                        // both "contact" and "task" gets the contact icon.
                        if (treeNode.Text.ToLower().Contains("contact"))
                        {
                            treeNode.ImageKey = "contact.png";
                        }
                        else if (treeNode.Text.ToLower().Contains("calendar"))
                        {
                            treeNode.ImageKey = "calendar.png";
                        }
                        else if (treeNode.Text.ToLower().Contains("journal"))
                        {
                            treeNode.ImageKey = "journal.png";
                        }
                        else if (treeNode.Text.ToLower().Contains("task"))
                        {
                            treeNode.ImageKey = "task.png";
                        }
                    }
                    // Resetting the node makes the next path start again at the file root.
                    treeNode = null;
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    enumerator.Dispose();
                }
            }
        }

        /// <summary>
        /// Runs only on the UI thread. From another thread it re-enters itself through Invoke,
        /// which waits until the UI has finished. A type of 0 clears the tree, 1 adds and fills one
        /// file's root from paths, and -2 scrolls to the first root.
        /// </summary>
        private void SetTreeView(int type, string file, int index)
        {
            try
            {
                if (treeViewLeftMenu.InvokeRequired)
                {
                    _SetTreeView d = SetTreeView;
                    Invoke(d, type, file, index);
                }
                else
                {
                    if (type == 0)
                    {
                        treeViewLeftMenu.Nodes.Clear();
                    }
                    else if (type == 1)
                    {
                        // Each file's root node has no Tag, so it is never added to the export
                        // selection itself.
                        TreeNode treeNode = treeViewLeftMenu.Nodes.Add(Path.GetFileName(file));
                        treeNode.Checked = true;
                        treeViewLeftMenu.PathSeparator = "\\";
                        PopulateTreeView(treeNode, paths, '\\', file, index);
                        treeViewLeftMenu.ExpandAll();
                        // After every file, selection returns to the first file's root rather than
                        // the newest one.
                        treeViewLeftMenu.SelectedNode = treeViewLeftMenu.Nodes[0];
                        treeViewLeftMenu.Focus();
                        treeViewLeftMenu.Nodes[0].Checked = true;
                        lblLoading.Visible = false;
                    }
                    else if (type == -2)
                    {
                        // With no files opened there is no Nodes[0], and the resulting exception
                        // is caught.
                        treeViewLeftMenu.Nodes[0].EnsureVisible();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads and writes the globalView field.
        /// </summary>
        private string GlobalView { get => globalView; set => globalView = value; }

        /// <summary>
        /// Writes schema validation messages to the console, and labels warnings as a missing
        /// schema.
        /// </summary>
        private static void ValidationCallBack(object sender, ValidationEventArgs e)
        {
            if (e.Severity == XmlSeverityType.Warning)
            {
                Console.WriteLine("Warning: Matching schema not found.  No validation occurred." + e.Message);
            }
            else
            {
                Console.WriteLine("Validation error: " + e.Message);
            }
        }

        /// <summary>
        /// Shows the loader's progress on lblLoading, the way ConvertForm shows it on its status line.
        /// </summary>
        private void SetValue(int type, string folder)
        {
            try
            {
                if (lblLoading.InvokeRequired)
                {
                    _SetValue d = SetValue;
                    this.Invoke(d, new object[] { type, folder });
                }
                else if (type > 0)
                {
                    lblLoading.Visible = true;
                    lblLoading.Text = type.ToString() + " messages processed.[" + folder + "]";
                }
            }
            catch { }
        }

        /// <summary>
        /// Hands the Body cell of row Index to the preview pane, on the UI thread.
        /// </summary>
        private void DisplayMessageDetails(int Index)
        {
            try
            {
                if (previewPanel.InvokeRequired)
                {
                    _DisplayMessageDetails d = DisplayMessageDetails;
                    this.Invoke(d, new object[] { Index });
                }
                else
                {
                    previewPanel.DocumentText = dataGridView1.Rows[Index].Cells["Body"].Value.ToString();
                }
            }
            catch { }
        }

        /// <summary>
        /// Points dbLOTUSTemp at the database of the selected folder, from which the save handlers
        /// fetch the document of the right-clicked row.
        /// </summary>
        private void SetMapiProperties(int Index)
        {
            dbLOTUSTemp = (NotesDatabase)dbLOTUSArray[tagIndex];
        }

        /// <summary>
        /// Returns an empty string for null or empty input. Otherwise it hashes the system ANSI
        /// code page bytes and formats them as upper-case hex pairs joined by hyphens, 47
        /// characters for the 16-byte digest.
        /// </summary>
        public static string GetMD5Hash(string TextToHash)
        {
            if (TextToHash == null || TextToHash.Length == 0)
            {
                return string.Empty;
            }
            MD5 mD = new MD5CryptoServiceProvider();
            byte[] bytes = Encoding.Default.GetBytes(TextToHash);
            byte[] value = mD.ComputeHash(bytes);
            return BitConverter.ToString(value);
        }

        /// <summary>
        /// Builds an HTML page around the message body. The message is saved as HTML to a uniquely
        /// named temp file, and the file is read back. The text between "&lt;body&gt;" and
        /// "&lt;/body&gt;" is taken through getBetweenString and appended after a horizontal rule.
        /// </summary>
        private string returnHTMLnew(MapiMessage mailMessage, string AttFolder)
        {
            try
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.AppendLine("<!DOCTYPE html><html lang=\"en\"><head><html><head>");
                stringBuilder.AppendLine("</head>");
                try
                {
                    string bodyHtml = string.Empty;
                    string tempPath = Path.GetTempPath();
                    string text = tempPath + Guid.NewGuid().ToString() + ".html";
                    mailMessage.Save(text, SaveOptions.DefaultHtml);
                    stringBuilder.AppendLine("<hr />");
                    try
                    {
                        string html = File.ReadAllText(text);
                        bodyHtml = getBetweenString(html, "<body>", "</body>");
                        File.Delete(text);
                    }
                    catch
                    {
                    }
                    stringBuilder.Append(bodyHtml);
                    stringBuilder.Append("</body></html>");
                }
                catch (Exception ex)
                {
                }
                return stringBuilder.ToString();
            }
            catch (Exception ex2)
            {
            }
            // Reached only if an exception escapes the builder steps. The plain message body is
            // then returned instead of HTML.
            return mailMessage.Body;
        }
    }
}

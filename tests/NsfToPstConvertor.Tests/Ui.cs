using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NsfToPstConvertor.Tests
{
    /// <summary>
    /// Drives the program's windows as a user would under Xvfb: answers its dialogs, pumps the
    /// message loop while its worker threads run, and reaches private handlers by reflection.
    /// </summary>
    static class Ui
    {
        public static readonly string Root = FindRoot();
        public static readonly string Sample = Path.Combine(Root, "stubs", "sample.nsf");

        static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs", "sample.nsf")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }

        public static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "nsftest-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static object Call(object target, string method, params object[] args)
        {
            MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            return m.Invoke(target, args);
        }

        public static T Get<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
        }

        public static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

        public static void PumpUntil(Func<bool> done, int seconds = 60)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Application.DoEvents();
        }

        public static void Wait(Thread thread)
        {
            PumpUntil(() => thread == null || !thread.IsAlive);
        }

        /// <summary>
        /// Opens a main window and loads the files through its Open menu item.
        /// </summary>
        public static MainForm Open(Dialogs dialogs, string file)
        {
            MainForm form = new MainForm();
            HtmlEngine.Install(form.previewPanel);
            form.Show();
            dialogs.Path = file;
            Get<ToolStripMenuItem>(form, "openToolStripMenuItem").PerformClick();
            Wait(form.openFilesThread);
            return form;
        }

        /// <summary>
        /// Opens the export dialog with the Export button, browses to output, picks the format
        /// radio (such as "rdPST"), lets choose set the rest, exports, and returns the status line.
        /// </summary>
        public static string Export(MainForm form, Dialogs dialogs, string output, string format, Action<ConvertForm> choose = null)
        {
            string status = null;
            dialogs.Export = convert =>
            {
                Get<FolderBrowserDialog>(convert, "folderBrowserDialog1").SelectedPath = output;
                Get<Button>(convert, "btnBrowse").PerformClick();
                Get<RadioButton>(convert, format).PerformClick();
                if (choose != null)
                    choose(convert);
                Get<Button>(convert, "btnConvertNow").PerformClick();
                Wait(Get<Thread>(convert, "TH"));
                status = Get<TextBox>(convert, "lblMess").Text;
                convert.Close();
            };
            Get<ToolStripButton>(form, "btnSave").PerformClick();
            return status;
        }

        public static TreeNode Node(MainForm form, string key)
        {
            return form.treeViewLeftMenu.Nodes[0].Nodes.Find(key, true)[0];
        }

        /// <summary>
        /// Selects a folder in the tree and waits for its loader thread.
        /// </summary>
        public static void Browse(MainForm form, string key)
        {
            form.treeViewLeftMenu.SelectedNode = Node(form, key);
            Wait(Get<Thread>(form, "loaderThread"));
        }

        /// <summary>
        /// Right-clicks grid row index, as dataGridView1_MouseDown receives it.
        /// </summary>
        public static void RightClick(MainForm form, int index)
        {
            System.Drawing.Rectangle r = form.dataGridView1.GetRowDisplayRectangle(index, false);
            Call(form, "dataGridView1_MouseDown", form.dataGridView1, new MouseEventArgs(MouseButtons.Right, 1, r.X + r.Width / 2, r.Y + r.Height / 2, 0));
        }

        public static List<string> Column(MainForm form, string name)
        {
            return form.dataGridView1.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[name].Value)).ToList();
        }
    }

    /// <summary>
    /// Answers every dialog that opens while it lives: a file dialog gets Path typed as its file
    /// name, a folder dialog is accepted as preset, and a message box is noted and closed.
    /// </summary>
    sealed class Dialogs : IDisposable
    {
        public string Path;
        public readonly List<string> Messages = new List<string>();
        /// <summary>
        /// Run once on the export dialog when it opens.
        /// </summary>
        public Action<ConvertForm> Export;
        readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };

        public Dialogs()
        {
            timer.Tick += delegate { Answer(); };
            timer.Start();
        }

        void Answer()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
            {
                string kind = form.GetType().Name;
                if (kind == "MessageBoxForm")
                {
                    string text = (string)form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                    lock (Messages) Messages.Add(text);
                    form.Invoke((MethodInvoker)delegate { form.Controls.OfType<Button>().First().PerformClick(); });
                }
                else if (form is ConvertForm && Export != null)
                {
                    Action<ConvertForm> export = Export;
                    Export = null;
                    form.BeginInvoke((MethodInvoker)delegate { export((ConvertForm)form); });
                }
                else if (form is About)
                {
                    lock (Messages) Messages.Add(form.Text);
                    form.Close();
                }
                else if (kind == "DialogForm")
                {
                    ComboBox name = form.Controls.OfType<ComboBox>().FirstOrDefault(c => c.GetType() == typeof(ComboBox) && !c.Text.Contains("(*"));
                    if (name != null && Path != null)
                        name.Text = Path;
                    form.Controls.OfType<Button>().First(b => b.Text == "OK" || b.Text.Replace("&", "") == "Open" || b.Text.Replace("&", "") == "Save").PerformClick();
                }
            }
        }

        public void WaitForMessage()
        {
            Ui.PumpUntil(() => { lock (Messages) return Messages.Count > 0; });
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}

namespace NsfToPstConvertor.Tests
{
    /// <summary>
    /// Mono's WebBrowser has no HTML engine here and drops what it is given. This one keeps the
    /// page, so what the program hands to the pane reads back from DocumentText.
    /// </summary>
    sealed class HtmlEngine : RealProxy
    {
        readonly HtmlEngine root;
        string html = string.Empty;

        HtmlEngine(Type type, HtmlEngine root) : base(type)
        {
            this.root = root ?? this;
        }

        public static void Install(WebBrowser browser)
        {
            Type host = typeof(WebBrowser).Assembly.GetReferencedAssemblies().Where(a => a.Name == "Mono.WebBrowser")
                .Select(a => Assembly.Load(a).GetType("Mono.WebBrowser.IWebBrowser")).First();
            typeof(WebBrowserBase).GetField("webHost", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(browser, new HtmlEngine(host, null).GetTransparentProxy());
        }

        public override IMessage Invoke(IMessage msg)
        {
            IMethodCallMessage call = (IMethodCallMessage)msg;
            MethodInfo method = (MethodInfo)call.MethodBase;
            object result = null;
            if (method.Name == "set_OuterHTML")
                root.html = (string)call.Args[0];
            else if (method.Name == "get_OuterHTML")
                result = root.html;
            else if (method.ReturnType.IsInterface)
                result = new HtmlEngine(method.ReturnType, root).GetTransparentProxy();
            else if (method.ReturnType.IsValueType && method.ReturnType != typeof(void))
                result = Activator.CreateInstance(method.ReturnType);
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }
}

/*
 * Drives the library's WinForms controls and dialogs inside real forms, then checks what they show
 * and the events they raise. Each test gets a temporary folder holding a subfolder and two empty
 * files. It hosts or shows the control and calls Application.DoEvents so that handles, layout and
 * deferred events exist before the assertions run. Private controls, fields, handlers and menu
 * items are reached by name through the Ui helpers, so renaming any of them breaks these tests.
 * Modal dialogs are driven from their Shown handlers or through Ui.WhenShown, because ShowDialog
 * blocks until they close.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Pelvobex.Controls;
using Pelvobex.DfisIO;
using Xunit;

namespace Pelvobex.Tests
{
    /// <summary>
    /// Tests in the same xUnit collection don't run in parallel, so the WinForms tests here never
    /// overlap with others in "WinForms".
    /// </summary>
    [Collection("WinForms")]
    public class LibraryControlsTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder, and Dispose
        /// deletes it with its contents.
        /// </summary>
        readonly string _dir = Ui.NewDir();

        public LibraryControlsTests()
        {
            // Layout: one subfolder "sub", an empty a.tif and an empty b.txt. The filters the
            // tests use each match exactly one of the two files.
            Directory.CreateDirectory(Path.Combine(_dir, "sub"));
            File.WriteAllText(Path.Combine(_dir, "a.tif"), "");
            File.WriteAllText(Path.Combine(_dir, "b.txt"), "");
        }

        public void Dispose() { Directory.Delete(_dir, true); }

        /// <summary>
        /// Docks the control into a shown 600x400 form and pumps messages once so the control's
        /// handle and layout exist. The caller disposes the returned form, which disposes the
        /// hosted control with it.
        /// </summary>
        static Form Host(Control control)
        {
            var form = new Form { ClientSize = new Size(600, 400) };
            control.Dock = DockStyle.Fill;
            form.Controls.Add(control);
            form.Show();
            Application.DoEvents();
            return form;
        }

        [Fact]
        public void FileSystemBrowserListsMaskedFilesAndReportsSelections()
        {
            var fsb = new FileSystemBrowser();
            string changedTo = null;
            int selections = 0;
            fsb.DirectoryChanged += (s, e) => changedTo = e.Directory;
            fsb.SelectionsChanged += (s, e) => selections++;
            using (Host(fsb))
            {
                // The filter goes in before InitDir so the first listing is already masked: only
                // a.tif matches "*.tif", hence FilesCount 1.
                fsb.Filters.Add("*.tif");
                fsb.InitDir = _dir;
                Application.DoEvents();
                Assert.Equal(_dir, fsb.SelectedDirectory);
                Assert.Equal(_dir, changedTo);
                Assert.Equal(1, fsb.FilesCount);
                // The selected tree node is the start folder, and its children must include the
                // subfolder.
                TreeView tree = Ui.Find<TreeView>(fsb, "tvFS");
                Assert.Contains("sub", tree.SelectedNode.Nodes.Cast<TreeNode>().Select(n => n.Text));
                // Setting the same folder again with a trailing separator must not add a second
                // child: the node still has exactly one.
                fsb.InitDir = _dir + Path.DirectorySeparatorChar;
                Assert.Single(tree.SelectedNode.Nodes);

                // A right-click on another folder leaves the selection and its files.
                Ui.Set(fsb, "_isRightMousing", true);
                // The private flag marks this selection change as coming from a right-click. It is
                // cleared straight away so that later selections behave normally.
                tree.SelectedNode = tree.SelectedNode.Nodes[0];
                Ui.Set(fsb, "_isRightMousing", false);
                Assert.Equal(_dir, fsb.SelectedDirectory);
                Assert.Equal(1, fsb.FilesCount);

                // In Detail view the third column is the last-write time, formatted with this
                // pattern and PelvobexBase.Culture; a change to either breaks the match.
                fsb.ViewStyle = FileView.Detail;
                ListView list = Ui.Find<ListView>(fsb, "lvFiles");
                Assert.Equal(File.GetLastWriteTime(Path.Combine(_dir, "a.tif")).ToString("M/d/yyyy h:mm tt", PelvobexBase.Culture), list.Items[0].SubItems[2].Text);
                // Selecting the row and pumping messages raises SelectionsChanged. Files holds
                // bare names, not full paths.
                list.Items[0].Selected = true;
                Application.DoEvents();
                Assert.Equal(new[] { "a.tif" }, fsb.Files);
                Assert.True(selections > 0);

                // A new folder keeps the name offered (Windows then reports no label); a relative
                // start selects the computer node, which takes no new folder.
                Ui.Get<MenuItem>(fsb, "mnuCreateFolder").PerformClick();
                TreeNode folder = tree.SelectedNode.Nodes.Cast<TreeNode>().Last();
                string name = folder.Text;
                // The edit is ended and the handler is then called with event args that carry no
                // label. The folder must still be created under the text it was offered with.
                folder.EndEdit(true);
                Ui.Call(fsb, "tvFS_AfterLabelEdit", tree, new NodeLabelEditEventArgs(folder));
                Assert.True(Directory.Exists(Path.Combine(_dir, name)));
                fsb.InitDir = ".";
                Assert.Equal(string.Empty, fsb.SelectedDirectory);
                // The count of drive nodes under the root must be the same after the menu command,
                // so nothing was added at the computer level.
                int drives = tree.Nodes[0].Nodes.Count;
                Ui.Get<MenuItem>(fsb, "mnuCreateFolder").PerformClick();
                Assert.Equal(drives, tree.Nodes[0].Nodes.Count);
            }
        }

        [Fact]
        public void BrowseDialogPicksAFileOrADirectory()
        {
            using (var dlg = new FSBrowseDlg(FileSystemBrowseStyle.SingleFile))
            {
                dlg.Filters.Add("*.txt");
                dlg.InitDir = _dir;
                // The dialog is modal, so the selection and the OK click happen in its Shown
                // handler, and ShowDialog returns once OK closes it.
                dlg.Shown += (s, e) =>
                {
                    // Only b.txt passes "*.txt", so the first row is that file.
                    Ui.Find<ListView>(dlg, "lvFiles").Items[0].Selected = true;
                    // Recurse is set while the dialog is open and must keep its value after the
                    // dialog closes.
                    dlg.Recurse = true;
                    Ui.Find<Button>(dlg, "btnOK").PerformClick();
                };
                Assert.Equal(DialogResult.OK, dlg.ShowDialog());
                Assert.Equal("b.txt", dlg.SelectedFile);
                Assert.True(dlg.Recurse);
            }
            using (var dlg = new FSBrowseDlg(FileSystemBrowseStyle.Directory, _dir, false, true, true))
            {
                // Directory reflects the start folder before the dialog is shown, and no file is
                // selected in the directory style.
                Assert.Equal(_dir, dlg.Directory);
                Assert.Equal(string.Empty, dlg.SelectedFile);
                dlg.Shown += (s, e) => Ui.Find<Button>(dlg, "btnOK").PerformClick();
                Assert.Equal(DialogResult.OK, dlg.ShowDialog());
                Assert.Equal(_dir, dlg.Directory);
            }
        }

        [Fact]
        public void FileTextBoxPaintsAMissingFile()
        {
            // With CheckExists set, the inner text box turns IndianRed for a path that doesn't
            // exist; an existing path gets another colour.
            var box = new FileTextBox { CheckExists = true };
            using (Host(box))
            {
                TextBox text = Ui.Find<TextBox>(box, "txtFile");
                box.Text = Path.Combine(_dir, "a.tif");
                Assert.NotEqual(Color.IndianRed, text.ForeColor);
                box.Text = Path.Combine(_dir, "none.tif");
                Assert.Equal(Color.IndianRed, text.ForeColor);
            }
        }

        [Fact]
        public void FileComboBoxKeepsItsListAndReportsTypedText()
        {
            var combo = new FileComboBox();
            int changes = 0;
            combo.TextDataChanged += (s, e) => changes++;
            using (Form form = Host(combo))
            {
                string a = Path.Combine(_dir, "a.tif");
                combo.Add(a);
                combo.Add(Path.Combine(_dir, "b.txt"));
                // Contains and SelectedItem compare the full path strings that were added.
                Assert.True(combo.Contains(a));
                combo.SelectedItem = a;
                Assert.Equal(a, combo.SelectedItem);
                combo.Remove(a);
                // Removing one of the two entries leaves one.
                Assert.Equal(1, combo.Count);

                ComboBox box = Ui.Find<ComboBox>(combo, "cboFile");
                // Typing is simulated: the inner combo's text is set and its protected OnKeyPress
                // is invoked by reflection. ValidateChildren must then raise TextDataChanged
                // exactly once and pass the typed path to the outer control's Text.
                box.Text = Path.Combine(_dir, "typed.tif");
                typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(box, new object[] { new KeyPressEventArgs('x') });
                form.ValidateChildren();
                Assert.Equal(1, changes);
                Assert.Equal(Path.Combine(_dir, "typed.tif"), combo.Text);
            }
        }

        [Fact]
        public void BadRecordsDialogListsTheErrors()
        {
            var errors = new ErrorRecordsCollection("load.dlf") { new ErrorRecord("too few fields", "x|y", 2) };
            using (var dlg = new BadRecordsDlg(10, errors))
            {
                // Show and DoEvents let the dialog load and fill its boxes before they are read.
                dlg.Show();
                Application.DoEvents();
                // The raw record text goes in rtbData, and the collection's file name goes in
                // txtFile.
                Assert.Contains("x|y", Ui.Find<RichTextBox>(dlg, "rtbData").Text);
                Assert.Equal("load.dlf", Ui.Find<TextBox>(dlg, "txtFile").Text);
            }
        }
    
        [Fact]
        public void MessageBoxesAnswerAndBaseDlgLogsErrors()
        {
            string title = null;
            // Setting DialogResult on the shown message box closes it with No. Its title is
            // captured for the next check.
            Ui.WhenShown("MessageBoxForm", box =>
            {
                title = box.Text;
                box.DialogResult = DialogResult.No;
            });
            Assert.Equal(DialogResult.No, DisplayMessage.AskQuestion("Continue?", "Step"));
            // The box title must be what PrepareTitle makes from the caption passed to
            // AskQuestion.
            Assert.Equal(DisplayMessage.PrepareTitle("Step"), title);

            // With AppDisplaysUI off, ShowError must write to the library logger instead of
            // needing a shown box. The finally restores both statics for later tests and closes
            // the log before its file is read.
            Logger log = Logger.CreateLogger("Dlg", "1.0", _dir, LogLevel.Warning);
            PelvobexBase.PelvobexLogger = log;
            BaseDlg.AppDisplaysUI = false;
            try { BaseDlg.ShowError("disk full"); }
            finally { PelvobexBase.PelvobexLogger = null; BaseDlg.AppDisplaysUI = true; log.Close(); }
            Assert.Contains("disk full", File.ReadAllText(log.LogFile));
            var button = new PelvobexButton { Text = PelvobexButton.YesButtonText };
            // OnMouseEnter is protected, so it is invoked by reflection. The hovered button must
            // turn bold, and its text keeps the ampersand that marks Y as the access key.
            typeof(Control).GetMethod("OnMouseEnter", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(button, new object[] { EventArgs.Empty });
            Assert.True(button.Font.Bold);
            Assert.Equal("&Yes", button.Text);
        }

        // Reports the worker back on the dialog's thread, as WinForms' context does on a program's one
        // UI thread (Mono keeps that context's control on the first thread that made one: another test's).
        class DialogContext : System.Threading.SynchronizationContext
        {
            readonly Control _control;
            internal DialogContext(Control control) { _control = control; }
            /// <summary>
            /// BackgroundWorker reports progress and completion through Post, so BeginInvoke here
            /// runs those callbacks on the dialog's thread.
            /// </summary>
            public override void Post(System.Threading.SendOrPostCallback d, object state) { _control.BeginInvoke(d, state); }
        }

        /// <summary>
        /// Minimal progress dialog: its worker reports 50% and, when Fail is set, then throws.
        /// </summary>
        class CountDlg : MultithreadedProgressBaseDlg
        {
            internal bool Fail;

            protected override void OnLoad(object sender, EventArgs e)
            {
                // The context must be installed before RunWorkerAsync, because the worker captures
                // the current context when it starts.
                System.Threading.SynchronizationContext.SetSynchronizationContext(new DialogContext(this));
                Worker.RunWorkerAsync();
            }

            protected override void OnWorkerDoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
            {
                Worker.ReportProgress(50);
                if (Fail) throw new IOException("lost");
            }
        }

        [Fact]
        public void ProgressDialogRunsItsWorker()
        {
            // A worker that finishes must close the dialog with OK. One that throws must close it
            // with Abort, and the exception is kept in WorkerThreadException.
            using (var dlg = new CountDlg())
                Assert.Equal(DialogResult.OK, dlg.ShowDialog());
            using (var dlg = new CountDlg { Fail = true })
            {
                Assert.Equal(DialogResult.Abort, dlg.ShowDialog());
                Assert.IsType<IOException>(dlg.WorkerThreadException);
            }
        }
    }
}

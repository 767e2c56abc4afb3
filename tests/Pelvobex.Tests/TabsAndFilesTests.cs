/*
 * Exercises the viewer's File menu, tab strip and Help menu on small files made by Drawings. Each
 * test runs inside Ui.Run, opens an ImageView on its files, and triggers a command either by
 * clicking a menu item or by calling a private handler through reflection. It then checks the tab
 * titles, the files on disk, or registry values read back through ImageViewRegistry. Modal dialogs
 * are answered by handlers that Ui.WhenShown sets up before the click that shows them.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Pelvobex.Imager;
using Xunit;

namespace Pelvobex.Tests
{
    // File and tab commands of the File menu, the tab strip and the Help menu.
    public class TabsAndFilesTests
    {
        // Small CALS drawings named as given, in a fresh folder.
        static string[] Drawings(params string[] names)
        {
            // Each call makes its own folder, so names can repeat across calls without clashing.
            string dir = Ui.NewDir();
            // The image is 40 rows by 64 columns with a single black pixel at row 10, column 10,
            // so every drawing from a call has the same content.
            var image = new bool[40, 64];
            image[10, 10] = true;
            return names.Select(n =>
            {
                string p = Path.Combine(dir, n);
                // A .txt name gets plain text and any other name gets a raster file, so one list
                // can yield both kinds of tab.
                if (n.EndsWith(".txt")) File.WriteAllText(p, "notes"); else RasterFiles.WriteCal(p, image);
                return p;
            }).ToArray();
        }

        static string[] Titles(ImageView view)
        {
            // Tab titles in strip order; the tests compare them with bare file names.
            return view.tabControl.TabPages.Cast<TabPage>().Select(t => t.Text).ToArray();
        }

        // A left or right click at the middle of tab i's header.
        static MouseEventArgs AtTab(ImageView view, int i, MouseButtons button)
        {
            var r = view.tabControl.GetTabRect(i);
            // GetTabRect gives the header's bounds, and its centre point lands on tab i whatever
            // the tab's width.
            return new MouseEventArgs(button, 1, r.X + r.Width / 2, r.Y + r.Height / 2, 0);
        }

        static string Read(string key, string name)
        {
            // The registry wrapper is disposed right after the one read.
            using (var reg = new ImageViewRegistry())
                return reg.ReadLocalProfileString(key, name);
        }

        [Fact]
        public void CloseButtonFileCloseAndTabMenuCloseEachCloseTheSelectedTab()
        {
            Ui.Run(() =>
            {
                // Four tabs, so closing the third still leaves a tab on each side of it.
                ImageView view = Ui.Open(Drawings("a.cal", "b.cal", "c.cal", "d.cal"));
                view.tabControl.SelectedIndex = 2;
                Ui.Click(view, "toolStripButtonClose");
                Assert.Equal(new[] { "a.cal", "b.cal", "d.cal" }, Titles(view));
                // After the selected third tab is closed, the selection must move to the tab
                // before it, b.cal.
                Assert.Equal("b.cal", view.tabControl.SelectedTab.Text);
                view.tabControl.SelectedIndex = 0;
                Ui.Click(view, "fileMenuClose");
                // The tab selected after File, Close removes a.cal must be shown.
                Assert.True(view.tabControl.SelectedTab.Visible);
                Ui.Click(view, "imageContextMenuCloseTab");
                Assert.True(view.tabControl.SelectedTab.Visible);
                // The tab menu then closes b.cal, which had become selected, so only d.cal is
                // left.
                Assert.Equal(new[] { "d.cal" }, Titles(view));
                view.Close();
            });
        }

        [Fact]
        public void CloseAllClosesEveryTab()
        {
            Ui.Run(() =>
            {
                ImageView view = Ui.Open(Drawings("a.cal", "b.cal", "notes.txt"));
                // Close All must empty the strip, even with a text tab among the drawings.
                Ui.Click(view, "fileMenuCloseAll");
                Assert.Equal(0, view.tabControl.TabCount);
                view.Close();
            });
        }

        [Fact]
        public void ExitSavesTheSizeAndClearsTheCommandLineCellsItOwns()
        {
            Ui.Run(() =>
            {
                using (var reg = new ImageViewRegistry())
                    reg.WriteLocalProfileInt("Command Line", "firstInstance", Process.GetCurrentProcess().Id);
                ImageView view = Ui.Open(Drawings("a.cal"));
                // A width of 777 is read back from the Position key once the window has exited.
                view.Width = 777;
                Ui.Click(view, "exitToolStripMenuItem");
                Assert.True(view.IsDisposed);
                using (var reg = new ImageViewRegistry())
                {
                    Assert.Equal(777, reg.ReadProfileInt("Position", "Width", 0, true));
                    // The default of -1 tells a missing value apart from the reset value 0.
                    Assert.Equal(0, reg.ReadLocalProfileInt("Command Line", "firstInstance", -1));
                }
            });
        }

        [Fact]
        public void SortButtonOrdersTabsByNumberAndMonth()
        {
            Ui.Run(() =>
            {
                // The names mix numbered names, month names, and a .txt that shares a stem with a
                // .cal.
                ImageView view = Ui.Open(Drawings("dwg10.cal", "dwg2.cal", "Mar.cal", "dwg1.cal", "Jan.cal", "dwg2.txt"));
                Ui.Click(view, "toolStripSortButton");
                // Numbers sort by value, so dwg2 comes before dwg10. For the same stem, .cal comes
                // before .txt. Month names come after the numbered names, in calendar order.
                Assert.Equal(new[] { "dwg1.cal", "dwg2.cal", "dwg2.txt", "dwg10.cal", "Jan.cal", "Mar.cal" }, Titles(view));
                view.Close();

                // Sheets (group_bill_sheet_x_page_) go by page within their own group; a name of
                // fewer fields stays where it is.
                view = Ui.Open(Drawings("S_12_3_a_2_a.cal", "FB_12_3_x_1_a.cal", "A_1.cal", "FA_12_3_x_2_a.cal", "S_12_3_b_1_a.cal"));
                Ui.Click(view, "toolStripSortButton");
                // A_1.cal has too few fields and stays in front. FA and FB are separate groups and
                // keep name order although FB is page 1. Within group S, page 1 on sheet b comes
                // before page 2 on sheet a.
                Assert.Equal(new[] { "A_1.cal", "FA_12_3_x_2_a.cal", "FB_12_3_x_1_a.cal", "S_12_3_b_1_a.cal", "S_12_3_a_2_a.cal" }, Titles(view));
                view.Close();
            });
        }

        [Fact]
        public void AutoSortTabsSortsOnlyTheLatestGroup()
        {
            Ui.Run(() =>
            {
                ImageView view = Ui.Open(Drawings("z.cal", "s3.cal", "s1.cal", "s2.cal"));
                // Auto sort is a check item, and clicking it turns it on.
                var auto = Ui.Get<ToolStripMenuItem>(view, "autoSortTabsToolStripMenuItem");
                auto.PerformClick();
                Assert.True(auto.Checked);
                // The latest group is set to start at index 1, and tabSort is called directly: s3,
                // s1 and s2 are reordered while z.cal keeps its place in front.
                Ui.Set(view, "StartOfRemoteFileGroup", 1);
                Ui.Call(view, "tabSort");
                Assert.Equal(new[] { "z.cal", "s1.cal", "s2.cal", "s3.cal" }, Titles(view));
                view.Close();
            });
        }

        [Fact]
        public void DraggingATabHeaderMovesTheTab()
        {
            Ui.Run(() =>
            {
                ImageView view = Ui.Open(Drawings("a.cal", "b.cal", "c.cal"));
                view.tabControl.SelectedIndex = 2;
                // The handlers get points at tab centres, as a drag from tab 2 to tab 0 would;
                // c.cal moves to the front and the others shift right.
                Ui.Call(view, "tabControl_MouseDown", view.tabControl, AtTab(view, 2, MouseButtons.Left));
                Ui.Call(view, "tabControl_MouseUp", view.tabControl, AtTab(view, 0, MouseButtons.Left));
                Assert.Equal(new[] { "c.cal", "a.cal", "b.cal" }, Titles(view));
                // Dragging back from 0 to 2 puts c.cal last again and restores the first order.
                Ui.Call(view, "tabControl_MouseDown", view.tabControl, AtTab(view, 0, MouseButtons.Left));
                Ui.Call(view, "tabControl_MouseUp", view.tabControl, AtTab(view, 2, MouseButtons.Left));
                Assert.Equal(new[] { "a.cal", "b.cal", "c.cal" }, Titles(view));
                view.Close();
            });
        }

        [Fact]
        public void RightClickOnATabSelectsItAndShowsItsMenu()
        {
            Ui.Run(() =>
            {
                ImageView view = Ui.Open(Drawings("a.cal", "notes.txt", "b.cal"));
                // The top-window check of checkTopTimer, which needs the window manager's answer.
                Ui.Set(view, "isTopWindow", true);
                // A right click on tab 1 must select the text tab and show the text menu.
                Ui.Call(view, "TabControl_mouse_down", view.tabControl, AtTab(view, 1, MouseButtons.Right));
                Assert.Equal(1, view.tabControl.SelectedIndex);
                Assert.True(Ui.Get<ContextMenuStrip>(view, "textContextMenu").Visible);
                // Its Close Tab item removes the tab that was right-clicked.
                Ui.Click(view, "textContextCloseTab");
                Assert.Equal(new[] { "a.cal", "b.cal" }, Titles(view));
                // with every tab closed a right click on the strip shows nothing
                Ui.Click(view, "fileMenuCloseAll");
                Ui.Set(view, "debounceTimerFlag", false);
                // A right click near the corner of an empty strip must leave the image menu
                // hidden.
                Ui.Call(view, "TabControl_mouse_down", view.tabControl, new MouseEventArgs(MouseButtons.Right, 1, 10, 10, 0));
                Assert.False(Ui.Get<ContextMenuStrip>(view, "ImageContextMenu").Visible);
                view.Close();
            });
        }

        [Fact]
        public void SaveAsCopiesTheFileRenamesTheTabAndRemembersTheFolder()
        {
            Ui.Run(() =>
            {
                string[] files = Drawings("a.cal", "notes.txt");
                // The copies go into a subfolder, which Save As must then store as the last
                // folder.
                string dir = Path.Combine(Path.GetDirectoryName(files[0]), "out");
                Directory.CreateDirectory(dir);
                ImageView view = Ui.Open(files);
                // the last pass saves tab 0 onto the copy it now shows, replacing it when asked
                foreach (int i in new[] { 0, 1, 0 })
                {
                    view.tabControl.SelectedIndex = i;
                    // The targets are copy0.cal, copy1.txt and then copy0.cal again, which already
                    // exists on the third pass.
                    string target = Path.Combine(dir, "copy" + i + Path.GetExtension(files[i]));
                    string said = null;
                    // Only when the target already exists is the overwrite question answered Yes;
                    // a second message box after it would set said and fail the test.
                    if (File.Exists(target))
                        Ui.WhenShown("MessageBoxForm", f =>
                        {
                            f.DialogResult = DialogResult.Yes;
                            Ui.WhenShown("MessageBoxForm", g => { said = Ui.Get<string>(g, "msgbox_text"); g.Close(); });
                        });
                    Ui.WhenShown("DialogForm", f =>
                    {
                        // The file name box and the save button are private fields of FileDialog,
                        // read by reflection to type the path and press save.
                        var dlg = Ui.Get<SaveFileDialog>(view, "saveFileDialog1");
                        ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dlg)).Text = target;
                        ((Button)typeof(FileDialog).GetField("openSaveButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dlg)).PerformClick();
                    });
                    // The save dialog is modal, so the handler above fills it in while this click
                    // waits.
                    Ui.Click(view, "saveAsToolStripMenuItem");
                    Assert.Null(said);
                    // The copy must match the source byte for byte and the tab must take the
                    // copy's name, so on the third pass tab 0 saves copy0.cal onto itself.
                    Assert.Equal(File.ReadAllBytes(files[i]), File.ReadAllBytes(target));
                    Assert.Equal(Path.GetFileName(target), view.tabControl.SelectedTab.Text);
                }
                // a value the user hive alone holds is read after the machine's key, which lacks it
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"software\US Army PELVOBEX PMO\Imageview\Locations"))
                    key.SetValue("UserDir", dir);
                using (var reg = new ImageViewRegistry())
                {
                    // LastDir must be the out folder where the copies were saved.
                    Assert.Equal(dir, reg.ReadProfileString("Locations", "LastDir", false));
                    Assert.Equal(dir, reg.ReadProfileString("Locations", "UserDir", false));
                }
                view.Close();
            });
        }

        [Fact]
        public void RecentFileListKeepsOpenedFilesReopensThemAndDropsMissingOnes()
        {
            Ui.Run(() =>
            {
                string[] files = Drawings("m1.cal", "m2.cal");
                ImageView view = Ui.Open(files);
                // The file opened last leads the list: m2 came after m1, so it is File0.
                Assert.Equal(files[1], Read("Recent File List", "File0"));
                Assert.Equal(files[0], Read("Recent File List", "File1"));
                Ui.Click(view, "fileMenuCloseAll");
                view.Close();

                // A new window reads the list back from the registry.
                view = Ui.Open();
                var recent = Ui.Get<ToolStripMenuItem>(view, "fileMenuRecentFileList");
                // Item 1 of the drop-down is the second entry, shown as 2 and the path of m1.
                Assert.Equal("2 " + files[0], recent.DropDownItems[1].Text);
                recent.DropDownItems[1].PerformClick();
                Assert.Equal(new[] { "m1.cal" }, Titles(view));
                // Reopening m1 moves it to the top of the list, File0.
                Assert.Equal(files[0], Read("Recent File List", "File0"));

                // The list is now m1 then m2, so item 1 names the file deleted here.
                File.Delete(files[1]);
                string message = null;
                Ui.WhenShown("MessageBoxForm", f => { message = Ui.Get<string>(f, "msgbox_text"); f.Close(); });
                recent.DropDownItems[1].PerformClick();
                // The click must report the missing file and remove it from both the menu and
                // File1.
                Assert.Contains("not found", message);
                Assert.DoesNotContain(recent.DropDownItems.Cast<ToolStripItem>(), i => i.Text.EndsWith(files[1]));
                Assert.NotEqual(files[1], Read("Recent File List", "File1"));
                view.Close();
            });
        }

        [Fact]
        public void SendSavesAMailDraftWithTheTabsFileAttached()
        {
            Ui.Run(() =>
            {
                string[] files = Drawings("send.cal");
                // Drafts land in this folder under the temp path. The one written since start,
                // which is moved back one second for timestamp rounding, belongs to this test, and
                // Single fails if there are none or several.
                string outbox = Path.Combine(Path.GetTempPath(), "Outlook");
                DateTime start = DateTime.Now.AddSeconds(-1);
                ImageView view = Ui.Open(files);
                Ui.Click(view, "sendToolStripMenuItem");
                string draft = Directory.GetFiles(outbox, "draft-*.eml").Single(f => File.GetLastWriteTime(f) >= start);
                string mail = File.ReadAllText(draft);
                Assert.Contains("filename=\"send.cal\"", mail);
                // InsertLineBreaks wraps the base64 text at 76 characters, so the encoded
                // attachment must appear verbatim in the mail.
                Assert.Contains(Convert.ToBase64String(File.ReadAllBytes(files[0]), Base64FormattingOptions.InsertLineBreaks), mail);
                view.Close();
            });
        }

        [Fact]
        public void SetFileAssociationsAssociatesAndReleasesTheCheckedTypes()
        {
            Ui.Run(() =>
            {
                ImageView view = Ui.Open();
                // The first pass checks item 1 and the second unchecks it; each pass first asserts
                // that the item starts in the opposite state.
                foreach (bool check in new[] { true, false })
                {
                    Ui.WhenShown("FileExtensionsDialog", f =>
                    {
                        var list = (CheckedListBox)f.Controls["typeList"];
                        // The dialog lists 23 file types.
                        Assert.Equal(23, list.Items.Count);
                        Assert.Equal(!check, list.GetItemChecked(1));
                        list.SetItemChecked(1, check);
                        ((Button)f.Controls["okButton"]).PerformClick();
                    });
                    Ui.Click(view, "fileMenuSetFileAssociations");
                    using (var reg = new ImageViewRegistry())
                    using (RegistryKey cal = (reg.IsAdmin ? Registry.LocalMachine : Registry.CurrentUser).OpenSubKey(@"Software\Classes\.cal"))
                    {
                        // When associated, the .cal key's default value is ImageView.cal; when
                        // released, the key or its value is absent.
                        Assert.Equal(check ? "ImageView.cal" : null, cal == null ? null : cal.GetValue(""));
                        // The CALS MIME setting follows the check as 1 or 0.
                        Assert.Equal(check ? 1 : 0, reg.ReadProfileInt("MIME Types", "CALS Type 1 MIME", 0, true));
                    }
                }
                view.Close();
            });
        }

        [Fact]
        public void AboutShowsTheLicenceMessageAndTheVersion()
        {
            Ui.Run(() =>
            {
                ImageView view = Ui.Open();
                string text = null;
                // All the about box's control texts are joined with |, so both checks search one
                // string.
                Ui.WhenShown("AboutBox", f => { text = string.Join("|", f.Controls.Cast<Control>().Select(c => c.Text)); f.Close(); });
                Ui.Click(view, "aboutImageViewToolStripMenuItem");
                Assert.Contains("Not Licensed", text);
                // The version shown must be the assembly's informational version.
                Assert.Contains("Version " + typeof(ImageView).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion, text);
                view.Close();
            });
        }

        [Fact]
        public void HelpOpensTheHelpFileBesideTheProgram()
        {
            Ui.Run(() =>
            {
                // A temp folder holding help/ImageView.chm is made, and productPath is pointed at
                // an ImageView.exe path inside it, so the help file lies beside that path.
                string dir = Path.GetDirectoryName(Drawings("x.cal")[0]);
                Directory.CreateDirectory(Path.Combine(dir, "help"));
                File.WriteAllText(Path.Combine(dir, "help", "ImageView.chm"), "");
                string program = ImageHelper.productPath;
                ImageHelper.productPath = Path.Combine(dir, "ImageView.exe");
                try
                {
                    ImageView view = Ui.Open();
                    // The help window is cleared first, so a non-null window afterwards shows that
                    // the click opened help.
                    ImageHelper._helpWindow = null;
                    Ui.Click(view, "helpToolStripMenuItem");
                    Assert.NotNull(ImageHelper._helpWindow);
                    view.Close();
                }
                finally
                {
                    // Restored in finally, so later tests see the earlier path even when an
                    // assertion fails.
                    ImageHelper.productPath = program;
                }
            });
        }
    }
}

/*
 * Drives the ImageViewInit installer three ways and reads back what it leaves in the registry.
 * With /x it registers open, print and printto commands for every extension in the installer's
 * FileExtList, plus a printer orientation and an App Paths entry. An interactive run answers each
 * dialog in turn, and the chosen type, MIME flag, AdminOnly and CAL rotation are checked. A
 * separate /u process removes the viewer's classes and locations but keeps an extension another
 * program owns. Dispose deletes the Imageview key from both hives after each test.
 */
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using PELVOBEX.PO.ImageViewInit;
using Xunit;
using Installer = PELVOBEX.PO.ImageViewInit.ImageViewRegistry;

namespace Pelvobex.Tests
{
    public class InstallerTests : System.IDisposable
    {
        /// <summary>
        /// Root of the installer's settings, used under both LocalMachine and CurrentUser; Dispose
        /// deletes it whole from each.
        /// </summary>
        const string Base = @"Software\US Army PELVOBEX PMO\Imageview";

        // The settings written here (printer, rotation, AdminOnly) would steer the other tests.
        public void Dispose()
        {
            // The false argument keeps DeleteSubKeyTree from throwing when a test never created
            // the key.
            Registry.LocalMachine.DeleteSubKeyTree(Base, false);
            Registry.CurrentUser.DeleteSubKeyTree(Base, false);
        }

        [Fact]
        public void InstallRegistersTheViewerForEveryType()
        {
            // Constructing and disposing the installer with /x, without showing it, is enough to
            // write every entry checked below.
            Ui.Run(() => new ImageViewInit(new[] { "/x" }).Dispose());
            foreach (string ext in new Installer().FileExtList)
            {
                string shell = @"Software\Classes\ImageView." + ext + @"\shell\";
                // Each open command ends with the quoted viewer path and the quoted "%1"; print
                // appends /p after the file and printto ends with " /pt ".
                Assert.EndsWith("ImageView.exe\" \"%1\"", (string)value(shell + @"open\command", ""));
                Assert.EndsWith("\"%1\"/p ", (string)value(shell + @"print\command", ""));
                Assert.EndsWith(" /pt ", (string)value(shell + @"printto\command", ""));
            }
            Assert.Equal(3, value(Base + @"\Printer Settings", "Orientation"));
            Assert.NotNull(value(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\ImageView.exe", "Path"));
        }

        [Fact]
        public void SetUpAsksInTurnAndStoresTheAnswers()
        {
            Ui.Run(() =>
            {
                // The answers given here are what the asserts after the run read back: item 10 of
                // the type list, the AutoPrint choice and "Left" for CalDefault.
                Ui.WhenShown("FileExtensionsDialog", d => { Ui.Get<CheckedListBox>(d, "typeList").SetItemChecked(10, true); press(d, "OK"); });
                // Two message boxes come in a row; the Yes handler is registered only inside the
                // OK one, so the first box gets OK and the second gets Yes.
                Ui.WhenShown("MessageBoxForm", net => { press(net, "OK"); Ui.WhenShown("MessageBoxForm", q => press(q, "Yes")); });
                Ui.WhenShown("AutoPrint", a => { Ui.Get<CheckedListBox>(a, "typeList").SetItemChecked(1, true); press(a, "OK"); });
                Ui.WhenShown("RotateDefaults", r => { ((ComboBox)r.Controls["CalDefault"]).SelectedItem = "Left"; press(r, "OK"); });
                // With no arguments the installer asks in turn; Pump waits up to 30 s for the form
                // to dispose itself after the last dialog.
                var init = new ImageViewInit(new string[0]);
                init.Show();
                Assert.True(Ui.Pump(() => init.IsDisposed, 30000));
            });
            Assert.Equal(1, new Installer().ReadProfileInt("MIME Types", "Tiled Group 4 MIME", 0));
            Assert.Equal("ImageView.calplot", value(@"Software\Classes\.calplot", ""));
            Assert.Equal(1, value(Base + @"\Settings", "AdminOnly"));
            // The rotation is read through the viewer's own registry class, so the value must be
            // stored where ImageView looks for it.
            using (var viewer = new Pelvobex.Imager.ImageViewRegistry())
                Assert.Equal("Left", viewer.ReadProfileString("Settings", "CalDefault", true));
        }

        [Fact]
        public void UninstallRemovesTheViewerAndTheTypesItOwns()
        {
            // The viewer is installed first so the uninstall has entries to remove.
            Ui.Run(() => new ImageViewInit(new[] { "/x" }).Dispose());
            // All three extensions are pointed at a foreign class; .bmp is then marked in MIME
            // Types and .tifplot is a plot type, while .cal is neither.
            foreach (string ext in new[] { "cal", "bmp", "tifplot" })
                using (RegistryKey k = Registry.LocalMachine.CreateSubKey(@"Software\Classes\." + ext))
                    k.SetValue("", "Other." + ext);
            using (RegistryKey k = Registry.CurrentUser.CreateSubKey(Base + @"\MIME Types"))
                k.SetValue("Bitmap MIME", 1);
            // The uninstall runs as its own mono process, is killed after 30 s, and must have
            // exited with code 0.
            string exe = Ui.Exe("003_PELVOBEXPOImageViewInit", "ImageViewInit.exe");
            using (Process p = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" /u") { UseShellExecute = false }))
            {
                if (!p.WaitForExit(30000))
                    p.Kill();
                Assert.True(p.HasExited && p.ExitCode == 0);
            }
            Assert.Null(Registry.LocalMachine.OpenSubKey(@"Software\Classes\ImageView.cal"));
            Assert.Null(Registry.LocalMachine.OpenSubKey(Base + @"\Locations"));
            // Someone else's type stays; one marked in MIME Types and every plot type go.
            Assert.Equal("Other.cal", value(@"Software\Classes\.cal", ""));
            Assert.Null(value(@"Software\Classes\.bmp", ""));
            Assert.Null(value(@"Software\Classes\.tifplot", ""));
        }

        /// <summary>
        /// Reads only from LocalMachine and gives null for a missing key, so asserts can check that
        /// a key is gone.
        /// </summary>
        static object value(string key, string name)
        {
            using (RegistryKey k = Registry.LocalMachine.OpenSubKey(key))
                return k == null ? null : k.GetValue(name);
        }

        /// <summary>
        /// First throws InvalidOperationException when the form has no button with exactly this
        /// text.
        /// </summary>
        static void press(Form form, string button)
        {
            form.Controls.OfType<Button>().First(b => b.Text == button).PerformClick();
        }
    }
}

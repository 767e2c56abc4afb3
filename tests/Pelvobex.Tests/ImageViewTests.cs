/*
 * Runs ImageView's entry point through the Ui helper and checks two start-ups. A plain launch
 * shows the main window with a filled status-bar date and four top-level menus. The /U switch,
 * answered No in the licence dialog, deletes the licence folder. Each dialog or window handler is
 * registered with Ui.WhenShown before Ui.Main runs, so it acts on the form when it appears.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Pelvobex.Imager;
using Xunit;

namespace Pelvobex.Tests
{
    public class ImageViewTests
    {
        [Fact]
        public void ProgramOpensTheMainWindowWithItsMenusAndClock()
        {
            Ui.Run(() =>
            {
                string date = null;
                int menus = 0;
                Ui.WhenShown("ImageView", f =>
                {
                    var view = (ImageView)f;
                    date = Ui.Get<ToolStripStatusLabel>(view, "toolStripStatusDate").Text;
                    menus = Ui.Get<MenuStrip>(view, "menuStrip1").Items.Count;
                    // Closing the window lets Ui.Main return, so the values caught here are
                    // checked after it.
                    f.Close();
                });
                Ui.Main();
                Assert.False(string.IsNullOrEmpty(date));
                Assert.Equal(4, menus);
            });
        }

        [Fact]
        public void UninstallSwitchOffersToRemoveTheLicence()
        {
            // A licence file is put in the common application data folder first, so /U has
            // something to offer to remove.
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Pelvobex", "ImageView");
            Directory.CreateDirectory(path);
            File.WriteAllText(Path.Combine(path, "ImageView.license"), "code");
            Ui.Run(() =>
            {
                // Answering No in the retain-licence dialog leads to the whole ImageView folder
                // being removed, which the assert after the run checks.
                Ui.WhenShown("RetainLicenseDlg", f => f.DialogResult = DialogResult.No);
                Ui.Main("/U");
            });
            Assert.False(Directory.Exists(path));
        }
    }
}

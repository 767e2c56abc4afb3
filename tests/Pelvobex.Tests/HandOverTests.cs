using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Pelvobex.Imager;
using Xunit;

namespace Pelvobex.Tests
{
    public class HandOverTests
    {
        [Fact]
        public void ASecondLaunchHandsItsFileToTheRunningWindow()
        {
            string dir = Ui.NewDir();
            string a = Path.Combine(dir, "a.cal"), b = Path.Combine(dir, "b.cal");
            RasterFiles.WriteCal(a, new bool[8, 8]);
            RasterFiles.WriteCal(b, new bool[8, 8]);
            // The two programs get an X display of their own: the windows this test process leaves
            // titled "ImageView" would count as another running ImageView.
            string display = ":" + (200 + Process.GetCurrentProcess().Id % 500);
            Process xvfb = Process.Start("Xvfb", display + " -nolisten tcp -screen 0 1024x768x24");
            Process master = null, client = null;
            try
            {
                Assert.True(wait(() => File.Exists("/tmp/.X11-unix/X" + display.Substring(1))));
                master = start(a, display);
                // The master is up once it holds firstInstance and has freed the id cell.
                Assert.True(wait(() => cell("firstInstance") == master.Id && cell("id") == 0));
                client = start(b, display);
                Assert.True(client.WaitForExit(30000));
                // The master opens the handed file: it heads the master's recent-file list.
                Assert.True(wait(() => b == recent()));
                Assert.False(master.HasExited);
            }
            finally
            {
                foreach (Process p in new[] { client, master, xvfb })
                    if (p != null && !p.HasExited)
                        p.Kill();
                using (var reg = new ImageViewRegistry())
                {
                    reg.WriteLocalProfileInt("Command Line", "firstInstance", 0);
                    reg.WriteLocalProfileInt("Command Line", "id", 0);
                }
            }
        }

        // ImageView.exe as built, beside its user32 stand-in, started on a file as the shell does.
        static Process start(string file, string display)
        {
            string exe = Ui.Exe("002_PelvobexImager", "ImageView.exe");
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" \"" + file + "\"") { UseShellExecute = false };
            info.EnvironmentVariables["DISPLAY"] = display;
            return Process.Start(info);
        }

        static int cell(string name)
        {
            using (var reg = new ImageViewRegistry())
                return reg.ReadLocalProfileInt("Command Line", name, -1);
        }

        static string recent()
        {
            using (var reg = new ImageViewRegistry())
                return reg.ReadLocalProfileString("Recent File List", "File0");
        }

        static bool wait(Func<bool> done)
        {
            for (int i = 0; i < 300 && !done(); i++)
                Thread.Sleep(100);
            return done();
        }
    }
}

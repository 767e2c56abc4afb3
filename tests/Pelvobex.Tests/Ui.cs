using System;
using System.IO;
using System.Reflection;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Pelvobex.Imager;

// Mono's WinForms runs one message queue per process: the tests that show forms take turns.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Pelvobex.Tests
{
    // Drives the program's forms from a test (an STA thread, a pumped message loop, modal dialogs);
    // finds the built programs and makes fresh folders.
    static class Ui
    {
        // Runs body on its own STA thread, as WinForms wants, and rethrows what it threw.
        public static void Run(Action body)
        {
            Exception failure = null;
            var thread = new Thread(() => { try { body(); } catch (Exception e) { failure = e; } });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (failure != null)
                throw new Exception(failure.Message, failure);
        }

        // Pumps the message loop until done() holds or ms pass; returns done().
        public static bool Pump(Func<bool> done, int ms = 10000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return done();
        }

        // Shows ImageView on the given files, as Program starts it, and waits for their tabs.
        public static ImageView Open(params string[] files)
        {
            var view = new ImageView(files, false);
            view.Show();
            Pump(() => view.tabControl.TabCount >= files.Length);
            return view;
        }

        // Runs ImageView's Program.Main on args, as a start from the shell does.
        public static void Main(params string[] args)
        {
            typeof(ImageView).Assembly.GetType("Pelvobex.Imager.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
        }

        // The path of a program as built in the same configuration as the tests (e.g. "002_PelvobexImager", "ImageView.exe").
        public static string Exe(string project, string name)
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');
            return Path.Combine(bin, "..", "..", "..", "..", "..", project, "bin", Path.GetFileName(Path.GetDirectoryName(bin)), "net48", name);
        }

        // A fresh empty folder under the temporary path.
        public static string NewDir()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        }

        // A private field of the form (the designer's controls, the view state).
        public static T Get<T>(object owner, string field)
        {
            return (T)owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        // Clicks the form's menu or tool strip item of that field name.
        public static void Click(object owner, string item)
        {
            Get<ToolStripItem>(owner, item).PerformClick();
        }

        // Sets a private field of the form (e.g. a state a window manager would set).
        public static void Set(object owner, string field, object value)
        {
            owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(owner, value);
        }

        // Calls a private method of the form, e.g. an event handler with its sender and event.
        public static void Call(object owner, string method, params object[] args)
        {
            owner.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(owner, args);
        }

        // Runs act on the first visible form of the given type once it is up (e.g. inside ShowDialog).
        public static void WhenShown(string formType, Action<Form> act)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == formType && f.Visible);
                if (form == null) return;
                timer.Stop();
                act(form);
            };
            timer.Start();
        }

        // The control of that name anywhere inside parent.
        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }
    }
}

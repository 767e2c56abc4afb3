/*
 * Checks the licence verifier, its dialogs, the machine fingerprint and the cipher. Each instance
 * uses a random application name, so registry keys, licence folders and trace logs made by one
 * test aren't seen by another. Modal dialogs are answered through WhenShown. It catches an
 * exception thrown inside a dialog's handler into _failure and closes the form, so the test can
 * assert on it after the blocking call returns.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Pelvobex.Secure;
using Xunit;

namespace Pelvobex.Tests
{
    [Collection("WinForms")]
    public class LicenceTests
    {
        /// <summary>
        /// Parent registry path for the verifier keys the tests create.
        /// </summary>
        const string RegKey = @"Software\Pelvobex Tests\Licence";
        /// <summary>
        /// Eight hex characters of a GUID make the application name unique for each test instance.
        /// </summary>
        readonly string _app = "LicenceTest" + Guid.NewGuid().ToString("N").Substring(0, 8);
        Exception _failure;

        Verifier NewVerifier()
        {
            return new Verifier(_app, "1.0", RegKey, "<LICENSE_VERIFIER_CODE>");
        }

        // Ui.WhenShown, keeping a failure inside the dialog's loop for the test to see.
        void WhenShown(string formType, Action<Form> act)
        {
            Ui.WhenShown(formType, form =>
            {
                try { act(form); }
                catch (Exception ex) { _failure = ex; form.Close(); }
            });
        }

        [Fact]
        public void SilentVerifyWithoutLicenceRefuses()
        {
            // Verify(true) shows no dialog: without a licence it must throw at once with a "not
            // licensed" message.
            var ex = Assert.Throws<VerifyException>(() => NewVerifier().Verify(true));
            Assert.Contains("not licensed", ex.Message);
        }

        [Fact]
        public void VerifyTracesWhenTheRegistryAsks()
        {
            // A trace value of "1" in the application's own key under LocalMachine turns tracing
            // on, and writing there needs rights to that hive. The finally deletes the key even if
            // the assertion fails.
            string key = RegKey + "\\" + _app;
            using (RegistryKey reg = Registry.LocalMachine.CreateSubKey(key))
                reg.SetValue("trace", "1");
            int listeners = Trace.Listeners.Count;
            try
            {
                Assert.Throws<VerifyException>(() => new Verifier(_app, "1.0", key, "<LICENSE_VERIFIER_CODE>").Verify(true));
            }
            finally { Registry.LocalMachine.DeleteSubKeyTree(key); }

            // The verifier must remove the trace listener it added and leave exactly one trace log
            // named after the application in the temp folder.
            Assert.Equal(listeners, Trace.Listeners.Count);
            string log = Directory.GetFiles(Path.GetTempPath(), _app + "-Verifier_*.log").Single();
            Assert.Contains("is not licensed", File.ReadAllText(log));
            File.Delete(log);
        }

        [Fact]
        public void LicenceDialogRefusesABadCode()
        {
            string error = null;
            WhenShown("LicenseDlg", form =>
            {
                // A bad code must keep the dialog open and fill lblError. Closing the dialog then
                // makes Verify fail with "cancelled".
                Ui.Find<TextBox>(form, "txtCode").Text = "BADCODE1";
                Ui.Find<Button>(form, "btnOk").PerformClick();
                error = Ui.Find<Label>(form, "lblError").Text;
                Assert.True(form.Visible);
                form.Close();
            });

            var ex = Assert.Throws<VerifyException>(() => NewVerifier().Verify(false));
            Assert.Null(_failure);
            Assert.False(string.IsNullOrEmpty(error));
            Assert.Contains("cancelled", ex.Message);
        }

        [Fact]
        public void OptionalRemoveAsksAndRemovesOnNo()
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Pelvobex", _app);
            Directory.CreateDirectory(path);
            File.WriteAllText(Path.Combine(path, _app + ".license"), "code");

            // Answering Yes keeps the licence folder, and answering No deletes it.
            WhenShown("RetainLicenseDlg", form => form.DialogResult = DialogResult.Yes);
            NewVerifier().OptionalRemove();
            Assert.True(Directory.Exists(path));

            WhenShown("RetainLicenseDlg", form => form.DialogResult = DialogResult.No);
            NewVerifier().OptionalRemove();
            Assert.Null(_failure);
            Assert.False(Directory.Exists(path));

            WhenShown("RetainLicenseDlg", form => form.DialogResult = DialogResult.Yes);
            // RetainLicense returns true when Yes is answered.
            Assert.True(Verifier.RetainLicense(_app, "Uninstall"));
        }

        [Fact]
        public void ExpirationWarningNamesTheRemainingDays()
        {
            // Seven remaining days must appear in the message, and the application name in the
            // title.
            var data = new AppData(_app, RegKey, "<LICENSE_VERIFIER_CODE>", "1.0", null) { RemainingDays = 7 };
            using (var dlg = new ExpirationDlg(data))
            {
                dlg.Show();
                Assert.Contains("7 days", Ui.Find<RichTextBox>(dlg, "rtbMsg").Text);
                Assert.Contains(_app, dlg.Text);
            }
        }

        [Fact]
        public void FingerprintIsStableForTheMachineAndDiffersByApplication()
        {
            // The same inputs must give the same value, and another application name a different
            // one.
            string value = Fingerprint.Value(_app, RegKey);
            Assert.Equal(value, Fingerprint.Value(_app, RegKey));
            Assert.NotEqual(value, Fingerprint.Value(_app + "2", RegKey));
        }

        [Fact]
        public void CipherRoundTripsAndRejectsGarbage()
        {
            using (var cipher = new Cipher(RegKey, "Test License"))
            {
                string encrypted = cipher.Encrypt("some text");
                Assert.NotEqual("some text", encrypted);
                Assert.Equal("some text", cipher.Decrypt(encrypted));
                // Text that isn't Base64 must raise VerifyException rather than a format error.
                Assert.Throws<VerifyException>(() => cipher.Decrypt("not base64!"));
            }
        }
    }
}

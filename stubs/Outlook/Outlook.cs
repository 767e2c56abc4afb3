// Stands in for Microsoft.Office.Interop.Outlook, the COM interop assembly of Microsoft Outlook:
// only the members ImageView's Send command calls. Display does not open Outlook's mail window;
// it saves the mail as an unsent draft (MIME, attachments in base64) in the folder Outlook
// under the temporary folder (%TEMP%\Outlook, $TMPDIR/Outlook or /tmp/Outlook), where a mail
// program opens it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Microsoft.Office.Interop.Outlook {
    public enum OlItemType {
        olMailItem = 0
    }

    public class Application {
        public object CreateItem(OlItemType ItemType) {
            return new MailItem();
        }
    }

    public class MailItem {
        private Attachments attachments = new Attachments();

        public Attachments Attachments {
            get { return attachments; }
        }

        /// <summary>
        /// Saves the mail as draft-*.eml in the Outlook folder under the temporary folder.
        /// </summary>
        public void Display(object Modal) {
            string folder = Path.Combine(Path.GetTempPath(), "Outlook");
            Directory.CreateDirectory(folder);
            StringBuilder mail = new StringBuilder();
            mail.Append("X-Unsent: 1\r\nMIME-Version: 1.0\r\nSubject: \r\n");
            mail.Append("Content-Type: multipart/mixed; boundary=\"part\"\r\n\r\n");
            mail.Append("--part\r\nContent-Type: text/plain; charset=utf-8\r\n\r\n\r\n");
            foreach (string file in attachments.Files) {
                string name = Path.GetFileName(file);
                mail.Append("--part\r\nContent-Type: application/octet-stream; name=\"" + name + "\"\r\n");
                mail.Append("Content-Transfer-Encoding: base64\r\n");
                mail.Append("Content-Disposition: attachment; filename=\"" + name + "\"\r\n\r\n");
                mail.Append(Convert.ToBase64String(File.ReadAllBytes(file), Base64FormattingOptions.InsertLineBreaks));
                mail.Append("\r\n");
            }
            mail.Append("--part--\r\n");
            File.WriteAllText(Path.Combine(folder, "draft-" + DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + ".eml"), mail.ToString());
        }
    }

    public class Attachments {
        internal List<string> Files = new List<string>();

        /// <summary>
        /// Attaches the file whose path is Source.
        /// </summary>
        public void Add(object Source, object Type, object Position, object DisplayName) {
            Files.Add((string)Source);
        }
    }
}

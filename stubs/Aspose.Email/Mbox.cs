// Stand-in for Aspose.Email's MboxStorageWriter and MboxrdStorageWriter: a small working replacement
// that frames MimeKit's message text in the mboxrd format.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Aspose.Email.Storage.Mbox
{
    /// <summary>Writes mails one after another into an mbox file.</summary>
    public abstract class MboxStorageWriter : IDisposable
    {
        public abstract void WriteMessage(MailMessage message);

        public virtual void Dispose()
        {
        }
    }

    /// <summary>
    /// mboxrd: each message starts with a "From sender asctime" line, lines matching ^>*From  get one more
    /// '>', and a blank line follows each message. Line ends are LF.
    /// </summary>
    public class MboxrdStorageWriter : MboxStorageWriter
    {
        private static readonly Regex FromLine = new Regex("^>*From ", RegexOptions.Multiline);
        private Stream stream;

        /// <summary>Creates or truncates the file; leaveOpen has no meaning for a path.</summary>
        public MboxrdStorageWriter(string fileName, bool leaveOpen)
        {
            stream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read);
        }

        public override void WriteMessage(MailMessage message)
        {
            if (stream == null) throw new ObjectDisposedException(GetType().Name);
            MailAddress from = MailComposer.Originator(message);
            string sender = from != null && from.Address.Length > 0 ? from.Address : "MAILER-DAEMON";
            DateTime date = (message.Date == DateTime.MinValue ? DateTime.Now : message.Date).ToUniversalTime();
            string separator = string.Format(CultureInfo.InvariantCulture, "From {0} {1:ddd MMM} {2,2} {1:HH:mm:ss yyyy}\n", sender, date, date.Day);

            string text = Encoding.ASCII.GetString(MailComposer.ToMimeBytes(message, false));
            text = FromLine.Replace(text, ">$0");
            if (!text.EndsWith("\n")) text += "\n";
            byte[] bytes = Encoding.ASCII.GetBytes(separator + text + "\n");
            stream.Write(bytes, 0, bytes.Length);
        }

        public override void Dispose()
        {
            if (stream != null) stream.Dispose();
            stream = null;
        }
    }
}

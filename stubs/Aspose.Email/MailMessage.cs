// Stand-in for Aspose.Email's MailMessage, HeaderCollection and the SaveOptions family: a small
// working replacement that writes EML through MimeKit, MSG through MsgKit and HTML by itself.
using System;
using System.Collections.Generic;
using System.Text;

namespace Aspose.Email
{
    /// <summary>A mail as the program builds it: addresses, dates, bodies, views and attachments.</summary>
    public class MailMessage
    {
        private string body;

        public MailMessage()
        {
            To = new MailAddressCollection();
            CC = new MailAddressCollection();
            Bcc = new MailAddressCollection();
            Headers = new HeaderCollection();
            AlternateViews = new AlternateViewCollection();
            Attachments = new AttachmentCollection();
        }

        public string Subject { get; set; }

        public MailAddress From { get; set; }

        public MailAddress Sender { get; set; }

        public MailAddressCollection To { get; set; }

        public MailAddressCollection CC { get; set; }

        public MailAddressCollection Bcc { get; set; }

        /// <summary>The sent date; DateTime.MinValue while unset (no Date header is written then).</summary>
        public DateTime Date { get; set; }

        public bool IsDraft { get; set; }

        public bool IsBodyHtml { get; set; }

        public string HtmlBody { get; set; }

        /// <summary>The plain text body; derived from the HTML body when none was set.</summary>
        public string Body
        {
            get { return string.IsNullOrEmpty(body) ? MailComposer.Resolve(this).Text : body; }
            set { body = value; }
        }

        /// <summary>Kept for the caller; the text parts are always written in UTF-8, which holds every character.</summary>
        public Encoding BodyEncoding { get; set; }

        public HeaderCollection Headers { get; private set; }

        public AlternateViewCollection AlternateViews { get; private set; }

        public AttachmentCollection Attachments { get; private set; }

        internal string ExplicitBody
        {
            get { return body; }
        }

        /// <summary>Writes the mail as EML (DefaultEml), Outlook MSG (DefaultMsg) or an HTML page (DefaultHtml).</summary>
        public void Save(string path, SaveOptions options)
        {
            if (options is MsgSaveOptions) MailComposer.SaveMsg(this, path);
            else if (options is HtmlSaveOptions) MailComposer.SaveHtml(this, path);
            else MailComposer.SaveEml(this, path);
        }
    }

    /// <summary>Extra raw header lines of a mail.</summary>
    public class HeaderCollection
    {
        internal readonly List<KeyValuePair<string, string>> Items = new List<KeyValuePair<string, string>>();

        public void Add(string name, string value)
        {
            Items.Add(new KeyValuePair<string, string>(name, value ?? string.Empty));
        }
    }

    /// <summary>Chooses the file format of a Save call.</summary>
    public class SaveOptions
    {
        internal SaveOptions()
        {
        }

        public static SaveOptions DefaultEml
        {
            get { return new EmlSaveOptions(); }
        }

        public static SaveOptions DefaultMsg
        {
            get { return new MsgSaveOptions(); }
        }

        public static SaveOptions DefaultHtml
        {
            get { return new HtmlSaveOptions(); }
        }
    }

    /// <summary>Selects EML (RFC 5322 / MIME) output.</summary>
    public class EmlSaveOptions : SaveOptions
    {
    }

    /// <summary>Selects Outlook .msg output.</summary>
    public class MsgSaveOptions : SaveOptions
    {
    }

    /// <summary>Selects an HTML page holding the mail's headers (in its head) and body.</summary>
    internal sealed class HtmlSaveOptions : SaveOptions
    {
    }
}

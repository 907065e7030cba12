// Stand-in for Aspose.Email's MapiMessage, MapiAttachment and the MAPI conversion options: a small
// working replacement that keeps a self-contained copy of the MailMessage and reads its properties from it.
using System;
using System.Collections.ObjectModel;
using System.IO;

namespace Aspose.Email.Mapi
{
    /// <summary>A mail in MAPI form. FromMailMessage takes a copy, so the source may change or be disposed.</summary>
    public class MapiMessage
    {
        private readonly MailMessage mail;

        private MapiMessage(MailMessage mail)
        {
            this.mail = mail;
            MailParts parts = MailComposer.Resolve(mail);
            Attachments = new MapiAttachmentCollection();
            foreach (Attachment file in parts.Files) Attachments.Add(new MapiAttachment(file.Name, file.Data));
        }

        public static MapiMessage FromMailMessage(MailMessage message, MapiConversionOptions options)
        {
            return new MapiMessage(MailComposer.Normalize(message));
        }

        /// <summary>A new MailMessage with the same headers, one HTML view with its inline images, and the files as attachments.</summary>
        public MailMessage ToMailMessage(MailConversionOptions options)
        {
            return MailComposer.Normalize(mail);
        }

        public void Save(string path, SaveOptions options)
        {
            mail.Save(path, options);
        }

        /// <summary>The mail's Date (DateTime.MinValue when it had none).</summary>
        public DateTime DeliveryTime
        {
            get { return mail.Date; }
        }

        public string Subject
        {
            get { return mail.Subject; }
        }

        /// <summary>The originator's SMTP address, or null when it has none.</summary>
        public string SenderEmailAddress
        {
            get
            {
                MailAddress from = MailComposer.Originator(mail);
                return from == null || from.Address.Length == 0 ? null : from.Address;
            }
        }

        /// <summary>The originator's display name, else its address; a Notes name from a raw From header counts too.</summary>
        public string SenderName
        {
            get
            {
                MailAddress from = MailComposer.Originator(mail);
                if (from == null) return string.Empty;
                return from.DisplayName.Length > 0 ? from.DisplayName : from.Address;
            }
        }

        public string DisplayTo
        {
            get { return mail.To.JoinNames(); }
        }

        public string DisplayCc
        {
            get { return mail.CC.JoinNames(); }
        }

        public string DisplayBcc
        {
            get { return mail.Bcc.JoinNames(); }
        }

        public string Body
        {
            get { return mail.Body; }
        }

        /// <summary>The file attachments; images shown inline in the HTML body are not listed.</summary>
        public MapiAttachmentCollection Attachments { get; private set; }
    }

    /// <summary>One file attachment of a MapiMessage.</summary>
    public class MapiAttachment
    {
        private readonly byte[] data;

        internal MapiAttachment(string fileName, byte[] data)
        {
            FileName = fileName;
            this.data = data;
        }

        public string FileName { get; private set; }

        public string DisplayName
        {
            get { return FileName; }
        }

        public void Save(string path)
        {
            File.WriteAllBytes(path, data);
        }
    }

    /// <summary>The attachments of a MapiMessage.</summary>
    public class MapiAttachmentCollection : Collection<MapiAttachment>
    {
    }

    /// <summary>Options of MapiMessage.FromMailMessage. The copy always keeps the original addresses and dates.</summary>
    public class MapiConversionOptions
    {
        public OutlookMessageFormat Format { get; set; }

        public bool PreserveEmbeddedMessageFormat { get; set; }

        public bool PreserveOriginalAddresses { get; set; }

        public bool PreserveOriginalDates { get; set; }

        public bool PreserveSignature { get; set; }

        public bool UseBodyCompression { get; set; }
    }

    /// <summary>Options of MapiMessage.ToMailMessage.</summary>
    public class MailConversionOptions
    {
    }

    /// <summary>String format of MSG output; MsgKit always writes Unicode strings.</summary>
    public enum OutlookMessageFormat
    {
        Unicode
    }

    /// <summary>Kind of a body.</summary>
    public enum BodyContentType
    {
        PlainText,
        Html
    }
}

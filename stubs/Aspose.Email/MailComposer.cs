// Stand-in for the part of Aspose.Email that turns a MailMessage into MIME, Outlook MSG and HTML:
// a small working replacement; MimeKit writes the MIME, MsgKit writes the MSG.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using MimeKit;
using MsgKit.Enums;

namespace Aspose.Email
{
    /// <summary>The resolved content of a mail: one HTML text (or none), a plain text, inline resources and files.</summary>
    internal sealed class MailParts
    {
        public string Html;
        public string Text;
        public readonly List<LinkedResource> Inline = new List<LinkedResource>();
        public readonly List<Attachment> Files = new List<Attachment>();
    }

    internal static class MailComposer
    {
        /// <summary>
        /// The HTML is the view (or HtmlBody) that refers to most of the linked resources, the later one on a
        /// tie; the resources are the union over all views. Resources it refers to by cid: are inline, the
        /// others are files (the $FILE attachments), unless an ordinary attachment already holds the same file.
        /// </summary>
        internal static MailParts Resolve(MailMessage mail)
        {
            MailParts parts = new MailParts();
            List<LinkedResource> resources = new List<LinkedResource>();
            HashSet<string> ids = new HashSet<string>(StringComparer.Ordinal);
            foreach (AlternateView view in mail.AlternateViews)
                foreach (LinkedResource resource in view.LinkedResources)
                    if (!resources.Contains(resource) && (string.IsNullOrEmpty(resource.ContentId) || ids.Add(resource.ContentId)))
                        resources.Add(resource);

            List<string> candidates = new List<string>();
            if (!string.IsNullOrEmpty(mail.HtmlBody)) candidates.Add(mail.HtmlBody);
            foreach (AlternateView view in mail.AlternateViews)
                if (view.ContentType.MediaType == "text/html" && view.Content.Length > 0) candidates.Add(view.Content);
            int best = -1;
            foreach (string candidate in candidates)
            {
                int score = resources.Count(r => IsReferenced(candidate, r.ContentId));
                if (score >= best) { parts.Html = candidate; best = score; }
            }
            if (!mail.IsBodyHtml && !string.IsNullOrEmpty(mail.ExplicitBody)) parts.Html = null;
            parts.Text = !string.IsNullOrEmpty(mail.ExplicitBody) ? mail.ExplicitBody : HtmlToText(parts.Html);

            foreach (Attachment attachment in mail.Attachments)
                if (attachment.Data != null) parts.Files.Add(attachment);
            foreach (LinkedResource resource in resources)
            {
                if (parts.Html != null && IsReferenced(parts.Html, resource.ContentId)) { parts.Inline.Add(resource); continue; }
                string name = ResourceName(resource, parts.Files.Count + 1);
                if (!parts.Files.Any(f => f.Name == name && f.Data.SequenceEqual(resource.Data)))
                    parts.Files.Add(new Attachment(name, resource.Data, ResourceType(resource)));
            }
            return parts;
        }

        /// <summary>A self-contained copy: one HTML view with its inline resources, files as attachments.</summary>
        internal static MailMessage Normalize(MailMessage mail)
        {
            MailParts parts = Resolve(mail);
            MailMessage copy = new MailMessage();
            copy.Subject = mail.Subject;
            copy.From = mail.From;
            copy.Sender = mail.Sender;
            foreach (MailAddress a in mail.To ?? new MailAddressCollection()) copy.To.Add(a);
            foreach (MailAddress a in mail.CC ?? new MailAddressCollection()) copy.CC.Add(a);
            foreach (MailAddress a in mail.Bcc ?? new MailAddressCollection()) copy.Bcc.Add(a);
            copy.Date = mail.Date;
            copy.IsDraft = mail.IsDraft;
            copy.BodyEncoding = mail.BodyEncoding;
            foreach (KeyValuePair<string, string> header in mail.Headers.Items) copy.Headers.Add(header.Key, header.Value);
            copy.Body = mail.ExplicitBody;
            copy.IsBodyHtml = parts.Html != null;
            if (parts.Html != null)
            {
                copy.HtmlBody = parts.Html;
                AlternateView view = new AlternateView(parts.Html, new Mime.ContentType("text/html; charset=utf-8"));
                foreach (LinkedResource r in parts.Inline) view.LinkedResources.Add(new LinkedResource(r.Name, r.Data, r.MediaType, r.ContentId));
                copy.AlternateViews.Add(view);
            }
            foreach (Attachment file in parts.Files) copy.Attachments.Add(new Attachment(file.Name, file.Data, file.MediaType));
            return copy;
        }

        /// <summary>The sender as written: From, else Sender, else the text of the first raw From header as a name.</summary>
        internal static MailAddress Originator(MailMessage mail)
        {
            if (mail.From != null) return mail.From;
            if (mail.Sender != null) return mail.Sender;
            KeyValuePair<string, string> raw = mail.Headers.Items.FirstOrDefault(h => IsFrom(h.Key));
            return raw.Key == null ? null : MailAddress.TryParse(raw.Value);
        }

        internal static MimeMessage ToMime(MailMessage mail)
        {
            MailParts parts = Resolve(mail);
            MimeMessage mime = new MimeMessage();
            MailAddress from = Originator(mail);
            if (from != null) mime.From.Add(from.ToMime());
            else mime.Headers.Remove(HeaderId.From);
            // Extra headers are copied as given, except raw From lines: one that names the written
            // originator is dropped, and any other is kept under X-Notes-From, a header that
            // Aspose.Email itself does not write.
            foreach (KeyValuePair<string, string> header in mail.Headers.Items)
            {
                if (!IsFrom(header.Key)) mime.Headers.Add(header.Key, header.Value);
                else if (!SameAddress(from, header.Value)) mime.Headers.Add("X-Notes-From", header.Value);
            }
            if (mail.Sender != null && mail.Sender.Address.Length > 0 && (from == null || mail.Sender.Address != from.Address))
                mime.Sender = new MailboxAddress(mail.Sender.DisplayName, mail.Sender.Address);
            foreach (MailAddress a in mail.To ?? new MailAddressCollection()) mime.To.Add(a.ToMime());
            foreach (MailAddress a in mail.CC ?? new MailAddressCollection()) mime.Cc.Add(a.ToMime());
            foreach (MailAddress a in mail.Bcc ?? new MailAddressCollection()) mime.Bcc.Add(a.ToMime());
            mime.Subject = mail.Subject ?? string.Empty;
            if (mail.Date != DateTime.MinValue) mime.Date = new DateTimeOffset(mail.Date);
            else mime.Headers.Remove(HeaderId.Date);
            if (mail.IsDraft) mime.Headers.Add("X-Unsent", "1");

            BodyBuilder builder = new BodyBuilder();
            if (!string.IsNullOrEmpty(parts.Text) || parts.Html == null) builder.TextBody = parts.Text ?? string.Empty;
            if (parts.Html != null) builder.HtmlBody = parts.Html;
            int n = 0;
            foreach (LinkedResource resource in parts.Inline)
            {
                MimeEntity entity = builder.LinkedResources.Add(ResourceName(resource, ++n), resource.Data, MimeType(ResourceType(resource)));
                entity.ContentId = resource.ContentId;
            }
            foreach (Attachment file in parts.Files)
                builder.Attachments.Add(file.Name ?? "attachment", file.Data, MimeType(file.MediaType));
            mime.Body = builder.ToMessageBody();
            mime.Prepare(EncodingConstraint.SevenBit);
            return mime;
        }

        /// <summary>The MIME text of the mail, 7-bit, with CRLF or LF line ends.</summary>
        internal static byte[] ToMimeBytes(MailMessage mail, bool crlf)
        {
            FormatOptions options = FormatOptions.Default.Clone();
            options.NewLineFormat = crlf ? NewLineFormat.Dos : NewLineFormat.Unix;
            using (MemoryStream stream = new MemoryStream())
            {
                ToMime(mail).WriteTo(options, stream);
                return stream.ToArray();
            }
        }

        internal static void SaveEml(MailMessage mail, string path)
        {
            File.WriteAllBytes(path, ToMimeBytes(mail, true));
        }

        internal static void SaveMsg(MailMessage mail, string path)
        {
            MailParts parts = Resolve(mail);
            MailAddress from = Originator(mail);
            using (MsgKit.Email email = new MsgKit.Email(MsgSender(from), mail.Subject ?? string.Empty, mail.IsDraft, false, false))
            {
                AddRecipients(email.Recipients, mail.To, RecipientType.To);
                AddRecipients(email.Recipients, mail.CC, RecipientType.Cc);
                AddRecipients(email.Recipients, mail.Bcc, RecipientType.Bcc);
                email.BodyText = parts.Text ?? string.Empty;
                if (parts.Html != null) email.BodyHtml = parts.Html;
                if (mail.Date != DateTime.MinValue)
                {
                    email.SentOn = mail.Date;
                    email.ReceivedOn = mail.Date;
                }
                int n = 0;
                foreach (LinkedResource resource in parts.Inline)
                    email.Attachments.Add(new MemoryStream(resource.Data), ResourceName(resource, ++n), -1, true, resource.ContentId);
                foreach (Attachment file in parts.Files)
                    email.Attachments.Add(new MemoryStream(file.Data), file.Name ?? "attachment", -1, false, string.Empty);
                email.Save(path);
            }
        }

        internal static MsgKit.Sender MsgSender(MailAddress address)
        {
            string email = address == null ? string.Empty : address.Address;
            string name = address == null ? string.Empty : address.DisplayName;
            return new MsgKit.Sender(email, name, email.Length > 0 ? AddressType.Smtp : AddressType.Unknown, MessageFormat.TextAndHtml, false, false);
        }

        private static void AddRecipients(MsgKit.Recipients recipients, MailAddressCollection list, RecipientType type)
        {
            foreach (MailAddress a in list ?? new MailAddressCollection())
                recipients.AddRecipient(a.Address, a.DisplayName.Length > 0 ? a.DisplayName : a.Address,
                    a.Address.Length > 0 ? AddressType.Smtp : AddressType.Unknown, type, MapiObjectType.MAPI_MAILUSER, RecipientRowDisplayType.MessagingUser);
        }

        /// <summary>
        /// A page with the mail's headers in its head (title and meta) and its body, with cid: images made
        /// data: URIs, inside exactly one literal &lt;body&gt; and &lt;/body&gt;.
        /// </summary>
        internal static void SaveHtml(MailMessage mail, string path)
        {
            MailParts parts = Resolve(mail);
            MailAddress from = Originator(mail);
            StringBuilder page = new StringBuilder();
            page.Append("<!DOCTYPE html>\n<html>\n<head>\n<meta charset=\"utf-8\" />\n");
            page.Append("<title>").Append(WebUtility.HtmlEncode(mail.Subject ?? string.Empty)).Append("</title>\n");
            AppendMeta(page, "from", from == null ? null : from.ToString());
            AppendMeta(page, "to", mail.To == null ? null : mail.To.ToString());
            AppendMeta(page, "cc", mail.CC == null ? null : mail.CC.ToString());
            AppendMeta(page, "date", mail.Date == DateTime.MinValue ? null : mail.Date.ToString("yyyy-MM-dd HH:mm:ss"));
            page.Append("</head>\n<body>\n");
            if (parts.Html != null)
            {
                string inner = BodyInner(parts.Html);
                foreach (LinkedResource r in parts.Inline)
                    inner = CidPattern(r.ContentId).Replace(inner, "data:" + ResourceType(r) + ";base64," + Convert.ToBase64String(r.Data));
                page.Append(inner);
            }
            else
                page.Append("<pre style=\"white-space:pre-wrap;font-family:inherit\">").Append(WebUtility.HtmlEncode(parts.Text ?? string.Empty)).Append("</pre>");
            page.Append("\n</body>\n</html>\n");
            File.WriteAllText(path, page.ToString(), new UTF8Encoding(false));
        }

        private static void AppendMeta(StringBuilder page, string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
                page.Append("<meta name=\"").Append(name).Append("\" content=\"").Append(WebUtility.HtmlEncode(value)).Append("\" />\n");
        }

        /// <summary>The content of a document's body (its head's style blocks kept), with no body tags left.</summary>
        private static string BodyInner(string html)
        {
            Match open = Regex.Match(html, @"<body\b[^>]*>", RegexOptions.IgnoreCase);
            if (open.Success)
            {
                string styles = string.Concat(Regex.Matches(html.Substring(0, open.Index), @"<style\b.*?</style\s*>", RegexOptions.IgnoreCase | RegexOptions.Singleline).Cast<Match>().Select(m => m.Value));
                int start = open.Index + open.Length;
                int end = html.IndexOf("</body", start, StringComparison.OrdinalIgnoreCase);
                html = styles + (end < 0 ? html.Substring(start) : html.Substring(start, end - start));
            }
            html = Regex.Replace(html, @"<!DOCTYPE[^>]*>|</?html\b[^>]*>|<head\b.*?</head\s*>|</?head\b[^>]*>", string.Empty, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            return Regex.Replace(html, @"</?body\b[^>]*>", string.Empty, RegexOptions.IgnoreCase);
        }

        internal static string HtmlToText(string html)
        {
            if (string.IsNullOrEmpty(html)) return string.Empty;
            string text = Regex.Replace(html, @"<(script|style|head|title)\b.*?</\1\s*>", string.Empty, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            text = Regex.Replace(text, @"\s+", " ");
            text = Regex.Replace(text, @"<br\s*/?>|</(p|div|tr|li|h[1-6]|table)\s*>", "\n", RegexOptions.IgnoreCase);
            text = WebUtility.HtmlDecode(Regex.Replace(text, @"<[^>]*>", string.Empty)).Replace('\u00A0', ' ');
            text = Regex.Replace(text, @"[ \t]*\n[ \t]*", "\n");
            return Regex.Replace(text, @"\n{3,}", "\n\n").Trim();
        }

        private static bool IsReferenced(string html, string contentId)
        {
            return !string.IsNullOrEmpty(contentId) && html.IndexOf("cid:" + contentId, StringComparison.OrdinalIgnoreCase) >= 0 && CidPattern(contentId).IsMatch(html);
        }

        private static Regex CidPattern(string contentId)
        {
            return new Regex("cid:" + Regex.Escape(contentId) + "(?=[\"'\\s)>]|$)", RegexOptions.IgnoreCase);
        }

        /// <summary>Whether a raw From text names the written originator (so it needs no X-Notes-From line).</summary>
        private static bool SameAddress(MailAddress from, string text)
        {
            MailAddress other = MailAddress.TryParse(text);
            return from != null && other != null && string.Equals(from.Address + "|" + from.DisplayName, other.Address + "|" + other.DisplayName, StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsFrom(string name)
        {
            return string.Equals((name ?? string.Empty).Trim(), "From", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The resource's file name, or "image{n}" with an extension for its type.</summary>
        private static string ResourceName(LinkedResource resource, int n)
        {
            if (!string.IsNullOrEmpty(resource.Name)) return resource.Name;
            string extension;
            return "image" + n + (MimeTypes.TryGetExtension(resource.MediaType ?? string.Empty, out extension) ? extension : ".bin");
        }

        /// <summary>The type its file name tells (every Notes file is labelled image/jpeg), else the given one.</summary>
        private static string ResourceType(LinkedResource resource)
        {
            string byName = string.IsNullOrEmpty(resource.Name) ? "application/octet-stream" : MimeTypes.GetMimeType(resource.Name);
            if (byName != "application/octet-stream" || string.IsNullOrEmpty(resource.MediaType)) return byName;
            return resource.MediaType;
        }

        private static ContentType MimeType(string mediaType)
        {
            ContentType type;
            return ContentType.TryParse(mediaType ?? string.Empty, out type) ? type : new ContentType("application", "octet-stream");
        }
    }
}

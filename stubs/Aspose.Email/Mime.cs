// Stand-in for Aspose.Email's MIME helper types (ContentType, MediaTypeNames, TransferEncoding):
// a small working replacement; the MIME itself is written by MimeKit (see MailComposer).
using System;
using System.Collections.Generic;

namespace Aspose.Email.Mime
{
    /// <summary>A media type such as "text/html; charset=utf-8" whose parameters can be changed.</summary>
    public class ContentType
    {
        private readonly Dictionary<string, string> parameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public ContentType(string contentType)
        {
            if (string.IsNullOrWhiteSpace(contentType)) throw new ArgumentException("A media type is required.", "contentType");
            string[] parts = contentType.Split(';');
            MediaType = parts[0].Trim().ToLowerInvariant();
            for (int i = 1; i < parts.Length; i++)
            {
                int eq = parts[i].IndexOf('=');
                if (eq > 0) parameters[parts[i].Substring(0, eq).Trim()] = parts[i].Substring(eq + 1).Trim().Trim('"');
            }
        }

        internal string MediaType { get; private set; }

        public string CharSet
        {
            get { string value; return parameters.TryGetValue("charset", out value) ? value : null; }
            set { if (value == null) parameters.Remove("charset"); else parameters["charset"] = value; }
        }

        public override string ToString()
        {
            string text = MediaType;
            foreach (KeyValuePair<string, string> p in parameters) text += "; " + p.Key + "=" + p.Value;
            return text;
        }
    }

    /// <summary>Media type names used when building views and linked resources.</summary>
    public static class MediaTypeNames
    {
        public static class Text
        {
            public const string Html = "text/html";
        }

        public static class Image
        {
            public const string Jpeg = "image/jpeg";
        }
    }

    /// <summary>Content-Transfer-Encoding of a linked resource (binary parts are written in base64).</summary>
    public enum TransferEncoding
    {
        Base64
    }
}

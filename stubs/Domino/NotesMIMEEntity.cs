// Stand-in for Lotus Notes' Domino COM objects (Lotus Notes is a host program not available on this
// machine). It reads each database from an XML file; the format is described in NotesDatabase.cs.

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MimeKit;

namespace Domino
{
    /// <summary>
    /// One part of a MIME body. Like Notes, it gives a part's content as stored (still
    /// transfer-encoded) until DecodeContent is called.
    /// </summary>
    public class NotesMIMEEntity
    {
        private readonly MimeEntity entity;
        private readonly NotesMIMEEntity parent;
        private readonly List<NotesMIMEEntity> children;
        private bool decoded;

        internal NotesMIMEEntity(MimeEntity entity, NotesMIMEEntity parent)
        {
            this.entity = entity;
            this.parent = parent;
            Multipart multipart = entity as Multipart;
            children = multipart == null ? new List<NotesMIMEEntity>() : multipart.Select(e => new NotesMIMEEntity(e, this)).ToList();
        }

        /// <summary>The major type in lower case, such as "text" or "multipart".</summary>
        public string ContentType
        {
            get { return entity.ContentType.MediaType.ToLowerInvariant(); }
        }

        public string ContentAsText
        {
            get { return Content(entity, decoded); }
        }

        public NotesMIMEEntity GetFirstChildEntity()
        {
            return children.FirstOrDefault();
        }

        public NotesMIMEEntity GetNextSibling()
        {
            if (parent == null)
                return null;
            int index = parent.children.IndexOf(this);
            return index + 1 < parent.children.Count ? parent.children[index + 1] : null;
        }

        public NotesMIMEEntity GetParentEntity()
        {
            return parent;
        }

        public void DecodeContent()
        {
            decoded = true;
        }

        public void GetContentAsText(NotesStream stream, bool decoded)
        {
            stream.Text = Content(entity, decoded);
        }

        /// <summary>Parses the text of a mime element, with its line breaks made CRLF as in a mail.</summary>
        internal static MimeEntity Parse(string mime)
        {
            string text = mime.TrimStart().Replace("\r\n", "\n").Replace("\n", "\r\n");
            using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(text)))
                return MimeEntity.Load(stream);
        }

        /// <summary>The decoded text of the first text/plain part, else of the first text part.</summary>
        internal static string PlainText(MimeEntity entity)
        {
            TextPart part = Parts(entity).OfType<TextPart>().OrderBy(p => p.IsPlain ? 0 : 1).FirstOrDefault();
            return Content(part, true);
        }

        private static IEnumerable<MimeEntity> Parts(MimeEntity entity)
        {
            Multipart multipart = entity as Multipart;
            return multipart == null ? new[] { entity } : multipart.SelectMany(Parts);
        }

        /// <summary>The content of a single part as text, transfer-decoded or as stored.</summary>
        private static string Content(MimeEntity entity, bool decode)
        {
            MimePart part = entity as MimePart;
            if (part == null || part.Content == null)
                return string.Empty;
            using (MemoryStream bytes = new MemoryStream())
            {
                if (decode)
                    part.Content.DecodeTo(bytes);
                else
                    part.Content.WriteTo(bytes);
                return Charset(part).GetString(bytes.ToArray());
            }
        }

        private static Encoding Charset(MimePart part)
        {
            try
            {
                return part.ContentType.Charset == null ? Encoding.UTF8 : Encoding.GetEncoding(part.ContentType.Charset);
            }
            catch (ArgumentException)
            {
                return Encoding.UTF8;
            }
        }
    }
}

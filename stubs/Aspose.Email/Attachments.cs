// Stand-in for Aspose.Email's Attachment, AlternateView and LinkedResource with their collections:
// a small working replacement that keeps each file's bytes in memory.
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using Aspose.Email.Mime;

namespace Aspose.Email
{
    /// <summary>A file attached to a mail. The bytes are read at once, so the file may be deleted next.</summary>
    public class Attachment
    {
        public Attachment(string fileName)
            : this(Path.GetFileName(fileName), File.ReadAllBytes(fileName), MimeKit.MimeTypes.GetMimeType(fileName))
        {
        }

        internal Attachment(string name, byte[] data, string mediaType)
        {
            Name = name;
            Data = data;
            MediaType = mediaType;
        }

        public string Name { get; private set; }

        internal byte[] Data { get; private set; }

        internal string MediaType { get; private set; }

        public void Save(string path)
        {
            File.WriteAllBytes(path, Data ?? new byte[0]);
        }

        internal void Release()
        {
            Data = null;
        }
    }

    /// <summary>The ordinary attachments of a mail.</summary>
    public class AttachmentCollection : Collection<Attachment>, IDisposable
    {
        /// <summary>Drops the held bytes; copies made earlier (MapiMessage, PST items) keep theirs.</summary>
        public void Dispose()
        {
            foreach (Attachment attachment in this) attachment.Release();
            Clear();
        }
    }

    /// <summary>An inline resource (an image referred to by cid:) of a view. The bytes are read at once.</summary>
    public class LinkedResource
    {
        public LinkedResource(string fileName, string mediaType)
        {
            Data = File.ReadAllBytes(fileName);
            Name = Path.GetFileName(fileName);
            MediaType = mediaType;
        }

        public LinkedResource(Stream contentStream, string mediaType)
        {
            MemoryStream copy = new MemoryStream();
            contentStream.CopyTo(copy);
            Data = copy.ToArray();
            MediaType = mediaType;
        }

        internal LinkedResource(string name, byte[] data, string mediaType, string contentId)
        {
            Name = name;
            Data = data;
            MediaType = mediaType;
            ContentId = contentId;
        }

        public string ContentId { get; set; }

        public TransferEncoding TransferEncoding { get; set; }

        internal string Name { get; private set; }

        internal string MediaType { get; private set; }

        internal byte[] Data { get; private set; }
    }

    /// <summary>The linked resources of a view.</summary>
    public class LinkedResourceCollection : Collection<LinkedResource>
    {
    }

    /// <summary>One rendering of the body (here always HTML) with its linked resources.</summary>
    public class AlternateView
    {
        internal AlternateView(string content, ContentType contentType)
        {
            Content = content ?? string.Empty;
            ContentType = contentType;
            LinkedResources = new LinkedResourceCollection();
        }

        public static AlternateView CreateAlternateViewFromString(string content, ContentType contentType)
        {
            return new AlternateView(content, contentType);
        }

        public static AlternateView CreateAlternateViewFromString(string content, Encoding contentEncoding, string mediaType)
        {
            ContentType type = new ContentType(mediaType ?? MediaTypeNames.Text.Html);
            type.CharSet = (contentEncoding ?? Encoding.UTF8).WebName;
            return new AlternateView(content, type);
        }

        public ContentType ContentType { get; private set; }

        public LinkedResourceCollection LinkedResources { get; private set; }

        internal string Content { get; private set; }
    }

    /// <summary>The alternate views of a mail, in the order they were added.</summary>
    public class AlternateViewCollection : Collection<AlternateView>
    {
    }
}

// Stand-in for the PST format: Aspose.Email's PersonalStorage and FolderInfo replaced by a plain XML
// file (no served package writes Outlook PST). The file holds the folder tree and every item added:
//
//   <pst version="Unicode">
//     <folder name="Top of Personal Folders" class="IPF.Note">
//       <folder name="Inbox" class="IPF.Note">
//         <message subject="..."><![CDATA[MIME text of the mail]]></message>
//       </folder>
//       <folder name="Contacts" class="IPF.Contact"><contact name="..."><![CDATA[vCard text]]></contact></folder>
//       <folder name="Calander" class="IPF.Appointment"><appointment subject="..."><![CDATA[iCalendar text]]></appointment></folder>
//     </folder>
//   </pst>
//
// In each folder its items come first (in the order added), then its subfolders. Item texts use LF line
// ends. Items are spooled to temp files as they are added and the whole file is written on Dispose.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Aspose.Email.Mapi;

namespace Aspose.Email.Storage.Pst
{
    /// <summary>Format version of a new store; the stand-in records it in the version attribute.</summary>
    public enum FileFormatVersion
    {
        Unicode
    }

    /// <summary>Kinds of predefined folder.</summary>
    public enum StandardIpmFolder
    {
        Contacts,
        Appointments
    }

    /// <summary>A store: the folder tree under RootFolder, written to its path as XML.</summary>
    public class PersonalStorage : IDisposable
    {
        private readonly string path;
        private readonly FileFormatVersion version;
        private string spool;

        private PersonalStorage(string path, FileFormatVersion version)
        {
            this.path = path;
            this.version = version;
            spool = Path.Combine(Path.GetTempPath(), "pst-spool-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(spool);
            RootFolder = new FolderInfo(this, "Top of Personal Folders", "IPF.Note");
        }

        /// <summary>Creates the store and writes its (still empty) file at path at once.</summary>
        public static PersonalStorage Create(string path, FileFormatVersion version)
        {
            PersonalStorage storage = new PersonalStorage(path, version);
            storage.WriteFile();
            return storage;
        }

        /// <summary>The top folder, the one users see as the store's top.</summary>
        public FolderInfo RootFolder { get; private set; }

        /// <summary>A folder under RootFolder for contacts (IPF.Contact) or appointments (IPF.Appointment).</summary>
        public FolderInfo CreatePredefinedFolder(string name, StandardIpmFolder kind)
        {
            return RootFolder.AddFolder(name, kind == StandardIpmFolder.Contacts ? "IPF.Contact" : "IPF.Appointment");
        }

        /// <summary>Writes the file with every folder and item, then drops the spool. A second call does nothing.</summary>
        public void Dispose()
        {
            if (spool == null) return;
            WriteFile();
            Directory.Delete(spool, true);
            spool = null;
        }

        /// <summary>Keeps an item's text in a temp file until the store is written.</summary>
        internal string Spool(string text)
        {
            if (spool == null) throw new ObjectDisposedException("PersonalStorage");
            string file = Path.Combine(spool, Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(file, text.Replace("\r\n", "\n"), Encoding.UTF8);
            return file;
        }

        private void WriteFile()
        {
            XmlWriterSettings settings = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) };
            using (XmlWriter xml = XmlWriter.Create(path, settings))
            {
                xml.WriteStartDocument();
                xml.WriteComment(" Stand-in for an Outlook PST file: the folder tree and every item (mail as MIME, contact as vCard, appointment as iCalendar) ");
                xml.WriteStartElement("pst");
                xml.WriteAttributeString("version", version.ToString());
                RootFolder.Write(xml);
                xml.WriteEndElement();
                xml.WriteEndDocument();
            }
        }
    }

    /// <summary>A folder of the store: its items and subfolders.</summary>
    public class FolderInfo
    {
        private readonly PersonalStorage storage;
        private readonly string name;
        private readonly string containerClass;
        private readonly List<FolderInfo> folders = new List<FolderInfo>();
        private readonly List<string[]> items = new List<string[]>();

        internal FolderInfo(PersonalStorage storage, string name, string containerClass)
        {
            this.storage = storage;
            this.name = name ?? string.Empty;
            this.containerClass = containerClass;
        }

        /// <summary>The direct subfolder with that name, or null.</summary>
        public FolderInfo GetSubFolder(string name, bool ignoreCase)
        {
            StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            return folders.FirstOrDefault(f => string.Equals(f.name, name, comparison));
        }

        /// <summary>A mail folder (IPF.Note) under this one; an existing one of that name is returned.</summary>
        public FolderInfo AddSubFolder(string name)
        {
            return AddFolder(name, "IPF.Note");
        }

        /// <summary>Stores the mail's MIME text as it is now.</summary>
        public void AddMessage(MapiMessage message)
        {
            MailMessage mail = message.ToMailMessage(new MailConversionOptions());
            AddItem("message", "subject", mail.Subject, Encoding.ASCII.GetString(MailComposer.ToMimeBytes(mail, false)));
        }

        /// <summary>Stores the contact's vCard text as it is now.</summary>
        public void AddMapiMessageItem(MapiContact contact)
        {
            AddItem("contact", "name", contact.FullName, contact.ToVCard());
        }

        /// <summary>Stores the appointment's iCalendar text as it is now; the same object may be changed and added again.</summary>
        public void AddMapiMessageItem(MapiCalendar calendar)
        {
            AddItem("appointment", "subject", calendar.Subject, calendar.ToICalendar());
        }

        internal FolderInfo AddFolder(string name, string containerClass)
        {
            FolderInfo folder = GetSubFolder(name, false);
            if (folder != null) return folder;
            folder = new FolderInfo(storage, name, containerClass);
            folders.Add(folder);
            return folder;
        }

        private void AddItem(string element, string attribute, string label, string text)
        {
            items.Add(new[] { element, attribute, label ?? string.Empty, storage.Spool(text) });
        }

        internal void Write(XmlWriter xml)
        {
            xml.WriteStartElement("folder");
            xml.WriteAttributeString("name", XmlText(name));
            xml.WriteAttributeString("class", containerClass);
            foreach (string[] item in items)
            {
                xml.WriteStartElement(item[0]);
                xml.WriteAttributeString(item[1], XmlText(item[2]));
                xml.WriteCData(XmlText(File.ReadAllText(item[3], Encoding.UTF8)));
                xml.WriteEndElement();
            }
            foreach (FolderInfo folder in folders) folder.Write(xml);
            xml.WriteEndElement();
        }

        /// <summary>Drops characters XML cannot hold (control characters from Notes data).</summary>
        private static string XmlText(string text)
        {
            return new string(text.Where(c => XmlConvert.IsXmlChar(c) || char.IsSurrogate(c)).ToArray());
        }
    }
}

/*
 * Exports the Domino folders listed in arr_Selected_Folders from the database at GNSF into mbox
 * files through the Aspose MboxrdStorageWriter. In "single" mode, every folder goes into one
 * writer at OutputFileName; in "multiple" mode, each folder gets its own writer under a directory
 * built from its path. Each document becomes one MailMessage. In a folder named contacts, Person
 * fields become a vCard attached to an otherwise empty mail. In other folders, recipients, sender,
 * date, subject, a MIME or DXL-derived HTML body and extracted file attachments are copied over.
 * Attachments and vCards pass through a shared temp directory that is deleted after each message
 * is written, and failures are appended to logFile per document and per folder.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using System.Text;

using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Mbox;

using Domino;

namespace NsfToPstConvertor
{
    public partial class ConvertForm : Form
    {
        /// <summary>
        /// Builds a full path for a file named name inside attachmentDirectory. Path.GetFileName
        /// keeps only the last segment of name, so any directory parts in it are dropped. The
        /// result must still lie under the base directory and must not be the directory itself, or
        /// an IOException is thrown. For example, with base C:\T\ the name "sub\a.txt" gives
        /// C:\T\a.txt. The name ".." gives C:\T\.., which GetFullPath turns into C:\, failing the
        /// prefix test. An empty name resolves to C:\T\ itself and fails the length test.
        /// </summary>
        private static string ResolveAttachmentPath(string attachmentDirectory, string name)
        {
            // GetFullPath normalises the base so that the later prefix comparison is made between
            // two absolute forms.
            string baseDirectory = Path.GetFullPath(attachmentDirectory);
            // A trailing separator is required for the prefix test. Without it, a base C:\T would
            // also match a sibling path such as C:\Tx\file.
            if (!baseDirectory.EndsWith(Path.DirectorySeparatorChar.ToString()))
                baseDirectory += Path.DirectorySeparatorChar;

            // The combined path is normalised again, so any ".." still in the file name segment is
            // resolved before it is checked.
            string filePath = Path.GetFullPath(Path.Combine(baseDirectory, Path.GetFileName(name)));
            // The comparison is ordinal and ignores case, as Windows paths do. The length test
            // rejects a name that resolves to the directory itself.
            if (!filePath.StartsWith(baseDirectory, StringComparison.OrdinalIgnoreCase) || filePath.Length == baseDirectory.Length)
                throw new IOException("Invalid attachment file name: " + name);

            return filePath;
        }

        /// <summary>
        /// Runs the whole export on the calling thread and shows Program.MESS in a message box when
        /// all folders are done. Any exception that escapes the folder loop is logged by the outer
        /// catch, which also closes an open writer.
        /// </summary>
        private void ExportMBox()
        {
            // Declared outside the try so that the outer catch can still dispose a writer that was
            // opened before the failure.
            MboxStorageWriter mboxStorage = null;
            try
            {
                // Any MBoxType other than "single" leaves the writer null until a folder opens one
                // in "multiple" mode. With some other value, the first write fails and the
                // per-document catch logs it.
                if (MBoxType == "single")
                    mboxStorage = new MboxrdStorageWriter(OutputFileName, false);

                // Progress is reported through SetValue: -1 before any folder is read, the running
                // incrTotal with the folder label for each document, and -2 after the last folder.
                SetValue(-1, string.Empty);

            NotesSession notesSession = null;

            // The session has to be initialized before GetDatabase or any other call on it can be
            // made.
            notesSession = new NotesSession();
            notesSession.Initialize("");

            try
            {
                // With ConvertMime off, MIME bodies stay as MIME, so GetMIMEEntity can read them
                // later. The setter is wrapped in a try, so a failure here does not stop the
                // export.
                notesSession.ConvertMime = false;
            }
            catch
            {
            }

            // An empty server name opens the database locally. The false argument asks Domino not
            // to create the database when it is missing; in that case the folder loop fails and
            // logs each folder.
            NotesDatabase notesDatabase = notesSession.GetDatabase("", GNSF, false);

            // Counts the documents taken from the current folder. It is reset for each folder at
            // the start of its document loop.
            int i = 0;


            // Each selected folder is handled in its own try, so a folder that fails is logged and
            // the next one still runs.
            foreach (string selFolderPath in arr_Selected_Folders)
            {

                try
                {
                    // Only one trailing backslash is removed. For example, "Inbox\" becomes
                    // "Inbox". A lone "\" becomes empty and is then skipped.
                    string fFolderPath = selFolderPath;
                    if (fFolderPath.EndsWith("\\"))
                        fFolderPath = fFolderPath.Substring(0, fFolderPath.Length - 1);

                    if (fFolderPath.Trim() == string.Empty)
                    {
                        continue;
                    }

                    // The folder path is used as the view name. A missing view returns null, so
                    // the next line throws and the folder catch logs it.
                    NotesView notesView = notesDatabase.GetView(fFolderPath);

                    NotesViewNavigator notesNavigator = notesView.CreateViewNav(0);

                    // The navigator visits document entries only, in view order. GetNextDocument
                    // is used to advance to the next one.
                    NotesViewEntry insideEntry = notesNavigator.GetFirstDocument();

                    // The view name labels progress and, in "multiple" mode, names the mbox file.
                    string finalFileName = notesView.Name;

                    // For a nested name, only the second backslash-separated segment is kept,
                    // trimmed. For example, "Projects\Alpha" gives "Alpha", and "A\B\C" gives "B".
                    if (finalFileName.Contains(@"\"))
                        finalFileName = finalFileName.Split('\\')[1].Trim();

                    // The match ignores case. The isContactMessage field decides, for every
                    // document in this folder, whether the contact branch or the mail branch runs.
                    if (finalFileName.ToLower() == "contacts")
                        isContactMessage = true;
                    else
                        isContactMessage = false;


                    // Gives each folder its own directory and file under OutputFileName. For
                    // example, with OutputFileName D:\Out and folder Projects\Alpha, the writer
                    // opens D:\Out\Projects\Alpha\Alpha.mbox. The writer is replaced for each
                    // folder and disposed after its document loop ends.
                    if (MBoxType == "multiple")
                    {
                        FinalOutputLocation = OutputFileName + @"\" + fFolderPath;
                        // CreateDirectory also creates any missing parent directories of the
                        // nested folder path.
                        if (!Directory.Exists(FinalOutputLocation))
                        {
                            Directory.CreateDirectory(FinalOutputLocation);
                        }
                        mboxStorage = new MboxrdStorageWriter(FinalOutputLocation + @"\" + finalFileName + ".mbox", false);
                    }

                    string[] stringArray;
                    string objFolderName;
                    // After this loop, objFolderName holds the last backslash-separated segment of
                    // fFolderPath.
                    stringArray = fFolderPath.Split('\\');
                    foreach (string str in stringArray)
                    {
                        objFolderName = str;

                    }

                    // Resetting the counter here makes the Program.demo_count limit apply to each
                    // folder on its own.
                    i = 0;

                    while (insideEntry != null)
                    {
                        try
                        {
                            // The limit is checked before the count is raised. With demo_count 5,
                            // documents one to five are exported and the sixth ends the loop. With
                            // 0, no document from the folder is written.
                            if (i >= Program.demo_count)
                                break;

                            i++;


                            NotesDocument notesDoc = insideEntry.Document;


                            // The Form item names the form a document was created with. It is null
                            // when the document has none, and the test below checks for that.
                            NotesItem fItem = notesDoc.GetFirstItem("Form");

                            // This is a break, not a skip: in a folder not named contacts, the
                            // first document whose form is Person ends that folder's loop, and no
                            // later document in the view is exported.
                            if (fItem != null && fItem.Text == "Person" && !isContactMessage)
                                break;    

                            // Both objects are made for every document. The contact is filled only
                            // in the contact branch, while the mail message is always the thing
                            // handed to the writer.
                            MapiContact mapiContact = new MapiContact();
                            MailMessage mailMessage = new MailMessage();


                            // This snapshot of the document's items is read again after the body
                            // is built, to find file attachments.
                            dynamic arr_documentItem = (dynamic[])notesDoc.Items;

                            // Holds the subject, or "Subject Missing" when none was read.
                            string messageName = string.Empty;

                            // Check Mailer and Contect Documents
                            if (isContactMessage)
                            {

                                // Records whether FullName supplied a display name, so that the
                                // name composed from its parts is used only as a fallback.
                                bool bDisplayNameExists = false;

                                try
                                {
                                    // Each contact field below is read in its own try. A missing
                                    // or unreadable item leaves only that property unset and does
                                    // not stop the contact.
                                    NotesItem ffItem = notesDoc.GetFirstItem("FullName");
                                    if (ffItem != null && ffItem.Text != string.Empty)
                                    {
                                        mapiContact.NameInfo.DisplayName = ffItem.Text;
                                        bDisplayNameExists = true;
                                    }
                                }
                                catch { }

                                // Collects "First Middle Last". Each part is trimmed and followed
                                // by a space, except the last name. For example, FirstName "Ann"
                                // and MiddleInitial "B" with no LastName give "Ann B ", and the
                                // Trim below turns that into "Ann B".
                                string objfullName = string.Empty;

                                try
                                {
                                    NotesItem fnItem = notesDoc.GetFirstItem("FirstName");
                                    if (fnItem != null && fnItem.Text != string.Empty)
                                    {
                                        mapiContact.NameInfo.GivenName = fnItem.Text;
                                        objfullName = objfullName + fnItem.Text.Trim() + " ";
                                    }
                                }
                                catch { }
                                try
                                {
                                    NotesItem catItem = notesDoc.GetFirstItem("Categories");
                                    if (catItem != null)
                                    {
                                        // An empty Categories item is skipped. Otherwise the
                                        // item's whole Text becomes a single category entry; it is
                                        // not split into several.
                                        if (catItem.ValueLength > 0)
                                        {
                                            string[] strCat = new string[] { catItem.Text };
                                            mapiContact.Categories = strCat;
                                        }
                                    }
                                }
                                catch { }


                                try
                                {
                                    NotesItem miItem = notesDoc.GetFirstItem("MiddleInitial");
                                    if (miItem != null && miItem.Text != string.Empty)
                                    {
                                        mapiContact.NameInfo.MiddleName = miItem.Text;
                                        objfullName = objfullName + miItem.Text.Trim() + " ";
                                    }
                                }
                                catch { }
                                try
                                {
                                    NotesItem lnItem = notesDoc.GetFirstItem("LastName");
                                    if (lnItem != null && lnItem.Text != string.Empty)
                                    {
                                        mapiContact.NameInfo.Surname = lnItem.Text;
                                        objfullName += lnItem.Text.Trim();
                                    }
                                }
                                catch { }

                                try
                                {
                                    // Runs after all three name parts are read, so the composed
                                    // name is complete when it is used.
                                    if (!bDisplayNameExists)
                                        mapiContact.NameInfo.DisplayName = objfullName.Trim();

                                }
                                catch { }

                                try
                                {
                                    // JobTitle is read first. Title is read further down and, when
                                    // present, overwrites the same ProfessionalInfo.Title
                                    // property.
                                    NotesItem titleItem = notesDoc.GetFirstItem("JobTitle");
                                    if (titleItem != null && titleItem.Text != string.Empty)
                                        mapiContact.ProfessionalInfo.Title = titleItem.Text.Trim();
                                }
                                catch { }

                                try
                                {
                                    NotesItem cellPhoneNumberItem = notesDoc.GetFirstItem("CellPhoneNumber");
                                    if (cellPhoneNumberItem != null && cellPhoneNumberItem.Text != string.Empty)
                                        mapiContact.Telephones.MobileTelephoneNumber = cellPhoneNumberItem.Text;
                                }
                                catch { }

                                try
                                {
                                    NotesItem officeCityItem = notesDoc.GetFirstItem("OfficeCity");
                                    if (officeCityItem != null && officeCityItem.Text != string.Empty)
                                        mapiContact.PhysicalAddresses.WorkAddress.City = officeCityItem.Text;
                                }
                                catch { }

                                // The vCard file name comes from the text before the first "@" of
                                // MailAddress, or else from FullName with its spaces turned into
                                // underscores. For example, "Full Name" becomes "Full_Name".
                                string contactFileName = string.Empty;

                                try
                                {
                                    NotesItem mailAddItem = notesDoc.GetFirstItem("MailAddress");
                                    if (mailAddItem != null && mailAddItem.Text != string.Empty)
                                    {

                                        mapiContact.ElectronicAddresses.Email1 = mailAddItem.Text;
                                        // Split with no "@" returns the whole text, so a value
                                        // without one is used unchanged.
                                        contactFileName = mailAddItem.Text.Split('@')[0];
                                    }

                                    // The fallback runs only when MailAddress gave nothing. That
                                    // happens when the item was missing, empty or began with "@".
                                    if (contactFileName == string.Empty)
                                    {
                                        try
                                        {
                                            NotesItem ffItem = notesDoc.GetFirstItem("FullName");
                                            if (ffItem != null && ffItem.Text != string.Empty)
                                                contactFileName = ffItem.Text.Replace(" ", "_").Trim();
                                        }
                                        catch { }
                                    }

                                }
                                catch { }

                                try
                                {
                                    // Because it is read after JobTitle, a non-empty Title is the
                                    // value the contact ends up with.
                                    NotesItem titleItem = notesDoc.GetFirstItem("Title");
                                    if (titleItem != null && titleItem.Text != string.Empty)
                                        mapiContact.ProfessionalInfo.Title = titleItem.Text;
                                }
                                catch { }

                                try
                                {
                                    NotesItem companyItem = notesDoc.GetFirstItem("CompanyName");
                                    if (companyItem != null && companyItem.Text != string.Empty)
                                        mapiContact.ProfessionalInfo.CompanyName = companyItem.Text;
                                }
                                catch { }

                                try
                                {
                                    NotesItem officeCountryItem = notesDoc.GetFirstItem("OfficeCountry");
                                    if (officeCountryItem != null && officeCountryItem.Text != string.Empty)
                                        mapiContact.PhysicalAddresses.WorkAddress.Country = officeCountryItem.Text;
                                }
                                catch { }

                                try
                                {
                                    NotesItem ofZipItem = notesDoc.GetFirstItem("OfficeZip");
                                    if (ofZipItem != null && ofZipItem.Text != string.Empty)
                                        mapiContact.PhysicalAddresses.WorkAddress.PostalCode = ofZipItem.Text.Trim();
                                }
                                catch { }

                                try
                                {
                                    NotesItem ofStateItem = notesDoc.GetFirstItem("OfficeState");
                                    if (ofStateItem != null && ofStateItem.Text != string.Empty)
                                        mapiContact.PhysicalAddresses.WorkAddress.StateOrProvince = ofStateItem.Text.Trim();
                                }
                                catch { }

                                try
                                {
                                    NotesItem ofStreetItem = notesDoc.GetFirstItem("OfficeStreetAddress");
                                    if (ofStreetItem != null && ofStreetItem.Text != string.Empty)
                                        mapiContact.PhysicalAddresses.WorkAddress.Street = ofStreetItem.Text.Trim();
                                }
                                catch { }

                                try
                                {
                                    NotesItem ofFaxItem = notesDoc.GetFirstItem("OfficeFaxPhoneNumber");
                                    // The business fax and home fax numbers are stored under
                                    // ElectronicAddresses. Phone numbers go under Telephones.
                                    if (ofFaxItem != null && ofFaxItem.Text != string.Empty)
                                        mapiContact.ElectronicAddresses.BusinessFax.FaxNumber = ofFaxItem.Text.Trim();
                                }
                                catch { }

                                try
                                {
                                    NotesItem ofPhoneItem = notesDoc.GetFirstItem("OfficePhoneNumber");
                                    if (ofPhoneItem != null && ofPhoneItem.Text != string.Empty)
                                        mapiContact.Telephones.BusinessTelephoneNumber = ofPhoneItem.Text.Trim();
                                }
                                catch { }

                                try
                                {
                                    NotesItem depItem = notesDoc.GetFirstItem("Department");
                                    if (depItem != null && depItem.Text != string.Empty)
                                        mapiContact.ProfessionalInfo.DepartmentName = depItem.Text.Trim();
                                }
                                catch { }


                                try
                                {
                                    // The items without the Office prefix (City, Country, Zip,
                                    // State, StreetAddress) fill the home address, and the Office
                                    // items fill the work address.
                                    NotesItem ceItem = notesDoc.GetFirstItem("City");
                                    if (ceItem != null && ceItem.Text != string.Empty)
                                        mapiContact.PhysicalAddresses.HomeAddress.City = ceItem.Text.Trim();
                                }
                                catch { }

                                try
                                {
                                    NotesItem counItem = notesDoc.GetFirstItem("Country");
                                    if (counItem != null && counItem.Text != string.Empty)
                                        mapiContact.PhysicalAddresses.HomeAddress.Country = counItem.Text.Trim();
                                }
                                catch { }

                                try
                                {
                                    NotesItem zItem = notesDoc.GetFirstItem("Zip");
                                    if (zItem != null && zItem.Text != string.Empty)
                                        mapiContact.PhysicalAddresses.HomeAddress.PostalCode = zItem.Text.Trim();
                                }
                                catch { }

                                try
                                {
                                    NotesItem stItem = notesDoc.GetFirstItem("State");
                                    if (stItem != null && stItem.Text != string.Empty)
                                        mapiContact.PhysicalAddresses.HomeAddress.StateOrProvince = stItem.Text.Trim();
                                }
                                catch { }

                                try
                                {
                                    NotesItem stAddreItem = notesDoc.GetFirstItem("StreetAddress");
                                    if (stAddreItem != null && stAddreItem.Text != string.Empty)
                                        mapiContact.PhysicalAddresses.HomeAddress.Street = stAddreItem.Text.Trim();
                                }
                                catch { }

                                try
                                {
                                    NotesItem hfpItem = notesDoc.GetFirstItem("HomeFAXPhoneNumber");
                                    if (hfpItem != null && hfpItem.Text != string.Empty)
                                        mapiContact.ElectronicAddresses.HomeFax.FaxNumber = hfpItem.Text.Trim();
                                }
                                catch { }

                                try
                                {
                                    NotesItem pItem = notesDoc.GetFirstItem("PhoneNumber");
                                    if (pItem != null && pItem.Text != string.Empty)
                                        mapiContact.Telephones.HomeTelephoneNumber = pItem.Text.Trim();
                                }
                                catch { }

                                try
                                {
                                    // WebSite is stored as the business home page.
                                    NotesItem weItem = notesDoc.GetFirstItem("WebSite");
                                    if (weItem != null && weItem.Text != string.Empty)
                                        mapiContact.PersonalInfo.BusinessHomePage = weItem.Text.Trim();
                                }
                                catch { }


                                // The writer takes mails only, so the contact goes into the
                                // mbox as a vCard file, named after contactFileName, attached to this
                                // document's mail.
                                if (contactFileName == string.Empty)
                                    contactFileName = "Missing Email";
                                // The contact and attachment code share this one temp directory.
                                // It is deleted after each message is written and created again on
                                // demand.
                                string contactDirectory = System.IO.Path.GetTempPath() + @"tempAttachments_to_be_deleted\";
                                if (!Directory.Exists(contactDirectory))
                                    Directory.CreateDirectory(contactDirectory);
                                // Any directory part in the name is stripped. A name that still
                                // resolves outside the directory throws IOException, which the
                                // per-document catch logs, so that contact is not written.
                                string contactPath = ResolveAttachmentPath(contactDirectory, contactFileName + ".vcf");
                                // The vCard is written to disk first, because the attachment below
                                // is built from the file path.
                                mapiContact.Save(contactPath, ContactSaveFormat.VCard);
                                mailMessage.Attachments.Add(new Attachment(contactPath));
                            }
                            else
                            {
                                try
                                {
                                    // The internet-style InetSendTo is preferred when its trimmed
                                    // text is longer than three characters; otherwise SendTo is
                                    // used. A value of three characters or fewer never becomes the
                                    // To list.
                                    string fTo = string.Empty;
                                    try
                                    {

                                        NotesItem iItem = notesDoc.GetFirstItem("InetSendTo");
                                        if (iItem != null && iItem.Text != string.Empty && iItem.Text.Trim().Length > 3)
                                            fTo = iItem.Text;
                                    }
                                    catch
                                    {
                                    }

                                    if (fTo.Trim() == string.Empty)
                                    {
                                        NotesItem sItem = notesDoc.GetFirstItem("SendTo");
                                        if (sItem != null && sItem.Text != string.Empty)
                                            fTo = sItem.Text;
                                    }

                                    // Drops the ".;" and ";." sequences, then the CN=, OU= and O=
                                    // labels of hierarchical names.
                                    fTo = fTo.Replace(".;", string.Empty).Replace(";.", string.Empty);
                                    fTo = fTo.Replace("CN=", string.Empty).Replace("OU=", string.Empty).Replace("O=", string.Empty);

                                    // When a slash is present, only the text before the first one
                                    // is kept. For example, "CN=Desk One/OU=Sales/O=Org" becomes
                                    // "Desk One/Sales/Org" after the replacements, and "Desk One"
                                    // is what gets assigned.
                                    if (fTo.Contains("/"))
                                    {
                                        string[] recipientParts = fTo.Split('/');
                                        if (recipientParts[0].Trim().Length > 3)
                                            mailMessage.To = recipientParts[0];
                                    }
                                    else
                                    {
                                        // If assigning the string to the address list throws, the
                                        // enclosing catch leaves To unset and the document is
                                        // still exported.
                                        if (fTo.Length > 3)
                                            mailMessage.To = fTo;
                                    }
                                }
                                catch { }

                                try
                                {
                                    // The CC and BCC lists follow the same Inet-first, then
                                    // Notes-item fallback, and the same cleanup as To. Here the
                                    // values are also trimmed when read.
                                    string fCC = string.Empty;
                                    try
                                    {
                                        NotesItem iItem = notesDoc.GetFirstItem("InetCopyTo");
                                        if (iItem != null && iItem.Text != string.Empty && iItem.Text.Trim().Length > 3)
                                            fCC = iItem.Text.Trim();
                                    }
                                    catch
                                    {
                                    }

                                    try
                                    {
                                        // The fallback to CopyTo runs only when InetCopyTo was
                                        // missing, empty or too short.
                                        if (fCC == string.Empty)
                                        {
                                            NotesItem sItem = notesDoc.GetFirstItem("CopyTo");
                                            if (sItem != null && sItem.Text != string.Empty)
                                                fCC = sItem.Text.Trim();

                                        }
                                    }
                                    catch { }

                                    fCC = fCC.Replace(".;", string.Empty).Replace(";.", string.Empty);
                                    fCC = fCC.Replace("CN=", string.Empty).Replace("OU=", string.Empty).Replace("O=", string.Empty);

                                    if (fCC.Contains("/"))
                                    {
                                        string[] recipientParts = fCC.Split('/');
                                        if (recipientParts[0].Trim().Length > 3)
                                            mailMessage.CC = recipientParts[0];
                                    }
                                    else
                                    {
                                        if (fCC.Trim().Length > 3)
                                            mailMessage.CC = fCC;
                                    }
                                }
                                catch { }


                                try
                                {
                                    string fBCC = string.Empty;
                                    try
                                    {
                                        NotesItem iItem = notesDoc.GetFirstItem("InetBlindCopyTo");
                                        if (iItem != null && iItem.Text != string.Empty && iItem.Text.Trim().Length > 3)
                                            fBCC = iItem.Text.Trim();
                                    }
                                    catch
                                    {
                                    }

                                    try
                                    {
                                        if (fBCC == string.Empty)
                                        {
                                            NotesItem sItem = notesDoc.GetFirstItem("BlindCopyTo");
                                            if (sItem != null && sItem.Text != string.Empty)
                                                fBCC = sItem.Text.Trim();
                                        }
                                    }
                                    catch
                                    {
                                    }

                                    // The same label and separator stripping as for To and CC.
                                    fBCC = fBCC.Replace(".;", string.Empty).Replace(";.", string.Empty);
                                    fBCC = fBCC.Replace("CN=", string.Empty).Replace("OU=", string.Empty).Replace("O=", string.Empty);

                                    if (fBCC.Contains("/"))
                                    {
                                        string[] recipientParts = fBCC.Split('/');
                                        // For BCC, the part before the slash is used whenever it
                                        // is non-empty. Without a slash, the whole value must be
                                        // longer than three characters.
                                        if (recipientParts[0].Trim().Length > 0)
                                            mailMessage.Bcc = recipientParts[0];
                                    }
                                    else
                                    {
                                        if (fBCC.Length > 3)
                                            mailMessage.Bcc = fBCC;
                                    }
                                }
                                catch { }

                                try
                                {
                                    // INetFrom is read only when reading or assigning From throws.
                                    // A document without a From item gets no sender address from
                                    // INetFrom.
                                    NotesItem fromItem = notesDoc.GetFirstItem("From");
                                    if (fromItem != null && fromItem.Text != string.Empty)
                                        mailMessage.From = fromItem.Text;
                                }
                                catch
                                {
                                    try
                                    {
                                        NotesItem fromItem = notesDoc.GetFirstItem("INetFrom");
                                        if (fromItem != null && fromItem.Text != string.Empty)
                                            mailMessage.From = fromItem.Text;
                                    }
                                    catch { }
                                }

                                try
                                {
                                    NotesItem sendItem = notesDoc.GetFirstItem("Sender");
                                    if (sendItem != null && sendItem.Text != string.Empty)
                                        mailMessage.Sender = sendItem.Text;
                                }
                                catch { }

                                try
                                {
                                    // Convert.ToDateTime parses the text with the current culture.
                                    // Text it cannot parse throws, and the catch leaves the
                                    // message date unset.
                                    NotesItem postItem = notesDoc.GetFirstItem("PostedDate");
                                    if (postItem != null && postItem.Text != string.Empty)
                                        mailMessage.Date = Convert.ToDateTime(postItem.Text);
                                }
                                catch { }

                                try
                                {
                                    NotesItem subItem = notesDoc.GetFirstItem("Subject");
                                    if (subItem != null && subItem.Text != string.Empty)
                                    {
                                        mailMessage.Subject = subItem.Text;
                                        // The subject also becomes messageName. Without it,
                                        // messageName falls back to "Subject Missing".
                                        messageName = mailMessage.Subject;
                                    }
                                }
                                catch { }

                                // Holds the body text as it is built. If it is still null or blank
                                // after the MIME step, the DXL export step below fills it.
                                string tHtmlBody = string.Empty;
                                bool bMime = false;

                                    try
                                    {
                                        // A document counts as MIME when any of its item names
                                        // contains "MIME_Version". Items that cannot be cast or
                                        // read are skipped.
                                        foreach (var item in (dynamic[])notesDoc.Items)
                                        {
                                            try
                                            {

                                                NotesItem notesitem = (NotesItem)item;
                                                if (notesitem.Name.Contains("MIME_Version"))
                                                    bMime = true;

                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }

                                if (!bMime)
                                {
                                    // For a rich text document, only the BODY field is set here.
                                    // tHtmlBody stays empty, so the DXL step below builds the
                                    // HTML.
                                    BODY = notesDoc.GetFirstItem("Body") as NotesRichTextItem;
                                }
                                else
                                {
                                    try
                                    {
                                        // Set again before the MIME entity is read, so the body is
                                        // seen as MIME rather than converted.
                                        notesSession.ConvertMime = false;
                                        NotesStream stream = notesSession.CreateStream();
                                        // A null entity leaves tHtmlBody empty, which sends the
                                        // document to the DXL step.
                                        NotesMIMEEntity body = notesDoc.GetMIMEEntity("Body");



                                        if (body != null)
                                        {
                                            // Only the major type is compared, so "multipart"
                                            // covers every multipart subtype and "text" below
                                            // matches both plain and HTML parts.
                                            if (body.ContentType == "multipart")
                                            {
                                                // Walks the MIME tree depth first: into the first
                                                // child, else to the next sibling, else to the
                                                // parent's next sibling. Each text part overwrites
                                                // tHtmlBody, so the last one visited wins. For
                                                // example, in a plain-then-HTML alternative, the
                                                // HTML part is kept.
                                                NotesMIMEEntity child = body.GetFirstChildEntity();
                                                while (child != null)
                                                {
                                                    if (child.ContentType == "text")
                                                    {
                                                        child.DecodeContent();
                                                        tHtmlBody = child.ContentAsText;
                                                    }

                                                    NotesMIMEEntity nextChild = child.GetFirstChildEntity();
                                                    if (nextChild == null)
                                                    {
                                                        nextChild = child.GetNextSibling();
                                                        if (nextChild == null)
                                                        {
                                                            // The walk climbs only one level. When the parent
                                                            // has no next sibling either, nextChild is null and
                                                            // the walk ends.
                                                            nextChild = child.GetParentEntity();
                                                            if (nextChild != null)
                                                                nextChild = nextChild.GetNextSibling();
                                                        }
                                                    }
                                                    child = nextChild;
                                                }
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    // Decoding first turns base64 or quoted-printable
                                                    // content into text before it is read.
                                                    body.DecodeContent();
                                                    body.GetContentAsText(stream, true);

                                                    tHtmlBody = body.ContentAsText;
                                                    // Text with no "<html" tag, checked without regard
                                                    // to case, is treated as plain. Its line breaks
                                                    // become "<br />" so they survive in the HTML body.
                                                    // For example, "a\r\nb" becomes "a<br />b".
                                                    if (!tHtmlBody.ToLower().Contains("<html"))
                                                        tHtmlBody = tHtmlBody.Replace("\r\n", "<br />");
                                                }
                                                catch
                                                {
                                                    try
                                                    {
                                                        // If decoding fails, the raw text is used with the
                                                        // same line-break conversion.
                                                        tHtmlBody = body.ContentAsText.Replace("\r\n", "<br />");
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                            }
                                        }

                                        // The message body is set even when it is empty. In that
                                        // case the DXL step below replaces it.
                                        mailMessage.HtmlBody = tHtmlBody;
                                        mailMessage.IsBodyHtml = true;
                                    }
                                    catch { }
                                }

                                if (tHtmlBody == null || tHtmlBody.Trim() == string.Empty)
                                {
                                    try
                                    {
                                        // The DXL path exports the whole document as XML and
                                        // rebuilds the Body rich text as HTML through text
                                        // replacements.
                                        NotesDXLExporter notesDXLExporter = notesSession.CreateDXLExporter();
                                        // With this option, Notes bitmaps are exported as GIF
                                        // elements whose text is base64. The image step below
                                        // relies on that.
                                        notesDXLExporter.ConvertNotesbitmapsToGIF = true;

                                        string dxlText = notesDXLExporter.Export(notesDoc);

                                        // Removes the DOCTYPE declaration, including any internal
                                        // subset in brackets, before the text is loaded as XML.
                                        string regexPattern = "<!DOCTYPE[^>[]*(\\[[^]]*\\])?>";
                                        Regex regEx = new Regex(regexPattern);
                                        dxlText = regEx.Replace(dxlText, string.Empty).Trim();
                                        // Removing the default DXL namespace lets the XPath
                                        // queries below match element names without a prefix. With
                                        // it still present, "//document/item" would find nothing.
                                        dxlText = dxlText.Replace("xmlns='http://www.lotus.com/dxl'", string.Empty).Trim();

                                        XmlDocument doc = new XmlDocument();
                                        // Without a resolver, loading never fetches DTDs or other
                                        // external resources.
                                        doc.XmlResolver = null;
                                        doc.LoadXml(dxlText);

                                        // The first item named Body supplies tHtmlBody as its
                                        // inner XML, usually a single richtext element. An item
                                        // with no name attribute throws here, and the outer catch
                                        // falls back to plain text.
                                        XmlNodeList documentNodeList = doc.SelectNodes("//document/item");
                                        XmlNode nameTextNode = null;
                                        foreach (XmlNode itemNode in documentNodeList)
                                        {

                                            nameTextNode = itemNode.Attributes["name"].FirstChild;
                                            string itemName = nameTextNode.Value;


                                            if (itemName == "Body")
                                            {
                                                // Normalize merges adjacent text nodes before
                                                // InnerXml is read.
                                                itemNode.Normalize();
                                                tHtmlBody = itemNode.InnerXml;
                                                break;
                                            }
                                        }

                                        // The inline images are gathered here for the one HTML view
                                        // that is built from the finished body further down.
                                        System.Collections.Generic.List<LinkedResource> inlineImages = new System.Collections.Generic.List<LinkedResource>();
                                        try
                                        {
                                        // The body fragment is parsed again on its own, so its
                                        // richtext, gif and run elements can be found. If the
                                        // fragment does not parse, the inner catch skips the gif,
                                        // run, paragraph, link, formula and font steps.
                                        XmlDocument doc1 = new XmlDocument();
                                        doc1.LoadXml(tHtmlBody);
                                        XmlNodeList fRichTextNodeList = doc1.SelectNodes("//richtext");



                                        // The conversions below find nodes in a parsed copy and
                                        // then change tHtmlBody by plain string replacement of
                                        // each node's OuterXml. A node whose text was already
                                        // changed by an earlier replacement no longer matches, and
                                        // it keeps its DXL form.
                                        StringBuilder gifBuilder = new StringBuilder();
                                        try
                                        {
                                            // A query that starts with "//" searches the whole
                                            // document, not just the first richtext element. With
                                            // no richtext element, indexing [0] gives null and
                                            // this step is skipped.
                                            XmlNodeList gifNodeList = fRichTextNodeList[0].SelectNodes("//gif");

                                            foreach (XmlNode gifNode in gifNodeList)
                                            {
                                                try
                                                {
                                                    // Text that is not valid base64 throws and skips
                                                    // only that image.
                                                    byte[] imageBytes = Convert.FromBase64String(gifNode.InnerText.Trim());

                                                    string resourceId = Guid.NewGuid().ToString();

                                                    // Each image gets a fresh content id, and the img
                                                    // tag refers to it through "cid:". The bytes come
                                                    // from the export with bitmaps converted to GIF.
                                                    LinkedResource imageResource =
                                                        new LinkedResource(new MemoryStream(imageBytes), "image/gif");
                                                    imageResource.ContentId = resourceId;
                                                    // The image bytes are sent base64 encoded in the
                                                    // MIME output.
                                                    imageResource.TransferEncoding = Aspose.Email.Mime.TransferEncoding.Base64;

                                                    string replacedString = "<img src=\"cid:" + resourceId + "\"/>";
                                                    // Every occurrence of this exact gif element text is
                                                    // replaced, so identical images all point to the
                                                    // same content id.
                                                    tHtmlBody = tHtmlBody.Replace(gifNode.OuterXml, replacedString);

                                                    inlineImages.Add(imageResource);
                                                }
                                                catch { }
                                            }
                                        }
                                        catch { }

                                        try
                                        {
                                            XmlNodeList runNodes = fRichTextNodeList[0].SelectNodes("//run");

                                            foreach (XmlNode runNode in runNodes)
                                            {
                                                try
                                                {
                                                    // The attribute text returned by GetStyle is placed
                                                    // inside the span's opening tag. The run's inner
                                                    // markup is kept as it is.
                                                    string style = GetStyle(runNode);
                                                    string replacedString = "<span " + style + ">" + runNode.InnerXml + "</span>";
                                                    tHtmlBody = tHtmlBody.Replace(runNode.OuterXml, replacedString);
                                                }
                                                catch { }
                                            }
                                        }
                                        catch { }

                                        // Reparsed after the gif and run edits, so the nodes below
                                        // are found in the changed text.
                                        XmlDocument xmlDoc = new XmlDocument();
                                        xmlDoc.LoadXml(tHtmlBody);
                                        XmlNode rootNode = xmlDoc.DocumentElement;

                                        try
                                        {
                                            XmlNodeList parNodes = rootNode.SelectNodes("//par");
                                            foreach (XmlNode parNode in parNodes)
                                            {
                                                try
                                                {
                                                    // Each paragraph becomes a div followed by a line
                                                    // break. For example, "<par def='1'>Hi</par>"
                                                    // becomes "<div>Hi</div><br />".
                                                    tHtmlBody = tHtmlBody.Replace(parNode.OuterXml, "<div>" + parNode.InnerXml + "</div><br />");
                                                }
                                                catch { }
                                            }
                                        }
                                        catch { }

                                        try
                                        {
                                            XmlNodeList pardefNodes = rootNode.SelectNodes("//pardef");
                                            foreach (XmlNode pardefNode in pardefNodes)
                                            {
                                                try
                                                {
                                                    // Paragraph definitions are handled the same way. An
                                                    // empty one produces an empty div, which is removed
                                                    // further down.
                                                    tHtmlBody = tHtmlBody.Replace(pardefNode.OuterXml, "<div>" + pardefNode.InnerXml + "</div><br />");
                                                }
                                                catch { }
                                            }
                                        }
                                        catch { }

                                        try
                                        {
                                            XmlNodeList urlLinkNodes = rootNode.SelectNodes("//urllink");
                                            foreach (XmlNode ulinkNode in urlLinkNodes)
                                            {
                                                try
                                                {
                                                    // Link elements become anchors. The href and the
                                                    // text are escaped with SecurityElement.Escape, so
                                                    // characters such as & and quotes in them become
                                                    // entities.
                                                    tHtmlBody = tHtmlBody.Replace(ulinkNode.OuterXml, "<a href=\"" + System.Security.SecurityElement.Escape(ulinkNode.Attributes["href"].Value) + "\">" + System.Security.SecurityElement.Escape(ulinkNode.InnerText) + "</a>");
                                                }
                                                catch { }
                                            }
                                        }
                                        catch { }

                                        try
                                        {
                                            XmlNodeList formulaNodes = rootNode.SelectNodes("//formula");
                                            foreach (XmlNode formulaNode in formulaNodes)
                                            {
                                                try
                                                {
                                                    // Formula elements are removed together with their
                                                    // content.
                                                    tHtmlBody = tHtmlBody.Replace(formulaNode.OuterXml, string.Empty);
                                                }
                                                catch { }
                                            }
                                        }
                                        catch { }


                                        try
                                        {
                                            XmlNodeList fontNodeList = rootNode.SelectNodes("//font");
                                            foreach (XmlNode fontNode in fontNodeList)
                                            {
                                                try
                                                {
                                                    // Font elements are removed as whole elements,
                                                    // content included.
                                                    tHtmlBody = tHtmlBody.Replace(fontNode.OuterXml, string.Empty);
                                                }
                                                catch { }
                                            }
                                        }
                                        catch { }
                                        }
                                        catch { }

                                        // Removes the empty paragraphs left by empty par or pardef
                                        // elements.
                                        tHtmlBody = tHtmlBody.Replace("<div></div><br />", "");

                                        // Each table pass below reparses the string, because the
                                        // previous pass changed it. This parse is outside the
                                        // inner try: text that is not well-formed XML, including
                                        // an empty body, throws to the outer catch, which falls
                                        // back to the plain text of BODY.
                                        XmlDocument tXmlDoc = new XmlDocument();
                                        tXmlDoc.LoadXml(tHtmlBody);
                                        XmlNode tRootNode = tXmlDoc.DocumentElement;

                                        XmlNodeList tableNodeList = tRootNode.SelectNodes("//table");
                                        foreach (XmlNode tableNode in tableNodeList)
                                        {
                                            try
                                            {
                                                // A table with no text is removed entirely.
                                                // Otherwise it gets a border and keeps its inner
                                                // rows for the passes that follow.
                                                if (tableNode.InnerText.Trim() == string.Empty)
                                                    tHtmlBody = tHtmlBody.Replace(tableNode.OuterXml, string.Empty);
                                                else
                                                    tHtmlBody = tHtmlBody.Replace(tableNode.OuterXml, "<table border='1'>" + tableNode.InnerXml + "</table>");
                                            }
                                            catch
                                            {
                                            }
                                        }

                                        XmlDocument tXmlDoc1 = new XmlDocument();
                                        tXmlDoc1.LoadXml(tHtmlBody);
                                        XmlNode tRootNode1 = tXmlDoc1.DocumentElement;

                                        XmlNodeList tablecolNodeList = tRootNode1.SelectNodes("//tablecolumn");
                                        foreach (XmlNode tableNode in tablecolNodeList)
                                        {
                                            try
                                            {
                                                // Column elements with no text are removed. The
                                                // others become header cells.
                                                if (tableNode.InnerText.Trim() == string.Empty)
                                                    tHtmlBody = tHtmlBody.Replace(tableNode.OuterXml, string.Empty);
                                                else
                                                    tHtmlBody = tHtmlBody.Replace(tableNode.OuterXml, "<th>" + tableNode.InnerXml.Trim() + "</th>");
                                            }
                                            catch
                                            {
                                            }
                                        }

                                        XmlDocument tXmlDoc2 = new XmlDocument();
                                        tXmlDoc2.LoadXml(tHtmlBody);
                                        XmlNode tRootNode2 = tXmlDoc2.DocumentElement;

                                        XmlNodeList trowNodeList = tRootNode2.SelectNodes("//tablerow");
                                        foreach (XmlNode tableNode in trowNodeList)
                                        {
                                            try
                                            {
                                                // Rows with no text are removed. The others become
                                                // tr elements with their inner markup trimmed.
                                                if (tableNode.InnerText.Trim() == string.Empty)
                                                    tHtmlBody = tHtmlBody.Replace(tableNode.OuterXml, string.Empty);
                                                else
                                                    tHtmlBody = tHtmlBody.Replace(tableNode.OuterXml, "<tr>" + tableNode.InnerXml.Trim() + "</tr>");
                                            }
                                            catch
                                            {
                                            }
                                        }

                                        XmlDocument tXmlDoc3 = new XmlDocument();
                                        tXmlDoc3.LoadXml(tHtmlBody);
                                        XmlNode tRootNode3 = tXmlDoc3.DocumentElement;

                                        XmlNodeList tableCellNodes = tRootNode3.SelectNodes("//tablecell");
                                        foreach (XmlNode tableNode in tableCellNodes)
                                        {
                                            try
                                            {
                                                // Cells with no text are removed. The others become
                                                // td elements, and the width attribute is copied
                                                // when the cell has one.
                                                if (tableNode.InnerText.Trim() == string.Empty)
                                                    tHtmlBody = tHtmlBody.Replace(tableNode.OuterXml, string.Empty);
                                                else
                                                {
                                                    string width = string.Empty;
                                                    try
                                                    {
                                                        width = tableNode.Attributes["width"].Value;
                                                    }
                                                    catch { }

                                                    if (width != string.Empty)
                                                        tHtmlBody = tHtmlBody.Replace(tableNode.OuterXml, "<td width='" + width + "'>" + tableNode.InnerXml.Trim() + "</td>");
                                                    else
                                                        tHtmlBody = tHtmlBody.Replace(tableNode.OuterXml, "<td>" + tableNode.InnerXml.Trim() + "</td>");
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }

                                        try
                                        {
                                            // Any remaining table element names, such as closing
                                            // tags or elements no pass matched, are renamed by
                                            // plain text replacement. This also changes the same
                                            // words inside ordinary text.
                                            tHtmlBody = tHtmlBody.Replace("tablecell", "td");
                                            tHtmlBody = tHtmlBody.Replace("tablerow", "tr");
                                            tHtmlBody = tHtmlBody.Replace("tablecolumn", "th");
                                            // Adds a full width to every table, after the border
                                            // added above. For example, "<table border='1'>"
                                            // becomes "<table width='100%' border='1'>".
                                            tHtmlBody = tHtmlBody.Replace("<table ", "<table width='100%' ");
                                        }
                                        catch
                                        {
                                        }

                                        try
                                        {
                                        mailMessage.HtmlBody = tHtmlBody;
                                        mailMessage.IsBodyHtml = true;
                                        // One HTML view of the finished body links every inline
                                        // image.
                                        if (inlineImages.Count > 0)
                                        {
                                            // The HTML view is built from the finished body, so
                                            // each cid reference placed by the image step resolves
                                            // to its linked resource.
                                            AlternateView htmlView = AlternateView.CreateAlternateViewFromString(tHtmlBody, null, "text/html");
                                            foreach (LinkedResource imageResource in inlineImages)
                                                htmlView.LinkedResources.Add(imageResource);
                                            mailMessage.AlternateViews.Add(htmlView);
                                        }
                                        }
                                        catch { }
                                    }
                                    catch
                                    {
                                        try
                                        {
                                            // This fallback runs when the DXL step throws. The
                                            // body item's plain Text becomes a non-HTML body. A
                                            // missing item throws, and the message then has no
                                            // body.
                                            NotesItem notesItem = notesDoc.GetFirstItem("BODY");
                                            tHtmlBody = notesItem.Text;
                                            try
                                            {
                                                mailMessage.Body = tHtmlBody;
                                                mailMessage.IsBodyHtml = false;

                                            }
                                            catch { }
                                        }
                                        catch
                                        {

                                        }
                                    }
                                }

                                // Applied in both branches before the attachment scan.
                                if (messageName == string.Empty)
                                    messageName = "Subject Missing";

                                // Attachments are found in two ways: through the embedded objects
                                // of rich text items, and through items of attachment type whose
                                // first value is the file name. Files are extracted into the temp
                                // directory and attached by path.
                                foreach (var mitem in arr_documentItem)
                                {
                                    dynamic item = mitem;
                                    try
                                    {
                                       
                                        NotesItem notesitem = (NotesItem)item;

                                        if (Domino.IT_TYPE.RICHTEXT == notesitem.type)
                                        {
                                            // Each embedded object is handled in its own try, so
                                            // one failed object does not stop the others.
                                            foreach (var subItem in item.EmbeddedObjects)
                                            {
                                                try
                                                {
                                            
                                                    string attachmentDirectory = System.IO.Path.GetTempPath() + @"tempAttachments_to_be_deleted\";
                                                    if (!Directory.Exists(attachmentDirectory))
                                                        Directory.CreateDirectory(attachmentDirectory);

                                                    // Embedded objects are read by name through
                                                    // GetAttachment. An object that is not a file
                                                    // attachment throws or gives null there, and it is
                                                    // skipped.
                                                    if (subItem != null)
                                                    {
                                                        try
                                                        {
                                                            NotesEmbeddedObject embeddedObject = notesDoc.GetAttachment(subItem.Name);
                                                            // The name passes through ResolveAttachmentPath, so
                                                            // a name with directory parts lands directly in the
                                                            // temp directory, and one that escapes it throws and
                                                            // is skipped.
                                                            string filePath = ResolveAttachmentPath(attachmentDirectory, (string)subItem.Name);

                                                            // The temp directory is cleared after each message,
                                                            // so this check works per document. A file already
                                                            // taken from a rich text item is not attached a
                                                            // second time when its attachment item is reached.
                                                            if (!File.Exists(filePath))
                                                            {
                                                                try
                                                                {
                                                                    embeddedObject.ExtractFile(filePath);
                                                                    mailMessage.Attachments.Add(new Attachment(filePath));
                                                                }
                                                                catch
                                                                {
                                                                }
                                                            }
                                                        }
                                                        catch
                                                        {
                                                        }
                                                    }
                                                }
                                                catch
                                                {
                                                }
                                            }
                                        }
                                        else if (Domino.IT_TYPE.ATTACHMENT == notesitem.type)
                                        {
                                            try
                                            {
                                                string attachmentDirectory = System.IO.Path.GetTempPath() +  @"tempAttachments_to_be_deleted\";
                                                if (!Directory.Exists(attachmentDirectory))
                                                    Directory.CreateDirectory(attachmentDirectory);

                                                // For an attachment-type item, the first value is
                                                // the attached file's name. That name is then used
                                                // to look the file up again.
                                                string fileName = ((dynamic[])notesitem.Values)[0].ToString();
                                                string filePath = ResolveAttachmentPath(attachmentDirectory, fileName);
                                                if (!File.Exists(filePath))
                                                {
                                                    try
                                                    {
                                                        notesDoc.GetAttachment(fileName).ExtractFile(filePath);

                                                        mailMessage.Attachments.Add(new Attachment(filePath));
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                            }

                            // The count is raised before the write, so it also counts documents
                            // whose write then fails.
                            SetValue(incrTotal = incrTotal + 1, finalFileName);

                            // The message is written to the current writer: the shared file in
                            // "single" mode, or this folder's file in "multiple" mode.
                            mboxStorage.WriteMessage(mailMessage);

                            try
                            {
                                // The attachments are disposed first, so the extracted files are
                                // not held open when the directory is deleted. A failed delete is
                                // ignored, and the next document reuses the directory.
                                mailMessage.Attachments.Dispose();
                                string attachmentDirectory1 = System.IO.Path.GetTempPath() + @"tempAttachments_to_be_deleted";
                                Directory.Delete(attachmentDirectory1, true);
                            }
                            catch
                            {
                            }
                        }
                        catch (Exception exx)
                        {
                            try
                            {
                                // The exception text is appended with no separator or timestamp. A
                                // failure while logging is ignored, and the loop goes on to the
                                // next document.
                                File.AppendAllText(logFile, exx.ToString());
                            }
                            catch { }
                        }

                        try
                        {
                            // If advancing throws, the folder's loop ends, but the folder's writer
                            // is still disposed below.
                            insideEntry = notesNavigator.GetNextDocument(insideEntry);
                        }
                        catch { break; }
                    }

                    // Closes this folder's file before the next folder replaces the writer.
                    if (MBoxType == "multiple")
                        mboxStorage.Dispose();
                }
                catch (Exception exx)
                {
                    try
                    {
                        File.AppendAllText(logFile, exx.ToString());
                    }
                    catch { }
                }
            }

            notesSession = null;

            // The single shared writer is closed only after all folders are done.
            if (MBoxType == "single")
                mboxStorage.Dispose();

            // Signals the end of the export to the progress display, then writes the closing
            // marker to the log.
            SetValue(-2, string.Empty);
            File.AppendAllText(logFile, Environment.NewLine + "Ends Logs");
                
            // Shown only when the export reaches its end without an exception escaping to the
            // outer catch.
            MessageBox.Show(Program.MESS);
            }
            catch (Exception exx)
            {
                try
                {
                    // A failure that escapes the folder loop, such as a session or database error,
                    // ends the export here without the final message box.
                    File.AppendAllText(logFile, exx.ToString());
                }
                catch { }
                // The open writer is closed here too, so its file is not left open.
                if (mboxStorage != null)
                    mboxStorage.Dispose();
            }
        }
    }
}

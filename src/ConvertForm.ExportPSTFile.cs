/*
 * Copies the documents of selected Notes views into a new Unicode PST file built with
 * Aspose.Email. ExportPSTFile opens the database and mirrors each view path as nested PST folders.
 * It walks each view's documents and sorts each one by its Form item into a contact, an
 * appointment or a mail message. Appointments are de-duplicated through hashes kept in arrDUP.
 * Mail gets recipients, sender, date, an HTML or text body, and attachments extracted to a
 * temporary folder that IsInsideFolder checks each path against. Progress goes out through
 * SetValue, and errors are appended to logFile.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;

namespace NsfToPstConvertor
{
    public partial class ConvertForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Runs the whole export in one pass. The PST is created before the Notes session, so the
        /// outer catch can dispose it whatever fails later. Each selected view and each document
        /// sits in its own try: a bad document skips only itself, and a bad view is logged and
        /// skipped. objFolderInfo_Parent is reassigned per document. The fields isContactMessage,
        /// incrTotal and arrDUP carry state across views. Only a run that reaches the end sends -2
        /// to SetValue, writes the end marker and shows the message box.
        /// </summary>
        private void ExportPSTFile()
        {
            // Declared outside the try so the final catch can dispose a PST that was created
            // before a failure. It stays null if Create itself throws, and the null check in that
            // catch covers this.
            PersonalStorage pst = null;
            try
            {
                // SetValue gets -1 here, before any document is read, and -2 after every view has
                // been processed. In between it gets incrTotal and the current folder label.
                SetValue(-1, string.Empty);

                // Every folder and item below is written into this one storage object, created at
                // OutputFileName. It is disposed only after the last view, or in the outer catch.
                pst = PersonalStorage.Create(OutputFileName, FileFormatVersion.Unicode);
                // Made up front as a predefined contacts folder. Contact documents later look it
                // up by the same name under the root and only create it when that lookup returns
                // null.
                pst.CreatePredefinedFolder("Contacts", StandardIpmFolder.Contacts);

                Domino.NotesSession notesSession = null;
                // Initialize must run before GetDatabase, GetView or CreateStream are called. The
                // same session is used later in the loop for the MIME stream and for the DXL
                // exporter.
                notesSession = new Domino.NotesSession();
                notesSession.Initialize();
                try
                {
                    // With ConvertMime off, MIME bodies stay as MIME entities, so GetMIMEEntity
                    // can read them further down. Any exception from the setter is ignored and the
                    // export goes on.
                    notesSession.ConvertMime = false;
                }
                catch { }

                // Opens the database named by GNSF. The false argument tells Notes not to create
                // one when it can't be opened. Every path in arr_Selected_Folders is read from
                // this one database.
                Domino.NotesDatabase db = notesSession.GetDatabase("", GNSF, false);

                // Kept outside both loops. Each appointment document gets a fresh instance before
                // its dates are read.
                MapiCalendar objMapiCalendar = null;
                // Counts the documents read from the current view; it is checked against
                // Program.demo_count before each document.
                int gg = 0;
                // Each entry is a backslash-separated view path. Its try block logs any exception
                // to logFile and moves on to the next path, so a missing view or a failing
                // navigator affects only that view.
                foreach (string strViewPath in arr_Selected_Folders)
                {
                    try
                    {
                        string strViewName = strViewPath;
                        // A trailing backslash is dropped so the later split does not yield an
                        // empty last segment. For example, "Folders\Work\" becomes "Folders\Work"
                        // and splits into two folder names.
                        if (strViewName.EndsWith("\\"))
                            strViewName = strViewName.Substring(0, strViewName.Length - 1);

                        // A path that is blank after trimming, such as a lone backslash, names no
                        // view and is skipped.
                        if (strViewName.Trim() == string.Empty)
                        {
                            continue;
                        }

                        // GetView receives the name with any "($" and ")" still in place; they are
                        // stripped only for the PST folder names. If no view has this name,
                        // GetView gives null, CreateViewNav fails, and the view-level catch logs
                        // it.
                        Domino.NotesView view = db.GetView(strViewName);
                        Domino.NotesViewNavigator viewNavigator = view.CreateViewNav();
                        Domino.NotesViewEntry viewEntry = viewNavigator.GetFirstDocument();

                        // folderName2 is only the progress label passed to SetValue. It is the
                        // trimmed text after the last backslash of the view name, so
                        // "Projects\Alpha\Notes" gives "Notes". Any failure here falls back to the
                        // full name.
                        string folderName2 = view.Name;
                        try
                        {
                            if (folderName2.Contains("\\"))
                            {
                                string[] parts = folderName2.Split('\\');
                                int ii = parts.Length - 1;
                                folderName2 = parts[ii].Trim();
                            }
                        }
                        catch { folderName2 = view.Name; }

                        // The contact flag is cleared for each view and set again per document
                        // below.
                        isContactMessage = false;
                        bool isCalendar = false;
                        FolderInfo objFolderInfo_Parent = null;
                        // Removes every "($" and every ")" from the path before it becomes PST
                        // folder names, so "($Inbox)" becomes "Inbox".
                        strViewName = strViewName.Replace("($", string.Empty).Replace(")", string.Empty);

                        // Walks the path from the PST root, one segment per level, reusing a
                        // subfolder with the same name or adding it. Each segment also loses "(",
                        // ")" and "$", so "Archive\(Old)" gives the folders Archive and Old. Views
                        // that share a path prefix therefore land in the same PST folders.
                        string[] folderNames = strViewName.Split('\\');
                        objFolderInfo_Parent = pst.RootFolder;

                        foreach (string s1 in folderNames)
                        {
                            string folderName = s1;
                            string folderName_Updated = folderName;
                            folderName_Updated = folderName_Updated.Replace("(", string.Empty).Replace(")", string.Empty).Replace("$", string.Empty);
                            FolderInfo child = objFolderInfo_Parent.GetSubFolder(folderName_Updated);
                            if (child == null)
                                objFolderInfo_Parent = objFolderInfo_Parent.AddSubFolder(folderName_Updated);
                            else
                                objFolderInfo_Parent = objFolderInfo_Parent.GetSubFolder(folderName_Updated);

                        }
                        

                        // The counter restarts for every view, so Program.demo_count limits each
                        // view separately, not the whole export.
                        gg = 0;
                        
                        // GetFirstDocument and GetNextDocument give null past the last document,
                        // which ends this loop. An empty view gives null at once and adds no
                        // items.
                        while (viewEntry != null)
                        {
                            try
                            {
                                // Once gg reaches Program.demo_count, the rest of this view is
                                // skipped. A value of zero or below lets no document through from
                                // any view.
                                if (gg >= Program.demo_count)
                                    break;

                                gg++;

                                // The Form item decides the item type. When it is missing, the
                                // document is treated as mail.
                                Domino.NotesDocument doc = viewEntry.Document;
                                Domino.NotesItem noteItem_FORM = doc.GetFirstItem("Form");

                                // Set when any item whose name contains "Transcript" has the text
                                // "1" exactly. It only changes which items supply the mail date
                                // further down.
                                bool isTranscription = false;
                                foreach (object item in (object[])doc.Items)
                                {
                                    try
                                    {
                                        // The cast or the item reads can throw for an odd entry;
                                        // that entry is skipped and the scan goes on.
                                        Domino.NotesItem item2 = (Domino.NotesItem)item;
                                        if (item2.Name.Contains("Transcript") && item2.Text == "1")
                                            isTranscription = true;
                                    }
                                    catch { }
                                }

                                // Both flags are reset per document so the type of the previous
                                // document does not carry over.
                                isCalendar = false;
                                isContactMessage = false;

                                // The comparison is trimmed and lower-cased, so " Appointment" and
                                // "APPOINTMENT" both count, and "person" likewise marks a contact.
                                // Any other Form value leads to the mail path.
                                if (noteItem_FORM != null && noteItem_FORM.Text.ToLower().Trim() == "appointment")
                                    isCalendar = true;

                                if (noteItem_FORM != null && noteItem_FORM.Text.ToLower().Trim() == "person")
                                    isContactMessage = true;

                                // Contacts and appointments go to fixed folders under the root
                                // rather than the view's folders. That is why objFolderInfo_Parent
                                // is rebuilt from the view path for every mail document below.
                                if (isContactMessage)
                                {
                                    try
                                    {
                                        // Finds the folder made at the start;
                                        // CreatePredefinedFolder runs only if the lookup returns
                                        // null. Exceptions here are swallowed, and the previous
                                        // target folder stays in use.
                                        objFolderInfo_Parent = pst.RootFolder.GetSubFolder("Contacts");
                                        if (objFolderInfo_Parent == null)
                                            objFolderInfo_Parent = pst.CreatePredefinedFolder("Contacts", StandardIpmFolder.Contacts);
                                    }
                                    catch { }
                                }
                                else if (isCalendar)
                                {
                                    try
                                    {
                                        // Appointments from any view go into a root folder named
                                        // "Calander". It is created as a predefined appointments
                                        // folder on the first appointment and reused for later
                                        // ones.
                                        objFolderInfo_Parent = pst.RootFolder.GetSubFolder("Calander");
                                        if (objFolderInfo_Parent == null)
                                            objFolderInfo_Parent = pst.CreatePredefinedFolder("Calander", StandardIpmFolder.Appointments);
                                    }
                                    catch { }
                                }
                                else
                                {
                                    try
                                    {
                                        // A previous contact or appointment may have pointed
                                        // objFolderInfo_Parent elsewhere, so the view path is
                                        // walked again from the root. The replacements were
                                        // already applied, so repeating them leaves strViewName
                                        // unchanged.
                                        strViewName = strViewName.Replace("($", string.Empty).Replace(")", string.Empty);

                                        string[] folderNames_1 = strViewName.Split('\\');
                                        objFolderInfo_Parent = pst.RootFolder;

                                        foreach (string s1 in folderNames_1)
                                        {
                                            string folderName = s1;
                                            string folderName_Updated = folderName;
                                            folderName_Updated = folderName_Updated.Replace("(", string.Empty).Replace(")", string.Empty).Replace("$", string.Empty);
                                            FolderInfo child = objFolderInfo_Parent.GetSubFolder(folderName_Updated);
                                            if (child == null)
                                                objFolderInfo_Parent = objFolderInfo_Parent.AddSubFolder(folderName_Updated);
                                            else
                                                objFolderInfo_Parent = objFolderInfo_Parent.GetSubFolder(folderName_Updated);
                                        }

                                    }
                                    catch (Exception eex)
                                    {
                                        // A failed walk is logged. objFolderInfo_Parent then holds
                                        // whatever folder the walk last reached, and the document
                                        // is still written there.
                                        try
                                        {
                                            System.IO.File.AppendAllText(logFile, eex.ToString());
                                        }
                                        catch { }

                                    }
                                }

                                // Both objects are built for every document. Contacts fill
                                // objMapiContact, mail fills objMailMessage, and appointments use
                                // neither. The items array read here is reused for the attachment
                                // scan.
                                MapiContact objMapiContact = new MapiContact();
                                MailMessage objMailMessage = new MailMessage();
                                object[] items = (object[])doc.Items;

                                if (isContactMessage)
                                {
                                    #region "Is contact"
                                    // Every field is read in its own try, so an item that fails
                                    // skips only that field, and the contact is still added
                                    // further down.
                                    try
                                    {

                                        bool hasFullName = false;
                                        try
                                        {
                                            // A non-empty FullName becomes the display name and
                                            // stops the built-up name from replacing it later.
                                            Domino.NotesItem notesItem = doc.GetFirstItem("FullName");
                                            if (notesItem != null && notesItem.Text != string.Empty)
                                            {
                                                objMapiContact.NameInfo.DisplayName = notesItem.Text;
                                                hasFullName = true;
                                            }
                                        }
                                        catch { }

                                        // Built from FirstName, MiddleInitial and LastName, each
                                        // trimmed and followed by a space except the last.
                                        // "First", "M", "Last" give "First M Last". If LastName is
                                        // missing, the trailing space stays until the trim where
                                        // the name is used.
                                        string fullName = string.Empty;
                                        try
                                        {
                                            Domino.NotesItem notesItem = doc.GetFirstItem("FirstName");
                                            if (notesItem != null && notesItem.Text != string.Empty)
                                            {
                                                objMapiContact.NameInfo.GivenName = notesItem.Text;
                                                fullName += notesItem.Text.Trim() + " ";
                                            }
                                        }
                                        catch { }
                                        try
                                        {
                                            // Set only when the item has a value, as a one-element
                                            // array holding the item's whole Text. The text is not
                                            // split into separate categories.
                                            Domino.NotesItem notesItem = doc.GetFirstItem("Categories");
                                            if (notesItem != null && notesItem.ValueLength > 0)
                                            {
                                                string[] strCategories = new string[] { notesItem.Text };
                                                objMapiContact.Categories = strCategories;

                                            }
                                        }
                                        catch { }
                                        try
                                        {
                                            Domino.NotesItem notesItem = doc.GetFirstItem("MiddleInitial");
                                            if (notesItem != null && notesItem.Text != string.Empty)
                                            {
                                                objMapiContact.NameInfo.MiddleName = notesItem.Text;
                                                fullName += notesItem.Text.Trim() + " ";
                                            }
                                        }
                                        catch { }
                                        try
                                        {
                                            Domino.NotesItem notesItem = doc.GetFirstItem("LastName");
                                            if (notesItem != null && notesItem.Text != string.Empty)
                                            {
                                                objMapiContact.NameInfo.Surname = notesItem.Text;
                                                fullName += notesItem.Text.Trim();
                                            }
                                        }
                                        catch { }

                                        try
                                        {
                                            // Used only when no FullName was stored. With just
                                            // FirstName "First", the built name "First " trims to
                                            // "First". With no name items at all, the display name
                                            // becomes an empty string.
                                            if (!hasFullName)
                                                objMapiContact.NameInfo.DisplayName = fullName.Trim();
                                        }
                                        catch { }
                                        try
                                        {
                                            // JobTitle sets the title first, and a non-empty Title
                                            // item read later overwrites it, so Title wins when
                                            // both exist. JobTitle is trimmed; Title is stored as
                                            // read.
                                            Domino.NotesItem notesItem = doc.GetFirstItem("JobTitle");
                                            if (notesItem != null && notesItem.Text != string.Empty)
                                                objMapiContact.ProfessionalInfo.Title = notesItem.Text.Trim();
                                        }
                                        catch { }
                                        try
                                        {
                                            Domino.NotesItem notesItem = doc.GetFirstItem("CellPhoneNumber");
                                            if (notesItem != null && notesItem.Text != string.Empty)
                                                objMapiContact.Telephones.MobileTelephoneNumber = notesItem.Text;
                                        }
                                        catch { }
                                        try
                                        {
                                            // The Office items fill the work address. City,
                                            // Country, Zip, State and StreetAddress further down
                                            // fill the home address. Each part is set only when
                                            // its item has text.
                                            Domino.NotesItem notesItem = doc.GetFirstItem("OfficeCity");
                                            if (notesItem != null && notesItem.Text != string.Empty)
                                                objMapiContact.PhysicalAddresses.WorkAddress.City = notesItem.Text;
                                        }
                                        catch { }
                                        try
                                        {
                                            // MailAddress goes to the contact's first e-mail slot.
                                            Domino.NotesItem notesItem = doc.GetFirstItem("MailAddress");
                                            if (notesItem != null && notesItem.Text != string.Empty)
                                                objMapiContact.ElectronicAddresses.Email1 = notesItem.Text;
                                        }
                                        catch { }
                                        try
                                        {
                                            Domino.NotesItem notesItem = doc.GetFirstItem("Title");
                                            if (notesItem != null && notesItem.Text != string.Empty)
                                                objMapiContact.ProfessionalInfo.Title = notesItem.Text;
                                        }
                                        catch { }
                                        try
                                        {
                                            Domino.NotesItem notesItem = doc.GetFirstItem("CompanyName");
                                            if (notesItem != null && notesItem.Text != string.Empty)
                                                objMapiContact.ProfessionalInfo.CompanyName = notesItem.Text;
                                        }
                                        catch { }
                                        try
                                        {
                                            Domino.NotesItem notesItem = doc.GetFirstItem("OfficeCountry");
                                            if (notesItem != null && notesItem.Text != string.Empty)
                                                objMapiContact.PhysicalAddresses.WorkAddress.Country = notesItem.Text;
                                        }
                                        catch { }
                                        try
                                        {
                                            Domino.NotesItem notesItem = doc.GetFirstItem("OfficeZip");
                                            if (notesItem != null && notesItem.Text != string.Empty)
                                                objMapiContact.PhysicalAddresses.WorkAddress.PostalCode = notesItem.Text.Trim();
                                        }
                                        catch { }
                                        try
                                        {
                                            Domino.NotesItem notesItem = doc.GetFirstItem("OfficeState");
                                            if (notesItem != null && notesItem.Text != string.Empty)
                                                objMapiContact.PhysicalAddresses.WorkAddress.StateOrProvince = notesItem.Text.Trim();
                                        }
                                        catch { }
                                        try
                                        {
                                            Domino.NotesItem notesItem = doc.GetFirstItem("OfficeStreetAddress");
                                            if (notesItem != null && notesItem.Text != string.Empty)
                                                objMapiContact.PhysicalAddresses.WorkAddress.Street = notesItem.Text.Trim();
                                        }
                                        catch { }
                                        try
                                        {
                                            // The office fax fills the business fax entry, and
                                            // HomeFAXPhoneNumber fills the home fax entry. Phone
                                            // numbers go to the separate Telephones fields.
                                            Domino.NotesItem notesItem = doc.GetFirstItem("OfficeFaxPhoneNumber");
                                            if (notesItem != null && notesItem.Text != string.Empty)
                                                objMapiContact.ElectronicAddresses.BusinessFax.FaxNumber = notesItem.Text.Trim();
                                        }
                                        catch { }
                                        try
                                        {
                                            Domino.NotesItem notesItem = doc.GetFirstItem("OfficePhoneNumber");
                                            if (notesItem != null && notesItem.Text != string.Empty)
                                                objMapiContact.Telephones.BusinessTelephoneNumber = notesItem.Text.Trim();
                                        }
                                        catch { }
                                        try
                                        {
                                            Domino.NotesItem notesItem = doc.GetFirstItem("Department");
                                            if (notesItem != null && notesItem.Text != string.Empty)
                                                objMapiContact.ProfessionalInfo.DepartmentName = notesItem.Text.Trim();
                                        }
                                        catch { }
                                        try
                                        {
                                            Domino.NotesItem notesItem = doc.GetFirstItem("City");
                                            if (notesItem != null && notesItem.Text != string.Empty)
                                                objMapiContact.PhysicalAddresses.HomeAddress.City = notesItem.Text.Trim();
                                        }
                                        catch { }
                                        try
                                        {
                                            Domino.NotesItem notesItem = doc.GetFirstItem("Country");
                                            if (notesItem != null && notesItem.Text != string.Empty)
                                                objMapiContact.PhysicalAddresses.HomeAddress.Country = notesItem.Text.Trim();
                                        }
                                        catch { }
                                        try
                                        {
                                            Domino.NotesItem notesItem = doc.GetFirstItem("Zip");
                                            if (notesItem != null && notesItem.Text != string.Empty)
                                                objMapiContact.PhysicalAddresses.HomeAddress.PostalCode = notesItem.Text.Trim();
                                        }
                                        catch { }
                                        try
                                        {
                                            Domino.NotesItem notesItem = doc.GetFirstItem("State");
                                            if (notesItem != null && notesItem.Text != string.Empty)
                                                objMapiContact.PhysicalAddresses.HomeAddress.StateOrProvince = notesItem.Text.Trim();
                                        }
                                        catch { }
                                        try
                                        {
                                            Domino.NotesItem notesItem = doc.GetFirstItem("StreetAddress");
                                            if (notesItem != null && notesItem.Text != string.Empty)
                                                objMapiContact.PhysicalAddresses.HomeAddress.Street = notesItem.Text.Trim();
                                        }
                                        catch { }
                                        try
                                        {
                                            Domino.NotesItem notesItem = doc.GetFirstItem("HomeFAXPhoneNumber");
                                            if (notesItem != null && notesItem.Text != string.Empty)
                                                objMapiContact.ElectronicAddresses.HomeFax.FaxNumber = notesItem.Text.Trim();
                                        }
                                        catch { }
                                        try
                                        {
                                            Domino.NotesItem notesItem = doc.GetFirstItem("PhoneNumber");
                                            if (notesItem != null && notesItem.Text != string.Empty)
                                                objMapiContact.Telephones.HomeTelephoneNumber = notesItem.Text.Trim();
                                        }
                                        catch { }
                                        try
                                        {
                                            // WebSite is stored, trimmed, as the business home
                                            // page.
                                            Domino.NotesItem notesItem = doc.GetFirstItem("WebSite");
                                            if (notesItem != null && notesItem.Text != string.Empty)
                                                objMapiContact.PersonalInfo.BusinessHomePage = notesItem.Text.Trim();
                                        }
                                        catch { }


                                    }
                                    catch (Exception eex)
                                    {
                                        // Catches anything the per-field blocks let through and
                                        // logs it. The contact is still added to the Contacts
                                        // folder afterwards.
                                        try
                                        {
                                            System.IO.File.AppendAllText(logFile, eex.ToString());
                                        }
                                        catch { }
                                    }
                                    #endregion
                                }
                                else if (isCalendar)
                                {
                                    try
                                    {

                                        // A fresh calendar object per appointment. Start, end,
                                        // subject and body are first read as trimmed strings, and
                                        // each stays empty when its item is missing or blank.
                                        objMapiCalendar = new MapiCalendar();
                                        StringBuilder allRecipients = new StringBuilder();
                                        string startDate = string.Empty;
                                        string endDate = string.Empty;
                                        string subject = string.Empty;
                                        string body = string.Empty;

                                        try
                                        {
                                            Domino.NotesItem notesItem = doc.GetFirstItem("StartDateTime");
                                            if (notesItem != null && notesItem.Text != string.Empty)
                                                startDate = notesItem.Text.Trim();

                                        }
                                        catch { }
                                        try
                                        {
                                            Domino.NotesItem notesItem = doc.GetFirstItem("EndDateTime");
                                            if (notesItem != null && notesItem.Text != string.Empty)
                                                endDate = notesItem.Text.Trim();

                                        }
                                        catch { }
                                        try
                                        {
                                            Domino.NotesItem notesItem = doc.GetFirstItem("Subject");
                                            if (notesItem != null && notesItem.Text != string.Empty)
                                                subject = notesItem.Text.Trim();

                                        }
                                        catch { }
                                        try
                                        {
                                            Domino.NotesItem notesItem = doc.GetFirstItem("Body");
                                            if (notesItem != null && notesItem.Text != string.Empty)
                                                body = notesItem.Text.Trim();

                                        }
                                        catch { }

                                        // A semicolon in StartDateTime marks a document that holds
                                        // several start times. Each is paired with the end time at
                                        // the same position.
                                        bool hasMultipleDates = false;
                                        if (startDate.Trim().Contains(";"))
                                            hasMultipleDates = true;

                                        if (!hasMultipleDates)
                                        {
                                            // The key joins start, end and subject with
                                            // underscores, for example "S_E_Review", and its hash
                                            // goes into arrDUP. arrDUP is not cleared here, so an
                                            // appointment whose key was seen earlier, in this or
                                            // any earlier view, is not added again.
                                            string duplicateKey = startDate.Trim() + "_" + endDate.Trim() + "_" + subject.Trim();
                                            string hashKey = GetMD5Hash(duplicateKey.Trim());
                                            if (!arrDUP.Contains(hashKey))
                                            {
                                                arrDUP.Add(hashKey);
                                                try
                                                {
                                                    // Convert.ToDateTime parses with the current
                                                    // culture. Text it cannot parse throws, the catch
                                                    // leaves StartDate unset, and the item is still
                                                    // added. The end date is handled the same way.
                                                    if (startDate != string.Empty)
                                                    {
                                                        objMapiCalendar.StartDate = Convert.ToDateTime(startDate);
                                                    }
                                                }
                                                catch { }
                                                try
                                                {
                                                    if (endDate != string.Empty)
                                                    {
                                                        objMapiCalendar.EndDate = Convert.ToDateTime(endDate);
                                                    }
                                                }
                                                catch { }
                                                try
                                                {
                                                    if (subject != string.Empty)
                                                    {
                                                        objMapiCalendar.Subject = subject;
                                                    }
                                                }
                                                catch { }
                                                try
                                                {
                                                    // The body is assigned even when it is empty.
                                                    objMapiCalendar.Body = body;
                                                }
                                                catch { }
                                                try
                                                {
                                                    // The appointment is written here, so the matching
                                                    // branch after the type switch has nothing to do.
                                                    // incrTotal rises by one per written item, and
                                                    // SetValue shows it with the folder label.
                                                    objFolderInfo_Parent.AddMapiMessageItem(objMapiCalendar);
                                                    incrTotal = incrTotal + 1;
                                                    SetValue(incrTotal, folderName2);
                                                }
                                                catch { }
                                            }
                                        }

                                        if (hasMultipleDates)
                                        {
                                            // Start and end texts are split and paired by index,
                                            // so "A;B" with "C;D" gives the pairs A with C and B
                                            // with D. If the end text has fewer parts, indexing
                                            // past its end throws. The catch around the
                                            // appointment then ends work on this document, and
                                            // earlier pairs stay added.
                                            string[] startDates = startDate.Split(';');
                                            string[] endDates = endDate.Split(';');
                                            for (int i2 = 0; i2 < startDates.Length; i2++)
                                            {
                                                startDate = startDates[i2].Trim();
                                                endDate = endDates[i2].Trim();

                                                // Each pair gets its own key, so one pair can be
                                                // skipped as a duplicate while the others are
                                                // written. The same calendar object has its fields
                                                // set again and is passed to AddMapiMessageItem once
                                                // per new pair.
                                                string duplicateKey = startDate.Trim() + "_" + endDate.Trim() + "_" + subject.Trim();
                                                string hashKey = GetMD5Hash(duplicateKey.Trim());
                                                if (!arrDUP.Contains(hashKey))
                                                {
                                                    arrDUP.Add(hashKey);
                                                    try
                                                    {
                                                        if (startDate != string.Empty)
                                                        {
                                                            objMapiCalendar.StartDate = Convert.ToDateTime(startDate);
                                                        }
                                                    }
                                                    catch { }
                                                    try
                                                    {
                                                        if (endDate != string.Empty)
                                                        {
                                                            objMapiCalendar.EndDate = Convert.ToDateTime(endDate);
                                                        }
                                                    }
                                                    catch { }
                                                    try
                                                    {
                                                        if (subject != string.Empty)
                                                        {
                                                            objMapiCalendar.Subject = subject;
                                                        }
                                                    }
                                                    catch { }
                                                    try
                                                    {
                                                        objMapiCalendar.Body = body;
                                                    }
                                                    catch { }
                                                    try
                                                    {
                                                        objFolderInfo_Parent.AddMapiMessageItem(objMapiCalendar);
                                                        incrTotal = incrTotal + 1;
                                                        SetValue(incrTotal, folderName2);
                                                    }
                                                    catch { }
                                                }
                                            }
                                        }

                                    }
                                    catch { }
                                }
                                else
                                {
                                    // Mail handling. For To, CC and BCC, the Inet item is used
                                    // when its trimmed text is longer than three characters;
                                    // otherwise the Notes item is read. Before use, ".;" and ";."
                                    // are removed, along with every "CN=", "OU=" and "O=".
                                    try
                                    {
                                        try
                                        {
                                            string recipients = string.Empty;
                                            try
                                            {
                                                // Text of three characters or fewer is ignored here,
                                                // and SendTo is read instead.
                                                Domino.NotesItem notesItem = doc.GetFirstItem("InetSendTo");
                                                if (notesItem != null && notesItem.Text != string.Empty && notesItem.Text.Trim().Length > 3)
                                                    recipients = notesItem.Text;
                                            }
                                            catch { }

                                            if (recipients.Trim() == string.Empty)
                                            {
                                                Domino.NotesItem notesItem = doc.GetFirstItem("SendTo");
                                                if (notesItem != null && notesItem.Text != string.Empty)
                                                    recipients = notesItem.Text;
                                            }

                                            recipients = recipients.Replace(".;", string.Empty).Replace(";.", string.Empty);
                                            // If a slash is left, only the part before the first
                                            // slash becomes the To value: "CN=User
                                            // One/OU=Sales/O=Org" becomes "User One/Sales/Org" and
                                            // then "User One". Without a slash, the whole text is
                                            // used when it is longer than three characters.
                                            recipients = recipients.Replace("CN=", string.Empty).Replace("OU=", string.Empty).Replace("O=", string.Empty);
                                            if (recipients.Contains("/"))
                                            {
                                                string[] recipientParts = recipients.Split('/');
                                                if (recipientParts[0].Trim().Length > 3)
                                                    objMailMessage.To = recipientParts[0];
                                            }
                                            else
                                            {
                                                if (recipients.Length > 3)
                                                    objMailMessage.To = recipients;

                                            }
                                        }
                                        catch { }

                                        try
                                        {
                                            objMailMessage.IsDraft = false;
                                        }
                                        catch { }
                                        try
                                        {
                                            // CC follows the same rules as To, reading InetCopyTo
                                            // and then CopyTo, both trimmed when read.
                                            string recipients = string.Empty;
                                            try
                                            {
                                                Domino.NotesItem notesItem = doc.GetFirstItem("InetCopyTo");
                                                if (notesItem != null && notesItem.Text != string.Empty && notesItem.Text.Trim().Length > 3)
                                                    recipients = notesItem.Text.Trim();
                                            }
                                            catch { }
                                            try
                                            {
                                                if (recipients == string.Empty)
                                                {
                                                    Domino.NotesItem notesItem = doc.GetFirstItem("CopyTo");
                                                    if (notesItem != null && notesItem.Text != string.Empty)
                                                        recipients = notesItem.Text.Trim();
                                                }
                                            }
                                            catch { }
                                            recipients = recipients.Replace(".;", string.Empty).Replace(";.", string.Empty);
                                            recipients = recipients.Replace("CN=", string.Empty).Replace("OU=", string.Empty).Replace("O=", string.Empty);
                                            if (recipients.Contains("/"))
                                            {
                                                string[] recipientParts = recipients.Split('/');
                                                if (recipientParts[0].Trim().Length > 3)
                                                    objMailMessage.CC = recipientParts[0];
                                            }
                                            else
                                            {
                                                if (recipients.Trim().Length > 3)
                                                    objMailMessage.CC = recipients;

                                            }

                                        }
                                        catch { }
                                        try
                                        {
                                            // BCC reads InetBlindCopyTo and then BlindCopyTo. In
                                            // the slash case, any non-blank first part is
                                            // accepted; without a slash, the text needs more than
                                            // three characters.
                                            string recipients = string.Empty;
                                            try
                                            {
                                                Domino.NotesItem notesItem = doc.GetFirstItem("InetBlindCopyTo");
                                                if (notesItem != null && notesItem.Text != string.Empty && notesItem.Text.Trim().Length > 3)
                                                    recipients = notesItem.Text.Trim();
                                            }
                                            catch { }
                                            try
                                            {
                                                if (recipients == string.Empty)
                                                {
                                                    Domino.NotesItem notesItem = doc.GetFirstItem("BlindCopyTo");
                                                    if (notesItem != null && notesItem.Text != string.Empty)
                                                        recipients = notesItem.Text.Trim();
                                                }
                                            }
                                            catch { }
                                            recipients = recipients.Replace(".;", string.Empty).Replace(";.", string.Empty);
                                            recipients = recipients.Replace("CN=", string.Empty).Replace("OU=", string.Empty).Replace("O=", string.Empty);
                                            if (recipients.Contains("/"))
                                            {
                                                string[] recipientParts = recipients.Split('/');
                                                if (recipientParts[0].Trim().Length > 0)
                                                    objMailMessage.Bcc = recipientParts[0];
                                            }
                                            else
                                            {
                                                if (recipients.Length > 3)
                                                    objMailMessage.Bcc = recipients;

                                            }
                                        }
                                        catch { }
                                        try
                                        {
                                            // Stored as read, untrimmed, and only when non-empty.
                                            Domino.NotesItem notesItem = doc.GetFirstItem("Subject");
                                            if (notesItem != null && notesItem.Text != string.Empty)
                                                objMailMessage.Subject = notesItem.Text;
                                        }
                                        catch { }
                                        bool fromMissing = false;
                                        bool hasFrom = false;
                                        try
                                        {
                                            // Only this call can reach the outer catch below. The
                                            // reads after it have their own catches, so a null
                                            // From item or bad text is handled inside this block.
                                            Domino.NotesItem notesItem = doc.GetFirstItem("From");
                                            try
                                            {
                                                if (notesItem != null && notesItem.Text != string.Empty)
                                                    objMailMessage.From = notesItem.Text;
                                            }
                                            catch { }

                                            try
                                            {
                                                // fromMissing marks a missing or blank From, and it
                                                // triggers the INetFrom lookup further down.
                                                if (notesItem == null || notesItem.Text == null || notesItem.Text.Trim() == string.Empty)
                                                    fromMissing = true;
                                            }
                                            catch { }

                                            try
                                            {
                                                if (!hasFrom)
                                                {
                                                    if (notesItem.Text.Trim() != string.Empty)
                                                        hasFrom = true;

                                                    // A value without "@" is taken as a Notes name:
                                                    // "CN=" is removed and the part before the first
                                                    // slash is kept, so "CN=User One/O=Org" becomes
                                                    // "User One". A value with "@" is used whole. If the
                                                    // item is null, reading its Text throws, and no
                                                    // header is added here.
                                                    string fromString = notesItem.Text.Trim();
                                                    if (!fromString.Contains("@"))
                                                    {
                                                        string strippedFrom = notesItem.Text.Trim().Replace("CN=", string.Empty);
                                                        string[] fromParts = strippedFrom.Split('/');
                                                        fromString = fromParts[0].Trim();
                                                    }

                                                    // The header is added in addition to the From
                                                    // property set above, unless From is blank. hasFrom
                                                    // blocks a second header from the later INetFrom
                                                    // paths.
                                                    if (hasFrom)
                                                        objMailMessage.Headers.Add("From", fromString);
                                                }
                                            }
                                            catch { }



                                        }
                                        catch
                                        {
                                            try
                                            {
                                                // Reached only when GetFirstItem("From") throws.
                                                // INetFrom then supplies the From property and, if
                                                // no header was added yet, the From header, reduced
                                                // the same way as above.
                                                Domino.NotesItem notesItem = doc.GetFirstItem("INetFrom");
                                                if (notesItem != null && notesItem.Text != string.Empty)
                                                    objMailMessage.From = notesItem.Text;
                                            }
                                            catch { }
                                            if (!hasFrom)
                                            {
                                                try
                                                {
                                                    Domino.NotesItem notesItem = doc.GetFirstItem("INetFrom");
                                                    string fromString = notesItem.Text.Trim();
                                                    if (!fromString.Contains("@"))
                                                    {
                                                        string strippedFrom = notesItem.Text.Trim().Replace("CN=", string.Empty);
                                                        string[] fromParts = strippedFrom.Split('/');
                                                        fromString = fromParts[0].Trim();
                                                    }

                                                    if (fromString != string.Empty)
                                                        hasFrom = true;

                                                    objMailMessage.Headers.Add("From", fromString);
                                                }
                                                catch { }
                                            }
                                        }

                                        try
                                        {
                                            // When From was null, empty or blank, INetFrom sets
                                            // the From property. The header built from it also
                                            // drops "OU=" and "O=" before cutting at the first
                                            // slash. Without an INetFrom item, reading its text
                                            // throws, and no header is added.
                                            if (fromMissing)
                                            {
                                                Domino.NotesItem notesItem = doc.GetFirstItem("INetFrom");
                                                if (notesItem != null && notesItem.Text != string.Empty)
                                                    objMailMessage.From = notesItem.Text;

                                                if (!hasFrom)
                                                {
                                                    try
                                                    {
                                                        string fromString = notesItem.Text.Trim();
                                                        if (!fromString.Contains("@"))
                                                        {
                                                            string strippedFrom = notesItem.Text.Trim().Replace("CN=", string.Empty).Replace("OU=", string.Empty).Replace("O=", string.Empty);
                                                            string[] fromParts = strippedFrom.Split('/');
                                                            fromString = fromParts[0].Trim();
                                                        }
                                                        objMailMessage.Headers.Add("From", fromString.Trim());
                                                    }
                                                    catch { }
                                                }
                                            }
                                        }
                                        catch { }

                                        try
                                        {
                                            // Copied as read when non-empty.
                                            Domino.NotesItem notesItem = doc.GetFirstItem("Sender");
                                            if (notesItem != null && notesItem.Text != string.Empty)
                                                objMailMessage.Sender = notesItem.Text;
                                        }
                                        catch { }

                                        // For transcriptions, the date comes from StartDateTime.
                                        // EndDateTime is tried only when reading or parsing the
                                        // start throws; a missing StartDateTime leaves Date unset
                                        // without trying the end.
                                        if (isTranscription)
                                        {
                                            try
                                            {
                                                Domino.NotesItem notesItem = doc.GetFirstItem("StartDateTime");
                                                if (notesItem != null && notesItem.Text != string.Empty)
                                                {
                                                    objMailMessage.Date = Convert.ToDateTime(notesItem.Text);
                                                }
                                            }
                                            catch
                                            {
                                                try
                                                {
                                                    Domino.NotesItem notesItem = doc.GetFirstItem("EndDateTime");
                                                    if (notesItem != null && notesItem.Text != string.Empty)
                                                    {
                                                        objMailMessage.Date = Convert.ToDateTime(notesItem.Text);
                                                    }
                                                }
                                                catch { }
                                            }
                                        }
                                        else
                                        {
                                            try
                                            {
                                                // PostedDate is tried first. DeliveredDate is tried
                                                // only if that read or parse throws: first with the
                                                // current culture, then with en-US rules, so
                                                // month-first text can still parse under a day-first
                                                // culture. A missing PostedDate item throws nothing
                                                // and leaves Date unset.
                                                try
                                                {
                                                    Domino.NotesItem notesItem = doc.GetFirstItem("PostedDate");
                                                    if (notesItem != null && notesItem.Text != string.Empty)
                                                    {
                                                        objMailMessage.Date = Convert.ToDateTime(notesItem.Text);
                                                    }
                                                }
                                                catch
                                                {
                                                    try
                                                    {
                                                        Domino.NotesItem notesItem = doc.GetFirstItem("DeliveredDate");
                                                        if (notesItem != null && notesItem.Text != string.Empty)
                                                            objMailMessage.Date = Convert.ToDateTime(notesItem.Text);
                                                    }
                                                    catch
                                                    {
                                                        try
                                                        {
                                                            Domino.NotesItem notesItem = doc.GetFirstItem("DeliveredDate");
                                                            System.Globalization.CultureInfo provider = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
                                                            objMailMessage.Date = DateTime.Parse(notesItem.Text, provider);
                                                        }
                                                        catch { }
                                                    }
                                                }
                                            }
                                            catch { }
                                        }



                                        string htmlBody1 = string.Empty;
                                        bool isMime = false;
                                        try
                                        {
                                            // The body counts as MIME when any item name contains
                                            // "MIME_Version".
                                            foreach (object item in (object[])doc.Items)
                                            {
                                                try
                                                {
                                                    Domino.NotesItem item2 = (Domino.NotesItem)item;
                                                    if (item2.Name.Contains("MIME_Version"))
                                                        isMime = true;
                                                }
                                                catch { }
                                            }
                                        }
                                        catch { }

                                        if (!isMime)
                                        {
                                            // A non-MIME rich text body is kept in the BODY field.
                                            // htmlBody1 stays empty, so the DXL conversion below
                                            // builds the HTML.
                                            BODY = doc.GetFirstItem("Body") as Domino.NotesRichTextItem;
                                        }
                                        else
                                        {
                                            try
                                            {
                                                // Set again before the MIME entity is read.
                                                // notestream is the target that GetContentAsText
                                                // writes to in the single-part case.
                                                notesSession.ConvertMime = false;
                                                Domino.NotesStream notestream = notesSession.CreateStream();
                                                Domino.NotesMIMEEntity mime = doc.GetMIMEEntity("Body");

                                                if (mime != null)
                                                {
                                                    // ContentType here holds only the major type, so
                                                    // "multipart" and "text" match whole families. The
                                                    // loop walks depth-first: first child, else next
                                                    // sibling, else the parent's next sibling. Each text
                                                    // part is decoded and overwrites htmlBody1, so the
                                                    // last one reached wins; with text/plain followed by
                                                    // text/html, the HTML is kept.
                                                    if (mime.ContentType == "multipart")
                                                    {
                                                        Domino.NotesMIMEEntity nextChild;
                                                        for (Domino.NotesMIMEEntity child = mime.GetFirstChildEntity(); child != null; child = nextChild)
                                                        {
                                                            if (child.ContentType == "text")
                                                            {
                                                                child.DecodeContent();
                                                                htmlBody1 = child.ContentAsText;
                                                            }
                                                            nextChild = child.GetFirstChildEntity();
                                                            if (nextChild == null)
                                                            {
                                                                nextChild = child.GetNextSibling();
                                                                if (nextChild == null)
                                                                {
                                                                    nextChild = child.GetParentEntity();
                                                                    if (nextChild != null)
                                                                        nextChild = nextChild.GetNextSibling();
                                                                }
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        try
                                                        {
                                                            // Decodes the single-part body and reads it as text.
                                                            // When it has no "<html" tag in any letter case,
                                                            // each CRLF becomes "<br />", so "Hi\r\nBye" becomes
                                                            // "Hi<br />Bye". If decoding fails, the raw text
                                                            // gets the same line-break change.
                                                            mime.DecodeContent();
                                                            mime.GetContentAsText(notestream, true);
                                                            htmlBody1 = mime.ContentAsText;
                                                            if (!htmlBody1.ToLower().Contains("<html"))
                                                                htmlBody1 = htmlBody1.Replace("\r\n", "<br />");
                                                        }
                                                        catch
                                                        {
                                                            try
                                                            {
                                                                htmlBody1 = mime.ContentAsText.Replace("\r\n", "<br />");
                                                            }
                                                            catch { }
                                                        }

                                                    }
                                                }
                                                // The message is marked HTML even when no text part
                                                // was found. In that case htmlBody1 is empty, and
                                                // the DXL step below replaces the body.
                                                objMailMessage.HtmlBody = htmlBody1;
                                                objMailMessage.IsBodyHtml = true;
                                            }
                                            catch { }
                                        }


                                        // The DXL route runs for non-MIME documents and for MIME
                                        // documents that produced no text. Any exception that
                                        // escapes it leads to the plain Body text in the catch.
                                        if (htmlBody1 == null || htmlBody1.Trim() == string.Empty)
                                        {
                                            try
                                            {
                                                Domino.NotesDXLExporter dxle;
                                                dxle = notesSession.CreateDXLExporter();
                                                // Rich-text bitmaps are exported as gif elements
                                                // with base64 content, which the image step turns
                                                // into inline resources.
                                                dxle.ConvertNotesbitmapsToGIF = true;
                                                string saveDXLExport;
                                                saveDXLExport = dxle.Export(doc);

                                                // Removes the DOCTYPE, including any bracketed
                                                // internal subset, and the default DXL namespace.
                                                // This lets the unprefixed XPath "//document/item"
                                                // and the later queries match; with the namespace
                                                // left in, they would find nothing.
                                                Regex reg = new Regex("<!DOCTYPE[^>[]*(\\[[^]]*\\])?>");

                                                saveDXLExport = reg.Replace(saveDXLExport, string.Empty).Trim();
                                                saveDXLExport = saveDXLExport.Replace("xmlns='http://www.lotus.com/dxl'", string.Empty).Trim();
                                                
                                                XmlDocument xdoc1 = new XmlDocument();
                                                // With no resolver, loading fetches no external DTD
                                                // or entity.
                                                xdoc1.XmlResolver = null;
                                                xdoc1.LoadXml(saveDXLExport);
                                                XmlNodeList elemList1 = xdoc1.SelectNodes("//document/item");

                                                XmlNode attr = null;
                                                // Stops at the first item named Body. htmlBody1
                                                // becomes its inner XML, normally one richtext
                                                // element, which later steps parse as its own
                                                // document. If no Body item is found, htmlBody1
                                                // stays empty, the parses below fail, and the
                                                // message gets an empty HTML body.
                                                foreach (XmlNode node in elemList1)
                                                {
                                                    attr = node.Attributes["name"].FirstChild;
                                                    var itemName = attr.Value;
                                                    if (itemName == "Body")
                                                    {
                                                        node.Normalize();
                                                        htmlBody1 = node.InnerXml;
                                                        break;
                                                    }
                                                }
                                                // The inline images are gathered here for the one
                                                // HTML view that is built from the finished body.
                                                System.Collections.Generic.List<LinkedResource> inlineImages = new System.Collections.Generic.List<LinkedResource>();
                                                try
                                                {
                                                    // Later edits are plain string replacements on
                                                    // htmlBody1, keyed by each node's OuterXml. A node
                                                    // therefore changes only where its serialized text
                                                    // appears verbatim in htmlBody1.
                                                    XmlDocument xdoc = new XmlDocument();
                                                    xdoc.LoadXml(htmlBody1);
                                                    XmlNodeList elems = xdoc.SelectNodes("//richtext");
                                                    StringBuilder sb1 = new StringBuilder();

                                                    #region "images"
                                                    try
                                                    {
                                                        // The query starts with "//", so it searches the
                                                        // whole parsed document; elems[0] just has to exist,
                                                        // and without a richtext element the step is
                                                        // skipped. Each gif's base64 text becomes a resource
                                                        // with a new GUID content ID, and the element is
                                                        // replaced by an img tag pointing at that ID. A gif
                                                        // that fails to decode stays as it is.
                                                        XmlNodeList nodeGIF = elems[0].SelectNodes("//gif");
                                                        foreach (XmlNode node1 in nodeGIF)
                                                        {

                                                            try
                                                            {
                                                                byte[] arrbyte = Convert.FromBase64String(node1.InnerText.Trim());
                                                                string contentid = System.Guid.NewGuid().ToString();
                                                                LinkedResource resource = new LinkedResource(new System.IO.MemoryStream(arrbyte), "image/gif");
                                                                resource.ContentId = contentid;
                                                                resource.TransferEncoding = Aspose.Email.Mime.TransferEncoding.Base64;
                                                                string gifInHtml = "<img src=\"cid:" + contentid + "\"/>";
                                                                htmlBody1 = htmlBody1.Replace(node1.OuterXml, gifInHtml);
                                                                inlineImages.Add(resource);
                                                            }
                                                            catch { }
                                                        }
                                                    }
                                                    catch { }
                                                    #endregion

                                                    #region "fontstyles"
                                                    try
                                                    {
                                                        // Each run becomes a span whose attributes come from
                                                        // GetStyle. The nodes come from the tree parsed
                                                        // before the image step, so a run that contained a
                                                        // gif no longer matches and is left unchanged.
                                                        XmlNodeList runNodes = elems[0].SelectNodes("//run");
                                                        foreach (XmlNode node1 in runNodes)
                                                        {
                                                            try
                                                            {
                                                                string styleTxt = GetStyle(node1);
                                                                string styleString = "<span " + styleTxt + ">" + node1.InnerXml + "</span>";
                                                                htmlBody1 = htmlBody1.Replace(node1.OuterXml, styleString);
                                                            }
                                                            catch { }
                                                        }
                                                    }
                                                    catch { }
                                                    #endregion

                                                    #region "par pardef"

                                                    // Reparsed after the image and run steps so the next
                                                    // queries see the current text. If the string is no
                                                    // longer well-formed XML, this throws, and the par,
                                                    // pardef, link, formula and font steps are all
                                                    // skipped.
                                                    XmlDocument xdoc2 = new XmlDocument();
                                                    xdoc2.LoadXml(htmlBody1);
                                                    XmlNode rootNode = xdoc2.DocumentElement;

                                                    try
                                                    {
                                                        // Each paragraph becomes a div followed by a line
                                                        // break, with its inner markup kept.
                                                        XmlNodeList objXmlNodeList = rootNode.SelectNodes("//par");
                                                        foreach (XmlNode currentXmlNode in objXmlNodeList)
                                                        {
                                                            try
                                                            {
                                                                htmlBody1 = htmlBody1.Replace(currentXmlNode.OuterXml, "<div>" + currentXmlNode.InnerXml + "</div><br />");
                                                            }
                                                            catch { }
                                                        }
                                                    }
                                                    catch { }
                                                    try
                                                    {
                                                        // Paragraph definitions get the same treatment as
                                                        // paragraphs, using the same parse.
                                                        XmlNodeList objXmlNodeList1 = rootNode.SelectNodes("//pardef");
                                                        foreach (XmlNode currentXmlNode in objXmlNodeList1)
                                                        {
                                                            try
                                                            {
                                                                htmlBody1 = htmlBody1.Replace(currentXmlNode.OuterXml, "<div>" + currentXmlNode.InnerXml + "</div><br />");
                                                            }
                                                            catch { }
                                                        }
                                                    }
                                                    catch { }
                                                    #endregion

                                                    #region "urllink"

                                                    try
                                                    {
                                                        // Each urllink becomes an anchor. Its href and text
                                                        // pass through SecurityElement.Escape, which turns
                                                        // ampersands, angle brackets, quotes and apostrophes
                                                        // into entities. A link without an href attribute
                                                        // throws and stays as it was.
                                                        XmlNodeList objXmlNodeList1 = rootNode.SelectNodes("//urllink");
                                                        foreach (XmlNode currentXmlNode in objXmlNodeList1)
                                                        {
                                                            try
                                                            {
                                                                htmlBody1 = htmlBody1.Replace(currentXmlNode.OuterXml, "<a href=\"" + System.Security.SecurityElement.Escape(currentXmlNode.Attributes["href"].Value) + "\">" + System.Security.SecurityElement.Escape(currentXmlNode.InnerText) + "</a>");
                                                            }
                                                            catch { }
                                                        }
                                                    }
                                                    catch { }

                                                    #endregion

                                                    #region "formula"

                                                    try
                                                    {
                                                        // Formula elements are removed together with their
                                                        // content.
                                                        XmlNodeList objXmlNodeList1 = rootNode.SelectNodes("//formula");
                                                        foreach (XmlNode currentXmlNode in objXmlNodeList1)
                                                        {
                                                            try
                                                            {
                                                                htmlBody1 = htmlBody1.Replace(currentXmlNode.OuterXml, string.Empty);
                                                            }
                                                            catch { }
                                                        }
                                                    }
                                                    catch { }

                                                    #endregion

                                                    #region "font"

                                                    try
                                                    {
                                                        // Font elements are removed entirely, including any
                                                        // text inside them.
                                                        XmlNodeList objXmlNodeList1 = rootNode.SelectNodes("//font");
                                                        foreach (XmlNode currentXmlNode in objXmlNodeList1)
                                                        {
                                                            try
                                                            {
                                                                htmlBody1 = htmlBody1.Replace(currentXmlNode.OuterXml, string.Empty);
                                                            }
                                                            catch { }
                                                        }
                                                    }
                                                    catch { }

                                                    #endregion
                                                }
                                                catch { }
                                                // Clears the empty pairs left by paragraphs that had
                                                // no content, so blank paragraphs don't become extra
                                                // line breaks.
                                                htmlBody1 = htmlBody1.Replace("<div></div><br />", "");



                                                #region "tableCell"

                                                try
                                                {
                                                    // Each table step reparses the current text first
                                                    // and is skipped if that parse fails. An empty cell
                                                    // is removed, and other cells become td elements.
                                                    // The width attribute is copied when present, so
                                                    // width "2in" gives "<td width='2in'>".
                                                    XmlDocument xdoc22 = new XmlDocument();
                                                    xdoc22.LoadXml(htmlBody1);
                                                    XmlNode rootNode2 = xdoc22.DocumentElement;
                                                    XmlNodeList objXmlNodeList2 = rootNode2.SelectNodes("//tablecell");
                                                    foreach (XmlNode currentXmlNode in objXmlNodeList2)
                                                    {
                                                        try
                                                        {
                                                            try
                                                            {

                                                                if (currentXmlNode.InnerText.Trim() == string.Empty)
                                                                    htmlBody1 = htmlBody1.Replace(currentXmlNode.OuterXml, string.Empty);
                                                                else
                                                                {
                                                                    string widthA = string.Empty;
                                                                    try
                                                                    {
                                                                        widthA = currentXmlNode.Attributes["width"].Value;
                                                                    }
                                                                    catch { }
                                                                    // A missing width attribute throws on the null
                                                                    // lookup, which leaves widthA empty, and the cell
                                                                    // gets a plain td.
                                                                    if (widthA != string.Empty)
                                                                        htmlBody1 = htmlBody1.Replace(currentXmlNode.OuterXml, "<td width='" + widthA + "'>" + currentXmlNode.InnerXml.Trim() + "</td>");
                                                                    else
                                                                        htmlBody1 = htmlBody1.Replace(currentXmlNode.OuterXml, "<td>" + currentXmlNode.InnerXml.Trim() + "</td>");


                                                                }
                                                            }
                                                            catch { }
                                                        }
                                                        catch { }
                                                    }
                                                }
                                                catch { }

                                                #endregion

                                                #region "tableRow"

                                                try
                                                {
                                                    // Rows with text become tr elements; rows with no
                                                    // text are removed.
                                                    XmlDocument xdoc2 = new XmlDocument();
                                                    xdoc2.LoadXml(htmlBody1);
                                                    XmlNode rootNode = xdoc2.DocumentElement;
                                                    XmlNodeList objXmlNodeList1 = rootNode.SelectNodes("//tablerow");
                                                    foreach (XmlNode currentXmlNode in objXmlNodeList1)
                                                    {
                                                        try
                                                        {
                                                            try
                                                            {
                                                                if (currentXmlNode.InnerText.Trim() == string.Empty)
                                                                    htmlBody1 = htmlBody1.Replace(currentXmlNode.OuterXml, string.Empty);
                                                                else
                                                                    htmlBody1 = htmlBody1.Replace(currentXmlNode.OuterXml, "<tr>" + currentXmlNode.InnerXml.Trim() + "</tr>");
                                                            }
                                                            catch { }
                                                        }
                                                        catch { }
                                                    }
                                                }
                                                catch { }

                                                #endregion

                                                #region "tablecolumn"

                                                try
                                                {
                                                    // Column elements with text become th; empty ones
                                                    // are removed.
                                                    XmlDocument xdoc2 = new XmlDocument();
                                                    xdoc2.LoadXml(htmlBody1);
                                                    XmlNode rootNode = xdoc2.DocumentElement;
                                                    XmlNodeList objXmlNodeList1 = rootNode.SelectNodes("//tablecolumn");
                                                    foreach (XmlNode currentXmlNode in objXmlNodeList1)
                                                    {
                                                        try
                                                        {
                                                            try
                                                            {
                                                                if (currentXmlNode.InnerText.Trim() == string.Empty)
                                                                    htmlBody1 = htmlBody1.Replace(currentXmlNode.OuterXml, string.Empty);
                                                                else
                                                                    htmlBody1 = htmlBody1.Replace(currentXmlNode.OuterXml, "<th>" + currentXmlNode.InnerXml.Trim() + "</th>");
                                                            }
                                                            catch { }
                                                        }
                                                        catch { }
                                                    }
                                                }
                                                catch { }

                                                #endregion

                                                #region "Table"

                                                try
                                                {
                                                    // Tables with text become bordered tables; empty
                                                    // tables are removed.
                                                    XmlDocument xdoc2 = new XmlDocument();
                                                    xdoc2.LoadXml(htmlBody1);
                                                    XmlNode rootNode = xdoc2.DocumentElement;
                                                    XmlNodeList objXmlNodeList1 = rootNode.SelectNodes("//table");
                                                    foreach (XmlNode currentXmlNode in objXmlNodeList1)
                                                    {
                                                        try
                                                        {
                                                            try
                                                            {
                                                                if (currentXmlNode.InnerText.Trim() == string.Empty)
                                                                    htmlBody1 = htmlBody1.Replace(currentXmlNode.OuterXml, string.Empty);
                                                                else
                                                                    htmlBody1 = htmlBody1.Replace(currentXmlNode.OuterXml, "<table border='1'>" + currentXmlNode.InnerXml + "</table>");
                                                            }
                                                            catch { }
                                                        }
                                                        catch { }
                                                    }
                                                }
                                                catch { }

                                                #endregion

                                                #region "keywords"

                                                try
                                                {
                                                    // These plain text replacements rename any table
                                                    // element names the steps above left, such as
                                                    // closing tags, wherever the words appear. The last
                                                    // line widens every table, so "<table border='1'>"
                                                    // becomes "<table width='100%' border='1'>".
                                                    htmlBody1 = htmlBody1.Replace("tablecell", "td");
                                                    htmlBody1 = htmlBody1.Replace("tablerow", "tr");
                                                    htmlBody1 = htmlBody1.Replace("tablecolumn", "th");
                                                    htmlBody1 = htmlBody1.Replace("<table ", "<table width='100%' ");
                                                }
                                                catch { }



                                                #endregion


                                                try
                                                {
                                                    objMailMessage.HtmlBody = htmlBody1;
                                                    objMailMessage.IsBodyHtml = true;
                                                    // One HTML view of the finished body links every
                                                    // inline image.
                                                    if (inlineImages.Count > 0)
                                                    {
                                                        // The view is built from the same final string, so
                                                        // each img tag's cid matches the content ID of one
                                                        // linked resource.
                                                        AlternateView htmlView = AlternateView.CreateAlternateViewFromString(htmlBody1, null, "text/html");
                                                        foreach (LinkedResource resource in inlineImages)
                                                            htmlView.LinkedResources.Add(resource);
                                                        objMailMessage.AlternateViews.Add(htmlView);
                                                    }
                                                }
                                                catch { }
                                            }
                                            catch
                                            {
                                                #region "text Body"
                                                try
                                                {
                                                    // Runs when the DXL export or its parsing throws
                                                    // before the body is set. The text of the item named
                                                    // "BODY" becomes a plain-text body; if that also
                                                    // fails, the message keeps whatever body was set
                                                    // earlier.
                                                    Domino.NotesItem notesItem = doc.GetFirstItem("BODY");
                                                    htmlBody1 = notesItem.Text;

                                                    try
                                                    {
                                                        objMailMessage.Body = htmlBody1;
                                                        objMailMessage.IsBodyHtml = false;
                                                    }
                                                    catch { }
                                                }
                                                catch { }
                                                #endregion

                                            }
                                        }

                                        #region "Attachment"

                                        // Attachments come from two kinds of item: objects
                                        // embedded in rich-text items and items of the attachment
                                        // type. Each file is extracted to the temp folder and
                                        // attached by its path there.
                                        foreach (object item in items)
                                        {
                                            try
                                            {
                                                Domino.NotesItem item2 = (Domino.NotesItem)item;
                                                if (Domino.IT_TYPE.RICHTEXT == item2.type)
                                                {
                                                    // EmbeddedObjects is reached through dynamic because
                                                    // the item is typed as a plain NotesItem. Each
                                                    // object's name is then used to fetch the attachment
                                                    // with GetAttachment.
                                                    foreach (dynamic embeddedObject in ((dynamic)item2).EmbeddedObjects)
                                                    {
                                                        try
                                                        {
                                                            string tempDirectory;
                                                            // The folder sits under the system temp path, is
                                                            // created on demand, and is deleted after each
                                                            // message is stored.
                                                            tempDirectory = System.IO.Path.GetTempPath() + @"tempAttachments_to_be_deleted\";
                                                            if (!System.IO.Directory.Exists(tempDirectory))
                                                                System.IO.Directory.CreateDirectory(tempDirectory);

                                                            if (embeddedObject != null)
                                                            {
                                                                try
                                                                {
                                                                    Domino.NotesEmbeddedObject attachedfile = doc.GetAttachment(embeddedObject.Name);
                                                                    string temp = tempDirectory + embeddedObject.Name;
                                                                    // The file is extracted only when the path stays
                                                                    // inside the temp folder and no file of that name
                                                                    // exists yet. A second attachment with the same name
                                                                    // in one message is therefore skipped.
                                                                    if (IsInsideFolder(tempDirectory, temp) && !System.IO.File.Exists(temp))
                                                                    {
                                                                        try
                                                                        {
                                                                            attachedfile.ExtractFile(temp);
                                                                            objMailMessage.Attachments.Add(new Aspose.Email.Attachment(temp));

                                                                        }
                                                                        catch { }
                                                                    }
                                                                }
                                                                catch { }
                                                            }
                                                        }
                                                        catch { }
                                                    }
                                                }
                                                else
                                                    if (Domino.IT_TYPE.ATTACHMENT == item2.type)
                                                    {
                                                        try
                                                        {
                                                            string tempDirectory;
                                                            tempDirectory = System.IO.Path.GetTempPath() + @"tempAttachments_to_be_deleted\";
                                                            if (!System.IO.Directory.Exists(tempDirectory))
                                                                System.IO.Directory.CreateDirectory(tempDirectory);

                                                            // For attachment items, the first value holds the
                                                            // file name. It serves both as the extraction name
                                                            // and as the GetAttachment key, and the same folder
                                                            // and path checks apply.
                                                            string f1 = ((Object[])item2.Values)[0].ToString();
                                                            string temp = tempDirectory + f1;
                                                            if (IsInsideFolder(tempDirectory, temp) && !System.IO.File.Exists(temp))
                                                            {
                                                                try
                                                                {
                                                                    doc.GetAttachment(f1).ExtractFile(temp);
                                                                    objMailMessage.Attachments.Add(new Aspose.Email.Attachment(temp));
                                                                }
                                                                catch { }
                                                            }
                                                        }
                                                        catch { }
                                                    }
                                            }
                                            catch { }
                                        }
#endregion
                                    }
                                    catch { }
                                }

                                // Contacts are written only here. Appointments were written inside
                                // their own branch, and everything else goes through the mail
                                // branch below.
                                if (isContactMessage)
                                {
                                    try
                                    {
                                        objFolderInfo_Parent.AddMapiMessageItem(objMapiContact);
                                        incrTotal = incrTotal + 1;
                                        SetValue(incrTotal, folderName2);

                                    }
                                    catch { }
                                }
                                else if (isCalendar)
                                {
                                }
                                else
                                {
                                    try
                                    {
                                        // The MailMessage is converted to a MAPI message before
                                        // storage. The attachments are disposed before the whole
                                        // temp folder is deleted, and failures there are ignored.
                                        // Because the folder is cleared after every message, name
                                        // clashes are only checked within one message.
                                        MapiMessage mapiMessage = MapiMessage.FromMailMessage(objMailMessage);
                                        objFolderInfo_Parent.AddMessage(mapiMessage);
                                        incrTotal = incrTotal + 1;
                                        SetValue(incrTotal, folderName2);
                                        try
                                        {
                                            objMailMessage.Attachments.Dispose();
                                            string tempDirectory = System.IO.Path.GetTempPath() + @"tempAttachments_to_be_deleted";
                                            System.IO.Directory.Delete(tempDirectory, true);
                                        }
                                        catch { }
                                    }
                                    catch { }
                                }
                            }
                            catch { }
                            try
                            {
                                // Advances from the current entry. This runs even after the
                                // document failed, since document errors were caught above. A
                                // failure to move on ends this view.
                                viewEntry = viewNavigator.GetNextDocument(viewEntry);
                            }
                            catch { break; }


                        }
                    }
                    catch (Exception eex)
                    {
                        // View-level errors, such as a missing view, are logged, and the next view
                        // is processed.
                        try
                        {
                            System.IO.File.AppendAllText(logFile, eex.ToString());
                        }
                        catch { }

                    }
                }

                // The storage is disposed after all views are done, or in the catch below when an
                // exception comes first.
                pst.Dispose();
                try
                {
                    // Only the reference is cleared; the session is not closed here.
                    notesSession = null;
                }
                catch { }
                
                // Sent after the PST has been disposed, once all views are done.
                SetValue(-2, string.Empty);


                // Reached only when no exception escaped the view loop; the message box then shows
                // Program.MESS.
                System.IO.File.AppendAllText(logFile, System.Environment.NewLine + "Ends Logs");
                System.Windows.Forms.MessageBox.Show(Program.MESS);
            }
            catch (Exception eex)
            {
                // Catches failures outside the per-view handling, such as creating the PST or
                // opening the session or database. They are logged, and the storage is disposed if
                // it exists. Neither -2 nor the message box is sent on this path.
                try
                {
                    System.IO.File.AppendAllText(logFile, eex.ToString());
                }
                catch { }
                if (pst != null)
                    pst.Dispose();
            }


        }

        /// <summary>
        /// Tells whether path resolves to a location under baseFolder. Both are made absolute with
        /// GetFullPath, which also resolves "..", so an attachment name like "..\x.txt" resolves
        /// above the base and gives false. An invalid path makes GetFullPath throw to the caller,
        /// whose catch skips that attachment.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            string fullBase = System.IO.Path.GetFullPath(baseFolder);
            // Without the separator, a base "C:\t\a" would also prefix "C:\t\ab\f.txt" and count a
            // sibling folder as inside.
            if (!fullBase.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                fullBase += System.IO.Path.DirectorySeparatorChar;
            string fullPath = System.IO.Path.GetFullPath(path);
            // The prefix test is ordinal and ignores case, so a base "C:\T\" matches "c:\t\f.txt".
            return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }
    }
}

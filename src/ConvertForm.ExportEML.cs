/*
 * Exports the views chosen in arr_Selected_Folders from a Notes database, opened through the
 * Domino COM classes, into files written with Aspose.Email. ExportEML opens the view of each
 * selected name and walks its documents up to Program.demo_count per view. The Form item of each
 * document selects a branch: a MapiContact for a person, a MapiCalendar for an appointment, or
 * otherwise a MailMessage with headers, a body and attachments. A file name is then derived from
 * Subject, made unique in a per-view output folder, and written in the format chosen by FileType.
 * Mail bodies come from MIME text when the document has a MIME_Version item, and otherwise from a
 * DXL export whose rich text XML is rewritten into HTML by string replacement. The method shares
 * the form fields incrTotal, arrDUP, FinalOutputLocation, isContactMessage and logFile with the
 * rest of the form, and IsInsideFolder checks each attachment extraction path before a file is
 * written.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Domino;
using System.IO;
using System.Xml.Schema;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using Aspose.Email;
//Aspose doc https://docs.aspose.com/display/emailnet/Mapi
using Aspose.Email.Mapi;
using System.Reflection;
using System.Security.Cryptography;
using System.Resources;
namespace NsfToPstConvertor
{
	public partial class ConvertForm : System.Windows.Forms.Form
	{
        #region Export to EML
        /// <summary>
        /// Runs the whole export on the calling thread and returns when it is done. Progress goes
        /// out through SetValue, and each document that completes adds to incrTotal. Exceptions
        /// inside a document or a folder are appended to logFile and the loops carry on. An
        /// exception that reaches the outermost catch is logged and the method returns without
        /// writing the closing log line or showing Program.MESS.
        /// </summary>
        void ExportEML()
        {
            // Session starts as null so that it is definitely assigned for the reset after the
            // folder loop, whatever path is taken to get there.
            NotesSession Session = null;
            NotesDatabase db;
            NotesViewNavigator nav;
            // Declared outside the loops, but a new MapiCalendar is created for each appointment
            // document. The save step uses whichever object the current document's appointment
            // branch built.
            MapiCalendar oMapiAppointment = null;
            try
            {
                // The call with -1 here and the call with -2 after the folder loop surround every
                // other SetValue call. Those other calls pass the running incrTotal together with
                // the current folder name.
                this.SetValue(-1, string.Empty);

                    // A new session is created for each export run. It has to be initialized
                    // before GetDatabase, CreateStream or CreateDXLExporter can be called on it.
                    Session = new NotesSession();
                    Session.Initialize("");                  
                    // ConvertMime is set inside its own empty catch, so a session that refuses the
                    // setting still goes on to the export. With the setting false, MIME content is
                    // kept as MIME entities, which is the form the body step reads through
                    // GetMIMEEntity.
                    try
                    {
                        Session.ConvertMime = false;
                    }
                    catch
                    {
                    }
                    // Opens the database whose path is held in GNSF. The false argument tells
                    // GetDatabase not to create a database when none exists at that path.
                    db = Session.GetDatabase("", GNSF, false);
                    oMapiAppointment = null;
                    // SNO counts the documents taken from the current view. It is reset to zero
                    // for each view, so the Program.demo_count limit applies to each view
                    // separately and not to the run as a whole.
                    int SNO = 0;
                    // Each entry is treated as a view name, and may contain backslash-separated
                    // levels or end in a backslash. An exception anywhere inside one folder is
                    // logged by the folder-level catch, and the loop then moves on to the next
                    // entry.
                    foreach (string selectedFolder in arr_Selected_Folders)
                    {
                        try
                        {
                            string viewName = selectedFolder;
                            // Only one trailing backslash is removed. For example,
                            // "Projects\\Alpha\\" becomes "Projects\\Alpha". A name that is blank
                            // after this is skipped without creating any output folder.
                            if (viewName.EndsWith("\\"))
                                viewName = viewName.Substring(0, viewName.Length - 1);
                            if (viewName.Trim() == string.Empty)
                            {
                                continue;
                            }

                            // The output path keeps the full view name, so a nested name such as
                            // "Projects\\Alpha" gives OutputFileName\\Projects\\Alpha.
                            // CreateDirectory creates any missing parent folders along the way.
                            // The "($" prefix has not been removed at this point, so a view named
                            // "($Inbox)" is written to a folder named "($Inbox)".
                            this.FinalOutputLocation = OutputFileName + "\\" + viewName;
                            if (!Directory.Exists(this.FinalOutputLocation))
                            {
                                Directory.CreateDirectory(this.FinalOutputLocation);
                            }
                            // GetView is given the name before the "($" removal, so hidden views
                            // are looked up under their real names. If no view matches, the call
                            // on the next line fails, and the folder-level catch logs the
                            // exception and skips the folder.
                            NotesView vw = db.GetView(viewName);

                            // GetFirstDocument returns the first document entry of the view and
                            // passes over category rows. It returns null for an empty view, in
                            // which case the while loop below never runs.
                            nav = vw.CreateViewNav();
                            NotesViewEntry viewEntry = nav.GetFirstDocument();

                            // currFolderName is only the label sent to SetValue. For a nested name
                            // only the second segment is kept, so "Projects\\Alpha\\Old" is shown
                            // as "Alpha". A one-level name is used as it is.
                            string currFolderName = vw.Name;
                            if (currFolderName.Contains("\\"))
                                currFolderName = currFolderName.Split('\\')[1].Trim();
                            // isContactMessage is a field of the form and not a local. It is
                            // cleared here for each view and cleared again for each document
                            // before the Form test.
                            isContactMessage = false;
                            bool isAppointment = false;
                            // Removes the "($" prefix and ")" suffix used by hidden system views,
                            // so "($Inbox)" becomes "Inbox". Nothing below reads split_subfolders,
                            // but it is kept in step with viewName.
                            viewName = viewName.Replace("($", string.Empty).Replace(")", string.Empty);
                            string[] split_subfolders = viewName.Split('\\');
                            // This resets the per-view count. Without it, the demo limit reached
                            // in one view would stop every view that follows after its first
                            // document.
                            SNO = 0;
                            while (viewEntry != null)
                            {
                                try
                                {
                                    // The check comes before the increment. With demo_count set to
                                    // 25, the documents counted 1 to 25 are processed, and the
                                    // 26th entry leaves the view. A document counts toward the
                                    // limit even when its export later fails.
                                    if (SNO >= Program.demo_count)
                                    {
                                        break;
                                    }
                                    SNO++;
                                    // ndoc is the document behind the view entry. formItem is null
                                    // when the document has no Form item, and the null checks
                                    // below then route the document to the mail branch.
                                    NotesDocument ndoc = viewEntry.Document;
                                    NotesItem formItem = ndoc.GetFirstItem("Form");
                                    // isTranscript changes only which items the mail branch uses
                                    // for message.Date. Transcripts take their date from
                                    // StartDateTime or EndDateTime, while other mail takes it from
                                    // PostedDate or DeliveredDate.
                                    bool isTranscript = false;

                                    // Every item is scanned. Any item whose name contains
                                    // "Transcript" and whose text is exactly "1" marks the
                                    // document as a transcript. An element that cannot be read as
                                    // a NotesItem is skipped by the empty catch.
                                    foreach (Object el in (object[])ndoc.Items)
                                    {
                                        try
                                        {
                                            NotesItem ni1 = (NotesItem)el;
                                            if (ni1.Name.Contains("Transcript"))
                                                if (ni1.Text == "1")
                                                    isTranscript = true;
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }

                                    // Both flags are cleared for each document. Otherwise a
                                    // contact or appointment flag from the previous document would
                                    // carry over into a document whose Form item is missing.
                                    isAppointment = false;
                                    isContactMessage = false;
                                    // The Form item decides the branch. "Appointment" selects
                                    // calendar handling, "Person" selects contact handling, and
                                    // anything else, a document without a Form item included,
                                    // is treated as mail. The comparison ignores case and
                                    // surrounding spaces.
                                    if (formItem != null && formItem.Text.ToLower().Trim() == "appointment")
                                        isAppointment = true;
                                    if (formItem != null && formItem.Text.ToLower().Trim() == "person")
                                        isContactMessage = true;
                                    int ItemTypetoExport = 0;
                                    if (isContactMessage)
                                    {
                                        ItemTypetoExport = 9;
                                    }
                                    else if (isAppointment)
                                    {
                                        ItemTypetoExport = 10;
                                    }
                                    else
                                    {
                                        try
                                        {
                                            viewName = viewName.Replace("($", string.Empty).Replace(")", string.Empty);
                                            split_subfolders = viewName.Split('\\');
                                        }
                                        catch (Exception exx)
                                        {
                                        }
                                    }

                                    // A contact and a message are both created for every document.
                                    // Only the object that matches the branch is filled and saved.
                                    // The message is still used by the finally block, which
                                    // disposes its attachments.
                                    MapiContact oMapiContact = new MapiContact();
                                    MailMessage message = new MailMessage();

                                    // obj holds the item array of the document. The mail branch
                                    // assigns it again when it looks for MIME, and the attachment
                                    // loop walks that array.
                                    IEnumerable el1 = ndoc.Items;
                                    object[] obj = el1 as object[];
                                    // Subject becomes the base of the output file name. The
                                    // contact branch fills it from the name parts and the mail
                                    // branch from the Subject item. The appointment branch never
                                    // assigns it.
                                    string Subject = string.Empty;
                                    if (isContactMessage)
                                    {
                                        try
                                        {
                                            // hasFullName records that a non-empty FullName item
                                            // has already set the display name. In that case the
                                            // display name assembled from the name parts is not
                                            // used. The file name is always built from the name
                                            // parts, even when FullName is present.
                                            bool hasFullName = false;
                                            try
                                            {
                                                // Each contact field uses the same pattern. A
                                                // missing item or empty text leaves the property
                                                // unset, and each lookup has its own catch, so one
                                                // failing item does not lose the fields that follow
                                                // it.
                                                NotesItem fn = ndoc.GetFirstItem("FullName");
                                                if (fn != null)
                                                {
                                                    if (fn.Text != string.Empty)
                                                    {
                                                        oMapiContact.NameInfo.DisplayName = fn.Text;
                                                        hasFullName = true;
                                                    }
                                                }
                                            }
                                            catch (Exception)
                                            {
                                            }
                                            #region Name
                                            // fullName is built up by the three name lookups in
                                            // turn. Only the first and middle parts add a trailing
                                            // space, so the value can end in a space when the last
                                            // name is missing.
                                            string fullName = string.Empty;
                                            try
                                            {
                                                NotesItem fname = ndoc.GetFirstItem("FirstName");
                                                if (fname != null)
                                                {
                                                    if (fname.Text != string.Empty)
                                                    {
                                                        oMapiContact.NameInfo.GivenName = fname.Text;
                                                        // fullName collects the name parts in the order
                                                        // first, middle, last, each separated by a space.
                                                        // With "Ann", "B" and "Lee" it becomes "Ann B Lee".
                                                        // It serves both as the display name fallback and as
                                                        // the file name.
                                                        fullName += fname.Text.Trim() + " ";
                                                    }
                                                }
                                            }
                                            catch (Exception)
                                            {
                                            }
                                            try
                                            {
                                                // The test here is ValueLength rather than Text. The
                                                // whole Text of the item becomes a single category,
                                                // so several Notes categories arrive as one entry
                                                // holding their joined text.
                                                NotesItem fe = ndoc.GetFirstItem("Categories");
                                                if (fe != null)
                                                {
                                                    if (fe.ValueLength > 0)
                                                    {
                                                        string[] cats = new string[] { fe.Text };
                                                        oMapiContact.Categories = cats;
                                                    }
                                                }
                                            }
                                            catch (Exception)
                                            {
                                            }
                                            try
                                            {
                                                // The middle initial is added to fullName only when
                                                // the first name lookup has already run. The parts
                                                // therefore always keep the order first, middle,
                                                // last, whichever of them are present.
                                                NotesItem mname = ndoc.GetFirstItem("MiddleInitial");
                                                if (mname != null)
                                                {
                                                    if (mname.Text != string.Empty)
                                                    {
                                                        oMapiContact.NameInfo.MiddleName = mname.Text;
                                                        fullName += mname.Text.Trim()+" ";
                                                    }
                                                }
                                            }
                                            catch (Exception)
                                            {
                                            }
                                            try
                                            {
                                                NotesItem lname = ndoc.GetFirstItem("LastName");
                                                if (lname != null)
                                                {
                                                    if (lname.Text != string.Empty)
                                                    {
                                                        oMapiContact.NameInfo.Surname = lname.Text;
                                                        fullName += lname.Text.Trim();
                                                    }
                                                }
                                            }
                                            catch (Exception)
                                            {
                                            }
                                            try
                                            {
                                                // The assembled name is trimmed before use. With
                                                // only "First" present, fullName is "First " and the
                                                // display name is "First". With only a last name,
                                                // the display name is that last name alone.
                                                if (!hasFullName)
                                                    oMapiContact.NameInfo.DisplayName = fullName.Trim();
                                            }
                                            catch (Exception)
                                            {
                                            }
                                            try
                                            {
                                                // The spaces are replaced before Trim, so a trailing
                                                // space turns into an underscore that Trim no longer
                                                // removes. "First M Last" gives "First_M_Last",
                                                // while "First " with no last name gives "First_".
                                                Subject = fullName.Replace(" ", "_").Trim();
                                            }
                                            catch (Exception)
                                            {
                                            }
                                            #endregion
                                            #region Professional information
                                            try
                                            {
                                                // JobTitle and the later Title item both write
                                                // ProfessionalInfo.Title. When both are non-empty,
                                                // Title is written last, so its value is the one
                                                // kept.
                                                NotesItem JobTitle = ndoc.GetFirstItem("JobTitle");
                                                if (JobTitle != null)
                                                    if (JobTitle.Text != string.Empty)
                                                        oMapiContact.ProfessionalInfo.Title = JobTitle.Text.Trim();
                                            }
                                            catch (Exception)
                                            {
                                            }
                                            try
                                            {
                                                NotesItem CellPhoneNumber = ndoc.GetFirstItem("CellPhoneNumber");
                                                if (CellPhoneNumber != null)
                                                    if (CellPhoneNumber.Text != string.Empty)
                                                        oMapiContact.Telephones.MobileTelephoneNumber = CellPhoneNumber.Text;
                                            }
                                            catch (Exception)
                                            {
                                            }
                                            try
                                            {
                                                // The Office* items fill the work address and the
                                                // work telephone and fax fields. The unprefixed
                                                // City, Country, Zip, State and StreetAddress items
                                                // further down fill the home address.
                                                NotesItem WorkCity = ndoc.GetFirstItem("OfficeCity");
                                                if (WorkCity != null)
                                                    if (WorkCity.Text != string.Empty)
                                                        oMapiContact.PhysicalAddresses.WorkAddress.City = WorkCity.Text;
                                            }
                                            catch (Exception)
                                            {
                                            }
                                            try
                                            {
                                                // MailAddress is the only item mapped to an e-mail
                                                // address on the contact, and it always goes to
                                                // Email1.
                                                NotesItem Email1Address = ndoc.GetFirstItem("MailAddress");
                                                if (Email1Address != null)
                                                    if (Email1Address.Text != string.Empty)
                                                        oMapiContact.ElectronicAddresses.Email1 = Email1Address.Text;
                                            }
                                            catch (Exception)
                                            {
                                            }
                                            try
                                            {
                                                NotesItem Title = ndoc.GetFirstItem("Title");
                                                if (Title != null)
                                                    if (Title.Text != string.Empty)
                                                        oMapiContact.ProfessionalInfo.Title = Title.Text;
                                            }
                                            catch (Exception)
                                            {
                                            }
                                            try
                                            {
                                                NotesItem CompanyName = ndoc.GetFirstItem("CompanyName");
                                                if (CompanyName != null)
                                                    if (CompanyName.Text != string.Empty)
                                                        oMapiContact.ProfessionalInfo.CompanyName = CompanyName.Text;
                                            }
                                            catch (Exception)
                                            {
                                            }
                                            try
                                            {
                                                NotesItem WorkCountry = ndoc.GetFirstItem("OfficeCountry");
                                                if (WorkCountry != null)
                                                    if (WorkCountry.Text != string.Empty)
                                                        oMapiContact.PhysicalAddresses.WorkAddress.Country = WorkCountry.Text;
                                            }
                                            catch (Exception)
                                            {
                                            }
                                            try
                                            {
                                                NotesItem WorkPostalCode = ndoc.GetFirstItem("OfficeZip");
                                                if (WorkPostalCode != null)
                                                    if (WorkPostalCode.Text != string.Empty)
                                                        oMapiContact.PhysicalAddresses.WorkAddress.PostalCode = WorkPostalCode.Text.Trim();
                                            }
                                            catch (Exception)
                                            {
                                            }
                                            try
                                            {
                                                NotesItem WorkStateOrProvince = ndoc.GetFirstItem("OfficeState");
                                                if (WorkStateOrProvince != null)
                                                    if (WorkStateOrProvince.Text != string.Empty)
                                                        oMapiContact.PhysicalAddresses.WorkAddress.StateOrProvince = WorkStateOrProvince.Text.Trim();
                                            }
                                            catch (Exception)
                                            {
                                            }
                                            try
                                            {
                                                NotesItem WorkStreet = ndoc.GetFirstItem("OfficeStreetAddress");
                                                if (WorkStreet != null)
                                                    if (WorkStreet.Text != string.Empty)
                                                        oMapiContact.PhysicalAddresses.WorkAddress.Street = WorkStreet.Text.Trim();
                                            }
                                            catch (Exception)
                                            {
                                            }
                                            try
                                            {
                                                // Only FaxNumber is set on the fax entry. Values
                                                // from the office items are trimmed, but a few of
                                                // the other contact fields are stored as they are.
                                                NotesItem OfficeFAX = ndoc.GetFirstItem("OfficeFaxPhoneNumber");
                                                if (OfficeFAX != null)
                                                    if (OfficeFAX.Text != string.Empty)
                                                        oMapiContact.ElectronicAddresses.BusinessFax.FaxNumber = OfficeFAX.Text.Trim();
                                            }
                                            catch (Exception)
                                            {
                                            }
                                            try
                                            {
                                                NotesItem OfficePhone = ndoc.GetFirstItem("OfficePhoneNumber");
                                                if (OfficePhone != null)
                                                    if (OfficePhone.Text != string.Empty)
                                                        oMapiContact.Telephones.BusinessTelephoneNumber = OfficePhone.Text.Trim();
                                            }
                                            catch (Exception)
                                            {
                                            }
                                            try
                                            {
                                                NotesItem Department = ndoc.GetFirstItem("Department");
                                                if (Department != null)
                                                    if (Department.Text != string.Empty)
                                                        oMapiContact.ProfessionalInfo.DepartmentName = Department.Text.Trim();
                                            }
                                            catch (Exception)
                                            {
                                            }
                                            #endregion Professional information
                                            #region Personal Information
                                            try
                                            {
                                                NotesItem HomeCity = ndoc.GetFirstItem("City");
                                                if (HomeCity != null)
                                                    if (HomeCity.Text != string.Empty)
                                                        oMapiContact.PhysicalAddresses.HomeAddress.City = HomeCity.Text.Trim();
                                            }
                                            catch (Exception)
                                            {
                                            }
                                            try
                                            {
                                                NotesItem HomeCountry = ndoc.GetFirstItem("Country");
                                                if (HomeCountry != null)
                                                    if (HomeCountry.Text != string.Empty)
                                                        oMapiContact.PhysicalAddresses.HomeAddress.Country = HomeCountry.Text.Trim();
                                            }
                                            catch (Exception)
                                            {
                                            }
                                            try
                                            {
                                                NotesItem HomePostalCode = ndoc.GetFirstItem("Zip");
                                                if (HomePostalCode != null)
                                                    if (HomePostalCode.Text != string.Empty)
                                                        oMapiContact.PhysicalAddresses.HomeAddress.PostalCode = HomePostalCode.Text.Trim();
                                            }
                                            catch (Exception)
                                            {
                                            }
                                            try
                                            {
                                                NotesItem HomeStateOrProvince = ndoc.GetFirstItem("State");
                                                if (HomeStateOrProvince != null)
                                                    if (HomeStateOrProvince.Text != string.Empty)
                                                        oMapiContact.PhysicalAddresses.HomeAddress.StateOrProvince = HomeStateOrProvince.Text.Trim();
                                            }
                                            catch (Exception)
                                            {
                                            }
                                            try
                                            {
                                                NotesItem HomeStreet = ndoc.GetFirstItem("StreetAddress");
                                                if (HomeStreet != null)
                                                    if (HomeStreet.Text != string.Empty)
                                                        oMapiContact.PhysicalAddresses.HomeAddress.Street = HomeStreet.Text.Trim();
                                            }
                                            catch (Exception)
                                            {
                                            }
                                            try
                                            {
                                                NotesItem HomeFAX = ndoc.GetFirstItem("HomeFAXPhoneNumber");
                                                if (HomeFAX != null)
                                                    if (HomeFAX.Text != string.Empty)
                                                        oMapiContact.ElectronicAddresses.HomeFax.FaxNumber = HomeFAX.Text.Trim();
                                            }
                                            catch (Exception)
                                            {
                                            }
                                            try
                                            {
                                                NotesItem Phone = ndoc.GetFirstItem("PhoneNumber");
                                                if (Phone != null)
                                                    if (Phone.Text != string.Empty)
                                                        oMapiContact.Telephones.HomeTelephoneNumber = Phone.Text.Trim();
                                            }
                                            catch (Exception)
                                            {
                                            }
                                            try
                                            {
                                                // The WebSite item goes to the business home page
                                                // field, which sits in PersonalInfo even though the
                                                // item is read among the home address fields.
                                                NotesItem BusinessHomePage = ndoc.GetFirstItem("WebSite");
                                                if (BusinessHomePage != null)
                                                    if (BusinessHomePage.Text != string.Empty)
                                                        oMapiContact.PersonalInfo.BusinessHomePage = BusinessHomePage.Text.Trim();
                                            }
                                            catch (Exception)
                                            {
                                            }
                                            // Subject is still empty only when none of the first,
                                            // middle or last name items gave any text. In that
                                            // case the contact file is named "Missing Email"
                                            // before the file-name checks run.
                                            if (Subject == string.Empty)
                                                Subject = "Missing Email";
                                            #endregion Personal Information
                                        }
                                        catch (Exception xx)
                                        {
                                        }
                                    }
                                    else if (isAppointment)
                                    {
                                        try
                                        {
                                            // A new calendar object is created for each
                                            // appointment document, so fields set for an earlier
                                            // document never carry into this one.
                                            oMapiAppointment = new MapiCalendar();
                                            StringBuilder sb = new StringBuilder();
                                            string StartDateTime = string.Empty;
                                            string EndDateTime = string.Empty;
                                            string Subject1 = string.Empty;
                                            string Body = string.Empty;
                                            // The four source values are read as trimmed strings,
                                            // and any missing or failing item leaves its string
                                            // empty. The dates are converted later, and only for
                                            // keys that have not been seen before.
                                            try
                                            {
                                                NotesItem ni = ndoc.GetFirstItem("StartDateTime");
                                                if (ni != null)
                                                {
                                                    if (ni.Text != string.Empty)
                                                    {
                                                        StartDateTime = ni.Text.Trim();
                                                    }
                                                }
                                            }
                                            catch (Exception) { }

                                            try
                                            {
                                                NotesItem ni = ndoc.GetFirstItem("EndDateTime");
                                                if (ni != null)
                                                {
                                                    if (ni.Text != string.Empty)
                                                    {
                                                        EndDateTime = ni.Text.Trim();
                                                    }
                                                }
                                            }
                                            catch (Exception) { }

                                            try
                                            {
                                                NotesItem ni = ndoc.GetFirstItem("Subject");
                                                if (ni != null)
                                                {
                                                    if (ni.Text != string.Empty)
                                                    {
                                                        Subject1 = ni.Text.Trim();
                                                    }
                                                }
                                            }
                                            catch (Exception) { }

                                            try
                                            {
                                                NotesItem ni = ndoc.GetFirstItem("Body");
                                                if (ni != null)
                                                {
                                                    if (ni.Text != string.Empty)
                                                    {
                                                        Body = ni.Text.Trim();
                                                    }
                                                }
                                            }
                                            catch (Exception) { }

                                            // For a multi-value item, the Text property lists the
                                            // values separated by semicolons. A semicolon in
                                            // StartDateTime therefore marks a repeating
                                            // appointment with one start time per instance.
                                            bool hasMultipleDates = false;
                                            if (StartDateTime.Trim().Contains(";")) hasMultipleDates = true;
                                            if (!hasMultipleDates)
                                            {
                                                // The key joins start, end and subject with
                                                // underscores, for example "S_E_Weekly", and is
                                                // passed to GetMD5Hash. arrDUP is a form field and
                                                // is never cleared in this method, so keys persist
                                                // across documents and views. When a key is already
                                                // present, none of the fields below is set and
                                                // incrTotal is not advanced here.
                                                string duplicateKey = StartDateTime.Trim() + "_" + EndDateTime.Trim() + "_" + Subject1.Trim();
                                                string key = GetMD5Hash(duplicateKey.Trim());
                                                if (!arrDUP.Contains(key))
                                                {
                                                    arrDUP.Add(key);
                                                    try
                                                    {
                                                        if (StartDateTime != string.Empty)
                                                        {
                                                            // Convert.ToDateTime parses with the current
                                                            // culture. Text it cannot parse throws, and the
                                                            // catch leaves StartDate at its default value.
                                                            oMapiAppointment.StartDate = System.Convert.ToDateTime(StartDateTime);
                                                        }
                                                    }
                                                    catch (Exception) { }

                                                    try
                                                    {
                                                        if (EndDateTime != string.Empty)
                                                        {
                                                            oMapiAppointment.EndDate = System.Convert.ToDateTime(EndDateTime);
                                                        }
                                                    }
                                                    catch (Exception) { }

                                                    try
                                                    {
                                                        if (Subject1 != string.Empty)
                                                        {
                                                            oMapiAppointment.Subject = Subject1;
                                                        }
                                                    }
                                                    catch (Exception) { }

                                                    try
                                                    {
                                                        // Body is assigned even when it is empty, unlike
                                                        // Subject, which is only assigned when it has text.
                                                        oMapiAppointment.Body = Body;
                                                    }
                                                    catch (Exception) { }
                                                    try
                                                    {
                                                        // This increment counts the appointment instance.
                                                        // Another increment follows once the file is saved,
                                                        // so an appointment advances incrTotal once here and
                                                        // once after saving.
                                                        incrTotal = incrTotal + 1;
                                                        this.SetValue(incrTotal, currFolderName);
                                                    }
                                                    catch (Exception) { }
                                                }
                                            }
                                            if (hasMultipleDates)
                                            {
                                                // The start and end lists are paired by position.
                                                // When EndDateTime has fewer parts than
                                                // StartDateTime, indexing EndDateTimes throws, and
                                                // the catch around the appointment branch ends the
                                                // loop with the fields set so far.
                                                string[] StartDateTimes = StartDateTime.Split(';');
                                                string[] EndDateTimes = EndDateTime.Split(';');
                                                // Every pass writes to the same calendar object, so
                                                // after the loop it holds the last new pair. For
                                                // "S1;S2" and "E1;E2" with both keys unseen, it ends
                                                // with S2 and E2, and incrTotal rises by two here.
                                                for (int i = 0; i < StartDateTimes.Length; i++)
                                                {
                                                    StartDateTime = StartDateTimes[i].Trim();
                                                    EndDateTime = EndDateTimes[i].Trim();
                                                    string duplicateKey = StartDateTime.Trim() + "_" + EndDateTime.Trim() + "_" + Subject1.Trim();
                                                    string key = GetMD5Hash(duplicateKey.Trim());
                                                    if (!arrDUP.Contains(key))
                                                    {
                                                        arrDUP.Add(key);
                                                        try
                                                        {
                                                            if (StartDateTime != string.Empty)
                                                            {
                                                                oMapiAppointment.StartDate = System.Convert.ToDateTime(StartDateTime);
                                                            }
                                                        }
                                                        catch (Exception) { }

                                                        try
                                                        {
                                                            if (EndDateTime != string.Empty)
                                                            {
                                                                oMapiAppointment.EndDate = System.Convert.ToDateTime(EndDateTime);
                                                            }
                                                        }
                                                        catch (Exception) { }

                                                        try
                                                        {
                                                            if (Subject1 != string.Empty)
                                                            {
                                                                oMapiAppointment.Subject = Subject1;
                                                            }
                                                        }
                                                        catch (Exception) { }

                                                        try
                                                        {
                                                            oMapiAppointment.Body = Body;
                                                        }
                                                        catch (Exception) { }
                                                        try
                                                        {
                                                            incrTotal = incrTotal + 1;
                                                            this.SetValue(incrTotal, currFolderName);
                                                        }
                                                        catch (Exception) { }
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception x)
                                        {
                                        }
                                    }
                                    else
                                    {
                                        try
                                        {
                                            #region Headers
                                            try
                                            {
                                                // The To address prefers InetSendTo, but only when
                                                // its trimmed text is longer than three characters.
                                                // In every other case it falls back to the SendTo
                                                // item. The same order is used for CC and BCC with
                                                // their own items.
                                                string sSetTo = string.Empty;
                                                try
                                                {
                                                    NotesItem internetItem = ndoc.GetFirstItem("InetSendTo");
                                                    if (internetItem != null)
                                                    {
                                                        if (internetItem.Text != string.Empty)
                                                        {
                                                            if (internetItem.Text.Trim().Length > 3)
                                                                sSetTo = internetItem.Text;
                                                        }
                                                    }
                                                }
                                                catch (Exception) { }
                                                if (sSetTo.Trim() == string.Empty)
                                                {
                                                    NotesItem notesItem = ndoc.GetFirstItem("SendTo");
                                                    if (notesItem != null)
                                                    {
                                                        if (notesItem.Text != string.Empty)
                                                        {
                                                            sSetTo = notesItem.Text;
                                                        }
                                                    }
                                                }
                                                // The first cleanup removes the ".;" and ";." pairs.
                                                // The second removes the "CN=", "OU=" and "O="
                                                // markers. "OU=" is removed before "O=", so its
                                                // letter U does not survive. "CN=User
                                                // A/OU=Sales/O=Org" becomes "User A/Sales/Org".
                                                sSetTo = sSetTo.Replace(".;", string.Empty).Replace(";.", string.Empty);
                                                sSetTo = sSetTo.Replace("CN=", string.Empty).Replace("OU=", string.Empty).Replace("O=", string.Empty);
                                                // With a slash present, only the text before the
                                                // first slash is kept. "User A/Sales/Org;User
                                                // B/Sales/Org" therefore yields "User A", and the
                                                // second recipient is not added. A value of three
                                                // characters or fewer, such as "a@b", is not
                                                // assigned.
                                                if (sSetTo.Contains("/"))
                                                {
                                                    string[] recipientParts = sSetTo.Split('/');
                                                    if (recipientParts[0].Trim().Length > 3)
                                                        message.To = recipientParts[0];
                                                }
                                                else
                                                {
                                                    if (sSetTo.Length > 3)
                                                        message.To = sSetTo;
                                                }
                                            }
                                            catch (Exception) { }
                                            try
                                            {
                                                message.IsDraft = false;
                                            }
                                            catch (Exception) { }
                                            try
                                            {
                                                // CC follows the same steps as To, except that both
                                                // sources are trimmed before the length test and the
                                                // assignment.
                                                string sSetCC = string.Empty;
                                                try
                                                {
                                                    NotesItem internetItem = ndoc.GetFirstItem("InetCopyTo");
                                                    if (internetItem != null)
                                                    {
                                                        if (internetItem.Text != string.Empty)
                                                        {
                                                            if (internetItem.Text.Trim().Length > 3)
                                                                sSetCC = internetItem.Text.Trim();
                                                        }
                                                    }
                                                }
                                                catch (Exception) { }
                                                try
                                                {
                                                    if (sSetCC == string.Empty)
                                                    {
                                                        NotesItem notesItem = ndoc.GetFirstItem("CopyTo");
                                                        if (notesItem != null)
                                                        {
                                                            if (notesItem.Text != string.Empty)
                                                            {
                                                                sSetCC = notesItem.Text.Trim();
                                                            }
                                                        }
                                                    }
                                                }
                                                catch (Exception) { }
                                                sSetCC = sSetCC.Replace(".;", string.Empty).Replace(";.", string.Empty);
                                                sSetCC = sSetCC.Replace("CN=", string.Empty).Replace("OU=", string.Empty).Replace("O=", string.Empty);
                                                if (sSetCC.Contains("/"))
                                                {
                                                    string[] recipientParts = sSetCC.Split('/');
                                                    if (recipientParts[0].Trim().Length > 3)
                                                        message.CC = recipientParts[0];
                                                }
                                                else
                                                {
                                                    if (sSetCC.Trim().Length > 3)
                                                        message.CC = sSetCC;
                                                }
                                            }
                                            catch (Exception) { }
                                            try
                                            {
                                                // BCC follows the same steps as CC. In the slash
                                                // case any non-blank part before the first slash is
                                                // kept, while without a slash the value needs more
                                                // than three characters.
                                                string sSetBCC = string.Empty;
                                                try
                                                {
                                                    NotesItem internetItem = ndoc.GetFirstItem("InetBlindCopyTo");
                                                    if (internetItem != null)
                                                    {
                                                        if (internetItem.Text != string.Empty)
                                                        {
                                                            if (internetItem.Text.Trim().Length > 3)
                                                                sSetBCC = internetItem.Text.Trim();
                                                        }
                                                    }
                                                }
                                                catch (Exception) { }
                                                try
                                                {
                                                    if (sSetBCC == string.Empty)
                                                    {
                                                        NotesItem notesItem = ndoc.GetFirstItem("BlindCopyTo");
                                                        if (notesItem != null)
                                                        {
                                                            if (notesItem.Text != string.Empty)
                                                            {
                                                                sSetBCC = notesItem.Text.Trim();
                                                            }
                                                        }
                                                    }
                                                }
                                                catch (Exception) { }
                                                sSetBCC = sSetBCC.Replace(".;", string.Empty).Replace(";.", string.Empty);
                                                sSetBCC = sSetBCC.Replace("CN=", string.Empty).Replace("OU=", string.Empty).Replace("O=", string.Empty);
                                                if (sSetBCC.Contains("/"))
                                                {
                                                    string[] recipientParts = sSetBCC.Split('/');
                                                    if (recipientParts[0].Trim().Length > 0)
                                                        message.Bcc = recipientParts[0];
                                                }
                                                else
                                                {
                                                    if (sSetBCC.Length > 3)
                                                        message.Bcc = sSetBCC;
                                                }
                                            }
                                            catch (Exception) { }
                                            try
                                            {
                                                // A non-empty Subject item sets both the message
                                                // subject and the base of the file name. Without
                                                // one, Subject stays empty here and is replaced by
                                                // "Subject Missing" later in the branch.
                                                NotesItem subjectItem = ndoc.GetFirstItem("Subject");
                                                if (subjectItem != null)
                                                {
                                                    if (subjectItem.Text != string.Empty)
                                                    {
                                                        message.Subject = subjectItem.Text;
                                                        Subject = message.Subject;
                                                    }
                                                }
                                            }
                                            catch (Exception) { }
                                            // fromMissing means the From item was missing or blank,
                                            // which triggers the INetFrom lookup further down.
                                            // hasFrom means a From header has already been
                                            // added, and it prevents a second one.
                                            bool fromMissing = false;
                                            bool hasFrom = false;
                                            NotesItem FromE = null;
                                            try
                                            {
                                                // The enclosing catch runs only when
                                                // GetFirstItem("From") itself throws, because every
                                                // later step in this block has its own catch. When
                                                // the item is just missing, that is handled through
                                                // fromMissing.
                                                FromE = ndoc.GetFirstItem("From");
                                                try
                                                {
                                                    // message.From takes the raw Notes text, which may
                                                    // be a Notes-style name. If the assignment throws,
                                                    // it is skipped, and the raw From header added below
                                                    // still carries the name.
                                                    if (FromE != null)
                                                    {
                                                        if (FromE.Text != string.Empty)
                                                            message.From = FromE.Text;
                                                    }
                                                }
                                                catch (Exception) { }
                                                try
                                                {
                                                    // The test catches a null item, null text and blank
                                                    // text alike. Any of these leads to the INetFrom
                                                    // lookup after this block.
                                                    if (FromE == null || FromE.Text == null || FromE.Text.Trim() == string.Empty)
                                                        fromMissing = true;
                                                }
                                                catch (Exception) { }
                                                try
                                                {
                                                    // hasFrom is always false at this point because
                                                    // nothing earlier sets it. The test only keeps a
                                                    // From header from being added twice.
                                                    if (!hasFrom)
                                                    {
                                                        if (FromE.Text.Trim() != string.Empty)
                                                            hasFrom = true;
                                                        // When From is null this line throws and the catch
                                                        // below skips adding a header. The INetFrom branch
                                                        // then supplies it when fromMissing is set.
                                                        string fromString = FromE.Text.Trim();
                                                        // A value containing "@" is used as it is. A Notes
                                                        // name is stripped of its markers, and only the part
                                                        // before the first slash is kept, so "CN=User
                                                        // A/OU=Sales/O=Org" gives "User A".
                                                        if (!fromString.Contains("@"))
                                                        {
                                                            string strippedFrom = FromE.Text.Trim().Replace("CN=", string.Empty).Replace("OU=", string.Empty).Replace("O=", string.Empty);
                                                            string[] fromParts = strippedFrom.Split('/');
                                                            fromString = fromParts[0].Trim();
                                                        }
                                                        // A raw From header is added in addition to
                                                        // message.From, unless From is blank. For a Notes
                                                        // name without "@", only the common name before the
                                                        // first slash is kept.
                                                        if (hasFrom)
                                                            message.Headers.Add("From", fromString);
                                                    }
                                                }
                                                catch (Exception) { }
                                            }
                                            catch (Exception)
                                            {
                                                // This path runs only when reading the From item
                                                // failed. INetFrom then supplies both message.From
                                                // and the raw header.
                                                try
                                                {
                                                    FromE = ndoc.GetFirstItem("INetFrom");
                                                    if (FromE != null)
                                                        if (FromE.Text != string.Empty)
                                                            message.From = FromE.Text;
                                                }
                                                catch (Exception) { }
                                                // Here the header is added even when the stripped
                                                // value is empty, because hasFrom only records
                                                // whether the value was non-empty. A missing
                                                // INetFrom makes FromE null, and the catch skips the
                                                // header.
                                                if (!hasFrom)
                                                {
                                                    try
                                                    {
                                                        FromE = ndoc.GetFirstItem("INetFrom");
                                                        string fromString = FromE.Text.Trim();
                                                        if (!fromString.Contains("@"))
                                                        {
                                                            string strippedFrom = FromE.Text.Trim().Replace("CN=", string.Empty).Replace("OU=", string.Empty).Replace("O=", string.Empty);
                                                            string[] fromParts = strippedFrom.Split('/');
                                                            fromString = fromParts[0].Trim();
                                                        }
                                                        if (fromString != string.Empty)
                                                            hasFrom = true;
                                                        message.Headers.Add("From", fromString);
                                                    }
                                                        catch (Exception) { }
                                                }
                                            }
                                            try
                                            {
                                                // This covers documents whose From item is missing
                                                // or blank. INetFrom replaces message.From when it
                                                // has text. When no header has been added yet, its
                                                // stripped form is added as the raw From header. A
                                                // null INetFrom throws inside the inner try and adds
                                                // nothing.
                                                if (fromMissing)
                                                {
                                                    FromE = ndoc.GetFirstItem("INetFrom");
                                                    if (FromE != null)
                                                        if (FromE.Text != string.Empty)
                                                            message.From = FromE.Text;
                                                    if (!hasFrom)
                                                    {
                                                        try
                                                        {
                                                            string fromString = FromE.Text.Trim();
                                                            if (!fromString.Contains("@"))
                                                            {
                                                                string strippedFrom = FromE.Text.Trim().Replace("CN=", string.Empty).Replace("OU=", string.Empty).Replace("O=", string.Empty);
                                                                string[] fromParts = strippedFrom.Split('/');
                                                                fromString = fromParts[0].Trim();
                                                            }
                                                            message.Headers.Add("From", fromString.Trim());
                                                        
                                                        }
                                                        catch (Exception) { }
                                                    }
                                                }
                                            }
                                            catch (Exception) { }
                                            try
                                            {
                                                // The Sender item is copied as raw text, without the
                                                // Notes-name stripping applied to From.
                                                NotesItem SenderE = ndoc.GetFirstItem("Sender");
                                                if (SenderE != null)
                                                    if (SenderE.Text != string.Empty)
                                                        message.Sender = SenderE.Text;
                                            }
                                            catch (Exception) { }
                                            // A transcript takes its date from StartDateTime.
                                            // EndDateTime is tried only when that item exists but
                                            // its text cannot be converted. A missing
                                            // StartDateTime leaves message.Date unset.
                                            if (isTranscript)
                                            {
                                                try
                                                {
                                                    NotesItem dateItem = ndoc.GetFirstItem("StartDateTime");
                                                    if (dateItem != null)
                                                        if (dateItem.Text != string.Empty)
                                                        {
                                                            message.Date = System.Convert.ToDateTime(dateItem.Text);
                                                        }
                                                }
                                                catch (Exception)
                                                {
                                                    try
                                                    {
                                                        NotesItem dateItem = ndoc.GetFirstItem("EndDateTime");
                                                        if (dateItem != null)
                                                            if (dateItem.Text != string.Empty)
                                                            {
                                                                message.Date = System.Convert.ToDateTime(dateItem.Text);
                                                            }
                                                    }
                                                    catch (Exception) { }
                                                }
                                            }
                                            else
                                            {
                                                // PostedDate is tried first. DeliveredDate is read
                                                // only when PostedDate exists but fails to convert,
                                                // so a document without PostedDate keeps the default
                                                // date and DeliveredDate is never read.
                                                try
                                                {
                                                    NotesItem postedDateItem, deliveredDateItem;
                                                    try
                                                    {
                                                        postedDateItem = ndoc.GetFirstItem("PostedDate");
                                                        if (postedDateItem != null)
                                                            if (postedDateItem.Text != string.Empty)
                                                            {
                                                                message.Date = System.Convert.ToDateTime(postedDateItem.Text);
                                                            }
                                                    }
                                                    catch (Exception)
                                                    {
                                                        try
                                                        {
                                                            deliveredDateItem = ndoc.GetFirstItem("DeliveredDate");
                                                            if (deliveredDateItem != null)
                                                                if (deliveredDateItem.Text != string.Empty)
                                                                    message.Date = System.Convert.ToDateTime(deliveredDateItem.Text);
                                                        }
                                                        catch (Exception)
                                                        {
                                                            try
                                                            {
                                                                deliveredDateItem = ndoc.GetFirstItem("DeliveredDate");
                                                                // This last attempt parses DeliveredDate with the
                                                                // en-US culture, which reads numeric dates month
                                                                // first, for a value the current culture rejected.
                                                                // If this parse also fails, the date is left unset.
                                                                System.Globalization.CultureInfo MyCultureInfo = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
                                                                message.Date = DateTime.Parse(deliveredDateItem.Text, MyCultureInfo);
                                                            }
                                                            catch (Exception)
                                                            {
                                                            }
                                                        }
                                                    }
                                                }
                                                catch (Exception) { }
                                            }
                                            #endregion Headers
                                            #region Body
                                            // bodytext is the value the rest of the body code is
                                            // built on. It stays empty for documents that are not
                                            // MIME, so those always go through the DXL path below.
                                            string bodytext = string.Empty;
                                            try
                                            {
                                                // A document counts as MIME when any item name
                                                // contains "MIME_Version". The array is read again
                                                // here, and obj keeps this new copy for the
                                                // attachment loop.
                                                bool isMime = false;
                                                try
                                                {
                                                    el1 = ndoc.Items;
                                                    obj = el1 as object[];
                                                    foreach (Object el in obj)
                                                    {
                                                        try
                                                        {
                                                            NotesItem ni = (NotesItem)el;
                                                            if (ni.Name.Contains("MIME_Version"))
                                                            {
                                                                isMime = true;
                                                                break;
                                                            }
                                                        }
                                                        catch (Exception e) { }
                                                    }
                                                }
                                                catch (Exception) { }
                                                if (!isMime)
                                                {
                                                    // For documents that are not MIME, the Body item is
                                                    // only stored in the BODY field. bodytext is left
                                                    // empty, which sends these documents to the DXL
                                                    // conversion.
                                                    BODY = (NotesRichTextItem)ndoc.GetFirstItem("Body");
                                                }
                                                else
                                                {
                                                    try
                                                    {
                                                        // ConvertMime is set false again before the read, so
                                                        // GetMIMEEntity returns the MIME tree instead of a
                                                        // converted rich text item.
                                                        Session.ConvertMime = false;
                                                        NotesStream ns = Session.CreateStream();
                                                        NotesMIMEEntity mimeEntity = ndoc.GetMIMEEntity("Body");
                                                        if (mimeEntity != null)
                                                        {
                                                            // A multipart body is walked depth first. Each part
                                                            // of type "text" overwrites bodytext, so the last
                                                            // text part in tree order wins. With a plain part
                                                            // followed by an HTML part, the HTML is kept.
                                                            if (mimeEntity.ContentType == "multipart")
                                                            {
                                                                NotesMIMEEntity child;
                                                                NotesMIMEEntity nextChild;
                                                                for (child = mimeEntity.GetFirstChildEntity(); child != null; child = nextChild)
                                                                {
                                                                    if (child.ContentType == "text")
                                                                    {
                                                                        child.DecodeContent();
                                                                        bodytext = child.ContentAsText;
                                                                    }

                                                                    // The next entity is the first child if there is
                                                                    // one, else the next sibling, else the parent's next
                                                                    // sibling. The walk climbs only one level, and it
                                                                    // ends when that sibling is null.
                                                                    nextChild = child.GetFirstChildEntity();
                                                                    if (nextChild == null)
                                                                    {
                                                                        nextChild = child.GetNextSibling();
                                                                        if (nextChild == null)
                                                                        {
                                                                            nextChild = child.GetParentEntity();
                                                                            if (nextChild != null)
                                                                            {
                                                                                nextChild = nextChild.GetNextSibling();
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                try
                                                                {
                                                                    // A single-part body is decoded in place. Text
                                                                    // without "<html" has each CRLF turned into "<br
                                                                    // />", so "a\r\nb" becomes "a<br />b". Text parts
                                                                    // taken from a multipart body are not converted this
                                                                    // way.
                                                                    mimeEntity.DecodeContent();
                                                                    bodytext = mimeEntity.ContentAsText;
                                                                    if (!bodytext.ToLower().Contains("<html"))
                                                                        bodytext = bodytext.Replace("\r\n", "<br />");
                                                                }
                                                                catch (Exception x)
                                                                {
                                                                    try
                                                                    {
                                                                        // A decode failure leaves bodytext empty, and the
                                                                        // emptiness test after this block then sends the
                                                                        // document to the DXL conversion.
                                                                        bodytext = string.Empty;
                                                                    }
                                                                    catch (Exception)
                                                                    {
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        // The MIME text is stored as HTML whether or not it
                                                        // contains tags. When it is empty, the DXL path
                                                        // below writes HtmlBody again.
                                                        message.HtmlBody = bodytext;
                                                        message.IsBodyHtml = true;
                                                    }
                                                    catch (Exception)
                                                    {
                                                    }
                                                }
                                            }
                                            catch (Exception) { }
                                            // The DXL path runs for every document that is not
                                            // MIME and for MIME documents whose decoded text is
                                            // blank. Any exception in it falls back to plain text
                                            // from the BODY item.
                                            if (bodytext == null || bodytext.Trim() == string.Empty)
                                            {
                                                #region HTML Body
                                                try
                                                {
                                                    NotesDXLExporter dxlExporter = Session.CreateDXLExporter();
                                                    // With this setting, Notes bitmaps come out of the
                                                    // export as gif elements with base64 content, which
                                                    // the inline-image step below turns into linked
                                                    // resources.
                                                    dxlExporter.ConvertNotesbitmapsToGIF = true;
                                                    string dxlText = dxlExporter.Export(ndoc);
                                                    // The DOCTYPE declaration, together with any
                                                    // bracketed internal subset, is cut out. The default
                                                    // namespace is also removed, so the unprefixed XPath
                                                    // queries that follow match the elements.
                                                    Regex r1 = new Regex("<!DOCTYPE[^>[]*(\\[[^]]*\\])?>");
                                                    dxlText = r1.Replace(dxlText, string.Empty).Trim();
                                                    dxlText = dxlText.Replace("xmlns='http://www.lotus.com/dxl'", string.Empty).Trim();
                                                    XmlDocument dxlDocument = new XmlDocument();
                                                    dxlDocument.LoadXml(dxlText);
                                                    XmlNodeList ListOfItemsInNotesDocumentsTag = dxlDocument.SelectNodes("//document/item");
                                                    XmlNode nameTextNode = null;
                                                    // Only the first item named exactly "Body" is used.
                                                    // bodytext becomes its InnerXml, the richtext
                                                    // markup. Normalize first merges adjacent text
                                                    // nodes. With no Body item, bodytext stays empty,
                                                    // and the later table load throws into the
                                                    // plain-text fallback.
                                                    foreach (XmlNode child in ListOfItemsInNotesDocumentsTag)
                                                    {
                                                        nameTextNode = child.Attributes["name"].FirstChild;
                                                        string itemName = nameTextNode.Value;
                                                        if (itemName == "Body")
                                                        {
                                                            child.Normalize();
                                                            bodytext = child.InnerXml;
                                                            break;
                                                        }
                                                    }
                                                    // The inline images are gathered here for the one
                                                    // HTML view that is built from the finished body.
                                                    List<LinkedResource> inlineImages = new List<LinkedResource>();
                                                    try
                                                    {
                                                        XmlDocument htmlX = new XmlDocument();
                                                        // Each conversion step below finds elements in a
                                                        // parsed copy and replaces their OuterXml text in
                                                        // bodytext. String.Replace changes every identical
                                                        // copy of that markup, and leaves bodytext unchanged
                                                        // when the text does not appear word for word.
                                                        htmlX.LoadXml(bodytext);
                                                        XmlNodeList ListOfrichtexts = htmlX.SelectNodes("//richtext");
                                                        StringBuilder sa = new StringBuilder();
                                                        try
                                                        {
                                                            // The path starts with "//", so it searches the
                                                            // whole document and not only the first richtext
                                                            // node. With no richtext node, the indexer returns
                                                            // null, and the empty catch skips the image step.
                                                            XmlNodeList ListOfgifs = ListOfrichtexts[0].SelectNodes("//gif");
                                                            foreach (XmlNode child in ListOfgifs)
                                                            {
                                                                try
                                                                {
                                                                    // Each image gets a new GUID as its content ID, and
                                                                    // its gif element is replaced by an img tag that
                                                                    // points to "cid:" plus that ID. An image whose
                                                                    // content is not valid base64 is skipped and left as
                                                                    // a gif element.
                                                                    byte[] imageBytes = System.Convert.FromBase64String(child.InnerText.Trim());
                                                                    string contentId = Guid.NewGuid().ToString();
                                                                    LinkedResource lr = new LinkedResource(new MemoryStream(imageBytes), "image/gif");
                                                                    lr.ContentId = contentId;
                                                                    lr.TransferEncoding = Aspose.Email.Mime.TransferEncoding.Base64;
                                                                    string newImageTag = "<img src=\"cid:" + contentId + "\"/>";
                                                                    bodytext = bodytext.Replace(child.OuterXml, newImageTag);
                                                                    inlineImages.Add(lr);
                                                                }
                                                                catch (Exception)
                                                                {
                                                                }
                                                            }
                                                        }
                                                        catch
                                                        {
                                                        }

                                                        try
                                                        {
                                                            XmlNodeList ListOfrun = ListOfrichtexts[0].SelectNodes("//run");
                                                            foreach (XmlNode child in ListOfrun)
                                                            {
                                                                try
                                                                {
                                                                    // Each run becomes a span carrying the attribute
                                                                    // text that GetStyle returns for it, with the run's
                                                                    // inner markup kept inside.
                                                                    string style = GetStyle(child);
                                                                    bodytext = bodytext.Replace(child.OuterXml, "<span " + style + ">" + child.InnerXml + "</span>");
                                                                }
                                                                catch (Exception)
                                                                {
                                                                }
                                                            }
                                                        }
                                                        catch
                                                        {
                                                        }
                                                        // The edited text is parsed again so that the
                                                        // paragraph, link, formula and font steps see the
                                                        // markup as it stands after the span and image
                                                        // swaps. If it does not parse, the catch below skips
                                                        // all of those steps.
                                                        XmlDocument bodyhtmlX = new XmlDocument();
                                                        bodyhtmlX.LoadXml(bodytext);
                                                        XmlNode rootNode = bodyhtmlX.DocumentElement;
                                                        try
                                                        {
                                                            XmlNodeList ListOfpars = rootNode.SelectNodes("//par");
                                                            foreach (XmlNode child in ListOfpars)
                                                            {
                                                                try
                                                                {
                                                                    // A paragraph becomes a div followed by a line
                                                                    // break. An empty paragraph becomes "<div></div><br
                                                                    // />", which the cleanup after this block removes.
                                                                    bodytext = bodytext.Replace(child.OuterXml, "<div>" + child.InnerXml + "</div><br />");
                                                                }
                                                                catch (Exception)
                                                                {
                                                                }
                                                            }
                                                        }
                                                        catch (Exception)
                                                        {

                                                        }
                                                        try
                                                        {
                                                            // pardef elements are wrapped in the same way. One
                                                            // with no content becomes the empty div pair that is
                                                            // removed afterwards.
                                                            XmlNodeList ListOfpardefs = rootNode.SelectNodes("//pardef");
                                                            foreach (XmlNode child in ListOfpardefs)
                                                            {
                                                                try
                                                                {
                                                                    bodytext = bodytext.Replace(child.OuterXml, "<div>" + child.InnerXml + "</div><br />");
                                                                }
                                                                catch (Exception)
                                                                {
                                                                }
                                                            }
                                                        }
                                                        catch (Exception)
                                                        {

                                                        }
                                                        try
                                                        {
                                                            XmlNodeList ListOfURLlinks = rootNode.SelectNodes("//urllink");
                                                            foreach (XmlNode child in ListOfURLlinks)
                                                            {
                                                                try
                                                                {
                                                                    // The link text uses InnerText, so any inner markup
                                                                    // is dropped. SecurityElement.Escape turns
                                                                    // characters such as ampersands into entities, for
                                                                    // example "a?x=1&y=2" becomes "a?x=1&amp;y=2" in the
                                                                    // href.
                                                                    bodytext = bodytext.Replace(child.OuterXml, "<a href=\"" + System.Security.SecurityElement.Escape(child.Attributes["href"].Value) + "\">" + System.Security.SecurityElement.Escape(child.InnerText) + "</a>");
                                                                }
                                                                catch (Exception)
                                                                {
                                                                }
                                                            }
                                                        }
                                                        catch (Exception)
                                                        {

                                                        }
                                                        try
                                                        {
                                                            XmlNodeList ListOfFormulaTags = rootNode.SelectNodes("//formula");
                                                            foreach (XmlNode child in ListOfFormulaTags)
                                                            {
                                                                try
                                                                {
                                                                    // Formula elements are removed together with their
                                                                    // content. No text of theirs reaches the body.
                                                                    bodytext = bodytext.Replace(child.OuterXml, string.Empty);
                                                                }
                                                                catch (Exception)
                                                                {
                                                                }
                                                            }
                                                        }
                                                        catch (Exception)
                                                        {
                                                        }
                                                        try
                                                        {
                                                            XmlNodeList ListOfFontTags = rootNode.SelectNodes("//font");
                                                            foreach (XmlNode child in ListOfFontTags)
                                                            {
                                                                try
                                                                {
                                                                    // Font elements are removed entirely. Their content
                                                                    // is not kept.
                                                                    bodytext = bodytext.Replace(child.OuterXml, string.Empty);
                                                                }
                                                                catch (Exception)
                                                                {
                                                                }
                                                            }
                                                        }
                                                        catch (Exception)
                                                        {

                                                        }
                                                    }
                                                    catch (Exception)
                                                    {
                                                    }
                                                    // Removes the empty div pairs that the paragraph and
                                                    // pardef steps produced.
                                                    bodytext = bodytext.Replace("<div></div><br />", "");

                                                    #region Table
                                                    XmlDocument htmltableTagsInNotesDocumentX = new XmlDocument();
                                                    // Unlike the earlier loads, this one and the other
                                                    // table loads have no local catch. Text that no
                                                    // longer parses as XML sends control to the fallback
                                                    // that uses the BODY item as plain text.
                                                    htmltableTagsInNotesDocumentX.LoadXml(bodytext);
                                                    XmlNode skiphInNodehtmltableTagsInNotesDocumentInNode = htmltableTagsInNotesDocumentX.DocumentElement;
                                                    XmlNodeList ListOfTableTags = skiphInNodehtmltableTagsInNotesDocumentInNode.SelectNodes("//table");
                                                    foreach (XmlNode child in ListOfTableTags)
                                                    {
                                                        try
                                                        {
                                                            try
                                                            {
                                                                // Tables are handled before columns, rows and cells,
                                                                // and each stage reloads bodytext so that OuterXml
                                                                // matches the current text. A table with no text is
                                                                // dropped, and any other gets a bare border='1' tag
                                                                // in place of its original attributes.
                                                                if (child.InnerText.Trim() == string.Empty)
                                                                    bodytext = bodytext.Replace(child.OuterXml, string.Empty);
                                                                else
                                                                    bodytext = bodytext.Replace(child.OuterXml, "<table border='1'>" + child.InnerXml + "</table>");
                                                            }
                                                            catch (Exception)
                                                            {
                                                            }
                                                        }
                                                        catch (Exception)
                                                        {
                                                        }
                                                    }
                                                    XmlDocument htmltablecolumnTagsInNotesDocumentX = new XmlDocument();
                                                    htmltablecolumnTagsInNotesDocumentX.LoadXml(bodytext);
                                                    XmlNode skiphInNodehtmltablecolumnTagsInNotesDocumentInNode = htmltablecolumnTagsInNotesDocumentX.DocumentElement;
                                                    XmlNodeList ListOfTablecolumnTags = skiphInNodehtmltablecolumnTagsInNotesDocumentInNode.SelectNodes("//tablecolumn");
                                                    foreach (XmlNode child in ListOfTablecolumnTags)
                                                    {
                                                        try
                                                        {
                                                            try
                                                            {
                                                                // A column element with text becomes a header cell.
                                                                // One with no text is dropped.
                                                                if (child.InnerText.Trim() == string.Empty)
                                                                    bodytext = bodytext.Replace(child.OuterXml, string.Empty);
                                                                else
                                                                    bodytext = bodytext.Replace(child.OuterXml, "<th>" + child.InnerXml.Trim() + "</th>");
                                                            }
                                                            catch (Exception)
                                                            {
                                                            }
                                                        }
                                                        catch (Exception)
                                                        {
                                                        }
                                                    }
                                                    XmlDocument htmltablerowTagsInNotesDocumentX = new XmlDocument();
                                                    htmltablerowTagsInNotesDocumentX.LoadXml(bodytext);
                                                    XmlNode skiphInNodehtmltablerowTagsInNotesDocumentInNode = htmltablerowTagsInNotesDocumentX.DocumentElement;
                                                    XmlNodeList ListOfTablerowTags = skiphInNodehtmltablerowTagsInNotesDocumentInNode.SelectNodes("//tablerow");
                                                    foreach (XmlNode child in ListOfTablerowTags)
                                                    {
                                                        try
                                                        {
                                                            try
                                                            {
                                                                // Rows with no text are removed together with their
                                                                // cells. Rows with text become tr elements.
                                                                if (child.InnerText.Trim() == string.Empty)
                                                                    bodytext = bodytext.Replace(child.OuterXml, string.Empty);
                                                                else
                                                                    bodytext = bodytext.Replace(child.OuterXml, "<tr>" + child.InnerXml.Trim() + "</tr>");
                                                            }
                                                            catch (Exception)
                                                            {
                                                            }
                                                        }
                                                        catch (Exception)
                                                        {
                                                        }
                                                    }
                                                    XmlDocument htmltablecellTagsInNotesDocumentX = new XmlDocument();
                                                    htmltablecellTagsInNotesDocumentX.LoadXml(bodytext);
                                                    XmlNode skiphInNodehtmltablecellTagsInNotesDocumentInNode = htmltablecellTagsInNotesDocumentX.DocumentElement;
                                                    XmlNodeList ListOfTablecellTags = skiphInNodehtmltablecellTagsInNotesDocumentInNode.SelectNodes("//tablecell");
                                                    foreach (XmlNode child in ListOfTablecellTags)
                                                    {
                                                        try
                                                        {
                                                            try
                                                            {
                                                                if (child.InnerText.Trim() == string.Empty)
                                                                    bodytext = bodytext.Replace(child.OuterXml, string.Empty);
                                                                else
                                                                {
                                                                    string width = string.Empty;

                                                                    try
                                                                    {
                                                                        // A missing width attribute throws and leaves width
                                                                        // empty, which selects the plain td form. A cell
                                                                        // with width "2in" becomes "<td width='2in'>".
                                                                        width = child.Attributes["width"].Value;
                                                                    }
                                                                    catch (Exception)
                                                                    {
                                                                    }
                                                                    if (width != string.Empty)
                                                                        bodytext = bodytext.Replace(child.OuterXml, "<td width='" + width + "'>" + child.InnerXml.Trim() + "</td>");
                                                                    else
                                                                        bodytext = bodytext.Replace(child.OuterXml, "<td>" + child.InnerXml.Trim() + "</td>");
                                                                }
                                                            }
                                                            catch (Exception)
                                                            {
                                                            }
                                                        }
                                                        catch (Exception)
                                                        {
                                                        }
                                                    }
                                                    try
                                                    {
                                                        // Element names still left after the stages above
                                                        // are renamed by plain text replacement. This
                                                        // touches every occurrence of those words in
                                                        // bodytext.
                                                        bodytext = bodytext.Replace("tablecell", "td");
                                                        bodytext = bodytext.Replace("tablerow", "tr");
                                                        bodytext = bodytext.Replace("tablecolumn", "th");

                                                        // The match needs "<table " with a trailing space,
                                                        // which every table tag written above has. "<table
                                                        // border='1'>" becomes "<table width='100%'
                                                        // border='1'>".
                                                        bodytext = bodytext.Replace("<table ", "<table width='100%' ");
                                                    }
                                                    catch (Exception)
                                                    {
                                                    }
                                                    #endregion Table
                                                    #region add to email

                                                    try
                                                    {
                                                        // HtmlBody is set even when no images were found.
                                                        // The alternate view is added only when at least one
                                                        // image was converted, and its linked resources
                                                        // carry the content IDs used in the img tags.
                                                        message.HtmlBody = bodytext;
                                                        message.IsBodyHtml = true;
                                                        // One HTML view of the finished body links every
                                                        // inline image.
                                                        if (inlineImages.Count > 0)
                                                        {
                                                            AlternateView av = AlternateView.CreateAlternateViewFromString(bodytext, null, "text/html");
                                                            foreach (LinkedResource lr in inlineImages)
                                                                av.LinkedResources.Add(lr);
                                                            message.AlternateViews.Add(av);
                                                        }
                                                    }
                                                    catch (Exception)
                                                    {
                                                    }
                                                    #endregion add to email
                                                }
                                                catch (Exception ex1)
                                                {
                                                    try
                                                    {
                                                        // Notes item names ignore case, so "BODY" finds the
                                                        // Body item. Its Text is the plain text of the body
                                                        // and is stored as a non-HTML body. A missing item
                                                        // throws, and the body stays unset.
                                                        NotesItem n = ndoc.GetFirstItem("BODY");
                                                        bodytext = n.Text;
                                                        try
                                                        {
                                                            message.Body = bodytext;
                                                            message.IsBodyHtml = false;
                                                        }
                                                        catch (Exception)
                                                        {
                                                        }
                                                    }
                                                    catch (Exception ex2)
                                                    {
                                                    }
                                                }
                                                #endregion HTML Body
                                            }
                                            #endregion Body
                                            #region Attachments
                                            // Mail without a usable Subject item is named "Subject
                                            // Missing" before the file-name checks run.
                                            if (Subject == string.Empty)
                                                Subject = "Subject Missing";
                                            // Every item of the document is checked. Rich text
                                            // items give embedded objects through EmbeddedObjects,
                                            // which is read late-bound because NotesItem does not
                                            // declare it. Attachment items give the file name
                                            // stored in their first value.
                                            foreach (Object el in obj)
                                            {
                                                try
                                                {
                                                    NotesItem ni = (NotesItem)el;
                                                    if (IT_TYPE.RICHTEXT == ni.type)
                                                    {
                                                        foreach (dynamic embeddedObject in ((dynamic)ni).EmbeddedObjects)
                                                        {
                                                            try
                                                            {
                                                                // All attachments of a document are extracted into
                                                                // one directory under the system temp path. The
                                                                // finally block after the save deletes that
                                                                // directory.
                                                                string tempPath = Path.GetTempPath() + "tempAttachments_to_be_deleted\\";
                                                                if (!Directory.Exists(tempPath))
                                                                    Directory.CreateDirectory(tempPath);
                                                                if (embeddedObject != null)
                                                                {
                                                                    try
                                                                    {
                                                                        // A null from GetAttachment, for an embedded object
                                                                        // that is not a file, makes ExtractFile throw. The
                                                                        // catch then skips that object without stopping the
                                                                        // loop.
                                                                        NotesEmbeddedObject att = ndoc.GetAttachment(embeddedObject.Name);
                                                                        // Path.GetFileName keeps only the last segment, so
                                                                        // "dir\\report.pdf" becomes "report.pdf". The
                                                                        // File.Exists test means a file referenced both from
                                                                        // rich text and as an attachment item is attached
                                                                        // once.
                                                                        string FileName = tempPath + Path.GetFileName((string)embeddedObject.Name);
                                                                        if (IsInsideFolder(tempPath, FileName) && !File.Exists(FileName))
                                                                        {
                                                                            try
                                                                            {
                                                                                att.ExtractFile(FileName);
                                                                                message.Attachments.Add(new Attachment(FileName));
                                                                            }
                                                                            catch (Exception)
                                                                            {
                                                                            }
                                                                        }
                                                                    }
                                                                    catch (Exception e1)
                                                                    {
                                                                    }
                                                                }
                                                            }
                                                            catch (Exception e)
                                                            {

                                                            }
                                                        }
                                                    }
                                                    else if (IT_TYPE.ATTACHMENT == ni.type)
                                                    {
                                                        #region MyRegion
                                                        try
                                                        {
                                                            string tempPath = Path.GetTempPath() + "tempAttachments_to_be_deleted\\";
                                                            if (!Directory.Exists(tempPath))
                                                                Directory.CreateDirectory(tempPath);
                                                            // The first value of an attachment item is the
                                                            // stored file name. The same name is used to look up
                                                            // the attachment and, after GetFileName, to build
                                                            // the path it is extracted to.
                                                            string filename = ((object[])ni.Values)[0].ToString();
                                                            string FileName = tempPath + Path.GetFileName(filename);
                                                            if (IsInsideFolder(tempPath, FileName) && !File.Exists(FileName))
                                                            {
                                                                try
                                                                {
                                                                    NotesEmbeddedObject att = (NotesEmbeddedObject)(ndoc.GetAttachment(filename));
                                                                    att.ExtractFile(FileName);
                                                                    message.Attachments.Add(new Attachment(FileName));
                                                                }
                                                                catch (Exception e1)
                                                                {
                                                                }
                                                            }
                                                        }
                                                        catch (Exception e)
                                                        {
                                                        }
                                                        #endregion MyRegion
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                }
                                            }
                                            #endregion Attachments
                                        }
                                        catch (Exception xE)
                                        {
                                        }
                                    }
                                
                                    int fileNameCounter = 1;
                                    // Subject is checked by IsValidFilename. If it fails, the
                                    // value from GetSafeFilename is checked, and if that also
                                    // fails the name becomes "No_Subject".
                                    bool isValid = IsValidFilename(Subject);
                                    if (!isValid)
                                        Subject = GetSafeFilename(Subject);
                                    isValid = IsValidFilename(Subject);
                                    if (!isValid)
                                        Subject = "No_Subject";

                                    string CurrOutputLocation = string.Empty; ;
                                    // Contacts and appointments have no EML form, so EML and EMLX
                                    // runs write them as vCard and iCalendar files.
                                    string ext = isContactMessage ? ".vcf" : isAppointment ? ".ics" : "." + FileType;
                                    // The chosen path is FinalOutputLocation, a backslash, Subject
                                    // and an extension. For example, "Weekly" from a mail in the
                                    // Inbox folder with FileType "eml" gives "Inbox\\Weekly.eml".
                                    // With "msg", contacts and appointments also get ".msg".
                                    if (FileType == "eml")
                                        CurrOutputLocation = FinalOutputLocation + "\\" + Subject + ext;
                                    else if (FileType == "emlx")
                                        CurrOutputLocation = FinalOutputLocation + "\\" + Subject + ext;
                                    else if (FileType == "msg")
                                        CurrOutputLocation = FinalOutputLocation + "\\" + Subject + ".msg";
                                    // While the path exists, the counter is appended straight to
                                    // the name, so "Weekly.eml" becomes "Weekly1.eml", then
                                    // "Weekly2.eml". An exception stops the search and keeps the
                                    // last candidate.
                                    while (true)
                                    {
                                        try
                                        {
                                            if (!System.IO.File.Exists(CurrOutputLocation))
                                                break;
                                            else
                                            {
                                                if (FileType == "eml")
                                                    CurrOutputLocation = FinalOutputLocation + "\\" + Subject + fileNameCounter.ToString() + ext;
                                                else if (FileType == "emlx")
                                                    CurrOutputLocation = FinalOutputLocation + "\\" + Subject + fileNameCounter.ToString() + ext;
                                                else if (FileType == "msg")
                                                    CurrOutputLocation = FinalOutputLocation + "\\" + Subject + fileNameCounter.ToString() + ".msg";
                                            }
                                            fileNameCounter++;
                                        }
                                        catch (Exception)
                                        {
                                            break;
                                        }
                                    }
                                    try
                                    {
                                        // Contacts and appointments are saved in MSG form when
                                        // FileType is "msg", and otherwise as vCard or iCalendar.
                                        // Mail for both "eml" and "emlx" uses the default EML
                                        // options. incrTotal advances only when Save returns,
                                        // because a throw skips to the per-document catch after
                                        // the finally block.
                                        if (isContactMessage)
                                            oMapiContact.Save(CurrOutputLocation, FileType == "msg" ? ContactSaveFormat.Msg : ContactSaveFormat.VCard);
                                        else if (isAppointment)
                                            oMapiAppointment.Save(CurrOutputLocation, FileType == "msg" ? Aspose.Email.Calendar.AppointmentSaveFormat.Msg : Aspose.Email.Calendar.AppointmentSaveFormat.Ics);
                                        else if (FileType == "eml")
                                            message.Save(CurrOutputLocation, Aspose.Email.SaveOptions.DefaultEml);
                                        else if (FileType == "emlx")
                                            message.Save(CurrOutputLocation, Aspose.Email.SaveOptions.DefaultEml);
                                        else if (FileType == "msg")
                                            message.Save(CurrOutputLocation, Aspose.Email.SaveOptions.DefaultMsg);
                                        incrTotal = incrTotal + 1;
                                        this.SetValue(incrTotal, currFolderName);
                                    }
                                    finally
                                    {
                                        // Runs after every document, whether it was saved or
                                        // failed. The message attachments are disposed before the
                                        // temporary directory is deleted.
                                        try
                                        {
                                            message.Attachments.Dispose();
                                            string tempDirectory = Path.GetTempPath() + "tempAttachments_to_be_deleted";
                                            // The whole temporary attachments directory is removed
                                            // recursively after each document, saved or not. The next
                                            // document therefore starts with an empty directory, and
                                            // leftover names cannot block its attachments. Failures
                                            // here are ignored and do not stop the export.
                                            System.IO.Directory.Delete(tempDirectory, true);
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }

                                }
                                catch (Exception ey)
                                {
                                    try
                                    {
                                        // The exception text is appended to logFile with no
                                        // separator. The move to the next entry sits outside this
                                        // try, so a failed document does not stop the view.
                                        File.AppendAllText(logFile, ey.ToString());
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                                try
                                {
                                    // A failure while moving to the next entry ends the current
                                    // view, and the folder loop goes on with the next selected
                                    // name.
                                    viewEntry = nav.GetNextDocument(viewEntry);
                                }
                                catch (Exception exx)
                                {
                                    break;
                                }


                            }
                        }
                        catch (Exception e)
                        {
                            try
                            {
                                // Logs failures that apply to a whole folder, such as a view that
                                // cannot be opened or a folder that cannot be created. The
                                // remaining folders are still exported.
                                File.AppendAllText(logFile, e.ToString());
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    try
                    {
                        // Only the reference is dropped. The session object is not closed
                        // explicitly here.
                        Session = null;
                    }
                    catch (Exception e)
                    {
                        try
                        {
                            File.AppendAllText(logFile, e.ToString());
                        }
                        catch (Exception)
                        {
                        }
                    }
                    // These steps run after all folders are done. If any of them throws, the outer
                    // catch logs it and the message box is not shown.
                    this.SetValue(-2, string.Empty);
                    File.AppendAllText(logFile, Environment.NewLine + "Ends Logs");
                    MessageBox.Show(Program.MESS);
            }
            catch (Exception ex)
            {
                try
                {
                    // Logs an exception that escaped the folder loop, such as a failure to create
                    // the session or open the database. The export then ends without the closing
                    // message.
                    File.AppendAllText(logFile, ex.ToString());
                }
                catch (Exception)
                {
                }
                return;
            }
        }
        #endregion Export to EML

        /// <summary>
        /// Tells whether path resolves to an entry strictly below folder, and is used before each
        /// attachment is extracted. Both paths go through GetFullPath, so ".." segments are
        /// resolved. With folder "C:\\T\\a", "C:\\T\\a\\f.pdf" passes, while "C:\\T\\a\\..\\f.pdf"
        /// resolves to "C:\\T\\f.pdf" and fails.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            string baseFull = Path.GetFullPath(folder);
            // The separator is added so that a sibling whose name starts the same way is not taken
            // as inside. "C:\\T\\att2\\x" does not start with "C:\\T\\att\\".
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
                baseFull += Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            // The length test rejects the folder itself, and the comparison ignores case.
            // "C:\\t\\A\\f.pdf" counts as inside "C:\\T\\a\\".
            return full.Length > baseFull.Length && full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }
    }
}

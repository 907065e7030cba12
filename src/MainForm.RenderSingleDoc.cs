/*
 * Converts one Domino document into exactly one of three Outlook objects: a contact, a calendar
 * entry, or a mail message. RenderSingleDoc picks the source document from e1, e2 or docPass. It
 * classifies the document by its Form item and by the view name, then fills only the matching out
 * object and leaves the other two empty. The mail path builds the body in stages: plain text, MIME
 * or DXL rich text. Attachments are extracted into a shared temp folder, wrapped as linked
 * resources or attachments, and the temp files are deleted. Shared form state includes arrDUP,
 * which is cleared on every call, the incrTotal counter, m_session, isSMTP and BODY.
 * GetAttachmentFileName reduces every attachment name to a bare file name before it is joined to
 * the temp folder path.
 */
using System;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Dynamic;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using System.Runtime;
using System.Globalization;
using System.Xml;

using Aspose.Email.Mime;
using Aspose.Email;
using Aspose.Email.Mapi;

using Domino;
using System.Runtime.Versioning;

namespace NsfToPstConvertor
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Fills the out parameters from one document. Header, contact and calendar fields come
        /// from currentDoc, which is e1's document, or docPass when e1 is null. Body text and $FILE
        /// attachments come from tempDoc, which is e2's document, or docPass when e2 is null. The
        /// caller reads isContactMessage and isCAL to pick the result; when both are false,
        /// mailMessage is the result. Every failure is swallowed, so the caller may receive a
        /// partly filled object, but never a null one.
        /// </summary>
        private void RenderSingleDoc(NotesViewEntry e1, NotesViewEntry e2, string viewName, string fullView, out bool isContactMessage, out bool isCAL, out MailMessage mailMessage, out MapiContact mapiContact, out MapiCalendar mapiCal,bool isAttachmentRequired,NotesDocument docPass)
        {   
            // All five out parameters are assigned before the first try. The method therefore
            // returns valid, empty objects even if everything after this point throws.
            isCAL = false;
            isContactMessage = false;
            mailMessage = new MailMessage();
            mapiCal = new MapiCalendar();
            mapiContact = new MapiContact();
            Domino.NotesDocument dd = null;
            // arrDUP is cleared at the start of every call, so the duplicate check in the calendar
            // branch only compares entries produced from this one document, never entries from
            // earlier documents.
            arrDUP.Clear();
            if (e2 == null) dd = docPass;
            else dd = e2.Document;

            MessageCLS mC = new MessageCLS();

            // Outer guard: any exception not caught by an inner block ends processing quietly, and
            // the out objects keep whatever fields were set before the failure.
            try
            {
                // isBody controls two later steps: the HTML wrapping at the FORMAT HTML region,
                // and the $FILE inline-image pass at the THREADING region. It becomes true here
                // when Body text is read, false when Body can be cast to rich text, and true again
                // when a single-part MIME body is decoded.
                bool isBody = false;
                Domino.NotesDocument tempDoc = null;
                if (e2 == null) tempDoc = docPass;
                else tempDoc = e2.Document;
                string bodyText = string.Empty;
                try
                {
                    // The plain Text of Body is kept in bodyText. The plain and SMTP MIME paths
                    // use it, and so does the fallback when the DXL body holds only raw item data.
                    // If reading it fails, bodyText stays empty and isBody stays false.
                    bodyText = tempDoc.GetFirstItem("Body").Text;
                    isBody = true;
                }
                catch
                {
                }

                bool isMime = false;
                // The MIME check reads docPass when e2 is null, and e1's document otherwise. The
                // choice depends on e2 being null, while currentDoc below depends on e1 being
                // null.
                if (e2 == null) isMime = checkMime(docPass);
                else isMime = checkMime(e1.Document);
                Domino.NotesDocument currentDoc = null;
                // currentDoc is the source of every header, contact and calendar field, the MIME
                // entity, the DXL export and the rich-text embedded objects.
                if (e1 == null) currentDoc = docPass;
                else currentDoc = e1.Document;

                // form is not checked for null here. When the Form item is missing, reading
                // form.Text in the classification block throws, that block's catch swallows it,
                // and classification falls back to the view-name tests alone.
                NotesItem form = currentDoc.GetFirstItem("Form");
                bool isDeliveryReport = false;

                // Items comes back from COM as an object array, and each element has to be cast to
                // NotesItem before it can be used.
                object[] allItems = (object[])currentDoc.Items;


                // Scans every item. Any item whose name contains Transcript and whose text is
                // exactly 1 marks the document as a delivery report, and the mail date is then
                // taken from StartDateTime or EndDateTime instead of PostedDate. Elements that
                // cannot be cast are skipped by the per-item catch.
                foreach (object itemObject in allItems)
                {
                    NotesItem item;
                    try
                    {
                        item = (NotesItem)itemObject;
                        // if deliver is 1 
                        if (item.Name.Contains("Transcript") && item.Text == "1") isDeliveryReport = true;
                    }
                    catch
                    {
                    }

                }

                try
                {
                    // The Form text is compared after lower-casing and trimming, so " Appointment"
                    // or "PERSON" still match. Documents in the ($Alarms) view are left out here,
                    // but the next test marks them as calendar entries anyway.
                    if (form.Text != null && form.Text.ToLower().Trim() == "appointment" && fullView != "($Alarms)")
                        isCAL = true;
                    else if (form.Text != null && form.Text.ToLower().Trim() == "person" && fullView != "($Alarms)")
                        isContactMessage = true;
                }
                catch
                {
                }
                // The view-name tests override the Form test. ($Alarms) must match exactly, "To
                // do's" is a case-sensitive substring match, and "calander" is matched in lower
                // case exactly as spelled. A view such as "Team To do's" therefore yields a
                // calendar entry whatever its Form says.
                if (fullView == "($Alarms)" || fullView.Contains("To do's") || fullView.ToLower().Contains("calander"))
                    isCAL = true;
                // Any view whose name contains contact in any case, for example "My Contacts",
                // turns the document into a contact. Because the contact branch is tested first, a
                // contact view wins even if isCAL was also set.
                if (fullView.ToLower().Contains("contact"))
                    isContactMessage = true;
                // items is the item list used later for the $FILE scans, the rich-text embedded
                // objects and the old-style attachments. It is read once here and reused by every
                // later loop.
                object[] items = (object[])currentDoc.Items;
                // The three branches are exclusive: contact first, then calendar, else mail. Only
                // the out object of the chosen branch receives data.
                if (isContactMessage)
                {
                    try
                    {
                        #region "Process Contact Items"
                        // entered records whether FullName supplied the display name. If it did
                        // not, the display name is later assembled from the given, middle and last
                        // names.
                        bool entered = false;
                        #region "Display Name"
                        try
                        {
                            // Every contact field follows the same pattern. Read the item, skip it
                            // when it is null or its text is empty, then assign the value. Each
                            // field has its own try block, so one bad item does not stop the
                            // remaining fields from being filled.
                            NotesItem i = currentDoc.GetFirstItem("FullName");
                            if (i != null)
                                if (i.Text != string.Empty)
                                {
                                    mapiContact.NameInfo.DisplayName = i.Text;
                                    entered = true;
                                }
                        }
                        catch
                        {
                        }
                        #endregion
                        #region "Given Name"

                        // actualName collects the trimmed first, middle and last names, each
                        // followed by a space except the last. For example, FirstName "Ann",
                        // MiddleInitial "B" and LastName "Cole" give "Ann B Cole"; with no middle
                        // initial the result is "Ann Cole".
                        string actualName = string.Empty;
                        try
                        {
                            NotesItem i = currentDoc.GetFirstItem("FirstName");
                            if (i != null)
                                if (i.Text != string.Empty)
                                {

                                    mapiContact.NameInfo.GivenName = i.Text;
                                    actualName += i.Text.Trim() + " ";
                                }

                        }
                        catch
                        {
                        }
                        #endregion
                        #region "Categories"
                        try
                        {
                            // Categories is tested by ValueLength rather than by text. Its whole
                            // Text becomes one single category entry, not one entry per value.
                            NotesItem i = currentDoc.GetFirstItem("Categories");
                            if (i != null)
                                if (i.ValueLength > 0)
                                {
                                    string[] contactCategories = { i.Text };
                                    mapiContact.Categories = contactCategories;

                                }
                        }
                        catch
                        {
                        }
                        #endregion
                        #region "Middle Name"
                        try
                        {
                            NotesItem i = currentDoc.GetFirstItem("MiddleInitial");
                            if (i != null)
                                if (i.Text != string.Empty)
                                {
                                    // MiddleInitial is stored as the contact's middle name and
                                    // also added to the assembled display name.
                                    mapiContact.NameInfo.MiddleName = i.Text;
                                    actualName += i.Text.Trim() + " ";
                                }
                        }
                        catch
                        {
                        }
                        #endregion
                        #region "Surname"
                        try
                        {
                            NotesItem i = currentDoc.GetFirstItem("LastName");
                            if (i != null)
                                if (i.Text != string.Empty)
                                {
                                    mapiContact.NameInfo.Surname = i.Text;
                                    actualName += i.Text.Trim();
                                }
                        }
                        catch
                        {
                        }
                        #endregion
                        #region "Display Name"
                        try
                        {
                            // The display name is only built from parts when FullName gave none.
                            // If first, middle and last names are all missing too, the display
                            // name is set to an empty string.
                            if (!entered)
                                mapiContact.NameInfo.DisplayName = actualName.Trim();
                        }
                        catch
                        {
                        }
                        #endregion
                        #region "Professional Account"
                        try
                        {
                            // JobTitle fills ProfessionalInfo.Title. The Title item further down
                            // writes the same property, so when both items have text, Title is the
                            // value that remains.
                            NotesItem i = currentDoc.GetFirstItem("JobTitle");
                            if (i != null)
                                if (i.Text != string.Empty)
                                    mapiContact.ProfessionalInfo.Title = i.Text.Trim();
                        }
                        catch
                        {
                        }
                        #endregion
                        #region "Mobile Telephone No."
                        try
                        {
                            // The mobile number is copied untrimmed, unlike the office and home
                            // numbers, which are trimmed.
                            NotesItem i = currentDoc.GetFirstItem("CellPhoneNumber");
                            if (i != null)
                                if (i.Text != string.Empty)
                                    mapiContact.Telephones.MobileTelephoneNumber = i.Text;
                        }
                        catch
                        {
                        }
                        #endregion
                        #region "Work City"
                        try
                        {
                            // Items whose names start with Office fill WorkAddress. The unprefixed
                            // City, Country, Zip, State and StreetAddress items fill HomeAddress
                            // further down.
                            NotesItem i = currentDoc.GetFirstItem("OfficeCity");
                            if (i != null)
                                if (i.Text != string.Empty)
                                    mapiContact.PhysicalAddresses.WorkAddress.City = i.Text;
                        }
                        catch
                        {
                        }
                        #endregion
                        #region "Email Address"
                        try
                        {
                            // MailAddress becomes the first email address of the contact, copied
                            // as it stands without trimming.
                            NotesItem i = currentDoc.GetFirstItem("MailAddress");
                            if (i != null)
                                if (i.Text != string.Empty)
                                    mapiContact.ElectronicAddresses.Email1 = i.Text;
                        }
                        catch
                        {
                        }

                        #endregion
                        #region "Work Title"
                        try
                        {
                            // Runs after JobTitle, so a non-empty Title replaces the JobTitle
                            // value in ProfessionalInfo.Title.
                            NotesItem i = currentDoc.GetFirstItem("Title");
                            if (i != null)
                                if (i.Text != string.Empty)
                                    mapiContact.ProfessionalInfo.Title = i.Text;
                        }
                        catch
                        {
                        }

                        #endregion
                        #region "Company"
                        try
                        {
                            // The company name is copied without trimming.
                            NotesItem i = currentDoc.GetFirstItem("CompanyName");
                            if (i != null)
                                if (i.Text != string.Empty)
                                    mapiContact.ProfessionalInfo.CompanyName = i.Text;
                        }
                        catch
                        {
                        }

                        #endregion
                        #region "Office Country"
                        try
                        {
                            NotesItem i = currentDoc.GetFirstItem("OfficeCountry");
                            if (i != null)
                                if (i.Text != string.Empty)
                                    mapiContact.PhysicalAddresses.WorkAddress.Country = i.Text;
                        }
                        catch
                        {
                        }


                        #endregion
                        #region "Office Zip"

                        try
                        {
                            // OfficeZip becomes the postal code of the work address, trimmed.
                            NotesItem i = currentDoc.GetFirstItem("OfficeZip");
                            if (i != null)
                                if (i.Text != string.Empty)
                                    mapiContact.PhysicalAddresses.WorkAddress.PostalCode = i.Text.Trim();
                        }
                        catch
                        {
                        }

                        #endregion
                        #region "Office State"
                        try
                        {
                            NotesItem i = currentDoc.GetFirstItem("OfficeState");
                            if (i != null)
                                if (i.Text != string.Empty)
                                    mapiContact.PhysicalAddresses.WorkAddress.StateOrProvince = i.Text.Trim();
                        }
                        catch
                        {
                        }

                        #endregion
                        #region "Office Street"
                        try
                        {
                            NotesItem i = currentDoc.GetFirstItem("OfficeStreetAddress");
                            if (i != null)
                                if (i.Text != string.Empty)
                                    mapiContact.PhysicalAddresses.WorkAddress.Street = i.Text.Trim();
                        }
                        catch
                        {
                        }

                        #endregion
                        #region "Office Fax Number"
                        try
                        {
                            // The office fax number goes to the business fax entry of the
                            // electronic addresses, not to the telephone list.
                            NotesItem i = currentDoc.GetFirstItem("OfficeFaxPhoneNumber");
                            if (i != null)
                                if (i.Text != string.Empty)
                                    mapiContact.ElectronicAddresses.BusinessFax.FaxNumber = i.Text.Trim();
                        }
                        catch
                        {
                        }
                        #endregion
                        #region "Office Phone No."
                        try
                        {
                            // OfficePhoneNumber becomes the business telephone number, trimmed.
                            NotesItem i = currentDoc.GetFirstItem("OfficePhoneNumber");
                            if (i != null)
                                if (i.Text != string.Empty)
                                    mapiContact.Telephones.BusinessTelephoneNumber = i.Text.Trim();
                        }
                        catch
                        {
                        }

                        #endregion
                        #region "Work Department"
                        try
                        {
                            // Department becomes the department name in the professional info.
                            NotesItem i = currentDoc.GetFirstItem("Department");
                            if (i != null)
                                if (i.Text != string.Empty)
                                    mapiContact.ProfessionalInfo.DepartmentName = i.Text.Trim();
                        }
                        catch
                        {
                        }

                        #endregion
                        #region "Home City"
                        try
                        {
                            // City, with no Office prefix, fills the home address.
                            NotesItem i = currentDoc.GetFirstItem("City");
                            if (i != null)
                                if (i.Text != string.Empty)
                                    mapiContact.PhysicalAddresses.HomeAddress.City = i.Text.Trim();
                        }
                        catch
                        {
                        }

                        #endregion
                        #region "Country"
                        try
                        {
                            NotesItem i = currentDoc.GetFirstItem("Country");
                            if (i != null)
                                if (i.Text != string.Empty)
                                    mapiContact.PhysicalAddresses.HomeAddress.Country = i.Text.Trim();
                        }
                        catch
                        {
                        }

                        #endregion
                        #region "Zip.. Ign."
                        try
                        {
                            // Zip fills the home postal code, trimmed, in the same way as the
                            // other home address fields.
                            NotesItem i = currentDoc.GetFirstItem("Zip");
                            if (i != null)
                                if (i.Text != string.Empty)
                                    mapiContact.PhysicalAddresses.HomeAddress.PostalCode = i.Text.Trim();
                        }
                        catch
                        {
                        }

                        #endregion
                        #region "State"
                        try
                        {
                            NotesItem i = currentDoc.GetFirstItem("State");
                            if (i != null)
                                if (i.Text != string.Empty)
                                    mapiContact.PhysicalAddresses.HomeAddress.StateOrProvince = i.Text.Trim();
                        }
                        catch
                        {
                        }

                        #endregion
                        #region "Street"
                        try
                        {
                            NotesItem i = currentDoc.GetFirstItem("StreetAddress");
                            if (i != null)
                                if (i.Text != string.Empty)
                                    mapiContact.PhysicalAddresses.HomeAddress.Street = i.Text.Trim();
                        }
                        catch
                        {
                        }
                        #endregion
                        #region "Fax Phone"
                        try
                        {
                            // HomeFAXPhoneNumber becomes the home fax entry of the electronic
                            // addresses.
                            NotesItem i = currentDoc.GetFirstItem("HomeFAXPhoneNumber");
                            if (i != null)
                                if (i.Text != string.Empty)
                                    mapiContact.ElectronicAddresses.HomeFax.FaxNumber = i.Text.Trim();
                        }
                        catch
                        {
                        }

                        #endregion

                        #region "Phone Number"
                        try
                        {
                            // PhoneNumber becomes the home telephone number.
                            NotesItem i = currentDoc.GetFirstItem("PhoneNumber");
                            if (i != null)
                                if (i.Text != string.Empty)
                                    mapiContact.Telephones.HomeTelephoneNumber = i.Text.Trim();
                        }
                        catch
                        {
                        }

                        #endregion
                        #region "WWW Home Page"
                        try
                        {
                            // WebSite is stored as BusinessHomePage in PersonalInfo.
                            NotesItem i = currentDoc.GetFirstItem("WebSite");
                            if (i != null)
                                if (i.Text != string.Empty)
                                    mapiContact.PersonalInfo.BusinessHomePage = i.Text.Trim();
                        }
                        catch
                        {
                        }
                        #endregion
                        #endregion
                    }
                    catch
                    {
                    }
                }
                else if (isCAL)
                {
                    //try to sort out calander items
                    try
                    {
                        // A fresh calendar object replaces the one created at the start of the
                        // method before any field is set.
                        mapiCal = new MapiCalendar();
                        StringBuilder sb = new StringBuilder();
                        // All four values default to empty strings, so a missing item leaves an
                        // empty value, which the assignments below then skip.
                        string from = string.Empty;

                        string to = string.Empty;
                        string subject = string.Empty;
                        string body = string.Empty;

                        #region "from and to values";
                        try
                        {

                            // StartDateTime is read as text. A ';' in that text is later taken to
                            // mean a list of several start times, each one paired with the end
                            // time at the same position.
                            NotesItem i = currentDoc.GetFirstItem("StartDateTime");
                            if (i != null)
                                if (i.Text != string.Empty)
                                    from = i.Text.Trim();

                        }
                        catch
                        {
                        }

                        try
                        {

                            // EndDateTime is read the same way. In the repeating case it is split
                            // on ';' and paired with the start times by index.
                            NotesItem i = currentDoc.GetFirstItem("EndDateTime");
                            if (i != null)
                                if (i.Text != string.Empty)
                                    to = i.Text.Trim();

                        }
                        catch
                        {
                        }

                        try
                        {

                            // The subject is trimmed here. It is part of the duplicate key, and it
                            // is also the calendar subject when it is not empty.
                            NotesItem i = currentDoc.GetFirstItem("Subject");
                            if (i != null)
                                if (i.Text != string.Empty)
                                {

                                    subject = i.Text.Trim();
                                }

                        }
                        catch
                        {
                        }

                        try
                        {

                            // The plain text of Body, trimmed, becomes the calendar body. Unlike
                            // the other fields, it is assigned even when it is empty.
                            NotesItem i = currentDoc.GetFirstItem("Body");
                            if (i != null)
                                if (i.Text != string.Empty)
                                    body = i.Text.Trim();

                        }
                        catch
                        {
                        }

                        #endregion

                        // A ';' anywhere in the start text switches to the repeating path. The
                        // single path and the repeating path never both run for one document.
                        bool isMultiple = false;
                        int incr;
                        if (from.Trim().Contains(";"))
                            isMultiple = true;

                        if (!isMultiple)
                        {
                            #region " some code"
                            // The duplicate key joins start, end and subject with underscores. For
                            // example, start "9:00", end "10:00" and subject "Sync" give the key
                            // "9:00_10:00_Sync", and the value GetMD5Hash returns for it is what
                            // arrDUP stores.
                            string duplicateKey = from.Trim() + "_" + to.Trim() + "_" + subject.Trim();
                            string hashKey = GetMD5Hash(duplicateKey.Trim());
                            // The first time a key is seen, it is recorded and the fields are set.
                            // If the same key has already been seen during this call, the entry is
                            // skipped: no fields are set and the counter is not advanced.
                            if (!arrDUP.Contains(hashKey))
                            {
                                {
                                    arrDUP.Add(hashKey);
                                    try
                                    {
                                        if (from != string.Empty)
                                        {
                                            // Convert.ToDateTime parses the date using the current
                                            // culture. Text it cannot parse leaves StartDate
                                            // untouched, because the surrounding catch swallows
                                            // the exception.
                                            mapiCal.StartDate = Convert.ToDateTime(from);
                                        }
                                    }
                                    catch
                                    {
                                    }
                                    try
                                    {
                                        if (to != string.Empty)
                                        {
                                            mapiCal.EndDate = Convert.ToDateTime(to);
                                        }
                                    }
                                    catch
                                    {
                                    }
                                    try
                                    {
                                        if (subject != string.Empty)
                                        {
                                            mapiCal.Subject = subject;
                                        }
                                    }
                                    catch
                                    {
                                    }

                                    try
                                    {
                                        mapiCal.Body = body;
                                    }
                                    catch
                                    {
                                    }

                                    try
                                    {
                                        // incrTotal goes up by one for every accepted calendar
                                        // entry. The new value is passed to SetValue together with
                                        // the view name.
                                        incrTotal = incr = incrTotal + 1;

                                        SetValue(incr, viewName);
                                    }
                                    catch
                                    {
                                    }
                                }


                            }
                            #endregion
                        }

                        if (isMultiple)
                        {
                            #region "start end"
                            // The start and end lists are split on ';' and paired by position. For
                            // example, "9:00;11:00" with "10:00;12:00" gives the pairs 9:00–10:00
                            // and 11:00–12:00. The one calendar object takes the first pair, and
                            // the loop ends there. If the end list has fewer parts, tos[i] throws
                            // and the outer calendar catch ends the loop.
                            string[] froms = from.Split(';');
                            string[] tos = to.Split(';');
                            for (int i = 0; i < froms.Length; i++)
                            {
                                from = froms[i].Trim();
                                to = tos[i].Trim();

                                // Each pair gets its own duplicate key from its own start, its own
                                // end and the shared subject. Two identical pairs in one document
                                // therefore count only once.
                                string duplicateKey = from.Trim() + "_" + to.Trim() + "_" + subject.Trim();
                                string hashKey = GetMD5Hash(duplicateKey.Trim());

                                if (!arrDUP.Contains(hashKey))
                                {
                                    {
                                        arrDUP.Add(hashKey);
                                        try
                                        {
                                            if (from != string.Empty)
                                            {
                                                mapiCal.StartDate = Convert.ToDateTime(from);
                                            }
                                        }
                                        catch
                                        {
                                        }
                                        try
                                        {
                                            if (to != string.Empty)
                                            {
                                                mapiCal.EndDate = Convert.ToDateTime(to);
                                            }
                                        }
                                        catch
                                        {
                                        }
                                        try
                                        {
                                            if (subject != string.Empty)
                                            {

                                                mapiCal.Subject = subject;
                                            }
                                        }
                                        catch
                                        {
                                        }

                                        try
                                        {
                                            mapiCal.Body = body;
                                        }
                                        catch
                                        {
                                        }

                                        try
                                        {
                                            // The document advances incrTotal once, as in the
                                            // single path.
                                            incrTotal = incr = incrTotal + 1;

                                            SetValue(incr, viewName);
                                        }
                                        catch
                                        {
                                        }
                                        break;
                                    }
                                }
                            }
                            #endregion
                        }
                    }
                    catch
                    {
                    }
                }

                else
                {
                    try
                    {

                        #region "REGION"

                        //if normal message build message!
                        try
                        {
                            // Every converted mail is marked as not a draft before any other field
                            // is set.
                            mailMessage.IsDraft = false;
                        }
                        catch
                        {
                        }
                        //TO
                        string recipientsGroup = string.Empty;
                        try
                        {
                            if (recipientsGroup == string.Empty)
                            {
                                try
                                {
                                    // Recipients are taken from InetSendTo first. Notes SendTo is
                                    // only used when InetSendTo yields nothing after cleaning.
                                    NotesItem i = currentDoc.GetFirstItem("InetSendTo");
                                    if (i != null)
                                        if (i.Text != string.Empty)
                                            recipientsGroup = i.Text.Trim();
                                }
                                catch
                                {
                                }

                                // Strips the CN=, OU= and O= prefixes from hierarchical names. For
                                // example, "CN=Ann Cole/OU=Sales/O=Org" becomes "Ann
                                // Cole/Sales/Org". A dot just before a separator is also dropped,
                                // so ".;" becomes ";".
                                recipientsGroup = recipientsGroup.Replace("CN=", string.Empty).Replace("OU=", string.Empty).Replace("O=", string.Empty);
                                recipientsGroup = recipientsGroup.Replace(".;", ";");
                            }

                            // Removes quotes, then rebuilds the list from its non-empty parts. For
                            // example, "ann; ;bob;" splits into "ann", " ", "bob" and "", and the
                            // result is "ann;bob;" before the trailing ';' is cut.
                            recipientsGroup = recipientsGroup.Replace("\"", string.Empty).Trim();
                            string[] rgs = recipientsGroup.Split(';');
                            recipientsGroup = string.Empty;
                            foreach (string s in rgs)
                            {
                                if (s.Trim() != string.Empty && s.Trim() != "." && s.Trim() != ".;")
                                {
                                    recipientsGroup += s.Trim() + ";";
                                }
                            }
                            // A single trailing separator is removed, so the list ends with its
                            // last address.
                            if (recipientsGroup.EndsWith(";")) recipientsGroup = recipientsGroup.Substring(0, recipientsGroup.Length - 1);

                        }
                        catch
                        {
                        }

                        try
                        {
                            // SendTo is the fallback when InetSendTo gave an empty list. It gets
                            // the same prefix and quote stripping, but not the empty-part
                            // filtering.
                            if (recipientsGroup == string.Empty)
                            {
                                NotesItem i = currentDoc.GetFirstItem("SendTo");
                                if (i != null)
                                    if (i.Text != string.Empty)
                                        recipientsGroup = i.Text.Trim();
                                recipientsGroup = recipientsGroup.Replace("CN=", string.Empty).Replace("OU=", string.Empty).Replace("O=", string.Empty);
                                recipientsGroup = recipientsGroup.Replace(".;", ";").Replace("\"", string.Empty).Trim();
                            }
                        }
                        catch
                        {
                        }

                        try
                        {
                            // The recipient string is assigned inside its own try. If the
                            // assignment throws, To stays unset and the CC, BCC and subject steps
                            // still run.
                            mailMessage.To = recipientsGroup;
                        }
                        catch
                        {
                        }
                        try
                        {
                            // For CC, the order is reversed: Notes CopyTo is tried first, and
                            // InetCopyTo is only used when CopyTo gives nothing.
                            string copytoGroup = string.Empty;
                            try
                            {
                                if (copytoGroup == string.Empty)
                                {
                                    NotesItem i = currentDoc.GetFirstItem("CopyTo");
                                    if (i != null)
                                        if (i.Text != string.Empty)
                                            copytoGroup = i.Text.Trim();
                                    copytoGroup = copytoGroup.Replace("CN=", string.Empty).Replace("OU=", string.Empty).Replace("O=", string.Empty);
                                    copytoGroup = copytoGroup.Replace(".;", ";").Replace("\"", string.Empty).Trim();
                                }
                            }
                            catch
                            {
                            }
                            if (copytoGroup == string.Empty)
                            {
                                try
                                {
                                    NotesItem i = currentDoc.GetFirstItem("InetCopyTo");
                                    // InetCopyTo is only accepted when its trimmed text is longer
                                    // than three characters. A value such as "." or "a;b" is
                                    // ignored and CC stays empty.
                                    if (i != null && i.Text != string.Empty && i.Text.Trim().Length > 3)
                                        copytoGroup = i.Text.Trim();
                                }
                                catch
                                {
                                }

                                copytoGroup = copytoGroup.Replace("CN=", string.Empty).Replace("OU=", string.Empty).Replace("O=", string.Empty);
                                copytoGroup = copytoGroup.Replace(".;", ";");
                            }
                            // Quotes are removed once more before the assignment. If the
                            // assignment throws, CC is skipped without affecting the other fields.
                            copytoGroup = copytoGroup.Replace("\"", string.Empty).Trim();
                            mailMessage.CC = copytoGroup;
                        }

                        catch
                        {
                        }
                        try
                        {
                            string blindcopytoGroup = string.Empty;
                            try
                            {
                                if (blindcopytoGroup == string.Empty)
                                {
                                    // BCC follows the same order and cleaning as CC: BlindCopyTo
                                    // first, then InetBlindCopyTo, which must be longer than three
                                    // characters.
                                    NotesItem i = currentDoc.GetFirstItem("BlindCopyTo");
                                    if (i != null)
                                        if (i.Text != string.Empty)
                                            blindcopytoGroup = i.Text.Trim();
                                    blindcopytoGroup = blindcopytoGroup.Replace("CN=", string.Empty).Replace("OU=", string.Empty).Replace("O=", string.Empty);
                                    blindcopytoGroup = blindcopytoGroup.Replace(".;", ";").Replace("\"", string.Empty).Trim();
                                }
                            }
                            catch
                            {
                            }
                            if (blindcopytoGroup == string.Empty)
                            {
                                try
                                {
                                    NotesItem i = currentDoc.GetFirstItem("InetBlindCopyTo");
                                    if (i != null && i.Text != string.Empty && i.Text.Trim().Length > 3)
                                        blindcopytoGroup = i.Text.Trim();
                                }
                                catch
                                {
                                }

                                blindcopytoGroup = blindcopytoGroup.Replace("CN=", string.Empty).Replace("OU=", string.Empty).Replace("O=", string.Empty);
                                blindcopytoGroup = blindcopytoGroup.Replace(".;", ";");
                            }

                            blindcopytoGroup = blindcopytoGroup.Replace("\"", string.Empty).Trim();
                            // If this assignment throws, only Bcc is left unset; the subject,
                            // sender and body steps still run.
                            mailMessage.Bcc = blindcopytoGroup;
                        }

                        catch
                        {
                        }

                        //SUBJECT
                        try
                        {
                            NotesItem i = currentDoc.GetFirstItem("Subject");
                            if (i != null)
                                if (i.Text != string.Empty)
                                {
                                    // The subject is copied untrimmed and only when it has text.
                                    // Otherwise the message keeps its default subject.
                                    mailMessage.Subject=i.Text;
                                }
                        }
                        catch
                        {
                        }
                        //sent by

                        bool addRawFrom = false, nameRequired = false, tryInetFrom = false;
                        // Sender handling: From is first tried as the address of the message. If
                        // that assignment throws, tryInetFrom and addRawFrom are set. The raw From
                        // text is then added as a From header, and INetFrom is tried as the
                        // address instead.
                        try
                        {
                            NotesItem i = currentDoc.GetFirstItem("From");

                            try
                            {
                                if (i != null)
                                    if (i.Text != string.Empty)
                                        mailMessage.From = i.Text.Replace("\"", string.Empty).Trim();
                            }
                            catch
                            {
                                // These flags are only set when assigning the From text to
                                // mailMessage.From threw. A missing or empty From item leaves both
                                // flags false and skips the fallbacks below.
                                tryInetFrom = true;
                                addRawFrom = true;
                            }
                            try
                            {
                                // nameRequired is still false at this point, so whenever From
                                // could not be assigned, its quote-stripped raw text is added as a
                                // From header. nameRequired then records whether that text was
                                // non-empty.
                                if (!nameRequired && addRawFrom)
                                {
                                    if (i.Text.Trim() != string.Empty) nameRequired = true;
                                    string finalfrom = i.Text.Trim();
                                    if (!finalfrom.Contains("@"))
                                    {
                                        finalfrom = i.Text.Trim();
                                    }

                                    mailMessage.Headers.Add("From", finalfrom.Replace("\"", string.Empty).Trim());
                                }
                            }
                            catch
                            {
                            }
                            // The fallback to INetFrom only runs when From failed. A successful
                            // INetFrom assignment resets nameRequired to false, so the block below
                            // also adds INetFrom's raw text as a From header.
                            if (tryInetFrom)
                            {
                                try
                                {
                                    i = currentDoc.GetFirstItem("INetFrom");
                                    if (i != null)
                                        if (i.Text != string.Empty)
                                        {
                                            mailMessage.From = i.Text.Replace("\"", string.Empty).Trim();
                                            nameRequired = false;
                                        }

                                }
                                catch
                                {
                                }
                                // Runs when INetFrom was accepted, or when the From text was
                                // empty. Its quote-stripped text is added as a From header; if it
                                // is non-empty, nameRequired becomes true.
                                if (!nameRequired)
                                {
                                    try
                                    {
                                        i = currentDoc.GetFirstItem("INetFrom");
                                        string finalfrom = i.Text.Trim();
                                        if (!finalfrom.Contains("@"))
                                        {
                                            finalfrom = i.Text.Trim();
                                        }
                                        if (finalfrom != string.Empty)
                                            nameRequired = true;
                                        mailMessage.Headers.Add("From", finalfrom.Replace("\"", string.Empty).Trim());

                                    }
                                    catch
                                    {
                                    }
                                }
                            }

                        }
                        catch
                        {
                        }
                        try
                        {
                            // Sender comes from the Sender item. When that item exists with empty
                            // text, Sender copies From. When the item is missing, nothing is set.
                            // When reading it throws, the catch also copies From.
                            NotesItem i = currentDoc.GetFirstItem("Sender");
                            if (i != null)
                                if (i.Text != string.Empty)
                                    mailMessage.Sender = i.Text.Replace("\"", string.Empty).Trim();
                                else
                                    mailMessage.Sender = mailMessage.From;
                        }
                        catch
                        {
                            try
                            {
                                mailMessage.Sender = mailMessage.From;
                            }
                            catch
                            {
                            }
                        }

                        // Delivery reports take their date from StartDateTime. EndDateTime is only
                        // tried when reading or parsing StartDateTime throws; a present but empty
                        // StartDateTime leaves the date unset.
                        if (isDeliveryReport)
                        {
                            #region " STARTEND"
                            try
                            {

                                NotesItem i = currentDoc.GetFirstItem("StartDateTime");
                                if (i != null)
                                    if (i.Text != string.Empty)
                                    {
                                        mailMessage.Date = Convert.ToDateTime(i.Text);
                                    }

                            }
                            catch
                            {
                                try
                                {

                                    NotesItem i = currentDoc.GetFirstItem("EndDateTime");
                                    if (i != null)
                                        if (i.Text != string.Empty)
                                        {
                                            mailMessage.Date = Convert.ToDateTime(i.Text);
                                        }

                                }
                                catch
                                {
                                }
                            }
                            #endregion
                        }
                        else
                        {
                            try
                            {
                                #region "PostedDate"
                                try
                                {
                                    // For ordinary mail, the date comes from PostedDate. The
                                    // DeliveredDate fallback only runs when PostedDate throws, for
                                    // example when its text cannot be parsed. A missing PostedDate
                                    // item raises nothing, so it leaves the date unset.
                                    NotesItem i = currentDoc.GetFirstItem("PostedDate");
                                    if (i != null)
                                        if (i.Text != string.Empty)
                                        {
                                            mailMessage.Date = Convert.ToDateTime(i.Text);

                                        }

                                }
                                catch
                                {
                                    try
                                    {

                                        // DeliveredDate is parsed with the current culture and
                                        // becomes the message date. Only a failure here moves on
                                        // to the en-US attempt below.
                                        NotesItem i = currentDoc.GetFirstItem("DeliveredDate");
                                        if (i != null)
                                            if (i.Text != string.Empty)
                                                mailMessage.Date = Convert.ToDateTime(i.Text);
                                    }
                                    catch
                                    {
                                        try
                                        {
                                            NotesItem i = currentDoc.GetFirstItem("DeliveredDate");
                                            CultureInfo ci = CultureInfo.CreateSpecificCulture("en-US");

                                            mailMessage.Date = DateTime.Parse(i.Text, ci);
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                                #endregion


                            }
                            catch
                            { }
                        }

                        // bodyMail collects the body from whichever path runs next. If it is still
                        // empty after those paths, the DXL conversion further down is attempted.
                        string bodyMail = string.Empty;

                        // Documents that checkMime did not flag go through the rich-text path. All
                        // other documents go through one of the two MIME paths, chosen by isSMTP.
                        if (!isMime)
                        {
                            #region "NORMaL MSG "

                            try
                            {
                                // If Body can be cast to rich text, the item is kept in BODY and
                                // isBody is reset. That leaves bodyMail empty, so the DXL export
                                // below produces the HTML, and the HTML wrap and THREADING steps
                                // are skipped.
                                BODY = (NotesRichTextItem)currentDoc.GetFirstItem("Body");
                                isBody = false;
                            }
                            catch
                            {
                                try
                                {
                                    // Used when Body is not rich text or is missing. The plain
                                    // text becomes HTML by turning line breaks into <br /> tags;
                                    // for example, "Hi\r\nBye" becomes "Hi<br />Bye".
                                    bodyMail = bodyText.Trim().Replace("\r\n", "<br />").Replace("<break />", "<br />");
                                    mailMessage.IsBodyHtml = true;
                                    mailMessage.HtmlBody = bodyMail;
                                }
                                catch
                                {

                                }
                            }




                            #endregion
                        }
                        else
                        {
                            #region "MIME MSG"
                            // When isSMTP is set, the MIME body is taken from the plain Body text,
                            // not from the MIME entity. The text is converted with <br /> tags,
                            // and Program.getString is applied to it.
                            if (isSMTP)
                            {
                                try
                                {
                                    string htmlString = bodyText.Trim().Replace("\r\n", "<br />");

                                    bodyMail = Program.getString(htmlString);

                                    // A blank line made of a non-breaking space between two pairs
                                    // of breaks collapses to a single pair of breaks.
                                    bodyMail = bodyMail.Replace("<br /><br />\u00A0<br /><br />", "<br /><br />");
                                    // The body encoding is set to code page 1252. The alternate
                                    // view built next declares UTF-8 as its own charset.
                                    mailMessage.BodyEncoding = Encoding.GetEncoding(1252);
                                    mailMessage.IsBodyHtml = true;
                                    try
                                    {
                                        mailMessage.HtmlBody = bodyMail;
                                        mailMessage.IsBodyHtml = true;
                                    }
                                    catch
                                    {
                                    }

                                    // av1 is built from the body before any [IMAGE] placeholder is
                                    // replaced. It is added after av12, so the message carries the
                                    // image-linked view first and this plain one second.
                                    var av1 = AlternateView.CreateAlternateViewFromString(bodyMail, new ContentType("text/html"));

                                    av1.ContentType.CharSet = Encoding.UTF8.WebName;
                                    // Inline images are only processed when isAttachmentRequired
                                    // is false. With the flag set, the SMTP body has no alternate
                                    // views at all.
                                    if (!isAttachmentRequired)
                                    {
                                        ArrayList lrs = new ArrayList();

                                        //try to extract the links
                                        foreach (object b in items)
                                        {
                                            try
                                            {
                                                NotesItem item;
                                                item = (NotesItem)b;
                                                // Each $FILE item names one attachment in its first
                                                // value. The file is extracted to the temp folder
                                                // and linked under a new GUID content ID. That ID
                                                // then replaces the next [IMAGE] placeholder in
                                                // order. For example, with two files and the body
                                                // "[IMAGE] x [IMAGE]", the first file takes the
                                                // first placeholder.
                                                if (item.Name == "$FILE")
                                                {
                                                    NotesItem file = tempDoc.GetFirstItem("$File");
                                                    string fileName = ((object[])item.Values)[0].ToString();
                                                    NotesEmbeddedObject obj = tempDoc.GetAttachment(fileName);

                                                    if (obj != null)
                                                    {
                                                        // All extracted files share one folder under the
                                                        // user's temp path. The directory is created on
                                                        // first use and reused on every later call.
                                                        string tempDir = Path.GetTempPath() + "tempAttachments_to_be_deleted\\";

                                                        if (!Directory.Exists(tempDir)) Directory.CreateDirectory(tempDir);
                                                        // GetAttachmentFileName strips any directory part
                                                        // from the stored name, so the joined path always
                                                        // points inside the temp folder. An invalid name
                                                        // throws and skips this item.
                                                        string filePath = tempDir + "\\" + GetAttachmentFileName(fileName);


                                                        obj.ExtractFile(filePath);

                                                        string contentId = Guid.NewGuid().ToString();
                                                        // Every linked file is declared as image/jpeg, with
                                                        // Base64 transfer encoding and a fresh GUID as its
                                                        // content ID.
                                                        LinkedResource inline = new LinkedResource(filePath, "image/jpeg");
                                                        inline.ContentId = contentId;
                                                        inline.TransferEncoding = TransferEncoding.Base64;
                                                        lrs.Add(inline);

                                                        string bodyReplace = "<img src=\"cid:" + contentId + "\"/>";
                                                        bodyMail = ReplaceFirst(bodyMail, "[IMAGE]", bodyReplace);
                                                        try
                                                        {
                                                            // The temp file is removed as soon as the resource
                                                            // has been created. A failed delete is ignored, and
                                                            // the file stays on disk.
                                                            File.Delete(filePath);
                                                        }
                                                        catch
                                                        {
                                                        }

                                                    }
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }



                                        try
                                        {
                                            mailMessage.HtmlBody = bodyMail;
                                            mailMessage.IsBodyHtml = true;
                                        }
                                        catch
                                        {
                                        }

                                        // av12 uses the body after the placeholders were replaced,
                                        // and it carries every linked resource collected above.
                                        var av12 = AlternateView.CreateAlternateViewFromString(bodyMail, null, "text/html");

                                        foreach (LinkedResource lr2 in lrs)
                                        {
                                            av12.LinkedResources.Add(lr2);
                                        }
                                        mailMessage.AlternateViews.Add(av12);
                                        mailMessage.AlternateViews.Add(av1);

                                    }
                                }
                                catch
                                {
                                    // Any failure in the SMTP body path leaves bodyMail empty,
                                    // which sends the message into the DXL conversion below.
                                    bodyMail = string.Empty;

                                }
                            }
                            else
                            {
                                try
                                {
                                    // Turning ConvertMime off keeps Notes from converting MIME to
                                    // rich text, so GetMIMEEntity can return the original MIME
                                    // tree of Body.
                                    m_session.ConvertMime = false;
                                    NotesStream data = m_session.CreateStream();
                                    NotesMIMEEntity entity = ((IDocument)currentDoc).GetMIMEEntity("Body");
                                    if (entity != null)
                                    {
                                        // ContentType here is the major type only. Multipart
                                        // bodies are walked depth first, and every text part
                                        // overwrites bodyMail, so the last text part wins. For
                                        // example, a text/plain part followed by a text/html part
                                        // leaves the HTML.
                                        if (entity.ContentType == "multipart")
                                        {
                                            //if looks like a multi-part then get the nested element
                                            NotesMIMEEntity childEntity = entity.GetFirstChildEntity();
                                            while (childEntity != null)
                                            {
                                                // For each element found in the multi-part stream 
                                                if (childEntity.ContentType == "text")
                                                {
                                                    childEntity.DecodeContent();
                                                    bodyMail = childEntity.ContentAsText;
                                                }
                                                //Recursively loop through the MIME Parent until null is returned 
                                                NotesMIMEEntity nextEntity = childEntity.GetFirstChildEntity();
                                                if (nextEntity == null)
                                                {
                                                    nextEntity = childEntity.GetNextSibling();
                                                    if (nextEntity == null)
                                                    {
                                                        nextEntity = childEntity.GetParentEntity();
                                                        if (nextEntity != null)
                                                        {
                                                            nextEntity = nextEntity.GetNextSibling();
                                                        }
                                                    }
                                                }
                                                childEntity = nextEntity;
                                            }
                                        }
                                        //else if the Main entity is not a MultiPart, in other words no child entities
                                        else
                                        {
                                            try
                                            {
                                                // A single-part body is decoded before it is read,
                                                // so transfer-encoded content comes out as text.
                                                // Plain text gets <br /> line breaks, while content
                                                // that already holds <html is kept as it is.
                                                entity.DecodeContent();
                                                // Decodes the MIME data so any special characters (i.e. iso-8859-1) gets displayed properly 
                                                entity.GetContentAsText(data, true);
                                                bodyMail = entity.ContentAsText;
                                                if (!bodyMail.ToLower().Contains("<html")) bodyMail = bodyMail.Replace("\r\n", "<br />");
                                                // Setting isBody here makes the FORMAT HTML step
                                                // wrap the decoded body in the program's HTML frame.
                                                isBody = true;


                                            }
                                            catch
                                            {
                                                try
                                                {
                                                    // If decoding fails, the undecoded text is used,
                                                    // with line breaks turned into <br /> tags.
                                                    bodyMail = entity.ContentAsText.Replace("\r\n", "<br />");
                                                }
                                                catch
                                                {
                                                }
                                            }


                                        }
                                    }
                                    // The MIME result is assigned even when no entity or no text
                                    // part was found. In that case the body is empty and the DXL
                                    // step runs.
                                    mailMessage.HtmlBody = bodyMail;
                                    mailMessage.IsBodyHtml = true;
                                }
                                catch
                                {
                                }



                            }

                            #endregion
                        }
                        #endregion


                        #region "FORMAT HTML"

                        // The body is wrapped only when isBody is true and the body is longer than
                        // one character. The wrap is Program.htmlStart, then the body after
                        // Program.ReplaceLinks, then Program.htmlEnd.
                        if (isBody && bodyMail.Trim().Length > 1)
                        {
                            bodyMail = Program.htmlStart() + Program.ReplaceLinks(bodyMail) + Program.htmlEnd();


                        }
                        #endregion

                        #region "RICH TEXT PROCESSING"

                        try
                        {
                            // The current body is set now. The DXL conversion below may still
                            // replace it when it is empty.
                            mailMessage.HtmlBody = bodyMail;
                            mailMessage.IsBodyHtml = true;
                        }
                        catch
                        {
                        }

                        #region "HTML BODY AND INLINE ATTACHMENT "
                        bool rawItemDataOnly = false;
                        // An empty body triggers the DXL route. The whole document is exported as
                        // XML, the Body rich text is taken from it, and its elements are rewritten
                        // into HTML through string replacement.
                        if (bodyMail == null || bodyMail.Trim() == string.Empty)
                        {
                            #region "Write into Mime DXL format "
                            try
                            {
                                // Create the XML exporter
                                NotesDXLExporter exporter = m_session.CreateDXLExporter();

                                // Change a setting
                                exporter.ConvertNotesbitmapsToGIF = true;


                                // Notes bitmaps are exported as GIF, as set on the line above, so
                                // embedded pictures appear as gif elements that the image pass
                                // below can decode.
                                string dxl = exporter.Export(currentDoc);


                                // The DOCTYPE and the default DXL namespace are removed. Without
                                // that, the plain XPath queries below would not match any element.
                                // Setting XmlResolver to null keeps LoadXml from resolving
                                // external references.
                                Regex cleanDocType = new Regex("<!DOCTYPE[^>[]*(\\[[^]]*\\])?>");

                                dxl = cleanDocType.Replace(dxl, string.Empty).Trim();
                                dxl = dxl.Replace("xmlns='http://www.lotus.com/dxl'", string.Empty).Trim();
                                XmlDocument xml2 = new XmlDocument();
                                xml2.XmlResolver = null;
                                xml2.LoadXml(dxl);

                                // The Body item's inner XML, usually its richtext element, becomes
                                // bodyMail. If no Body item exists, bodyMail stays empty, LoadXml
                                // fails, and every rich-text rewrite below is skipped.
                                XmlNodeList itemNodes = xml2.SelectNodes("//document/item");
                                XmlNode attr = null;
                                foreach (XmlNode itemNode in itemNodes)
                                {
                                    // An item node without a name attribute throws here. That ends
                                    // the whole DXL step and leads to the plain BODY fallback.
                                    attr = itemNode.Attributes["name"].FirstChild;
                                    string xmlField = attr.Value;
                                    if (xmlField == "Body")
                                    {
                                        itemNode.Normalize();
                                        bodyMail = itemNode.InnerXml;
                                        break;
                                    }
                                }

                                try
                                {
                                    XmlDocument xml3 = new XmlDocument();
                                    xml3.XmlResolver = null;
                                    xml3.LoadXml(bodyMail);
                                    string rawItemData;
                                    try
                                    {
                                        // One rawitemdata block is cut out of the body. If nothing
                                        // else remains, rawItemDataOnly is set, and later that
                                        // lets the plain bodyText replace the converted body.
                                        rawItemData = getBetweenStringx(bodyMail, "<rawitemdata", "</rawitemdata>");
                                        rawItemData = "<rawitemdata" + rawItemData + "</rawitemdata>";
                                        string bodyWithoutRawItemData = bodyMail.Replace(rawItemData, string.Empty);
                                        if (bodyWithoutRawItemData == string.Empty) rawItemDataOnly = true;
                                    }
                                    catch
                                    {
                                        rawItemDataOnly = false;
                                    }


                                    // itemNodes3[0] is the first richtext element. An indexing
                                    // failure skips only the image and run passes that use it.
                                    XmlNodeList itemNodes3 = xml3.SelectNodes("//richtext");

                                    StringBuilder sb = new StringBuilder();

                                    try
                                    {
                                        // from base64 to gif inline 
                                        itemNodes = itemNodes3[0].SelectNodes("//gif");
                                        foreach (XmlNode n in itemNodes)
                                        {
                                            try
                                            {
                                                // Each image's Base64 text is decoded into a
                                                // stream-backed resource, and its XML is replaced in
                                                // bodyMail by a cid image tag. The replacement only
                                                // happens where bodyMail contains exactly the node's
                                                // OuterXml text.
                                                byte[] base64text = Convert.FromBase64String(n.InnerText.Trim());
                                                string contentId = Guid.NewGuid().ToString();


                                                LinkedResource inline = new LinkedResource(new MemoryStream(base64text), "image/gif");
                                                inline.ContentId = contentId;
                                                inline.TransferEncoding = TransferEncoding.Base64;
                                                string bodyReplace = "<img src=\"cid:" + contentId + "\"/>";
                                                bodyMail = bodyMail.Replace(n.OuterXml, bodyReplace);

                                                // A new alternate view is added for every image,
                                                // built from the body as it stands at that moment.
                                                // For example, three pictures produce three views,
                                                // each linking one image.
                                                AlternateView av2 = AlternateView.CreateAlternateViewFromString(bodyMail, null, "text/html");

                                                av2.LinkedResources.Add(inline);
                                                mailMessage.AlternateViews.Add(av2);
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }

                                    try
                                    {
                                        // from base64 to jpeg inline 
                                        itemNodes = itemNodes3[0].SelectNodes("//jpeg");
                                        foreach (XmlNode n in itemNodes)
                                        {
                                            try
                                            {
                                                byte[] base64text = Convert.FromBase64String(n.InnerText.Trim());
                                                string contentId = Guid.NewGuid().ToString();


                                                LinkedResource inline = new LinkedResource(new MemoryStream(base64text), "image/jpeg");
                                                inline.ContentId = contentId;
                                                inline.TransferEncoding = TransferEncoding.Base64;
                                                // JPEG images are wrapped in a div, unlike GIF
                                                // images, so each one starts on its own line in the
                                                // body.
                                                string bodyReplace = "<div><img src=\"cid:" + contentId + "\"/></div>";
                                                bodyMail = bodyMail.Replace(n.OuterXml, bodyReplace);

                                                AlternateView av2 = AlternateView.CreateAlternateViewFromString(bodyMail, null, "text/html");

                                                av2.LinkedResources.Add(inline);
                                                mailMessage.AlternateViews.Add(av2);
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }

                                    try
                                    {
                                        // from base64 to png inline 
                                        itemNodes = itemNodes3[0].SelectNodes("//png");
                                        foreach (XmlNode n in itemNodes)
                                        {
                                            try
                                            {
                                                byte[] base64text = Convert.FromBase64String(n.InnerText.Trim());
                                                string contentId = Guid.NewGuid().ToString();


                                                LinkedResource inline = new LinkedResource(new MemoryStream(base64text), "image/jpeg");
                                                inline.ContentId = contentId;
                                                inline.TransferEncoding = TransferEncoding.Base64;
                                                // PNG data is labelled image/jpeg like the other two
                                                // image kinds and placed in a div tag.
                                                string bodyReplace = "<div><img src=\"cid:" + contentId + "\"/></div>";
                                                bodyMail = bodyMail.Replace(n.OuterXml, bodyReplace);

                                                AlternateView av2 = AlternateView.CreateAlternateViewFromString(bodyMail, null, "text/html");

                                                av2.LinkedResources.Add(inline);
                                                mailMessage.AlternateViews.Add(av2);
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }


                                    try
                                    {
                                        itemNodes = itemNodes3[0].SelectNodes("//run");
                                        foreach (XmlNode n in itemNodes)
                                        {
                                            try
                                            {
                                                // Each run element becomes a span. GetStyle supplies
                                                // the span's attribute text, and the run's inner
                                                // markup is kept.
                                                string style = GetStyle(n);
                                                string rep = "<span " + style + ">" + n.InnerXml + "</span>";
                                                bodyMail = bodyMail.Replace(n.OuterXml, rep);

                                            }
                                            catch
                                            {
                                            }

                                        }
                                    }
                                    catch
                                    {
                                    }

                                    // The body is parsed again after the image and span changes.
                                    // If those changes left it unparseable, the paragraph, link,
                                    // formula and font passes below are all skipped.
                                    XmlDocument xml4 = new XmlDocument();
                                    xml4.XmlResolver = null;
                                    xml4.LoadXml(bodyMail);
                                    XmlNode root4 = xml4.DocumentElement;

                                    // '==============================
                                    // '# Replace:  Paragraph
                                    // '==============================
                                    try
                                    {
                                        XmlNodeList itemNodes7 = root4.SelectNodes("//par");
                                        foreach (XmlNode xn in itemNodes7)
                                        {
                                            try
                                            {
                                                // Each paragraph becomes a div with an 8px bottom
                                                // margin. The nodes come from xml4, so each
                                                // replacement matches the text as it was before this
                                                // pass started.
                                                bodyMail = bodyMail.Replace(xn.OuterXml, "<div style='margin-bottom:8px;'>" + xn.InnerXml + "</div>");

                                            }
                                            catch
                                            {
                                            }
                                        }

                                    }
                                    catch
                                    {
                                    }

                                    // '==============================
                                    // '# Replace:  pardef
                                    // '==============================
                                    try
                                    {
                                        XmlNodeList itemNodes1 = root4.SelectNodes("//pardef");
                                        foreach (XmlNode xn in itemNodes1)
                                        {
                                            try
                                            {
                                                // Paragraph definitions get the same div wrapping as
                                                // paragraphs, keeping their inner markup.
                                                bodyMail = bodyMail.Replace(xn.OuterXml, "<div style='margin-bottom:8px;'>" + xn.InnerXml + "</div>");
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }


                                    // '==============================
                                    // '# Replace:  URLLINK
                                    // '==============================
                                    try
                                    {
                                        XmlNodeList itemNodes2 = root4.SelectNodes("//urllink");
                                        foreach (XmlNode xn in itemNodes2)
                                        {
                                            try
                                            {
                                                // Each urllink becomes an anchor whose target is the
                                                // href attribute and whose text is the link's plain
                                                // inner text. A link without href throws and is left
                                                // unchanged.
                                                bodyMail = bodyMail.Replace(xn.OuterXml, "<a href=\"" + System.Security.SecurityElement.Escape(xn.Attributes["href"].Value) + "\">" + System.Security.SecurityElement.Escape(xn.InnerText) + "</a>");
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }


                                    // '==============================
                                    // '# Replace:  FORMULA
                                    // '==============================
                                    try
                                    {
                                        XmlNodeList itemNodes1 = root4.SelectNodes("//formula");
                                        foreach (XmlNode xn in itemNodes1)
                                        {
                                            try
                                            {
                                                // Formula elements are removed entirely, together
                                                // with their content.
                                                bodyMail = bodyMail.Replace(xn.OuterXml, string.Empty);
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }

                                    // '==============================
                                    // '# Replace:  FONT
                                    // '==============================
                                    try
                                    {
                                        XmlNodeList itemNodes1 = root4.SelectNodes("//font");
                                        foreach (XmlNode xn in itemNodes1)
                                        {
                                            try
                                            {
                                                // Font elements are removed entirely from the body
                                                // text.
                                                bodyMail = bodyMail.Replace(xn.OuterXml, string.Empty);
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
                                catch
                                {
                                }

                                // Empty divs followed by a line break are dropped; these come from
                                // empty paragraphs after the div wrapping above.
                                bodyMail = bodyMail.Replace("<div></div><br />", "");
                                // When the body held only raw item data and the converted text
                                // still contains the run AAAAAAA, the plain Body text is used
                                // instead.
                                if (rawItemDataOnly && bodyMail.Contains("AAAAAAA"))
                                {
                                    bodyMail = bodyText;
                                }

                                // Line breaks and break elements become <br /> tags, and then
                                // Program.getString produces the body used by the table passes.
                                string htmlString = bodyMail.Trim().Replace("\r\n", "<br />").Replace("<break />", "<br />");

                                bodyMail = Program.getString(htmlString);
                                #region "row cell table"
                                try
                                {
                                    // The table passes run in order: cells, rows, columns, tables.
                                    // Each pass parses bodyMail again and rewrites it. A body that
                                    // does not parse skips only that pass, and its leftover names
                                    // are renamed by the string step further down.
                                    XmlDocument xml4x = new XmlDocument();
                                    xml4x.XmlResolver = null;
                                    xml4x.LoadXml(bodyMail);
                                    XmlNode root4x = xml4x.DocumentElement;

                                    // '==============================
                                    // '# Replace:  TableCell
                                    // '==============================
                                    XmlNodeList itemNodesx = root4x.SelectNodes("//tablecell");
                                    foreach (XmlNode xn in itemNodesx)
                                    {
                                        try
                                        {
                                            // Cells with no text are removed. Other cells become
                                            // td elements, and they keep a width attribute when
                                            // the source has one.
                                            if (xn.InnerText.Trim() == string.Empty)
                                                bodyMail = bodyMail.Replace(xn.OuterXml, string.Empty);
                                            else
                                            {
                                                string width = string.Empty;
                                                try
                                                {
                                                    // width is optional. For example, a cell with width
                                                    // "2in" becomes <td width='2in'>, and a cell without
                                                    // it becomes a plain <td>.
                                                    width = xn.Attributes["width"].Value;
                                                }
                                                catch
                                                {
                                                }
                                                if (width != string.Empty)
                                                {
                                                    bodyMail = bodyMail.Replace(xn.OuterXml, "<td width='" + width + "'>" + xn.InnerXml.Trim() + "</td>");
                                                }
                                                else
                                                    bodyMail = bodyMail.Replace(xn.OuterXml, "<td>" + xn.InnerXml.Trim() + "</td>");
                                            }
                                        }
                                        catch (Exception)
                                        { }
                                    }
                                }
                                catch
                                {
                                }

                                // '==============================
                                try
                                {
                                    XmlDocument xml5x = new XmlDocument();
                                    xml5x.XmlResolver = null;
                                    xml5x.LoadXml(bodyMail);
                                    XmlNode root5x = xml5x.DocumentElement;
                                    // '# Replace:  TableRow
                                    // '==============================
                                    XmlNodeList itemNodes3x = root5x.SelectNodes("//tablerow");
                                    foreach (XmlNode xn in itemNodes3x)
                                    {
                                        try
                                        {
                                            // Empty rows are dropped, and rows with text become tr
                                            // elements.
                                            if (xn.InnerText.Trim() == string.Empty)
                                                bodyMail = bodyMail.Replace(xn.OuterXml, string.Empty);
                                            else
                                                bodyMail = bodyMail.Replace(xn.OuterXml, "<tr>" + xn.InnerXml.Trim() + "</tr>");
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                                catch
                                {
                                }

                                // '==============================
                                try
                                {
                                    XmlDocument xml6x = new XmlDocument();
                                    xml6x.XmlResolver = null;
                                    xml6x.LoadXml(bodyMail);
                                    XmlNode root6x = xml6x.DocumentElement;
                                    // '# Replace:  TableColumn
                                    // '==============================
                                    XmlNodeList itemNodes4x = root6x.SelectNodes("//tablecolumn");
                                    foreach (XmlNode xn in itemNodes4x)
                                    {
                                        try
                                        {
                                            // Empty column definitions are removed, and column
                                            // definitions with text become header cells.
                                            if (xn.InnerText.Trim() == string.Empty)
                                                bodyMail = bodyMail.Replace(xn.OuterXml, string.Empty);
                                            else
                                                bodyMail = bodyMail.Replace(xn.OuterXml, "<th>" + xn.InnerXml.Trim() + "</th>");
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                                catch
                                {
                                }

                                // '==============================
                                try
                                {
                                    XmlDocument xml7x = new XmlDocument();
                                    xml7x.XmlResolver = null;
                                    xml7x.LoadXml(bodyMail);
                                    XmlNode root7x = xml7x.DocumentElement;
                                    // '# Replace:  Table
                                    // '==============================
                                    XmlNodeList itemNodes5x = root7x.SelectNodes("//table");
                                    foreach (XmlNode xn in itemNodes5x)
                                    {
                                        try
                                        {
                                            // A table with text becomes "<table >" with a space.
                                            // That exact text is what the step below extends with
                                            // width and border attributes.
                                            if (xn.InnerText.Trim() == string.Empty)
                                                bodyMail = bodyMail.Replace(xn.OuterXml, string.Empty);
                                            else
                                                bodyMail = bodyMail.Replace(xn.OuterXml, "<table >" + xn.InnerXml + "</table>");
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                                catch
                                {
                                }

                                // === DROP OFFS

                                try
                                {
                                    // Any remaining tablecell, tablerow and tablecolumn names are
                                    // renamed by plain string replacement, including where those
                                    // words appear in text. Every "<table " tag then gets full
                                    // width and a border.
                                    bodyMail = bodyMail.Replace("tablecell", "td");
                                    bodyMail = bodyMail.Replace("tablerow", "tr");
                                    bodyMail = bodyMail.Replace("tablecolumn", "th");
                                    bodyMail = bodyMail.Replace("<table ", "<table width='100%' border='1' ");
                                }
                                catch
                                {
                                }

                                #endregion

                                try
                                {
                                    // The table-converted HTML replaces the body that was set
                                    // before the DXL route.
                                    mailMessage.HtmlBody = bodyMail;
                                    mailMessage.IsBodyHtml = true;
                                }
                                catch
                                {
                                }
                            }
                            catch
                            {
                                // If the DXL export or its parsing fails, the message falls back
                                // to the plain text of the BODY item; Notes item names are not
                                // case sensitive. The body is then sent as plain text, not HTML.
                                try
                                {
                                    NotesItem i = currentDoc.GetFirstItem("BODY");
                                    bodyMail = i.Text;
                                    try
                                    {
                                        mailMessage.Body = bodyMail;
                                        mailMessage.IsBodyHtml = false;
                                    }
                                    catch
                                    {
                                    }
                                }
                                catch
                                {

                                }

                            }
                            #endregion
                        }
                        #endregion

                        #endregion

                        #region "ATTACHMENTS"

                        // Attachments and linked images are only processed when
                        // isAttachmentRequired is false. With the flag set, the message keeps only
                        // its body.
                        if (!isAttachmentRequired)
                        {
                            #region "THREADING"

                            // Runs only for bodies not produced by the SMTP path, since that path
                            // handles the same placeholders itself. Each $FILE item is linked
                            // under a GUID and replaces the next [IMAGE] placeholder, in the same
                            // way.
                            if (isBody && !isSMTP)
                            {
                                ArrayList lrs = new ArrayList();

                                //try to extract the links
                                foreach (object b in items)
                                {
                                    try
                                    {
                                        NotesItem item;
                                        item = (NotesItem)b;
                                        if (item.Name == "$FILE")
                                        {
                                            NotesItem file = tempDoc.GetFirstItem("$File");
                                            string fileName = ((object[])item.Values)[0].ToString();
                                            NotesEmbeddedObject obj = tempDoc.GetAttachment(fileName);

                                            if (obj != null)
                                            {
                                                string tempDir = Path.GetTempPath() + "tempAttachments_to_be_deleted\\";

                                                if (!Directory.Exists(tempDir)) Directory.CreateDirectory(tempDir);
                                                string filePath = tempDir + "\\" + GetAttachmentFileName(fileName);


                                                obj.ExtractFile(filePath);

                                                string contentId = Guid.NewGuid().ToString();
                                                LinkedResource inline = new LinkedResource(filePath, "image/jpeg");
                                                inline.ContentId = contentId;
                                                inline.TransferEncoding = TransferEncoding.Base64;
                                                lrs.Add(inline);

                                                string bodyReplace = "<img src=\"cid:" + contentId + "\"/>";
                                                bodyMail = ReplaceFirst(bodyMail, "[IMAGE]", bodyReplace);
                                                try
                                                {
                                                    File.Delete(filePath);
                                                }
                                                catch
                                                {
                                                }

                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }

                                // The view carries the body after the placeholders were replaced,
                                // and every resource collected in this pass.
                                var av12 = AlternateView.CreateAlternateViewFromString(bodyMail, null, "text/html");

                                foreach (LinkedResource lr2 in lrs)
                                {
                                    av12.LinkedResources.Add(lr2);
                                }
                                mailMessage.AlternateViews.Add(av12);
                            }
                            #endregion
                        }

                        #region "PROCESSING in WORK LIST"

                        // av11 is built from the final body. Every linked resource found while
                        // scanning the items below is added to it, and it is the last view added
                        // to the message. The inline images of the views made earlier are linked
                        // too, since this body refers to all of them.
                        AlternateView av11 = AlternateView.CreateAlternateViewFromString(bodyMail, null, "text/html");
                        foreach (AlternateView earlierView in mailMessage.AlternateViews)
                            foreach (LinkedResource earlierImage in earlierView.LinkedResources)
                                av11.LinkedResources.Add(earlierImage);

                        // includes lists the temp paths already linked from rich-text embedded
                        // objects. checkInline lists the paths already attached from attachment
                        // items. Each one stops the same file being added twice in its own pass.
                        ArrayList includes = new ArrayList();

                        ArrayList checkInline = new ArrayList();
                        if (!isAttachmentRequired)
                        {
                            foreach (object a in items)
                            {
                                #region "INLINE"
                                try
                                {
                                    NotesItem item;
                                    item = (NotesItem)a;
                                    // Every $FILE attachment is also linked into av11, with no
                                    // content ID, then its temp file is deleted.
                                    if (item.Name == "$FILE")
                                    {
                                        NotesItem file = tempDoc.GetFirstItem("$File");
                                        string fileName = ((object[])item.Values)[0].ToString();
                                        NotesEmbeddedObject obj = tempDoc.GetAttachment(fileName);

                                        if (obj != null)
                                        {
                                            string tempDir = Path.GetTempPath() + "tempAttachments_to_be_deleted\\";

                                            if (!Directory.Exists(tempDir)) Directory.CreateDirectory(tempDir);
                                            string filePath = tempDir + "\\" + GetAttachmentFileName(fileName);


                                            obj.ExtractFile(filePath);


                                            LinkedResource inline = new LinkedResource(filePath, "image/jpeg");
                                            av11.LinkedResources.Add(inline);
                                            try
                                            {
                                                File.Delete(filePath);
                                            }
                                            catch
                                            {
                                            }

                                        }
                                    }
                                }
                                catch
                                {
                                }
                                #endregion

                                #region "EXTERNAL ATTACH"
                                try
                                {
                                    NotesItem i;

                                    i = (NotesItem)a;

                                    // Rich-text items can hold embedded objects. Each one is
                                    // extracted, linked into av11, and given a content ID taken
                                    // from the body text.
                                    if (i.type == IT_TYPE.RICHTEXT)
                                    {
                                        try
                                        {
                                            //add the images first from the rich text element
                                            foreach (dynamic att in ((dynamic)i).EmbeddedObjects)
                                            {
                                                try
                                                {
                                                    string tempDir = Path.GetTempPath() + "tempAttachments_to_be_deleted\\";
                                                    if (!Directory.Exists(tempDir)) Directory.CreateDirectory(tempDir);

                                                    if (att != null)
                                                    {
                                                        try
                                                        {
                                                            NotesEmbeddedObject obj = currentDoc.GetAttachment(att.Name);

                                                            // The embedded object's name is reduced to a bare
                                                            // file name inside the shared temp folder, so the
                                                            // same name always maps to the same path.
                                                            string filePath = tempDir + GetAttachmentFileName((string)att.Name);

                                                            // A path already in includes is skipped. The content
                                                            // ID is looked up with "cid:" plus the number of
                                                            // files included so far. For example, the first file
                                                            // searches for "cid:0" and takes whatever
                                                            // getBetweenString returns up to the next quote.
                                                            if (!includes.Contains(filePath))
                                                            {
                                                                // for each file included as attachment in the email body, extract it and save it to a temp location
                                                                if (!File.Exists(filePath))
                                                                {
                                                                    try
                                                                    {
                                                                        obj.ExtractFile(filePath);
                                                                        string cidPrefix = "cid:" + includes.Count.ToString();
                                                                        string contentId = getBetweenString(bodyMail, cidPrefix, "\"");
                                                                        includes.Add(filePath);
                                                                        LinkedResource inline = new LinkedResource(filePath, "image/jpeg");
                                                                        inline.ContentId = contentId;
                                                                        av11.LinkedResources.Add(inline);
                                                                    }
                                                                    catch
                                                                    {
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    // A file that is already on disk is overwritten with
                                                                    // this object. It still uses the next numbered cid
                                                                    // lookup.
                                                                    try
                                                                    {
                                                                        obj.ExtractFile(filePath);
                                                                        string cidPrefix = "cid:" + includes.Count.ToString();
                                                                        string contentId = getBetweenString(bodyMail, cidPrefix, "\"");
                                                                        includes.Add(filePath);
                                                                        LinkedResource inline = new LinkedResource(filePath, "image/jpeg");
                                                                        inline.ContentId = contentId;
                                                                        av11.LinkedResources.Add(inline);
                                                                    }
                                                                    catch
                                                                    {
                                                                    }
                                                                }
                                                            }
                                                            try
                                                            {
                                                                // The temp file is deleted after each embedded
                                                                // object, whether it was linked or skipped as a
                                                                // repeat.
                                                                File.Delete(filePath);
                                                            }
                                                            catch
                                                            {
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
                                        catch
                                        {
                                        }

                                    }
                                    try
                                    {
                                        // The body is set again after every item, so the last
                                        // assignment of this loop decides the final HTML body.
                                        mailMessage.HtmlBody = bodyMail;
                                        mailMessage.IsBodyHtml = true;
                                    }
                                    catch
                                    {
                                    }
                                    //handle old style attachment using $Files logic
                                    if (i.type == IT_TYPE.ATTACHMENT)
                                    {
                                        try
                                        {
                                            string tempDir = Path.GetTempPath() + "tempAttachments_to_be_deleted\\";
                                            if (!Directory.Exists(tempDir)) Directory.CreateDirectory(tempDir);

                                            string sname = ((object[])i.Values)[0].ToString();


                                            string filePath = tempDir + GetAttachmentFileName(sname);

                                            // checkInline keeps a repeated name from being
                                            // attached twice. The file is extracted first, over
                                            // any file of that name already present.
                                            if (!checkInline.Contains(filePath)) // for each file included as attachment in the email body, extract it and save it to a temp location
                                            {
                                                try
                                                {
                                                    checkInline.Add(filePath);

                                                    if (!File.Exists(filePath))
                                                    {
                                                        try
                                                        {
                                                            currentDoc.GetAttachment(sname).ExtractFile(filePath);
                                                            mailMessage.Attachments.Add(new Attachment(filePath));
                                                        }
                                                        catch
                                                        {
                                                        }
                                                    }
                                                    else
                                                    {
                                                        currentDoc.GetAttachment(sname).ExtractFile(filePath);
                                                        mailMessage.Attachments.Add(new Attachment(filePath));
                                                    }
                                                }
                                                catch
                                                {
                                                }
                                            }

                                            try
                                            {
                                                // The temp file is deleted after it has been added
                                                // as an attachment, even for names that were skipped
                                                // as repeats.
                                                File.Delete(filePath);
                                            }
                                            catch
                                            {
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
                                #endregion
                            }
                            // av11 is added after all items have been scanned, so it holds every
                            // linked resource found across the whole item list.
                            mailMessage.AlternateViews.Add(av11);
                        }
                        #endregion


                        #endregion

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

        /// <summary>
        /// Returns only the final file-name part of an attachment name, for example
        /// "docs\report.pdf" becomes "report.pdf", so the result can be joined to the temp folder
        /// without leaving it. An empty result, ".", or ".." raises ArgumentException. The callers
        /// catch that exception, so such an attachment is silently skipped.
        /// </summary>
        private static string GetAttachmentFileName(string name)
        {
            string fileName = Path.GetFileName(name);
            if (string.IsNullOrEmpty(fileName) || fileName == "." || fileName == "..")
                throw new ArgumentException("Invalid attachment file name.", "name");
            return fileName;
        }
    }
}

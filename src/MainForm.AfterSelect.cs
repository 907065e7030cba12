/*
 * Builds the preview grids for one Notes folder. It opens the folder's view in two database
 * handles picked by tagIndex and walks both view navigators in step. RenderSingleDoc turns each
 * document into an Aspose mail, calendar or contact object. Each document then adds a header
 * record and a data record to one of three grids (message, alarm or contact), and contact rows
 * carry an HTML summary built here. Progress goes through SetValue, the first row is shown through
 * DisplayMessageDetails(0), and the form state used includes tagIndex, NodeValue, GlobalView and
 * incrTotal.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Net;
using System.ComponentModel;
using System.IO.Compression;
using System.Text;

namespace NsfToPstConvertor
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Reads the selected folder path from NodeValue and fills the grids with one header and
        /// one data record per document of that folder's view. It takes no arguments and returns
        /// nothing, and reports only through the grid and progress calls. The database lists must
        /// already hold entries at tagIndex. Otherwise the casts below throw and the outer catch
        /// ends the method after only the reset records have been sent.
        /// </summary>
        private void AfterSelect()
        {
            try
            {
                // The type -1 record and SetValue(-1, empty) are sent before any Notes work, so
                // the grid and progress display receive them even when opening the view fails
                // later. The progress count starts again for this folder.
                MessageCLS objMessageCLS = new MessageCLS();
                objMessageCLS.type = -1;
                SetDataGridView(objMessageCLS);
                SetValue(-1, string.Empty);
                incrTotal = 0;
                string path = string.Empty;

                Domino.NotesSession s = null;
                s = new Domino.NotesSession();
                s.Initialize("");

                try
                {
                    // ConvertMime set to false asks Domino to keep MIME items as MIME rather than
                    // converting them to rich text when documents are opened. The empty catch
                    // keeps a failure of this setting from stopping the load.
                    s.ConvertMime = false;
                }
                catch { }

                Domino.NotesSession session = null;
                session = new Domino.NotesSession();
                session.Initialize("");

                // Both databases come from parallel lists at the same tagIndex. Entries are read
                // from the first and documents from the second, so the two views must list
                // documents in the same order for each entry to be paired with its own document.
                Domino.NotesDatabase dbLOTUS = (Domino.NotesDatabase)this.dbLOTUSArray[tagIndex];
                Domino.NotesDatabase dbLOTUS_1 = (Domino.NotesDatabase)this.dbLOTUS_1Array[tagIndex];

                Domino.NotesViewNavigator vn;
                Domino.NotesViewNavigator vn_1;

                string eachServer = string.Empty;
                ArrayList viewsFolderArray = new ArrayList();

                string fullView = NodeValue;

                // A trailing backslash is dropped so GetView receives the bare folder name, for
                // example "Projects\" becomes "Projects".
                if (fullView.EndsWith(@"\"))
                    fullView = fullView.Substring(0, fullView.Length - 1);

                // GlobalView keeps the trimmed path for other members of the form to read.
                GlobalView = fullView;

                // The list holds only this one path, so the loop below runs once. The per-folder
                // try and continue still let a failed view end quietly.
                viewsFolderArray.Add(fullView);

                foreach (string eachFolder in viewsFolderArray)
                {
                    try
                    {
                        string eachView = eachFolder;
                        if (eachView.EndsWith(@"\"))
                            eachView = eachView.Substring(0, eachView.Length - 1);

                        // A blank or whitespace-only path skips the folder, so nothing is added
                        // beyond the reset records.
                        if (eachView.Trim() == string.Empty)
                            continue;

                        // GetView returns null for a name the database does not have, and that
                        // case skips the folder.
                        Domino.NotesView view = dbLOTUS.GetView(eachView);

                        if (view == null)
                            continue;

                        vn = view.CreateViewNav();

                        // GetFirstDocument returns document entries only, skipping category rows.
                        // It returns null for an empty view, in which case the while loop never
                        // runs.
                        Domino.NotesViewEntry entry = vn.GetFirstDocument();

                        // The same name is opened in the second database without a null check. If
                        // the view is absent there, CreateViewNav throws and the catch at the end
                        // of this folder block skips the folder.
                        Domino.NotesView view_ = dbLOTUS_1.GetView(eachView);
                        vn_1 = view_.CreateViewNav();
                        Domino.NotesViewEntry entry_ = vn_1.GetFirstDocument();

                        string viewName = view.Name;

                        try
                        {
                            // Nested folder names use backslashes, so only the last segment is
                            // kept: "Clients\Archive" gives "Archive". The catch restores the full
                            // name if splitting fails.
                            if (viewName.Contains(@"\"))
                            {
                                string[] parts = viewName.Split('\\');
                                int lastIndex = parts.Length - 1;
                                viewName = parts[lastIndex].Trim();
                            }
                        }
                        catch
                        {
                            viewName = view.Name;
                        }

                        // firstRowShown lets DisplayMessageDetails(0) run only once, after the first
                        // document's row has been added.
                        bool firstRowShown = false;
                        // SNo numbers the rows of the folder from 1 on.
                        int SNo = 0;
                        // The loop is driven by the first navigator, while doc always comes from
                        // entry_. The pairing holds only because both navigators advance together
                        // at the bottom of each pass.
                        while (entry != null)
                        {
                            Domino.NotesDocument doc = entry_.Document;
                            MessageCLS objMessageCLSrow = new MessageCLS();
                            Aspose.Email.Mapi.MapiMessage msg = null;

                            bool isMapiContact;
                            bool isMapiCalendar;
                            Aspose.Email.MailMessage email;
                            Aspose.Email.Mapi.MapiContact contact;
                            Aspose.Email.Mapi.MapiCalendar calendar;
                            bool Calendar = false;
                            bool Contacts = false;
                            // RenderSingleDoc fills the out flags and objects from the paired
                            // entries and doc. Only what it returns decides which branch each
                            // document takes below.
                            RenderSingleDoc(entry, entry_, viewName, eachView, out isMapiContact, out isMapiCalendar, out email, out contact, out calendar, false, doc);

                            // Calendar copies isMapiCalendar before the ($All) override below. A
                            // calendar document in ($All) therefore still reaches the calendar
                            // branch of the message grid, even though isMapiCalendar is then
                            // cleared.
                            if (isMapiCalendar == true)
                                Calendar = true;
                            if (isMapiContact == true)
                                isMapiContact = true;

                            // In the ($All) view both flags are cleared. Every document there goes
                            // through the mail conversion below and into the message or contact
                            // grid instead of the alarm grid.
                            if (viewName == "($All)")
                            {
                                isMapiContact = false;
                                isMapiCalendar = false;
                            }

                            try
                            {

                                // Conversion runs only when neither flag is set; otherwise msg
                                // stays null. The options ask for Unicode format, keep original
                                // addresses, dates, signatures and embedded message formats, and
                                // turn body compression off.
                                if (isMapiContact == false && isMapiCalendar == false)
                                {
                                    Aspose.Email.Mapi.MapiConversionOptions opt = new Aspose.Email.Mapi.MapiConversionOptions();
                                    opt.Format = Aspose.Email.Mapi.OutlookMessageFormat.Unicode;
                                    opt.PreserveEmbeddedMessageFormat = true;
                                    opt.PreserveOriginalAddresses = true;
                                    opt.PreserveOriginalDates = true;
                                    opt.PreserveSignature = true;
                                    opt.UseBodyCompression = false;
                                    // The body is marked as HTML in code page 1252 before
                                    // FromMailMessage reads the mail.
                                    email.BodyEncoding = System.Text.Encoding.GetEncoding(1252);
                                    email.IsBodyHtml = true;
                                    msg = Aspose.Email.Mapi.MapiMessage.FromMailMessage(email, opt);
                                    // incrTotal grows only after a successful conversion, because
                                    // an exception skips this call. The new count and the short
                                    // view name are both passed to SetValue.
                                    SetValue(incrTotal = incrTotal + 1, viewName);
                                }
                            }
                            catch
                            {

                            }

                            // isContact is set only by the header choice below, and it then picks
                            // the contact branch for the data row.
                            bool isContact = false;
                            Domino.NotesItem item = doc.GetFirstItem("Form");

                            // A type -2 header record goes to one grid per document, checked in
                            // this order. The alarm grid gets the ($Alarms) folder, any path
                            // containing "To do's", or a calendar document. The contact grid gets
                            // documents whose Form item reads "Person", and the message grid gets
                            // everything else. A missing Form item yields null and falls through
                            // to the message grid.
                            if (fullView == @"($Alarms)" || fullView.Contains("To do's") || isMapiCalendar)
                            {
                                AlarmCLS objAlarmCLS = new AlarmCLS();
                                objAlarmCLS.type = -2;
                                SetDataGridViewAlarm(objAlarmCLS);
                            }
                            else if (item != null && item.Text == "Person")
                            {
                                isContact = true;
                                ContactCLS objContactCLS = new ContactCLS();
                                objContactCLS.type = -2;
                                SetDataGridViewContact(objContactCLS);
                            }
                            else
                            {
                                isContact = false;
                                MessageCLS objMessageCLSheader = new MessageCLS();
                                objMessageCLSheader.type = -2;
                                SetDataGridView(objMessageCLSheader);
                            }

                            // The data record follows its header. Calendar documents go to the
                            // alarm grid, Person documents to the contact grid, and all other
                            // documents to the message grid.
                            if (isMapiCalendar == true)
                            {
                                AlarmCLS objAlarmCLS = new AlarmCLS();
                                try
                                {
                                    // Body uses BodyHtml when the calendar reports an HTML body
                                    // and plain Body otherwise. An empty or whitespace body
                                    // becomes "N/A", and a null object or property throws into the
                                    // catch, which also writes "N/A".
                                    if (calendar.BodyType == Aspose.Email.Mapi.BodyContentType.Html)
                                        objAlarmCLS.Body = calendar.BodyHtml.ToString();
                                    else
                                        objAlarmCLS.Body = calendar.Body.ToString();

                                    if (objAlarmCLS.Body.Trim() == string.Empty)
                                        objAlarmCLS.Body = @"N/A";
                                }
                                catch
                                {
                                    objAlarmCLS.Body = @"N/A";
                                }

                                try
                                {
                                    // A null Subject throws at Trim and lands in the catch, so
                                    // "N/A" covers null, empty and whitespace subjects alike.
                                    objAlarmCLS.Subject = calendar.Subject;
                                    if (objAlarmCLS.Subject.Trim() == string.Empty)
                                        objAlarmCLS.Subject = @"N/A";
                                }
                                catch
                                {
                                    objAlarmCLS.Subject = @"N/A";
                                }

                                try
                                {
                                    // StartDate.ToString uses the current culture's format, so the
                                    // text shown depends on the machine's regional settings. The
                                    // end date below is formatted the same way.
                                    objAlarmCLS.StartDateTime = calendar.StartDate.ToString();
                                    if (objAlarmCLS.StartDateTime.Trim() == string.Empty)
                                        objAlarmCLS.StartDateTime = @"N/A";
                                }
                                catch
                                {
                                    objAlarmCLS.StartDateTime = @"N/A";
                                }

                                try
                                {
                                    objAlarmCLS.EndDateTime = calendar.EndDate.ToString();
                                    if (objAlarmCLS.EndDateTime.Trim() == string.Empty)
                                        objAlarmCLS.EndDateTime = @"N/A";
                                }
                                catch
                                {
                                    objAlarmCLS.EndDateTime = @"N/A";
                                }

                                // Type -3 marks this as the data record that follows the type -2
                                // header sent above for the same document.
                                objAlarmCLS.type = -3;

                                try
                                {
                                    // UniversalID ties the row back to its Notes document. If
                                    // reading it fails, uuid is left unset and the row is still
                                    // added.
                                    objAlarmCLS.uuid = doc.UniversalID;
                                }
                                catch { }

                                SetDataGridViewAlarm(objAlarmCLS);
                            }
                            else if (isContact)
                            {
                                // Contact rows use "NA" for missing values, while calendar and
                                // mail rows use "N/A".
                                ContactCLS objContactCLS = new ContactCLS();
                                objContactCLS.type = -3;
                                try
                                {
                                    // If DisplayName is null, Trim throws and the catch writes
                                    // "NA". A value of "  " also becomes "NA" through the empty
                                    // check.
                                    objContactCLS.FullName = contact.NameInfo.DisplayName;
                                    if (objContactCLS.FullName.Trim() == string.Empty)
                                        objContactCLS.FullName = @"NA";
                                }
                                catch
                                {
                                    objContactCLS.FullName = @"NA";
                                }

                                try
                                {
                                    // The grid's MailAddress column takes Email1, which is also
                                    // listed again in the HTML summary below.
                                    objContactCLS.MailAddress = contact.ElectronicAddresses.Email1.EmailAddress;
                                    if (objContactCLS.MailAddress.Trim() == string.Empty)
                                        objContactCLS.MailAddress = @"NA";
                                }
                                catch
                                {
                                    objContactCLS.MailAddress = @"NA";
                                }


                                // The summary is built as nested divs. An outer contacts div holds
                                // a contactsdetails div with a heading, followed by one
                                // contactsinfo div per section, each with a list of "Label:-
                                // value" items.
                                StringBuilder sb = new StringBuilder();

                                //Main
                                sb.AppendLine(@"<div class=""contacts"">");

                                //Contact Details
                                sb.AppendLine(@"<div class=""contactsdetails"">");
                                sb.AppendLine(@"<h3>Contact Details</h3>");

                                //Contact Info start
                                sb.AppendLine(@"<div class=""contactsinfo"">");
                                sb.AppendLine(@"<h4>Personal Details</h4>");
                                sb.AppendLine(@"<ul class=""list"">");

                                try
                                {
                                    string FirstName = contact.NameInfo.GivenName;

                                    if (FirstName.Trim() == string.Empty)
                                        FirstName = @"NA";

                                    // Every value is HTML-encoded before insertion, so "A&B" is
                                    // written as "A&amp;B" and cannot break the markup. Each
                                    // fallback writes the literal NA.
                                    sb.Append("<li>First Name:- " + WebUtility.HtmlEncode(FirstName) + "</li>");
                                }
                                catch
                                {
                                    sb.Append("<li>First Name:- NA</li>");
                                }

                                try
                                {
                                    string LastName = contact.NameInfo.Surname;

                                    if (LastName.Trim() == string.Empty)
                                        LastName = @"NA";

                                    sb.Append("<li>Last Name:- " + WebUtility.HtmlEncode(LastName) + "</li>");
                                }
                                catch
                                {
                                    sb.Append("<li>Last Name:- NA</li>");
                                }

                                // Each section closes its list and its div before the next section
                                // opens.
                                sb.AppendLine("</ul></div>");

                                sb.AppendLine(@"<div class=""contactsinfo"">");
                                sb.AppendLine(@"<h4>Contact Details</h4>");
                                sb.AppendLine(@"<ul class=""list"">");


                                try
                                {
                                    // Phone numbers are read from Telephones one at a time, each
                                    // in its own try, so one missing value does not drop the
                                    // others from the list.
                                    string MobilePhoneNumber = contact.Telephones.MobileTelephoneNumber;

                                    if (MobilePhoneNumber.Trim() == string.Empty)
                                        MobilePhoneNumber = @"NA";

                                    sb.Append("<li>Mobile Phone Number:- " + WebUtility.HtmlEncode(MobilePhoneNumber) + "</li>");
                                }
                                catch
                                {
                                    sb.Append("<li>Mobile Phone Number:- NA</li>");
                                }

                                try
                                {
                                    string BusinessPhoneNumber = contact.Telephones.BusinessTelephoneNumber;

                                    if (BusinessPhoneNumber.Trim() == string.Empty)
                                        BusinessPhoneNumber = @"NA";

                                    sb.Append("<li>Office Phone Number:- " + WebUtility.HtmlEncode(BusinessPhoneNumber) + "</li>");
                                }
                                catch
                                {
                                    sb.Append("<li>Office Phone Number:- NA</li>");
                                }

                                try
                                {
                                    // Both fax lines are read from the EmailAddress property of
                                    // the BusinessFax and HomeFax electronic address entries.
                                    string OfficeFax = contact.ElectronicAddresses.BusinessFax.EmailAddress;

                                    if (OfficeFax.Trim() == string.Empty)
                                        OfficeFax = @"NA";

                                    sb.Append("<li>Office Fax:- " + WebUtility.HtmlEncode(OfficeFax) + "</li>");
                                }
                                catch
                                {
                                    sb.Append("<li>Office Fax:- NA</li>");
                                }

                                try
                                {
                                    string HomeFax = contact.ElectronicAddresses.HomeFax.EmailAddress;

                                    if (HomeFax.Trim() == string.Empty)
                                        HomeFax = @"NA";

                                    sb.Append("<li>Home Fax:- " + WebUtility.HtmlEncode(HomeFax) + "</li>");
                                }
                                catch
                                {
                                    sb.Append("<li>Home Fax:- NA</li>");
                                }

                                try
                                {
                                    string HomePhoneNumber = contact.Telephones.HomeTelephoneNumber;

                                    if (HomePhoneNumber.Trim() == string.Empty)
                                        HomePhoneNumber = @"NA";

                                    sb.Append("<li>Home Phone Number:- " + WebUtility.HtmlEncode(HomePhoneNumber) + "</li>");
                                }
                                catch
                                {
                                    sb.Append("<li>Home Phone Number:- NA</li>");
                                }

                                sb.AppendLine("</ul></div>");

                                sb.AppendLine(@"<div class=""contactsinfo"">");
                                sb.AppendLine(@"<h4>Email Addresses</h4>");
                                sb.AppendLine(@"<ul class=""list"">");

                                try
                                {
                                    // Email1 and Email2 are read separately. A null Email2 entry
                                    // throws only inside its own try and gives an NA line.
                                    string Email1 = contact.ElectronicAddresses.Email1.EmailAddress;

                                    if (Email1.Trim() == string.Empty)
                                        Email1 = @"NA";

                                    sb.Append("<li>Email Address1:- " + WebUtility.HtmlEncode(Email1) + "</li>");
                                }
                                catch
                                {
                                    sb.Append("<li>Email Address1:- NA</li>");
                                }


                                try
                                {
                                    string Email2 = contact.ElectronicAddresses.Email2.EmailAddress;

                                    if (Email2.Trim() == string.Empty)
                                        Email2 = @"NA";

                                    sb.Append("<li>Email Address2:- " + WebUtility.HtmlEncode(Email2) + "</li>");
                                }
                                catch
                                {
                                    sb.Append("<li>Email Address2:- NA</li>");
                                }



                                sb.AppendLine("</ul></div>");

                                sb.AppendLine(@"<div class=""contactsinfo"">");
                                sb.AppendLine(@"<h4>Business Address Details</h4>");
                                sb.AppendLine(@"<ul class=""list"">");

                                try
                                {
                                    // Each address line reads WorkAddress again. A null address
                                    // object therefore makes every line of this section, and
                                    // likewise of the home section, fall back to NA.
                                    string OfficeStreet = contact.PhysicalAddresses.WorkAddress.Street;

                                    if (OfficeStreet.Trim() == string.Empty)
                                        OfficeStreet = @"NA";

                                    sb.Append("<li>Office Street:- " + WebUtility.HtmlEncode(OfficeStreet) + "</li>");
                                }
                                catch
                                {
                                    sb.Append("<li>Office Street:- NA</li>");
                                }

                                try
                                {
                                    string OfficeCity = contact.PhysicalAddresses.WorkAddress.City;

                                    if (OfficeCity.Trim() == string.Empty)
                                        OfficeCity = @"NA";

                                    sb.Append("<li>Office City:- " + WebUtility.HtmlEncode(OfficeCity) + "</li>");
                                }
                                catch
                                {
                                    sb.Append("<li>Office City:- NA</li>");
                                }

                                try
                                {
                                    string OfficePostalCode = contact.PhysicalAddresses.WorkAddress.PostalCode;

                                    if (OfficePostalCode.Trim() == string.Empty)
                                        OfficePostalCode = @"NA";

                                    sb.Append("<li>Office Postal Code:- " + WebUtility.HtmlEncode(OfficePostalCode) + "</li>");
                                }
                                catch
                                {
                                    sb.Append("<li>Office Postal Code:- NA</li>");
                                }

                                try
                                {
                                    string OfficeState = contact.PhysicalAddresses.WorkAddress.StateOrProvince;

                                    if (OfficeState.Trim() == string.Empty)
                                        OfficeState = @"NA";

                                    sb.Append("<li>Office State:- " + WebUtility.HtmlEncode(OfficeState) + "</li>");
                                }
                                catch
                                {
                                    sb.Append("<li>Office State:- NA</li>");
                                }

                                try
                                {
                                    string OfficeCountry = contact.PhysicalAddresses.WorkAddress.Country;

                                    if (OfficeCountry.Trim() == string.Empty)
                                        OfficeCountry = @"NA";

                                    sb.Append("<li>Office Country:- " + WebUtility.HtmlEncode(OfficeCountry) + "</li>");
                                }
                                catch
                                {
                                    sb.Append("<li>Office Country:- NA</li>");
                                }

                                sb.AppendLine("</ul></div>");

                                sb.AppendLine(@"<div class=""contactsinfo"">");
                                sb.AppendLine(@"<h4>Home Address Details</h4>");
                                sb.AppendLine(@"<ul class=""list"">");

                                try
                                {
                                    string HomeStreet = contact.PhysicalAddresses.HomeAddress.Street;

                                    if (HomeStreet.Trim() == string.Empty)
                                        HomeStreet = @"NA";

                                    sb.Append("<li>Home Street:- " + WebUtility.HtmlEncode(HomeStreet) + "</li>");
                                }
                                catch
                                {
                                    sb.Append("<li>Home Street:- NA</li>");
                                }

                                try
                                {
                                    string HomePostalCode = contact.PhysicalAddresses.HomeAddress.PostalCode;

                                    if (HomePostalCode.Trim() == string.Empty)
                                        HomePostalCode = @"NA";

                                    sb.Append("<li>Home Postal Code:- " + WebUtility.HtmlEncode(HomePostalCode) + "</li>");
                                }
                                catch
                                {
                                    sb.Append("<li>Home Postal Code:- NA</li>");
                                }

                                try
                                {
                                    string HomeState = contact.PhysicalAddresses.HomeAddress.StateOrProvince;

                                    if (HomeState.Trim() == string.Empty)
                                        HomeState = @"NA";

                                    sb.Append("<li>Home State:- " + WebUtility.HtmlEncode(HomeState) + "</li>");
                                }
                                catch
                                {
                                    sb.Append("<li>Home State:- NA</li>");
                                }

                                try
                                {
                                    string HomeCountry = contact.PhysicalAddresses.HomeAddress.Country;

                                    if (HomeCountry.Trim() == string.Empty)
                                        HomeCountry = @"NA";

                                    sb.Append("<li>Home Country:- " + WebUtility.HtmlEncode(HomeCountry) + "</li>");
                                }
                                catch
                                {
                                    sb.Append("<li>Home Country:- NA</li>");
                                }

                                sb.AppendLine("</ul></div>");

                                sb.AppendLine(@"<div class=""contactsinfo"">");
                                sb.AppendLine(@"<h4>Other Details</h4>");
                                sb.AppendLine(@"<ul class=""list"">");

                                // The last section reads ProfessionalInfo for title, company and
                                // department, and PersonalInfo for the business home page.
                                try
                                {
                                    string JobTitle = contact.ProfessionalInfo.Title;

                                    if (JobTitle.Trim() == string.Empty)
                                        JobTitle = @"NA";

                                    sb.Append("<li>Job Title:- " + WebUtility.HtmlEncode(JobTitle) + "</li>");
                                }
                                catch
                                {
                                    sb.Append("<li>Job Title:- NA</li>");
                                }

                                try
                                {
                                    string CompanyName = contact.ProfessionalInfo.CompanyName;

                                    if (CompanyName.Trim() == string.Empty)
                                        CompanyName = @"NA";

                                    sb.Append("<li>Company Name:- " + WebUtility.HtmlEncode(CompanyName) + "</li>");
                                }
                                catch
                                {
                                    sb.Append("<li>Company Name:- NA</li>");
                                }

                                try
                                {
                                    string Department = contact.ProfessionalInfo.DepartmentName;

                                    if (Department.Trim() == string.Empty)
                                        Department = @"NA";

                                    sb.Append("<li>Department:- " + WebUtility.HtmlEncode(Department) + "</li>");
                                }
                                catch
                                {
                                    sb.Append("<li>Department:- NA</li>");
                                }

                                try
                                {
                                    string Website = contact.PersonalInfo.BusinessHomePage;

                                    if (Website.Trim() == string.Empty)
                                        Website = @"NA";

                                    sb.Append("<li>WebSite:- " + WebUtility.HtmlEncode(Website) + "</li>");
                                }
                                catch
                                {
                                    sb.Append("<li>WebSite:- NA</li>");
                                }
                                
                                // This line ends the last list and the three open divs, then
                                // writes closing body and html tags. The whole string is then
                                // placed between Program.htmlStart() and Program.htmlEnd().
                                sb.AppendLine("</ul></div></div></div></body></html>");

                                string emHTML = Program.htmlStart() + sb.ToString() + Program.htmlEnd();
                                // FolderType tags the row as a contact, and Body carries the full
                                // HTML page used for its preview.
                                objContactCLS.FolderType = "Contacts";
                                objContactCLS.Body = emHTML;

                                objContactCLS.SNo = SNo = SNo + 1;

                                try
                                {
                                    // The office phone and company columns repeat values already
                                    // written into the HTML, each with its own NA fallback.
                                    objContactCLS.OfficePhoneNumber = contact.Telephones.BusinessTelephoneNumber;
                                    if (objContactCLS.OfficePhoneNumber.Trim() == string.Empty)
                                        objContactCLS.OfficePhoneNumber = "NA";
                                }
                                catch
                                {
                                    objContactCLS.OfficePhoneNumber = "NA";
                                }

                                try
                                {
                                    objContactCLS.CompanyName = contact.ProfessionalInfo.CompanyName;
                                    if (objContactCLS.CompanyName.Trim() == string.Empty)
                                        objContactCLS.CompanyName = "NA";
                                }
                                catch
                                {
                                    objContactCLS.CompanyName = "NA";
                                }

                                try
                                {
                                    objContactCLS.uuid = doc.UniversalID;
                                }
                                catch { }

                                SetDataGridViewContact(objContactCLS);
                            }
                            else
                            {
                                // A non-calendar document fills the row from msg. Otherwise the
                                // calendar object fills the same MessageCLS, so the document
                                // appears in the message grid, as happens in ($All).
                                if (!Calendar && !Contacts)
                                {
                                    try
                                    {
                                        // returnHTMLnew renders msg with an empty second argument.
                                        // If it throws, Body is left as it was and the remaining
                                        // fields are still filled.
                                        objMessageCLSrow.Body = returnHTMLnew(msg, "");
                                    }
                                    catch
                                    {

                                    }

                                    try
                                    {
                                        objMessageCLSrow.type = -3;
                                    }
                                    catch { }

                                    try
                                    {
                                        objMessageCLSrow.FolderType = "Mails";
                                    }
                                    catch { }

                                    try
                                    {
                                        // With no sender address, the sender name is used with the
                                        // Notes canonical prefixes removed, so
                                        // "CN=Ann/OU=Dev/O=Org" becomes "Ann/Dev/Org", and ".;" is
                                        // turned into ";". A null SenderName throws at Trim and
                                        // the catch leaves From unset.
                                        if (msg.SenderEmailAddress == null)
                                        {
                                            if (!string.IsNullOrEmpty(msg.SenderName.Trim()))
                                            {
                                                string temp = msg.SenderName.Replace("CN=", string.Empty).Replace("OU=", string.Empty).Replace("O=", string.Empty);
                                                temp = temp.Replace(".;", ";");
                                                objMessageCLSrow.From = temp;
                                            }
                                        }
                                        else
                                            objMessageCLSrow.From = msg.SenderEmailAddress;

                                        // A whitespace-only From becomes "N/A". If From is still
                                        // null here, Trim throws and the catch leaves it null.
                                        if (objMessageCLSrow.From.Trim() == string.Empty)
                                            objMessageCLSrow.From = @"N/A";
                                    }
                                    catch
                                    {

                                    }

                                    try
                                    {
                                        // A null subject becomes empty first, so the check below
                                        // turns null, empty and whitespace subjects into "N/A".
                                        if (msg.Subject == null)
                                            objMessageCLSrow.Subject = string.Empty;
                                        else
                                            objMessageCLSrow.Subject = msg.Subject;
                                        if (objMessageCLSrow.Subject.Trim() == string.Empty)
                                            objMessageCLSrow.Subject = @"N/A";
                                    }
                                    catch
                                    {

                                    }

                                    try
                                    {
                                        string attachInfo = string.Empty;

                                        // Each attachment contributes its FileName followed by
                                        // ";". When FileName is null, blank or a lone ";", the
                                        // DisplayName is used instead, and attachments with
                                        // neither are skipped. Two files "a.pdf" and "b.txt" give
                                        // "a.pdf;b.txt" once the trailing separator is trimmed.
                                        foreach (Aspose.Email.Mapi.MapiAttachment attachment in msg.Attachments)
                                        {

                                            if (attachment.FileName != null && attachment.FileName.Trim() != string.Empty && attachment.FileName.Trim() != ";")
                                                attachInfo = attachInfo + attachment.FileName + @";";
                                            else if (attachment.DisplayName != null && attachment.DisplayName.Trim() != string.Empty && attachment.DisplayName.Trim() != ";")
                                                attachInfo = attachInfo + attachment.DisplayName + @";";
                                        }

                                        if (attachInfo.EndsWith(";"))
                                            attachInfo = attachInfo.Substring(0, attachInfo.Length - 1);

                                        // "N/A" is written only when there are no attachments at
                                        // all. Attachments that all lack usable names give an
                                        // empty string instead.
                                        if (msg.Attachments.Count == 0)
                                            objMessageCLSrow.Attachment = @"N/A";
                                        else
                                            objMessageCLSrow.Attachment = attachInfo;
                                    }
                                    catch
                                    {

                                    }

                                    try
                                    {
                                        objMessageCLSrow.SNo = SNo = SNo + 1;
                                    }
                                    catch { }

                                    try
                                    {
                                        // A null DisplayTo becomes empty and then "N/A". CC and
                                        // BCC below stay empty rather than "N/A" when missing.
                                        if (msg.DisplayTo == null)
                                            objMessageCLSrow.To = string.Empty;
                                        else
                                            objMessageCLSrow.To = msg.DisplayTo;

                                        if (objMessageCLSrow.To.Trim() == string.Empty)
                                            objMessageCLSrow.To = @"N/A";
                                    }
                                    catch
                                    {

                                    }

                                    try
                                    {
                                        if (msg.DisplayCc == null)
                                            objMessageCLSrow.CC = string.Empty;
                                        else
                                            objMessageCLSrow.CC = msg.DisplayCc;
                                    }
                                    catch
                                    {

                                    }

                                    try
                                    {
                                        if (msg.DisplayBcc == null)
                                            objMessageCLSrow.BCC = string.Empty;
                                        else
                                            objMessageCLSrow.BCC = msg.DisplayBcc;
                                    }
                                    catch
                                    {

                                    }

                                    try
                                    {
                                        // ToShortDateString keeps only the date part of
                                        // DeliveryTime, written in the current culture's short
                                        // date format.
                                        objMessageCLSrow.postedDate = msg.DeliveryTime.ToShortDateString();
                                    }
                                    catch
                                    {

                                    }

                                    try
                                    {
                                        objMessageCLSrow.uuid = doc.UniversalID;
                                    }
                                    catch { }

                                }
                                else if (Calendar)
                                {
                                    try
                                    {
                                        // Calendar documents in the message grid copy body,
                                        // subject and dates from the calendar object, with the
                                        // same "N/A" fallbacks used for alarm rows.
                                        if (calendar.BodyType == Aspose.Email.Mapi.BodyContentType.Html)
                                            objMessageCLSrow.Body = calendar.BodyHtml.ToString();
                                        else
                                            objMessageCLSrow.Body = calendar.Body.ToString();

                                        if (objMessageCLSrow.Body.Trim() == string.Empty)
                                            objMessageCLSrow.Body = @"N/A";
                                    }
                                    catch
                                    {
                                        objMessageCLSrow.Body = @"N/A";
                                    }

                                    try
                                    {
                                        objMessageCLSrow.type = -3;
                                    }
                                    catch { }

                                    try
                                    {
                                        objMessageCLSrow.FolderType = "Calendar";
                                    }
                                    catch { }

                                    try
                                    {
                                        // From and To hold fixed texts here instead of addresses.
                                        objMessageCLSrow.From = "Click for preview";
                                    }
                                    catch(Exception)
                                    {

                                    }

                                    try
                                    {
                                        objMessageCLSrow.Subject = calendar.Subject;
                                        if (objMessageCLSrow.Subject.Trim() == string.Empty)
                                            objMessageCLSrow.Subject = @"N/A";
                                    }
                                    catch
                                    {
                                        objMessageCLSrow.Subject = @"N/A";
                                    }

                                    try
                                    {
                                        objMessageCLSrow.StartDateTime = calendar.StartDate.ToString();
                                        if (objMessageCLSrow.StartDateTime.Trim() == string.Empty)
                                            objMessageCLSrow.StartDateTime = @"N/A";
                                    }
                                    catch
                                    {
                                        objMessageCLSrow.StartDateTime = @"N/A";
                                    }

                                    try
                                    {
                                        objMessageCLSrow.EndDateTime = calendar.EndDate.ToString();
                                        if (objMessageCLSrow.EndDateTime.Trim() == string.Empty)
                                            objMessageCLSrow.EndDateTime = @"N/A";
                                    }
                                    catch
                                    {
                                        objMessageCLSrow.EndDateTime = @"N/A";
                                    }

                                    try
                                    {
                                        objMessageCLSrow.SNo = SNo = SNo + 1;
                                    }
                                    catch { }

                                    try
                                    {
                                        objMessageCLSrow.To = "Calander Message";
                                    }
                                    catch
                                    {

                                    }

                                    try
                                    {
                                        objMessageCLSrow.uuid = doc.UniversalID;

                                    }
                                    catch { }
                                }

                                // One SetDataGridView call serves both the mail and the calendar
                                // case, after the branch above has filled the row.
                                SetDataGridView(objMessageCLSrow);
                            }

                            try
                            {

                                // DisplayMessageDetails(0) runs once per call, after the first
                                // data record of the folder has been added, whichever grid
                                // received it.
                                if (firstRowShown == false)
                                {
                                    firstRowShown = true;
                                    DisplayMessageDetails(0);
                                }

                                // Both navigators advance together to keep doc paired with entry,
                                // and the loop ends when the first returns null. Any exception
                                // here breaks out of this folder's loop and keeps the rows already
                                // added.
                                entry = vn.GetNextDocument(entry);
                                entry_ = vn_1.GetNextDocument(entry_);
                            }
                            catch
                            {
                                break;
                            }
                        }
                    }
                    catch
                    {
                        // A failure anywhere in a folder, such as the view missing from the second
                        // database or a throw while reading doc, skips to the next folder. With
                        // one folder in the list, this ends the loop.
                        continue;
                    }
                }

                try
                {
                    s = null;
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
}

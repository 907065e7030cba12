// Stand-in for Aspose.Email's MapiContact, its property sets and ContactSaveFormat: a small working
// replacement that writes vCard 3.0 text by hand and Outlook MSG through MsgKit.
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace Aspose.Email.Mapi
{
    /// <summary>File format of MapiContact.Save.</summary>
    public enum ContactSaveFormat
    {
        VCard,
        Msg
    }

    /// <summary>A contact. Every property set exists from the start, so its fields can be set directly.</summary>
    public class MapiContact
    {
        public MapiContact()
        {
            NameInfo = new MapiContactNamePropertySet();
            ProfessionalInfo = new MapiContactProfessionalPropertySet();
            Telephones = new MapiContactTelephonePropertySet();
            PhysicalAddresses = new MapiContactPhysicalAddressPropertySet();
            ElectronicAddresses = new MapiContactElectronicAddressPropertySet();
            PersonalInfo = new MapiContactPersonalInfoPropertySet();
        }

        public MapiContactNamePropertySet NameInfo { get; private set; }

        public string[] Categories { get; set; }

        public MapiContactProfessionalPropertySet ProfessionalInfo { get; private set; }

        public MapiContactTelephonePropertySet Telephones { get; private set; }

        public MapiContactPhysicalAddressPropertySet PhysicalAddresses { get; private set; }

        public MapiContactElectronicAddressPropertySet ElectronicAddresses { get; private set; }

        public MapiContactPersonalInfoPropertySet PersonalInfo { get; private set; }

        public void Save(string path, ContactSaveFormat format)
        {
            if (format == ContactSaveFormat.Msg) SaveMsg(path);
            else File.WriteAllText(path, ToVCard(), new UTF8Encoding(false));
        }

        /// <summary>The display name, else the given, middle and surname joined.</summary>
        internal string FullName
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(NameInfo.DisplayName)) return NameInfo.DisplayName.Trim();
                return string.Join(" ", new[] { NameInfo.GivenName, NameInfo.MiddleName, NameInfo.Surname }.Where(s => !string.IsNullOrWhiteSpace(s)).Select(s => s.Trim()));
            }
        }

        /// <summary>A vCard 3.0 with the name, e-mail, phones, faxes, addresses, organisation, title, web page and categories.</summary>
        internal string ToVCard()
        {
            // The vCard holds only the fields listed below. Aspose.Email's MapiContact has more,
            // such as a photo and a birthday, which this stub neither keeps nor writes.
            ContentLines lines = new ContentLines();
            lines.AddRaw("BEGIN", "VCARD");
            lines.AddRaw("VERSION", "3.0");
            lines.AddRaw("FN", ContentLines.Escape(FullName));
            lines.AddRaw("N", string.Join(";", new[] { NameInfo.Surname, NameInfo.GivenName, NameInfo.MiddleName, null, null }.Select(ContentLines.Escape)));
            lines.Add("EMAIL;TYPE=INTERNET", ElectronicAddresses.Email1.EmailAddress);
            lines.Add("EMAIL;TYPE=INTERNET", ElectronicAddresses.Email2.EmailAddress);
            lines.Add("TEL;TYPE=CELL", Telephones.MobileTelephoneNumber);
            lines.Add("TEL;TYPE=WORK,VOICE", Telephones.BusinessTelephoneNumber);
            lines.Add("TEL;TYPE=HOME,VOICE", Telephones.HomeTelephoneNumber);
            lines.Add("TEL;TYPE=WORK,FAX", ElectronicAddresses.BusinessFax.FaxNumber);
            lines.Add("TEL;TYPE=HOME,FAX", ElectronicAddresses.HomeFax.FaxNumber);
            AddAddress(lines, "ADR;TYPE=WORK", PhysicalAddresses.WorkAddress);
            AddAddress(lines, "ADR;TYPE=HOME", PhysicalAddresses.HomeAddress);
            lines.AddParts("ORG", ProfessionalInfo.CompanyName, ProfessionalInfo.DepartmentName);
            lines.Add("TITLE", ProfessionalInfo.Title);
            lines.Add("URL", PersonalInfo.BusinessHomePage);
            if (Categories != null && Categories.Any(c => !string.IsNullOrEmpty(c)))
                lines.AddRaw("CATEGORIES", string.Join(",", Categories.Where(c => !string.IsNullOrEmpty(c)).Select(ContentLines.Escape)));
            lines.AddRaw("END", "VCARD");
            return lines.ToString();
        }

        private static void AddAddress(ContentLines lines, string name, MapiContactPhysicalAddress a)
        {
            lines.AddParts(name, null, null, a.Street, a.City, a.StateOrProvince, a.PostalCode, a.Country);
        }

        private void SaveMsg(string path)
        {
            using (MsgKit.Contact contact = new MsgKit.Contact(MailComposer.MsgSender(null), FullName, false, false))
            {
                contact.GivenName = NameInfo.GivenName;
                contact.MiddleName = NameInfo.MiddleName;
                contact.SurName = NameInfo.Surname;
                contact.FileUnder = FullName;
                contact.AddProperty(MsgKit.PropertyTags.PR_DISPLAY_NAME_W, FullName, MsgKit.Enums.PropertyFlags.PROPATTR_READABLE | MsgKit.Enums.PropertyFlags.PROPATTR_WRITABLE);
                string email = ElectronicAddresses.Email1.EmailAddress;
                if (!string.IsNullOrEmpty(email)) contact.Email1 = new MsgKit.Address(email, FullName.Length > 0 ? FullName : email, email.Contains("@") ? MsgKit.Enums.AddressType.Smtp : MsgKit.Enums.AddressType.Unknown);
                contact.Title = ProfessionalInfo.Title;
                contact.DepartmentName = ProfessionalInfo.DepartmentName;
                contact.CompanyMain = new MsgKit.ContactCompanyMain { Name = ProfessionalInfo.CompanyName };
                contact.MobileTelephoneNumber = Telephones.MobileTelephoneNumber;
                contact.PrimaryFaxNumber = ElectronicAddresses.BusinessFax.FaxNumber;
                contact.PersonalHomePage = PersonalInfo.BusinessHomePage;
                MapiContactPhysicalAddress work = PhysicalAddresses.WorkAddress, home = PhysicalAddresses.HomeAddress;
                contact.Work = new MsgKit.ContactWork { Street = work.Street, City = work.City, PostalCode = work.PostalCode, Country = work.Country, TelephoneNumber = Telephones.BusinessTelephoneNumber };
                contact.Business = new MsgKit.ContactBusiness { Street = work.Street, City = work.City, State = work.StateOrProvince, PostalCode = work.PostalCode, Country = work.Country, TelephoneNumber = Telephones.BusinessTelephoneNumber, FaxNumber = ElectronicAddresses.BusinessFax.FaxNumber, HomePage = PersonalInfo.BusinessHomePage };
                contact.Home = new MsgKit.ContactHome { Street = home.Street, City = home.City, State = home.StateOrProvince, PostalCode = home.PostalCode, Country = home.Country, TelephoneNumber = Telephones.HomeTelephoneNumber, FaxNumber = ElectronicAddresses.HomeFax.FaxNumber };
                // This stub puts the categories into the MSG body as text. Aspose.Email's
                // MapiContact keeps them as a property of the saved message instead. Only Email1
                // is written to the MSG, so Email2 appears only in the vCard.
                contact.BodyText = Categories == null ? string.Empty : "Categories: " + string.Join(", ", Categories);
                contact.Save(path);
            }
        }
    }

    /// <summary>The name fields of a contact.</summary>
    public class MapiContactNamePropertySet
    {
        public string DisplayName { get; set; }

        public string GivenName { get; set; }

        public string MiddleName { get; set; }

        public string Surname { get; set; }
    }

    /// <summary>The job fields of a contact.</summary>
    public class MapiContactProfessionalPropertySet
    {
        public string Title { get; set; }

        public string CompanyName { get; set; }

        public string DepartmentName { get; set; }
    }

    /// <summary>The phone numbers of a contact.</summary>
    public class MapiContactTelephonePropertySet
    {
        public string MobileTelephoneNumber { get; set; }

        public string BusinessTelephoneNumber { get; set; }

        public string HomeTelephoneNumber { get; set; }
    }

    /// <summary>The work and home postal addresses of a contact.</summary>
    public class MapiContactPhysicalAddressPropertySet
    {
        public MapiContactPhysicalAddressPropertySet()
        {
            WorkAddress = new MapiContactPhysicalAddress();
            HomeAddress = new MapiContactPhysicalAddress();
        }

        public MapiContactPhysicalAddress WorkAddress { get; private set; }

        public MapiContactPhysicalAddress HomeAddress { get; private set; }
    }

    /// <summary>One postal address.</summary>
    public class MapiContactPhysicalAddress
    {
        public string Street { get; set; }

        public string City { get; set; }

        public string StateOrProvince { get; set; }

        public string PostalCode { get; set; }

        public string Country { get; set; }
    }

    /// <summary>The e-mail addresses and fax numbers of a contact.</summary>
    public class MapiContactElectronicAddressPropertySet
    {
        public MapiContactElectronicAddressPropertySet()
        {
            Email1 = new MapiContactElectronicAddress();
            Email2 = new MapiContactElectronicAddress();
            BusinessFax = new MapiContactElectronicAddress();
            HomeFax = new MapiContactElectronicAddress();
        }

        public MapiContactElectronicAddress Email1 { get; set; }

        public MapiContactElectronicAddress Email2 { get; private set; }

        public MapiContactElectronicAddress BusinessFax { get; private set; }

        public MapiContactElectronicAddress HomeFax { get; private set; }
    }

    /// <summary>One e-mail address or fax number; a string converts to an e-mail address.</summary>
    public class MapiContactElectronicAddress
    {
        public string EmailAddress { get; private set; }

        public string FaxNumber { get; set; }

        public static implicit operator MapiContactElectronicAddress(string emailAddress)
        {
            return new MapiContactElectronicAddress { EmailAddress = emailAddress };
        }
    }

    /// <summary>The personal fields of a contact.</summary>
    public class MapiContactPersonalInfoPropertySet
    {
        public string BusinessHomePage { get; set; }
    }
}

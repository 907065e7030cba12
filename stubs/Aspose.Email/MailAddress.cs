// Stand-in for Aspose.Email's MailAddress and MailAddressCollection: a small working replacement
// that parses addresses with MimeKit.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using MimeKit;

namespace Aspose.Email
{
    /// <summary>One mail address: a display name and an addr-spec.</summary>
    public class MailAddress
    {
        internal MailAddress(string displayName, string address)
        {
            DisplayName = displayName ?? string.Empty;
            Address = address ?? string.Empty;
        }

        public string DisplayName { get; private set; }

        public string Address { get; private set; }

        /// <summary>Parses "a@b", "Name &lt;a@b&gt;" or "\"Name\" &lt;a@b&gt;"; text without an addr-spec throws FormatException.</summary>
        public static implicit operator MailAddress(string text)
        {
            MailAddress address = TryParse(text);
            if (address == null || address.Address.Length == 0)
                throw new FormatException("Not a mail address: " + text);
            return address;
        }

        /// <summary>An address, or a name-only entry (empty Address) for text with no '@'; null for blank text.</summary>
        internal static MailAddress TryParse(string text)
        {
            text = (text ?? string.Empty).Trim();
            if (text.Length == 0) return null;
            MailboxAddress mailbox;
            if (text.Contains("@") && MailboxAddress.TryParse(text, out mailbox) && IsAddrSpec(mailbox.Address))
                return new MailAddress(mailbox.Name, mailbox.Address);
            return new MailAddress(text.Trim('"', ' '), string.Empty);
        }

        private static bool IsAddrSpec(string address)
        {
            int at = address.LastIndexOf('@');
            return at > 0 && at < address.Length - 1 && address.IndexOf(' ') < 0;
        }

        internal InternetAddress ToMime()
        {
            if (Address.Length == 0) return new GroupAddress(DisplayName);
            return new MailboxAddress(DisplayName, Address);
        }

        public override string ToString()
        {
            if (DisplayName.Length == 0) return Address;
            if (Address.Length == 0) return DisplayName;
            return DisplayName + " <" + Address + ">";
        }
    }

    /// <summary>A list of recipients; a string of items separated by ';' or ',' converts to it.</summary>
    public class MailAddressCollection : Collection<MailAddress>
    {
        /// <summary>Splits on ';' and ',' outside quotes and angle brackets; items without '@' are kept as names.</summary>
        public static implicit operator MailAddressCollection(string text)
        {
            MailAddressCollection list = new MailAddressCollection();
            StringBuilder item = new StringBuilder();
            bool quoted = false, angled = false;
            foreach (char c in (text ?? string.Empty) + ";")
            {
                if (c == '"') quoted = !quoted;
                else if (c == '<' && !quoted) angled = true;
                else if (c == '>' && !quoted) angled = false;
                if ((c == ';' || c == ',') && !quoted && !angled)
                {
                    MailAddress address = MailAddress.TryParse(item.ToString());
                    if (address != null) list.Add(address);
                    item.Clear();
                }
                else item.Append(c);
            }
            return list;
        }

        internal string JoinNames()
        {
            return string.Join("; ", this.Select(a => a.DisplayName.Length > 0 ? a.DisplayName : a.Address));
        }

        public override string ToString()
        {
            return string.Join(", ", this.Select(a => a.ToString()));
        }
    }
}

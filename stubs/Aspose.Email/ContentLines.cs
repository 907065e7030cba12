// Stand-in for the vCard and iCalendar writers of Aspose.Email: the content-line text (escaping and
// folding, RFC 2425 / RFC 5545) that MapiContact and MapiCalendar write by hand.
using System.Text;

namespace Aspose.Email.Mapi
{
    internal sealed class ContentLines
    {
        private readonly StringBuilder text = new StringBuilder();

        /// <summary>Adds "NAME:value" with value escaped; nothing when value is empty.</summary>
        public void Add(string name, string value)
        {
            if (!string.IsNullOrEmpty(value)) AddRaw(name, Escape(value));
        }

        /// <summary>Adds a structured value: the parts escaped and joined with ';'; nothing when all are empty.</summary>
        public void AddParts(string name, params string[] parts)
        {
            bool any = false;
            for (int i = 0; i < parts.Length; i++)
            {
                any |= !string.IsNullOrEmpty(parts[i]);
                parts[i] = Escape(parts[i]);
            }
            if (any) AddRaw(name, string.Join(";", parts));
        }

        /// <summary>Adds a line as given, folded so that no line exceeds 75 octets.</summary>
        public void AddRaw(string name, string value)
        {
            string line = name + ":" + value;
            int octets = 0;
            foreach (char c in line)
            {
                int size = Encoding.UTF8.GetByteCount(c.ToString());
                if (octets + size > 75 && !char.IsLowSurrogate(c))
                {
                    text.Append("\r\n ");
                    octets = 1;
                }
                text.Append(c);
                octets += size;
            }
            text.Append("\r\n");
        }

        public override string ToString()
        {
            return text.ToString();
        }

        internal static string Escape(string value)
        {
            return (value ?? string.Empty).Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,").Replace("\r\n", "\\n").Replace("\n", "\\n").Replace("\r", "\\n");
        }
    }
}

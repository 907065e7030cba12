// Stand-in for Aspose.Email's MapiCalendar and AppointmentSaveFormat: a small working replacement
// that writes iCalendar text by hand and Outlook MSG through MsgKit.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Aspose.Email.Calendar;

namespace Aspose.Email.Calendar
{
    /// <summary>File format of MapiCalendar.Save.</summary>
    public enum AppointmentSaveFormat
    {
        Ics,
        Msg
    }
}

namespace Aspose.Email.Mapi
{
    /// <summary>An appointment: start, end, subject and body.</summary>
    public class MapiCalendar
    {
        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }

        /// <summary>Html when the body is HTML markup, else PlainText.</summary>
        public BodyContentType BodyType
        {
            get { return Body != null && Regex.IsMatch(Body, @"<(html|body|div|p|br|span|table)\b", RegexOptions.IgnoreCase) ? BodyContentType.Html : BodyContentType.PlainText; }
        }

        /// <summary>The body when it is HTML, else null.</summary>
        public string BodyHtml
        {
            get { return BodyType == BodyContentType.Html ? Body : null; }
        }

        /// <summary>
        /// Save writes only the start, end, subject and body, both to the MSG and to the iCalendar
        /// text. Aspose.Email's MapiCalendar also carries a location, an organizer and attendees,
        /// which this stub neither holds nor writes.
        /// </summary>
        public void Save(string path, AppointmentSaveFormat format)
        {
            if (format == AppointmentSaveFormat.Msg) SaveMsg(path);
            else File.WriteAllText(path, ToICalendar(), new UTF8Encoding(false));
        }

        /// <summary>A VCALENDAR holding one VEVENT with the current values, times in UTC.</summary>
        internal string ToICalendar()
        {
            ContentLines lines = new ContentLines();
            lines.AddRaw("BEGIN", "VCALENDAR");
            lines.AddRaw("VERSION", "2.0");
            lines.AddRaw("PRODID", "-//NsfToPstConvertor//Calendar//EN");
            lines.AddRaw("BEGIN", "VEVENT");
            lines.AddRaw("UID", Guid.NewGuid().ToString());
            lines.AddRaw("DTSTAMP", UtcText(DateTime.UtcNow));
            lines.AddRaw("DTSTART", UtcText(StartDate));
            lines.AddRaw("DTEND", UtcText(EndDate < StartDate ? StartDate : EndDate));
            lines.Add("SUMMARY", Subject);
            lines.Add("DESCRIPTION", BodyType == BodyContentType.Html ? MailComposer.HtmlToText(Body) : Body);
            lines.AddRaw("END", "VEVENT");
            lines.AddRaw("END", "VCALENDAR");
            return lines.ToString();
        }

        private void SaveMsg(string path)
        {
            using (MsgKit.Appointment appointment = new MsgKit.Appointment(MailComposer.MsgSender(null), Subject ?? string.Empty, false))
            {
                appointment.MeetingStart = StartDate;
                appointment.MeetingEnd = EndDate < StartDate ? StartDate : EndDate;
                appointment.BodyText = BodyType == BodyContentType.Html ? MailComposer.HtmlToText(Body) : Body ?? string.Empty;
                if (BodyType == BodyContentType.Html) appointment.BodyHtml = Body;
                appointment.Save(path);
            }
        }

        private static string UtcText(DateTime time)
        {
            if (time.Kind != DateTimeKind.Utc) time = time.ToUniversalTime();
            return time.ToString("yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture);
        }
    }
}

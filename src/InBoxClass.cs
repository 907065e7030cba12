/*
 * Plain data holder that pairs a Serial string with a Subject string, with no logic of its own.
 */
namespace NsfToPstConvertor
{
    public class InBoxClass
    {
        public string Serial { get; set; }

        public string Subject { get; set; }
    }
}

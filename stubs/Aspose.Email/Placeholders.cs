// Stand-in for namespaces of Aspose.Email that the program imports but takes no type from
// (Aspose.Email.Mail, Aspose.Email.Manipulation, Aspose.Email.Outlook.Pst): one empty public type
// each, so that the namespace exists in this assembly.
namespace Aspose.Email.Mail
{
    /// <summary>Placeholder that makes the namespace exist.</summary>
    public static class MailNamespace
    {
    }
}

namespace Aspose.Email.Manipulation
{
    /// <summary>Placeholder that makes the namespace exist.</summary>
    public static class ManipulationNamespace
    {
    }
}

namespace Aspose.Email.Outlook.Pst
{
    /// <summary>Placeholder that makes the namespace exist.</summary>
    public static class OutlookPstNamespace
    {
    }
}

// Stand-in for Microsoft.Office.Interop.Outlook, a package not served here (and Outlook, the host
// program, is not installed): only the members the program calls. Starting Outlook fails as it does
// where Outlook is missing, so the callers take their fallback (saving the PDF).
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlItemType
    {
        olMailItem = 0
    }

    public interface Attachments
    {
        object Add(object Source, object Type, object Position, object DisplayName);
    }

    public interface _MailItem
    {
        Attachments Attachments { get; }

        string Subject { get; set; }

        void Display(object Modal);
    }

    public class Application
    {
        /// <summary>Fails: Outlook is not available here.</summary>
        public Application()
        {
            throw new COMException("Outlook is not available on this computer.");
        }

        public object CreateItem(OlItemType ItemType)
        {
            throw new COMException("Outlook is not available on this computer.");
        }
    }
}

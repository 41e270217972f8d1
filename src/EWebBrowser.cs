/*
 * Derives from the WinForms WebBrowser control without adding any members; the constructor does
 * nothing.
 */
using System.Windows.Forms;
using System.Security;
using System.Security.Permissions;

namespace dalretix
{
    public class EWebBrowser : WebBrowser
    {
        public EWebBrowser()
        {

        }
    
    }
}

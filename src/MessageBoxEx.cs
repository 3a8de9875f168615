/*
 * Shows a modal error box with an OK button, titled with appname from a new AppConfig.
 */
using System.Windows.Forms;

namespace PelriRia
{
    class MessageBoxEx
    {
        public static DialogResult ShowError(IWin32Window owner, string text)
        {
            return MessageBox.Show(owner, text, new AppConfig().appname, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}

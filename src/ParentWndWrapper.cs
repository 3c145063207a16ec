/*
 * Wraps a raw window handle as an IWin32Window so it can be passed as the owner of a WinForms
 * dialog.
 */
using System.Windows.Forms;

namespace DXScreensaver
{
    public class ParentWndWrapper : IWin32Window
    {
        private System.IntPtr m_Handle = default(System.IntPtr);

        public ParentWndWrapper(System.IntPtr pParent)
        {
            m_Handle = pParent;
        }

        public System.IntPtr Handle
        {
            get
            {
                return m_Handle;
            }
        }
    }
}

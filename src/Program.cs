using System;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;


namespace DXScreensaver
{
	/// <summary>
	/// Contains the program entry point
	/// </summary>
	static class Program
	{
		/// <summary>
		/// Program Entry Point. See code for exact details.
		/// </summary>
        static void Main(string[] args)
        {
            // Any exception ends the program silently, including a missing second argument or a
            // non-numeric handle.
            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                // An argument shorter than two characters makes Substring throw, which the catch
                // below swallows.
                if (args.Length > 0)
                {
                    // Forward the arg parsing by first 2 characters all lowercase!

                    string command = args[0].ToLower(CultureInfo.InvariantCulture).Trim().Substring(0, 2);
                    switch (command)
                    {
                        case "/c": // config

                            ShowOptions(GetConfHwnd(args[0]));
                            break;

                        case "/p": // preview

                            // The preview handle comes as a separate argument, as in "/p 123456",
                            // unlike the "/c:" form.
                            string hwndPreview = args[1];
                            IntPtr hwndParent = (IntPtr)int.Parse(hwndPreview);

                            ShowPreview(hwndParent);
                            break;

                        case "/s": // screensaver

                            ShowScreenSaver();
                            break;

                        default:

                            MessageBox.Show(
                                "Invalid command line argument :" + command, "Invalid Command Line Argument",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                            break;
                    }
                }
                else
                {
                    ShowScreenSaver();
                }
            }
            catch (Exception)
            {
            }
		}

        static IntPtr GetConfHwnd(string arg)
        {
            // /c:123456, or a bare /c (as when Configure is chosen on the desktop), which has no
            // owner window.
            if (arg.Length <= 3) return IntPtr.Zero;

            string strHwnd = arg.Substring(3); // Skip "/c:"
            // "/c:123456" yields handle 123456.
            IntPtr hwnd = (IntPtr)int.Parse(strHwnd);

            return hwnd;
        }

        /// <summary>
        /// Shows a live preview in the given parent control
        /// </summary>
        /// <param name="hwnd">A window to hook the screensaver into</param>
        static void ShowPreview(System.IntPtr hwnd)
        {
            using (Screensaver screensaver = new Screensaver(hwnd))
            {
                screensaver.Run();
            }
        }

        /// <summary>
        /// Shows the options form.
        /// </summary>
        /// <param name="parent">Window handle passed on the command line</param>
        static void ShowOptions(System.IntPtr parent)
        {
            // This is a sub window of the common dialog... wer'e missing a window level to the top level window
            parent = DXScreensaver.Screensaver.Natives.GetParent(parent);
            SettingsForm fm = new SettingsForm(parent);

            // The dialog is owned by the parent's parent, so it is modal to the enclosing
            // top-level window rather than its sub window.
            ParentWndWrapper wrapper = new ParentWndWrapper(parent);
            fm.ShowDialog(wrapper);
        }

        /// <summary>
        /// Shows the screensaver.
        /// </summary>
        static void ShowScreenSaver()
        {
            using (Screensaver screensaver = new Screensaver())
            {
                screensaver.Run();
            }
        }
	}
}

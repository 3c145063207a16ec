// Stand-in for the host that starts a screensaver on Windows, the Screen Saver Settings dialog:
// its small preview screen runs "scr /p <hwnd>" and its Settings button "scr /c:<hwnd>", each
// with a window of its own. Closing it first hides the preview window, as Windows does, so that
// the preview ends by itself; so does its Close button, for a display with no window manager.
// Usage: ScreenSaverHost.exe <path to DXScreensaver.exe>
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

static class ScreenSaverHost
{
    static string saver;

    static Process Start(string arguments)
    {
        // Under Mono a .NET program is started through mono.
        bool mono = Type.GetType("Mono.Runtime") != null;
        return Process.Start(mono ? "mono" : saver, mono ? "\"" + saver + "\" " + arguments : arguments);
    }

    [STAThread]
    static void Main(string[] args)
    {
        saver = args.Length > 0 ? args[0] : "DXScreensaver.exe";
        Form form = new Form { Text = "Screen Saver Settings", ClientSize = new Size(340, 290) };
        Panel preview = new Panel { Bounds = new Rectangle(10, 10, 320, 240), BackColor = Color.Black };
        Button settings = new Button { Text = "Settings", Bounds = new Rectangle(170, 258, 75, 24) };
        Button close = new Button { Text = "Close", Bounds = new Rectangle(255, 258, 75, 24) };
        form.Controls.Add(preview);
        form.Controls.Add(settings);
        form.Controls.Add(close);
        form.CancelButton = close;
        close.Click += delegate { form.Close(); };

        Process previewProcess = null;
        form.Shown += delegate { previewProcess = Start("/p " + preview.Handle); };
        settings.Click += delegate { Start("/c:" + settings.Handle); };
        form.FormClosing += delegate
        {
            preview.Hide();
            if (previewProcess != null)
                while (!previewProcess.WaitForExit(50))
                    Application.DoEvents();
        };
        Application.Run(form);
    }
}

/*
 * Appends each line, prefixed with the local time, to a log file whose path is built from the
 * current user name.
 */
using System;
using System.IO;

namespace DXScreensaver
{
    static class Logger
    {
        private static string FileName = @"c:\users\" + System.Environment.UserName + "\\" + @"screensaver.log";

        public static void Log(string line)
        {
            // Passing true opens the file in append mode, so earlier entries are kept.
            TextWriter writer = new StreamWriter(FileName, true);

            writer.WriteLine(DateTime.Now + ": " + line);
            writer.Close();
        }

    }
}

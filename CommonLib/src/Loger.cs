/*
 * Static logging helpers that send a message to debug output, a message box, or a text file in the
 * application's isolated storage. Each channel has a public static switch; overloads without a
 * flag read that switch, and overloads with one use the flag instead. Shorter overloads fill in
 * the default tag or file name and forward to the full form. These settings are shared
 * process-wide, so changing one affects every caller.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;

namespace CommonLib
{
    public class Loger
    {

        public static bool isPrintOutPut = true;
        public static bool isShowMessageBox = true;
        public static bool isWriteFile = true;
        public static string defaultFileName = "logs.txt";
        public static string tag = "LogUtils";


        public static void printWithOutPut(string message)
        {
            printWithOutPut(isPrintOutPut, tag, message);
        }

        /// <summary>
        /// The tag parameter hides the static field here, so the caller's tag is printed, but the
        /// on/off switch still comes from isPrintOutPut.
        /// </summary>
        public static void printWithOutPut(string tag, string message)
        {
            printWithOutPut(isPrintOutPut, tag, message);
        }

        public static void printWithOutPut(bool flag, string tag, string message)
        {
            if (flag)
            {
                // With the default tag, a line looks like "LogUtils : started".
                System.Diagnostics.Debug.WriteLine(tag + " : " + message);
            }

        }

        public static void showMessageBox(string message)
        {
            showMessageBox(isShowMessageBox, message);
        }

        public static void showMessageBox(bool flag, string message)
        {
            if (flag)
            {
                MessageBox.Show(message);
            }

        }

        public static void writeWithFile(string message)
        {
            writeWithFile(isWriteFile, defaultFileName, message);
        }

        public static void writeWithFile(string fileName, string message)
        {
            writeWithFile(isWriteFile, fileName, message);
        }
        /// <summary>
        /// Here flag replaces isWriteFile as the switch, while the file name stays defaultFileName.
        /// </summary>
        public static void writeWithFile(bool flag, string message)
        {
            writeWithFile(flag, defaultFileName, message);
        }

        public static void writeWithFile(bool flag, string fileName, string message)
        {
            if (!flag) return;
            // Each call opens and disposes the store, so no file handle is kept between messages.
            using (var isf = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // The first entry is written with no leading newline; appends add one first, so
                // each entry starts on its own line.
                if (!isf.FileExists(fileName))
                {
                    using (var isoStream = isf.CreateFile(fileName))
                    {
                        StreamWriter writer = new StreamWriter(isoStream);
                        // Entries record only the time of day, not the date, followed by a dashed
                        // separator and the message.
                        writer.Write(
                             string.Format("{0} -------------  ", DateTime.Now.ToLongTimeString()));
                        writer.Write(message);
                        writer.Close();
                    }
                }
                else
                {
                    using (var isoStream = isf.OpenFile(fileName, FileMode.Append))
                    {
                        StreamWriter writer = new StreamWriter(isoStream);
                        writer
                            .Write(string.Format("\n{0} -------------  ",
                                                 DateTime.Now.ToLongTimeString()));
                        writer.Write(message);
                        writer.Close();
                    }

                }
            }
        }

    }
}

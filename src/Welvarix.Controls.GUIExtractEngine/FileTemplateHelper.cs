/*
 * Splits backslash-separated paths at the last backslash into a folder part (which keeps its
 * trailing backslash) and a file name, and splits a name into a trimmed base and a lower-cased
 * extension.
 */
using System;
using System.IO;

namespace Welvarix.Controls.GUIExtractEngineLibrary
{
    public class FileTemplateHelper
    {
        public static string GetFileName(string fullPath)
        {
            // If there is no backslash, LastIndexOf returns -1 and seat becomes 0, so the whole
            // path is returned; for "C:\a\b.txt" seat is 5 and the result is "b.txt".
            int seat = fullPath.LastIndexOf('\\')+1;
            int length = fullPath.Length;
            return fullPath.Substring(seat, length - seat);
        }

        public static string GetSrcFilePath(string fullPath)
        {
            int seat = fullPath.LastIndexOf('\\') + 1;
            return fullPath.Substring(0, seat);
        }

        public static string[] SplitFileExtension(string fullName)
        {
            string[] item = new string[2];
            string extension = Path.GetExtension(fullName);
            string fileExtension = extension.ToLower();
            // For "Report.DOCX" the result is {"Report", ".docx"}; with no extension, item[1] is
            // an empty string.
            string fileName = fullName.Substring(0, fullName.Length - extension.Length).Trim();
            item[0] = fileName;
            item[1] = fileExtension;
            return item;
        }
    }
}

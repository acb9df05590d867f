/*
 * Deletes an isolated-storage directory and everything under it. It goes depth-first into each
 * subdirectory, then deletes the files at this level, then removes the directory itself.
 */
using System;
using System.IO.IsolatedStorage;

namespace CommonLib
{
    public class IsolatedStorageHelper
    {
        public static void rmDirAll(string path, IsolatedStorageFile isf)
        {

            string pattern = path + "/" + "*";
            String[] dirs = isf.GetDirectoryNames(pattern);
            for (int i = 0; i < dirs.Length; i++)
            {
                // Names come back bare, so "a" plus "b" gives "a/b".
                string newPath = path + "/" + dirs[i];
                rmDirAll(newPath, isf);
            }
            String[] files = isf.GetFileNames(pattern);
            for (int i = 0; i < files.Length; i++)
            {
                string file = path + "/" + files[i];
                isf.DeleteFile(file);
            }
            // By this point the recursive calls and the file loop have emptied the directory, so
            // only it remains to remove.
            isf.DeleteDirectory(path);
        }
    }
}

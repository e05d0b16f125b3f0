/*
 * Static helpers that write a whole string to, or read it from, a named file in the user's
 * isolated storage for this assembly.
 */
using System.IO.IsolatedStorage;
using System.IO;

namespace Construction
{
    /// <summary>
    /// A wrapper to save/load game data
    /// </summary>
    public class Storage
    {
        public static void SaveData(string data, string fileName)
        {
            using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                // FileMode.Create replaces any existing file, so each save overwrites the old
                // content.
                using (IsolatedStorageFileStream stream =  new IsolatedStorageFileStream(fileName,FileMode.Create,storage))
                {
                    using (StreamWriter writer = new StreamWriter(stream))
                    {
                        writer.Write(data);
                        writer.Close();
                    }
                }
            }
        }
        public static string LoadData(string fileName)
        {
            string data = string.Empty;
            using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                // FileMode.Open throws if the file is missing; LoadBestTimes catches that.
                using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(fileName, FileMode.Open, storage))
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        string line= string.Empty;
                        // Lines are joined without their line breaks, so a file holding "a" and
                        // "b" on two lines returns "ab".
                        while ((line = reader.ReadLine()) != null)
                            data += line;
                    }
                }
            }
            return data;

        }
    }
}

/*
 * Loads a text file whole, either as one string or as a list of lines, each call opening its own
 * StreamReader and disposing it before returning.
 */
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace DalsaLia.Utils
{
    public static class FileUtils
    {
        public static string ReadFileString(string path)
        {
            // Encoding.Default varies by platform and runtime.
            return ReadFileString(path, Encoding.Default);
        }

        public static string ReadFileString(string path, Encoding encoding)
        {
            using (StreamReader sr = new StreamReader(path, encoding))
            {
                return sr.ReadToEnd();
            }
        }

        public static List<string> ReadFileStringList(string path, Encoding encoding)
        {
            using (StreamReader sr = new StreamReader(path, encoding))
            {
                List<string> list = new List<string>();
                // Peek returns -1 at end of stream, so an empty file gives an empty list.
                while (sr.Peek() >= 0 ) 
                {
                    list.Add(sr.ReadLine());
                }
                return list;
            }
        }
    }
}

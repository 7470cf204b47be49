using System;
using System.Collections.Generic;
using System.IO;

namespace VelraVio
{
    public static class Functions
    {
        private static FileStream instanceLock;

        /// <summary>
        /// True when another process of this program holds the lock on VelraVio.lock in the temp
        /// folder. Otherwise this process takes the lock and keeps it until it ends.
        /// </summary>
        public static bool IsAlreadyRunning()
        {
            try
            {
                instanceLock = new FileStream(Path.Combine(Path.GetTempPath(), "VelraVio.lock"),
                    FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                instanceLock.Lock(0, 1);
                return false;
            }
            catch (IOException)
            {
                return true;
            }
        }

        /// <summary>
        /// Splits text into lines of at most size1 characters for the first and size2 for the
        /// rest, breaking at the last space that fits and cutting a word longer than the line.
        /// Only the spaces lines are broken at are dropped.
        /// </summary>
        public static List<String> PrepareTextWithDiferentSizes(String text, int size1, int size2)
        {
            var lines = new List<String>();
            var size = size1;

            while (text.Length > size)
            {
                var space = text.LastIndexOf(' ', size);
                if (space > 0)
                {
                    lines.Add(text.Substring(0, space));
                    text = text.Substring(space + 1);
                }
                else
                {
                    lines.Add(text.Substring(0, size));
                    text = text.Substring(size);
                }
                size = size2;
            }

            if (text.Length > 0)
            {
                lines.Add(text);
            }
            return lines;
        }
    }
}

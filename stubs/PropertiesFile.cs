// Stand-in for EpLibrary's PropertiesFile, which no package registry serves: the members Config
// calls, over a plain key=value text file, one property a line.
using System;
using System.Collections.Generic;
using System.IO;

namespace EpLibrary.cs
{
    public class PropertiesFile
    {
        private readonly Dictionary<String, String> properties = new Dictionary<String, String>();

        public bool LoadFromFile(String path)
        {
            String[] lines;
            try
            {
                lines = File.ReadAllLines(path);
            }
            catch (Exception)
            {
                return false;
            }

            properties.Clear();
            foreach (String line in lines)
            {
                int equals = line.IndexOf('=');
                if (equals > 0)
                {
                    properties[line.Substring(0, equals)] = line.Substring(equals + 1);
                }
            }
            return true;
        }

        /// <summary>
        /// Throws KeyNotFoundException for a key the file does not hold.
        /// </summary>
        public String GetProperty(String key)
        {
            return properties[key];
        }

        public void AddProperty(String key, String value)
        {
            if (!properties.ContainsKey(key))
            {
                properties.Add(key, value);
            }
        }

        public void SetProperty(String key, String value)
        {
            properties[key] = value;
        }

        public void SaveToFile(String path)
        {
            var lines = new List<String>();
            foreach (var property in properties)
            {
                lines.Add(property.Key + "=" + property.Value);
            }
            File.WriteAllLines(path, lines);
        }
    }
}

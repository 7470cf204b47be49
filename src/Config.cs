/*
 * Keeps five settings (server URL, API token, printer name, printer model and printer column
 * count) in a properties file and mirrors them into static properties. Constructing a Config loads
 * the file, writing a default one first if loading fails. LoadConfig copies the file values into
 * the statics, using built-in defaults for keys whose lookup throws. SaveConfig writes the statics
 * back and saves the file. The expected order is construct, LoadConfig, change the statics, then
 * SaveConfig.
 */
using System;
using EpLibrary.cs;

namespace VelraVio
{
    public class Config
    {
        public enum CONFIG_KEYS
        {
            SERVERURL_KEY,
            TOKEN_KEY,
            PRINTER_NAME_KEY,
            PRINTER_MODEL_KEY,
            PRINTER_COLS_KEY
        }

        private const String config_file = "misaro.cfg";
        private const String crypt_key = "CRYPT_KEY_HERE__";

        /// <summary>
        /// These statics are shared by every Config instance, so any instance's LoadConfig
        /// overwrites them for the whole program.
        /// </summary>
        public static String _api_token { get; set; }
        public static String _server_url { get; set; }
        public static String _printer_name { get; set; }
        public static String _printer_model{ get; set; }
        public static int _printer_cols { get; set; }

        private PropertiesFile config = new PropertiesFile();

        public Config()
        {
            // On a failed load, a default file is written and loaded again; the result of that
            // second load is not checked.
            if (!config.LoadFromFile(config_file))
            {
                CreateDefaultFile();
                config.LoadFromFile(config_file);
            }
        }

        private void CreateDefaultFile()
        {
            System.Console.WriteLine("CREATING CONFIG FILE !!!");
            config.AddProperty(CONFIG_KEYS.SERVERURL_KEY.ToString(), "");
            config.AddProperty(CONFIG_KEYS.TOKEN_KEY.ToString(), "");
            config.AddProperty(CONFIG_KEYS.PRINTER_NAME_KEY.ToString(), "");
            config.AddProperty(CONFIG_KEYS.PRINTER_MODEL_KEY.ToString(), "");
            // The column default of 42 matches the value GetDefaultValue returns for this key.
            config.AddProperty(CONFIG_KEYS.PRINTER_COLS_KEY.ToString(), "42");
            config.SaveToFile(config_file);
        }

        public String GetDefaultValue(CONFIG_KEYS key)
        {
            String ret_val = "";

            if (key == CONFIG_KEYS.SERVERURL_KEY)
            {
                ret_val = "";
            }
            else if (key == CONFIG_KEYS.TOKEN_KEY)
            {
                ret_val = "";
            }
            else if (key == CONFIG_KEYS.PRINTER_NAME_KEY)
            {
                ret_val = "";
            }
            else if (key == CONFIG_KEYS.PRINTER_MODEL_KEY)
            {
                ret_val = "";
            }
            else if (key == CONFIG_KEYS.PRINTER_COLS_KEY)
            {
                ret_val = "42";
            }

            return ret_val;
        }

        public void LoadConfig()
        {
            _server_url =  GetValueForKey(CONFIG_KEYS.SERVERURL_KEY);
            _api_token = GetValueForKey(CONFIG_KEYS.TOKEN_KEY);
            _printer_name = GetValueForKey(CONFIG_KEYS.PRINTER_NAME_KEY);
            _printer_model = GetValueForKey(CONFIG_KEYS.PRINTER_MODEL_KEY);
            // A non-numeric stored value, such as an empty string, makes Convert.ToInt32 throw
            // here.
            _printer_cols= System.Convert.ToInt32(GetValueForKey(CONFIG_KEYS.PRINTER_COLS_KEY));
        }

        /// <summary>
        /// Any exception from the lookup is caught. The key is then added with its default to the
        /// in-memory properties only, and written to disk at the next SaveToFile. For example, a
        /// missing PRINTER_COLS_KEY yields "42".
        /// </summary>
        public String GetValueForKey(CONFIG_KEYS key)
        {
            String ret_val = null;
            try
            {

                ret_val = config.GetProperty(key.ToString());
            }
            catch
            {
                ret_val = GetDefaultValue(key);
                config.AddProperty(key.ToString(), ret_val);
            }

           return ret_val;
        }

        public void SetValueForKey(CONFIG_KEYS key, String value)
        {
            config.SetProperty(key.ToString(), value);
        }

        public void SetValueForKey(String key, String value)
        {
            config.SetProperty(key, value);
        }

        /// <summary>
        /// The file is reloaded from disk first; the key is added only if that load succeeds, and
        /// nothing is saved here.
        /// </summary>
        public Boolean CreateValueForKey(String key, String value)
        {
            if (config.LoadFromFile(config_file))
            {
                config.AddProperty(key, value);
                return true;
            }
            return false;
        }

        public void SaveConfig()
        {
            SetValueForKey(CONFIG_KEYS.SERVERURL_KEY, _server_url);
            SetValueForKey(CONFIG_KEYS.TOKEN_KEY, _api_token);
            SetValueForKey(CONFIG_KEYS.PRINTER_NAME_KEY, _printer_name );
            SetValueForKey(CONFIG_KEYS.PRINTER_MODEL_KEY, _printer_model);
            // The column count is stored as decimal text so LoadConfig can parse it back with
            // Convert.ToInt32.
            SetValueForKey(CONFIG_KEYS.PRINTER_COLS_KEY, _printer_cols.ToString());
            config.SaveToFile(config_file);
        }

       

    }
}

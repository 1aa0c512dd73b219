using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// The library's string table. The English table ships inside the library as the embedded
    /// resource "ValdeTra.Lang.en.json".
    /// </summary>
    public class Lang
    {
        private static Dictionary<string, string> s_English;

        /// <summary>The table values use when they belong to no file.</summary>
        internal static readonly Lang English = new Lang();

        public Lang()
        {
            if (s_English == null)
            {
                using (Stream stream = typeof(Lang).Assembly.GetManifestResourceStream("ValdeTra.Lang.en.json"))
                using (StreamReader reader = new StreamReader(stream))
                {
                    s_English = JsonConvert.DeserializeObject<Dictionary<string, string>>(reader.ReadToEnd());
                }
            }
        }

        /// <summary>
        /// The text of key; a key the table lacks comes back as itself, so a gap shows.
        /// </summary>
        public string ValueForKey(string key)
        {
            string value;
            return s_English.TryGetValue(key, out value) ? value : key;
        }
    }
}

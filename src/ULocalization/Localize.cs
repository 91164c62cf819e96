/*
 * Localized strings, by module. Load reads a module's tables through the loader, which gets
 * "<language>.<format>" (e.g. "English.csv"), and decodes each with the format's decoder ("csv"). The
 * language map turns a language into the one whose table it uses (ChineseSimplified -> Chinese); after
 * the language's own table come the fallbacks' tables, in order, and a key missing from one table is
 * looked up in the next. A table the loader can't find is left out. Values from GetValue are formatted
 * with its arguments; an unknown key logs a warning and reads as the key itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ULocalization
{
    public static class Localize
    {
        public class Module
        {
            readonly List<Collection> _tables;

            internal Module(List<Collection> tables)
            {
                _tables = tables;
            }

            /// <summary>
            /// Null when no table has the key.
            /// </summary>
            public string Get(string key)
            {
                string value;
                foreach (var table in _tables)
                {
                    if (table.TryGetValue(key, out value))
                    {
                        return value;
                    }
                }
                return null;
            }
        }

        static readonly Dictionary<string, Decoder> _decoders = new Dictionary<string, Decoder>
        {
            { "csv", Collection.FromCsv },
        };

        static readonly List<string> _moduleNames = new List<string>();
        static readonly Dictionary<string, Module> _modules = new Dictionary<string, Module>();

        public static void Load(string moduleName, string format, string language, string[] fallbacks, Loader loader,
            Dictionary<string, string> languageMap)
        {
            Decoder decoder;
            if (!_decoders.TryGetValue(format, out decoder))
            {
                throw new ArgumentException("No localization decoder for format " + format);
            }
            var languages = new List<string>();
            foreach (var name in new[] { language }.Concat(fallbacks))
            {
                string mapped;
                var lan = languageMap != null && languageMap.TryGetValue(name, out mapped) ? mapped : name;
                if (!languages.Contains(lan))
                {
                    languages.Add(lan);
                }
            }
            var tables = new List<Collection>();
            foreach (var lan in languages)
            {
                var asset = loader(lan + "." + format);
                if (asset != null)
                {
                    tables.Add(decoder(asset.text));
                }
            }
            if (tables.Count == 0)
            {
                Debug.LogWarningFormat("Localize: no table found for module {0} ({1})", moduleName, string.Join(",", languages.ToArray()));
            }
            _moduleNames.Remove(moduleName);
            _moduleNames.Add(moduleName);
            _modules[moduleName] = new Module(tables);
        }

        public static bool ExistModule(string moduleName)
        {
            return _modules.ContainsKey(moduleName);
        }

        public static Module GetModule(string moduleName)
        {
            return _modules[moduleName];
        }

        public static string GetValueFromModule(string moduleName, string key)
        {
            return ExistModule(moduleName) ? _modules[moduleName].Get(key) : null;
        }

        /// <summary>
        /// Modules are searched in the order they were loaded.
        /// </summary>
        public static bool TryGetValue(string key, out string value, out string moduleName)
        {
            foreach (var name in _moduleNames)
            {
                value = _modules[name].Get(key);
                if (value != null)
                {
                    moduleName = name;
                    return true;
                }
            }
            value = null;
            moduleName = null;
            return false;
        }

        public static string GetValue(string key, params object[] args)
        {
            string value, moduleName;
            if (!TryGetValue(key, out value, out moduleName))
            {
                Debug.LogWarningFormat("Localize: no value for key {0}", key);
                return key;
            }
            return args.Length == 0 ? value : string.Format(value, args);
        }
    }
}

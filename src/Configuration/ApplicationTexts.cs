/*
 * Lookup table of display texts, built from lines of the form category.key:value and grouped by
 * category. Categories are matched without regard to case, keys are lowercased on load and on
 * lookup, and values go through Regex.Unescape. A text that is missing comes back as the string
 * category.key, so a gap shows up on screen instead of causing an error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Jaltedex.CTDS.Configuration {

    public class ApplicationTexts {
        private readonly Dictionary<string, Dictionary<string, string>> textsByCategory; // category / key / value

        public ApplicationTexts(IEnumerable<string> lines) {
            textsByCategory = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            foreach (var line in lines.Where(x => !string.IsNullOrEmpty(x))) {
                // For "errors.Generic:Oops\n", the category is "errors", the key is "generic" and
                // the value is "Oops" followed by a newline. Only the first dot splits the line,
                // so a key may contain further dots.
                var category = line.Split('.')[0];
                Dictionary<string, string> texts;
                if (!textsByCategory.TryGetValue(category, out texts)) {
                    texts = new Dictionary<string, string>();
                    textsByCategory.Add(category, texts);
                }
                var entry = line.Substring(category.Length + 1);
                var splitPosition = entry.IndexOf(':');
                // A line without a dot or a colon, or a key repeated within a category, makes the
                // constructor throw.
                texts.Add(entry.Substring(0, splitPosition).ToLower(), Regex.Unescape(entry.Substring(splitPosition + 1)));
            }
        }

        public static ApplicationTexts FromFile(string file) {
            try {
                var lines = File.ReadAllLines(file);
                return new ApplicationTexts(lines);
            } catch {
                return null;
            }
        }

        public virtual string Get(string category, string key) { // returns key=category.key if not found
            var texts = GetTexts(category);
            string result;
            texts.TryGetValue(key.ToLower(), out result);
            return result ?? (category + '.' + key);
        }

        private Dictionary<string, string> GetTexts(string category) {
            var categoryKey = category.ToLower();
            if (!textsByCategory.ContainsKey(categoryKey)) {
                // An unknown category gives an empty table, so Get falls back to category.key and
                // GetKeys returns nothing.
                return new Dictionary<string, string>();
            }
            return textsByCategory[categoryKey];
        }

        public virtual IEnumerable<string> GetKeys(string category) {
            return GetTexts(category).Keys;
        }
    }

}

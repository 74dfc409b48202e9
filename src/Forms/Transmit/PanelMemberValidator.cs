/*
 * Checks panel-member values by field type. Alphanumeric, numeric and password values must match
 * the field's configured regex, and dates always pass. The regexes are compiled per field id
 * whenever AppConfig is injected, so IsValid only works after the config has been set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Jaltedex.Communication;
using Jaltedex.CTDS.Configuration;
using Microsoft.Practices.Unity;

namespace Jaltedex.CTDS.Forms.Transmit {

    public class PanelMemberValidator {
        private readonly Dictionary<FieldType, Func<string, object, bool>> validators;
        private AppConfig appConfig;
        private Dictionary<string, Regex> patterns;

        public PanelMemberValidator() {
            validators = new Dictionary<FieldType, Func<string, object, bool>> {
                { FieldType.alphanumeric, ValidatePattern },
                { FieldType.numeric, ValidatePattern },
                { FieldType.password, ValidatePattern },
                { FieldType.date, (x, v) => true }
            };
        }

        [Dependency]
        public AppConfig AppConfig {
            // Setting the config recompiles the patterns straight away through Configure.
            set {
                appConfig = value;
                Configure();
            }
        }

        private bool ValidatePattern(string field, object value) {
            var pattern = patterns[field];
            // A field without a pattern accepts any value, empty ones included.
            if (pattern == null) {
                return true;
            }
            var s = (string) value;
            // When a pattern is set, an empty value fails. IsMatch is not anchored, so a pattern
            // of \d+ accepts "a1b" unless the pattern itself uses ^ and $.
            return !string.IsNullOrEmpty(s) && pattern.IsMatch(s);
        }

        public void Configure() {
            // ToDictionary throws if two fields share an id.
            patterns = appConfig.PanelMember.ToDictionary(x => x.Id, x => string.IsNullOrEmpty(x.Pattern) ? null : new Regex(x.Pattern));
        }

        public bool IsValid(PanelMemberField field, object value) {
            // A field type with no validator, or a field id missing from the config, makes the
            // lookup throw KeyNotFoundException.
            return validators[field.Type](field.Id, value);
        }
    }

}

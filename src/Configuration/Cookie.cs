/*
 * XML-serialised store of a member's identifying values: a COOKIE root holding a PANEL_MEMBER list
 * of ITEM entries. It defaults to a cookie.xml file in the common application data folder, under a
 * folder named for the product. GetItemValueFor returns the stored value for a field. It matches
 * the item by id and only accepts a value whose runtime type is the one mapped for the field's
 * type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Jaltedex.Communication;

namespace Jaltedex.CTDS.Configuration
{
    [XmlRoot(ElementName = "COOKIE")]
    public class Cookie : ConfigModel<Cookie>
    {
        /// <summary>
        /// Expected value type per field type. A FieldType missing from this table, such as
        /// password, makes GetItemValueFor throw KeyNotFoundException.
        /// </summary>
        static readonly IDictionary<FieldType, Type> fieldTypes = new Dictionary<FieldType, Type>
                                                                                         {
                                                                                             { FieldType.alphanumeric, typeof(string) },
                                                                                             { FieldType.numeric, typeof(string) },
                                                                                             { FieldType.date, typeof(DateTime) }
                                                                                         };

        public static string DefaultPath { get; set; }

        static Cookie()
        {
            // Resolves to <CommonApplicationData>\<ProductName>\cookie.xml, a folder shared by all
            // users of the machine.
            DefaultPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                       string.Format("{0}\\cookie.xml", CTDSApplication.ProductName));
        }

        public Cookie()
        {
            // Starts empty, so lookups on a fresh cookie return null.
            PanelMember = new List<PanelMemberItem>();
        }

        [XmlArray(ElementName = "PANEL_MEMBER")]
        [XmlArrayItem(ElementName = "ITEM")]
        public List<PanelMemberItem> PanelMember { get; set; }
        
        public object GetItemValueFor(PanelMemberField field)
        {
            var expectedType = fieldTypes[field.Type];
            // A value of the wrong type is ignored, so a string stored for a date field yields
            // null. SingleOrDefault returns null when nothing matches, and throws
            // InvalidOperationException if two items with the field's id both hold the expected
            // type.
            return
                PanelMember.Where(x => x.Id == field.Id && x.Value != null && x.Value.GetType() == expectedType)
                    .Select(x => x.Value)
                    .SingleOrDefault();
        }
    }
}

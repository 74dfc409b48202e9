/*
 * Application settings read from XML with a CONFIG root element, holding the service address,
 * links, panel-member field definitions and service contact details. By default the file sits in
 * the common application data folder, under a folder named after the product. Validate rejects
 * field definitions whose regex does not compile and text fields with a negative maximum length,
 * and reports each one as a CTDSException that carries the field id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Jaltedex.Communication;
using Jaltedex.CTDS.Exceptions;

namespace Jaltedex.CTDS.Configuration {
    public class PanelMemberItem {
        [XmlAttribute("id")] public string Id { get; set; }
        public object Value { get; set; }
    }

    [XmlRoot("CONFIG")]
    public class AppConfig : ConfigModel<AppConfig> {
        /// <summary>
        /// For example, product Panel gives &lt;CommonApplicationData&gt;\Panel\config.xml.
        /// </summary>
        public static string GetDefaultPathFor(string productName) => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), $@"{productName}\config.xml");
        static AppConfig() {
            DefaultPath = GetDefaultPathFor(CTDSApplication.ProductName);
        }

        /// <summary>
        /// Hides the inherited DefaultPath. The static constructor sets it once for this product.
        /// </summary>
        public new static string DefaultPath { get; set; }

        [XmlElement("VERSION")]
        public string Version { get; set; }

        [XmlElement("SERVICE_URL")]
        public string ServiceUrl { get; set; }

        [XmlArray("LINKS")]
        [XmlArrayItem("LINK")]
        public List<Link> Links { get; set; }

        [XmlArray("PANEL_MEMBER")]
        [XmlArrayItem("ITEM")]
        public List<PanelMemberField> PanelMember { get; set; }

        [XmlElement("SERVICE")]
        public ServiceConfig Service { get; set; }


        /// <summary>
        /// XmlSerializer treats a bool named after a property plus Specified as that element's
        /// presence flag: it sets the flag on read and writes the element only when the flag is
        /// true. XmlIgnore keeps the flags themselves out of the XML.
        /// </summary>
        [XmlIgnore]
        public bool ServiceSpecified { get; set; }
        [XmlIgnore]
        public bool PanelMemberSpecified { get; set; }
        [XmlIgnore]
        public bool LinksSpecified { get; set; }
        [XmlIgnore]
        public bool ServiceUrlSpecified { get; set; }
        [XmlIgnore]
        public bool VersionSpecified { get; set; }

        protected override void Validate() {
            foreach (var item in PanelMember) {
                try {
                    if (!string.IsNullOrEmpty(item.Pattern)) {
                        // Matching against an empty string forces the pattern to be parsed, so bad
                        // syntax throws here and is reported with the field id, the pattern and
                        // the parser's message.
                        Regex.Match(string.Empty, item.Pattern);
                    }
                } catch (Exception e) {
                    throw new CTDSException("invalidpattern", item.Id, item.Pattern, e.Message);
                }
                // The maximum length is checked only for text types, so a date field passes
                // whatever value it holds.
                if (item.Type.IsText() && item.MaxLength < 0) {
                    throw new CTDSException("invalidmaxlength", item.Id);
                }
            }
        }
    }

}

/*
 * XML-mapped definition of one panel-member input field, made of an id attribute and caption,
 * type, pattern, save flag and maximum length elements.
 */
using System.Xml.Serialization;
using Jaltedex.Communication;

namespace Jaltedex.CTDS.Configuration
{
    public class PanelMemberField
    {
        [XmlAttribute("id")]
        public string Id { get; set; }

        [XmlElement("CAPTION")]
        public string Caption { get; set; }

        [XmlElement("TYPE")]
        public FieldType Type { get; set; }

        [XmlElement("PATTERN")]
        public string Pattern { get; set; }

        [XmlElement("SAVE")]
        public bool Save { get; set; }

        [XmlElement("MAX_LENGTH")]
        public int MaxLength { get; set; }

        #region Xml
        /// <summary>
        /// XmlSerializer sets each Specified flag when the matching element or attribute is
        /// present, and XmlIgnore keeps the flags from being written as elements themselves.
        /// </summary>
        [XmlIgnore]
        public bool SaveSpecified { get; set; }

        [XmlIgnore]
        public bool TypeSpecified { get; set; }

        [XmlIgnore]
        public bool CaptionSpecified { get; set; }

        [XmlIgnore]
        public bool IdSpecified { get; set; }
        #endregion //Xml

        /// <summary>
        /// A MaxLength of zero or less, including the default when the element is absent, makes
        /// this false.
        /// </summary>
        [XmlIgnore]
        public bool HasMaxLength
        {
            get { return MaxLength > 0; }
        }
    }

}

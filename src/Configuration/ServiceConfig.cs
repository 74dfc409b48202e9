/*
 * Contact details for the service, read from the TITLE, EMAIL and PHONE elements. The Specified
 * flags tell XmlSerializer whether each element was present and whether to write it.
 */
using System.Xml.Serialization;

namespace Jaltedex.CTDS.Configuration {

    public class ServiceConfig {
        [XmlElement("TITLE")]
        public string Title { get; set; }
        [XmlElement("EMAIL")]
        public string Email { get; set; }
        [XmlElement("PHONE")]
        public string Phone { get; set; }

        [XmlIgnore]
        public bool TitleSpecified { get; set; }
        [XmlIgnore]
        public bool EmailSpecified { get; set; }
        [XmlIgnore]
        public bool PhoneSpecified { get; set; }
    }

}

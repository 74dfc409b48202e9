using System.Xml.Serialization;

namespace Jaltedex.CTDS.Configuration {

    public class Link {
        [XmlElement("CAPTION")]
        public string Caption { get; set; }
        [XmlElement("URL")]
        public string Url { get; set; }

        [XmlIgnore]
        public bool CaptionSpecified { get; set; }
        [XmlIgnore]
        public bool UrlSpecified { get; set; }
    }

}

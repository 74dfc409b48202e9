/*
 * Stand-in for Jaltedex.Communication, the wire contract of the transmission web service (CTWS)
 * that the client shares with the service and that can't be had here. Posts and replies are XML
 * written and read by XmlSerializer; the format is this stand-in's own (README.md shows both).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Jaltedex.Communication
{
    public enum ClientActionType
    {
        EmptyClicker,
        GetBarcodes,
        GetPanelDetails,
        GetParameters,
        OpenWeb,
        SetDateTime,
        SetParameters,
        UpdateConfigFile,
        UpdatePanelMember
    }

    public enum ActionStatus
    {
        Succeeded,
        Failed,
        Cancelled
    }

    /// <summary>
    /// The names the config's TYPE elements use.
    /// </summary>
    public enum FieldType
    {
        alphanumeric,
        numeric,
        date,
        password
    }

    public static class FieldTypeExtensions
    {
        public static bool IsText(this FieldType self)
        {
            return self != FieldType.date;
        }
    }

    public class BarcodesData
    {
        public BarcodesData()
        {
        }

        public BarcodesData(string serialized, int count)
        {
            Serialized = serialized;
            Count = count;
        }

        public string Serialized { get; set; }
        public int Count { get; set; }
    }

    /// <summary>
    /// Value is a string or a DateTime.
    /// </summary>
    public class PanelMemberItem
    {
        [XmlAttribute("id")]
        public string Id { get; set; }
        public object Value { get; set; }
    }

    public class Parameter
    {
        public int Number { get; set; }
        public string Value { get; set; }
    }

    public class Error
    {
        public string Type { get; set; }
        public string Message { get; set; }
    }

    public class RequiredAction
    {
        public ClientActionType Action { get; set; }
        public int Points { get; set; }
    }

    public class ActionResult
    {
        public ClientActionType Action { get; set; }
        public ActionStatus Status { get; set; }
    }

    public class PostDataBlob
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(PostDataBlob));

        public string SessionId { get; set; }
        public string ApplicationVersion { get; set; }
        public string ConfigFileVersion { get; set; }
        public BarcodesData BarCodes { get; set; }
        public List<PanelMemberItem> PanelMember { get; set; }
        public List<Parameter> RequestedParameters { get; set; }
        public List<ActionResult> ActionResults { get; set; } = new List<ActionResult>();

        public void WriteTo(Stream stream)
        {
            Serializer.Serialize(stream, this);
        }
    }

    public class ResponseDataBlob
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(ResponseDataBlob));

        public string SessionId { get; set; }
        public int ProgressBarValue { get; set; }
        public List<Error> Errors { get; set; } = new List<Error>();
        [XmlArrayItem("Message")]
        public List<string> Messages { get; set; } = new List<string>();
        public List<RequiredAction> RequiredActions { get; set; } = new List<RequiredAction>();
        [XmlArrayItem("Number")]
        public List<int> GetParameters { get; set; } = new List<int>();
        public List<Parameter> SetParameters { get; set; } = new List<Parameter>();
        public string WebUrl { get; set; }
        public DateTime DateTime { get; set; }
        /// <summary>
        /// The text of a CONFIG document.
        /// </summary>
        public string Config { get; set; }

        public static ResponseDataBlob ReadFrom(Stream stream)
        {
            return (ResponseDataBlob) Serializer.Deserialize(stream);
        }
    }
}

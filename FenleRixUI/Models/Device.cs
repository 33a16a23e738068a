using System.Collections.Generic;
using System.Xml.Serialization;
using FenleRix.Models.Device.Features;

namespace FenleRix.Models.Device
{
    /// <summary>
    /// The settings of one device, globally or for one app profile.
    /// </summary>
    [XmlRoot("Device")]
    public class Device
    {
        [XmlAttribute]
        public uint DeviceId { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlElement("Feature")]
        public List<Feature> Features { get; set; } = new List<Feature>();

        [XmlArrayItem("Parameter")]
        public List<Parameter> AppSettings { get; set; } = new List<Parameter>();
    }

    public enum DeviceFeatureTypes
    {
        CustomGestureButtons = 0x1B04,
        Thumbwheel = 0x2150
    }

    /// <summary>
    /// Colour variants of a device model, by extended id.
    /// </summary>
    public enum ExtendedDevices
    {
        Default,
        Graphite,
        GatesGray,
        White,
        Rose
    }
}

namespace FenleRix.Models.Device.Features
{
    using FenleRix.Models.Assignments;
    using FenleRix.Models.Device.Gestures;

    public class Feature
    {
        [XmlAttribute]
        public int FeatureId { get; set; }

        [XmlElement("ControlId")]
        public List<ControlId> ControlIds { get; set; } = new List<ControlId>();

        [XmlElement("Parameter")]
        public List<Parameter> Parameters { get; set; } = new List<Parameter>();

        [XmlElement("Gesture")]
        public List<Gesture> Gestures { get; set; } = new List<Gesture>();

        public Configuration Configuration { get; set; }
    }

    public class Configuration
    {
        public StandardConfiguration Standard { get; set; }
    }

    public class StandardConfiguration
    {
        public GestureAction ActionGroup { get; set; }
    }

    /// <summary>
    /// A reprogrammable control and its task.
    /// </summary>
    public class ControlId
    {
        [XmlAttribute]
        public uint Id { get; set; }

        /// <summary>
        /// The name of the key's element on the device's page.
        /// </summary>
        [XmlAttribute]
        public string Key { get; set; }

        public Task Task { get; set; }
    }

    public class Parameter
    {
        public Parameter()
        {
        }

        public Parameter(string name, string value)
        {
            Name = name;
            Value = value;
        }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Value { get; set; }

        /// <summary>
        /// The parameter's other attributes, such as minDPI, maxDPI, stepDPI.
        /// </summary>
        [XmlAnyAttribute]
        public System.Xml.XmlAttribute[] OptionalAttributesArray { get; set; }

        [XmlIgnore]
        public IEnumerable<System.Xml.XmlAttribute> OptionalAttributes => OptionalAttributesArray ?? new System.Xml.XmlAttribute[0];
    }
}

namespace FenleRix.Models.Device.Gestures
{
    using FenleRix.Models.Assignments;

    /// <summary>
    /// The action of a gesture, such as the thumbwheel's turn: the group it belongs to and its
    /// task.
    /// </summary>
    public class GestureAction
    {
        [XmlAttribute]
        public string Id { get; set; }

        public Task Task { get; set; }
    }

    /// <summary>
    /// A gesture of feature 0x6501, shown on the point & click tab (UITab 1) or the gestures
    /// tab (UITab 2) as a choice ("select") or a slider ("slider") of its tasks.
    /// </summary>
    public class Gesture
    {
        [XmlAttribute]
        public int UITab { get; set; }

        [XmlAttribute]
        public short Index { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string IdAsHexString { get; set; }

        [XmlAttribute]
        public string Class { get; set; } = "select";

        [XmlAttribute("MinimumOSVersion")]
        public string MinimumOSVersionText { get; set; }

        [XmlAttribute("MaximumOSVersion")]
        public string MaximumOSVersionText { get; set; }

        [XmlIgnore]
        public double? MinimumOSVersion => MinimumOSVersionText == null ? (double?)null : double.Parse(MinimumOSVersionText, System.Globalization.CultureInfo.InvariantCulture);

        [XmlIgnore]
        public double? MaximumOSVersion => MaximumOSVersionText == null ? (double?)null : double.Parse(MaximumOSVersionText, System.Globalization.CultureInfo.InvariantCulture);

        /// <summary>
        /// The task the gesture runs now.
        /// </summary>
        public GestureTask GestureTask { get; set; }

        [XmlElement("Option")]
        public List<GestureTask> Options { get; set; } = new List<GestureTask>();

        public int Id => (int)LanbeTro.Helpers.NumberHelper.ConvertHexStringToUint(IdAsHexString);
    }

    public class GestureTask
    {
        [XmlAttribute]
        public int Id { get; set; }

        [XmlAttribute]
        public string Name { get; set; }
    }
}

/*
 * Reads XML description files into model types and defines the shapes they deserialize into:
 * device page images with their scales, and tutorial video data that ties gestures and tasks to
 * clips and markers. ModelFactory picks the file, and XmlSerializer maps elements and attributes
 * onto the classes below by member name unless an attribute renames them.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace FenleRix.Models
{
    /// <summary>
    /// Reads a description file (name.xml) from the first of the folders that holds it.
    /// </summary>
    public static class ModelFactory<T> where T : class
    {
        public static T CreateModel(string name, params string[] folders)
        {
            // Folders are tried in the order given, and Select is lazy, so File.Exists stops at
            // the first hit; with folders "A" and "B" and only B\name.xml present, B's file is
            // read.
            string file = folders.Select(folder => Path.Combine(folder, name + ".xml")).FirstOrDefault(File.Exists);
            // No folders, or no folder holding the file, gives null rather than an exception.
            if (file == null)
                return null;
            // A malformed file makes Deserialize throw, and nothing here catches it; the stream
            // closes either way.
            using (var reader = File.OpenRead(file))
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }
    }

    /// <summary>
    /// The DPI shift of a mouse, as the device manager reports it.
    /// </summary>
    public class DpiShiftTracking
    {
        public int FeatureId { get; set; }
        public int Value { get; set; }
    }
}

namespace FenleRix.Models.Device.ImgData
{
    /// <summary>
    /// The images of a device's page and their scales.
    /// </summary>
    [XmlRoot("imgdata")]
    public class ImgData
    {
        [XmlAttribute] public double ImgScale { get; set; }
        [XmlAttribute] public double ImgScale2 { get; set; }
        [XmlAttribute] public double ImgScale3 { get; set; }
        [XmlAttribute] public double ImgScale4 { get; set; }
        [XmlAttribute] public double ImgScale7 { get; set; }

        [XmlElement("Image")]
        public List<ImageRef> ImageRefs { get; set; } = new List<ImageRef>();
    }

    public class ImageRef
    {
        [XmlAttribute] public string Key { get; set; }
        [XmlAttribute] public string Filename { get; set; }
    }
}

namespace FenleRix.Models.Device.VideoInfo
{
    /// <summary>
    /// The tutorial video of a device: which clip shows which gesture and task.
    /// </summary>
    [XmlRoot("VideoInfo")]
    public class VideoInfo
    {
        public VideoVersion Version { get; set; } = new VideoVersion();

        /// <summary>
        /// XmlArrayItem nests the entries in a wrapper element named after the property, as in
        /// &lt;Gestures&gt;&lt;Gesture .../&gt;&lt;/Gestures&gt;, and likewise for Markers and
        /// Clips.
        /// </summary>
        [XmlArrayItem("Gesture")]
        public List<Gesture> Gestures { get; set; } = new List<Gesture>();

        [XmlArrayItem("Marker")]
        public List<Marker> Markers { get; set; } = new List<Marker>();

        [XmlArrayItem("Clip")]
        public List<Clip> Clips { get; set; } = new List<Clip>();
    }

    public class VideoVersion
    {
        /// <summary>
        /// Stays 30 when the attribute is omitted, and the initializer on Version keeps that
        /// default even when the element is absent.
        /// </summary>
        [XmlAttribute] public double Framerate { get; set; } = 30;
    }

    /// <summary>
    /// Shares its simple name with the device model's Gesture, so code that uses both must qualify
    /// one, as IDeviceUI.SetVideoInfo does.
    /// </summary>
    public class Gesture
    {
        [XmlAttribute] public string IdAsHexString { get; set; }
        [XmlAttribute] public ushort Clip { get; set; }

        [XmlElement("Task")]
        public List<Task> Tasks { get; set; } = new List<Task>();

        public int Id => (int)LanbeTro.Helpers.NumberHelper.ConvertHexStringToUint(IdAsHexString);
    }

    public class Task
    {
        [XmlAttribute] public int Id { get; set; }
        [XmlAttribute] public ushort Clip { get; set; }
        /// <summary>
        /// A task may carry a nested gesture, so gestures and tasks can form a tree of any depth.
        /// </summary>
        public Gesture SubGesture { get; set; }
    }

    public class Marker
    {
        [XmlAttribute] public ushort Id { get; set; }
        [XmlAttribute] public string Start { get; set; }
        [XmlAttribute] public string End { get; set; }
    }

    public class Clip
    {
        [XmlAttribute] public ushort Id { get; set; }
        [XmlAttribute] public double Begin { get; set; }
        [XmlAttribute] public double Duration { get; set; }
    }
}

/*
 * One downloadable file in a manifest: its relative URI, hash, size, platform and target paths.
 * Hash, Platform and Size are written as XML attributes; Uri and Targets are child elements. Both
 * constructors start with an empty Targets list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace miriNex.Setup.Metadata
{
    public class ManifestEntry
    {
        [XmlAttribute("Hash")] public string Hash;

        [XmlAttribute("Platform")] public ManifestEntryPlatform Platform;

        [XmlElement("Uri", Order = 0)] public string RelativeUri;

        [XmlAttribute("Size")] public int Size;

        [XmlArray("Targets", Order = 1)]
        [XmlArrayItem("Path")]
        public List<string> Targets;

        public ManifestEntry() :
            this(string.Empty, string.Empty, 0, ManifestEntryPlatform.Any)
        {
        }

        public ManifestEntry(string relativeUri, string hash, int size, ManifestEntryPlatform platform)
        {
            RelativeUri = relativeUri;
            Hash = hash;
            Size = size;
            Platform = platform;
            Targets = new List<string>();
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException while Targets is empty.
        /// </summary>
        public string DefaultTarget => Targets[0];
    }
}

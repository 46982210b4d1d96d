/*
 * Describes one installer release as XML: the version, installer root URLs, product and broker
 * names, per-architecture sizes and the list of downloadable entries. One static XmlSerializer
 * serves both Write and Read. Neither method closes the caller's stream. GetFromExecutingAssembly
 * reads the copy embedded in the running assembly and fails with an exception rather than
 * returning null. The Order values fix the element order in the XML.
 */
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System;

namespace miriNex.Setup.Metadata
{
    [XmlRoot("Manifest")]
    public class Manifest
    {
        public const string FileName = "manifest.xml";

        /// <summary>
        /// Building an XmlSerializer is costly, so one instance per type is created once and shared
        /// by Read and Write.
        /// </summary>
        private static readonly XmlSerializer
            Serializer = new XmlSerializer(typeof (Manifest));

        /// <summary>
        /// Kept as text in the XML; GetVersion parses it when a System.Version is needed.
        /// </summary>
        [XmlElement("Version", Order = 0)] public string Version;

        /// <summary>
        /// Serialized as a wrapper element whose children use the serializer's default item name
        /// for strings, because no XmlArrayItem is given.
        /// </summary>
        [XmlArray("InstallerRootUrls", Order = 1)]
        public string[] InstallerRootUrls;

        [XmlElement("ImmutableSimplifiedNameHash", Order = 2)]
        public string ImmutableSimplifiedNameHash;

        [XmlElement("ProductName", Order = 3)] public string ProductName;

        [XmlElement("ProductSimplifiedName", Order = 4)]
        public string ProductSimplifiedName;

        /// <summary>
        /// The size fields are int, so an XML value outside the int range makes deserialization
        /// fail.
        /// </summary>
        [XmlElement("TotalX86EntriesSize", Order = 5)]
        public int TotalX86EntriesSize;

        [XmlElement("TotalX64EntriesSize", Order = 6)]
        public int TotalX64EntriesSize;

        [XmlElement("TotalX86AppSize", Order = 7)] public int TotalX86AppSize;

        [XmlElement("TotalX64AppSize", Order = 8)] public int TotalX64AppSize;

        [XmlElement("ClickOnceAssemblyName", Order = 9)]
        public string ClickOnceAssemblyName;

        [XmlElement("NetVersion", Order = 10)] public string NetVersion;

        [XmlElement("UrlPrefix", Order = 11)] public string UrlPrefix;

        [XmlElement("PackedRuntimeX86Size", Order = 12)]
        public int PackedRuntimeX86Size;

        [XmlElement("PackedRuntimeX64Size", Order = 13)]
        public int PackedRuntimeX64Size;

        [XmlElement("BrokerName", Order = 14)] public string BrokerName;

        [XmlElement("RevisionNumber", Order = 15)]
        public string RevisionNumber;

        /// <summary>
        /// Order values need only ascend, so the gaps at 16 and 19 are allowed. Because the members
        /// declare Order, any new serialized member must declare one too.
        /// </summary>
        [XmlElement("ObdaViaUrl", Order = 17)]
        public string ObdaViaUrl;

        [XmlElement("FolderName", Order = 18)] public string FolderName;

        [XmlElement("ImmutableSimplifiedBrokerName", Order = 20)]
        public string ImmutableSimplifiedBrokerName;

        [XmlElement("WebView2Url", Order = 21)]
        public string WebView2Url;

        [XmlElement("ApplicationName", Order = 22)]
        public string ApplicationName;

        [XmlElement("UseApplicationNameInsteadOfProductName", Order = 23)]
        public bool UseApplicationNameInsteadOfProductName;

        [XmlElement("ServerPlistUrl", Order = 24)]
        public string ServerPlistUrl;

        /// <summary>
        /// Order 100 puts the entries after all scalar elements, with each item written as an Entry
        /// element.
        /// </summary>
        [XmlArray("Entries", Order = 100)]
        [XmlArrayItem("Entry")]
        public ManifestEntry[] Entries;

        /// <summary>
        /// XmlSerializer needs this constructor. It sets empty strings, zeros and empty arrays, so
        /// elements missing from the XML keep these values instead of null.
        /// </summary>
        public Manifest() :
            this(
                string.Empty,
                new string[0],
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                0, 0, 0, 0, string.Empty,
                string.Empty, string.Empty, 0, 0, string.Empty, string.Empty, string.Empty,
                string.Empty, string.Empty, string.Empty, false, string.Empty,
                new ManifestEntry[0])
        {
        }

        /// <summary>
        /// The parameters do not follow the XML Order: applicationName is fourth here but
        /// serialized at position 22. Positional callers must follow this list, as the
        /// parameterless constructor does.
        /// </summary>
        public Manifest(
            string version,
            string[] installerRootUrls,
            string immutableSimplifiedNameHash,
            string applicationName,
            string productName,
            string productSimplifiedName,
            int totalX86EntriesSize,
            int totalX64EntriesSize,
            int totalX86AppSize,
            int totalX64AppSize,
            string clickOnceAssemblyName,
            string netVersion,
            string urlPrefix,
            int packedRuntimeX86Size,
            int packedRuntimeX64Size,
            string brokerName,
            string revisionNumber,
            string obdaViaUrl,
            string folderName,
            string immutableSimplifiedBrokerName,
            string webView2Url,
            bool useApplicationNameInsteadOfProductName,
            string serverPlistUrl,
            ManifestEntry[] entries)
        {
            Version = version;
            InstallerRootUrls = installerRootUrls;
            ImmutableSimplifiedNameHash = immutableSimplifiedNameHash;
            ApplicationName = applicationName;
            ProductName = productName;
            ProductSimplifiedName = productSimplifiedName;
            TotalX86EntriesSize = totalX86EntriesSize;
            TotalX64EntriesSize = totalX64EntriesSize;
            TotalX86AppSize = totalX86AppSize;
            TotalX64AppSize = totalX64AppSize;
            ClickOnceAssemblyName = clickOnceAssemblyName;
            NetVersion = netVersion;
            UrlPrefix = urlPrefix;
            PackedRuntimeX86Size = packedRuntimeX86Size;
            PackedRuntimeX64Size = packedRuntimeX64Size;
            BrokerName = brokerName;
            RevisionNumber = revisionNumber;
            ObdaViaUrl = obdaViaUrl;
            FolderName = folderName;
            ImmutableSimplifiedBrokerName = immutableSimplifiedBrokerName;
            WebView2Url = webView2Url;
            UseApplicationNameInsteadOfProductName = useApplicationNameInsteadOfProductName;
            ServerPlistUrl = serverPlistUrl;
            Entries = entries;
        }

        public Version GetVersion()
        {
            return System.Version.Parse(Version);
        }

        public void Write(Stream stream)
        {
            // CloseOutput = false leaves the caller's stream open after the writer is disposed.
            // Disposing the writer at the end of the using block flushes the XML into the stream.
            var xmlSettings = new XmlWriterSettings
            {
                Encoding = Encoding.UTF8,
                Indent = true,
                CloseOutput = false,
            };

            using (var writer = XmlWriter.Create(stream, xmlSettings))
            {
                Serializer.Serialize(writer, this);
            }
        }

        public static Manifest Read(Stream stream)
        {
            var xmlReaderSettings = new XmlReaderSettings
            {
                CloseInput = false,
            };
            // CloseInput = false leaves the stream open for the caller; the 'as' cast yields null
            // only if the deserializer returns no Manifest.
            using (var reader = XmlReader.Create(stream, xmlReaderSettings))
            {
                return Serializer.Deserialize(reader) as Manifest;
            }
        }

        public static Manifest GetFromExecutingAssembly()
        {
            // The embedded resource name must match how the file is embedded in the assembly;
            // otherwise the stream is null and the next check throws.
            using (var manifestStream = Assembly.GetExecutingAssembly()
                .GetManifestResourceStream("miriNex.Setup.Metadata.manifest.xml"))
            {
                if (manifestStream is null)
                    throw new InvalidOperationException("Unable to read manifest data.");
                return Read(manifestStream) ?? throw new InvalidOperationException();
            }
        }
    }
}

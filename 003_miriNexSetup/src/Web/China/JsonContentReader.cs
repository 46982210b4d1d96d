/*
 * Parses JSON text into an XElement tree with the data-contract JSON reader. Null or empty input
 * returns null, and any parse error is logged and also becomes null instead of being thrown.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using miriNex.Setup.Diagnostic;

namespace miriNex.Setup.Web.China
{
    public static class JsonContentReader
    {
        private static readonly ISetupLogger Logger = SetupLoggerFactory.GetClassLogger(nameof(JsonContentReader));

        public static XElement ReadOrNull(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }

            try
            {
                // Max quotas lift the reader's default size limits so that large documents are not
                // rejected.
                using (var jsonReader = System.Runtime.Serialization.Json.JsonReaderWriterFactory.CreateJsonReader(Encoding.UTF8.GetBytes(json), XmlDictionaryReaderQuotas.Max))
                {
                    return XElement.Load(jsonReader);
                }
            }
            catch (Exception ex)
            {
                Logger.Info(ex, "Unable to read the json content.");
                return null;
            }
        }
    }
}

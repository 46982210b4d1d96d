/*
 * Treats connections JSON as valid only when it parses and its root has both a "ci" and a "cs"
 * child element.
 */
namespace miriNex.Setup.Web.China
{
    public static class ProxyConnectionsValidator
    {
        private const string CIdConnectionsName = "ci";
        private const string CServerConnectionsName = "cs";

        public static bool IsValid(string connectionsJson)
        {
            var connections = JsonContentReader.ReadOrNull(connectionsJson);

            return connections?.Element(CIdConnectionsName) != null &&
                   connections.Element(CServerConnectionsName) != null;
        }
    }
}

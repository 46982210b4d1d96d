namespace Core.Framework.Extension.Time
{
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::Core.Framework.Extension.Time.TimeZonesRoot))]
    public partial class TimeZonesRootSerializationContext : global::System.Text.Json.Serialization.JsonSerializerContext
    {
    }
}

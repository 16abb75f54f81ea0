namespace Dalladex.LitJson
{
    /// <summary>
    /// The maker's names for LitJson, joined to the LitJson package. Nested values of ToObject are
    /// made by the same factory, so every node is this namespace's JsonData.
    /// </summary>
    public class JsonMapper : global::LitJson.JsonMapper
    {
        public static new JsonData ToObject(string json)
        {
            return (JsonData)ToWrapper(() => new JsonData(), json);
        }
    }

    public class JsonData : global::LitJson.JsonData { }

    public class JsonWriter : global::LitJson.JsonWriter { }

    public interface IJsonWrapper : global::LitJson.IJsonWrapper { }
}

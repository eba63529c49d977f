/*
 * Converts the JSON with Web's rewriting, then maps the result to T.
 */
namespace LitJson
{
    public static class RJsonMapper
    {
        public static T ToObject<T>(string json)
        {
            return JsonMapper.ToObject<T>(Web.ConvertToDotNet(json));
        }
    }
}

// Stands in for MiniJSON as bundled with the Google Play plugin (MiniJSONGP.Json): a small replacement handing on to System.Text.Json.
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSONGP
{
    public static class Json
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static string Serialize(object obj) { return JsonSerializer.Serialize(obj, options); }
    }
}

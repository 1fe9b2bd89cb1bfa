// Stand-in for the obfuscator's string accessor `ai.acq(n)`. The app's own table is not in the
// repository and is not decoded. For this stand-in deployment each id that CommunicatorCrypter asks
// for maps to a value made for it (transport key, IVs and the two envelope field names) in
// transport.json, which the server stand-in (stubs/DistanceServer) reads through this same class.
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;

public static class ai
{
    private static readonly Dictionary<string, string> values = Load();

    private static Dictionary<string, string> Load()
    {
        using (var stream = typeof(ai).GetTypeInfo().Assembly.GetManifestResourceStream("transport.json"))
        using (var reader = new StreamReader(stream))
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(reader.ReadToEnd());
    }

    public static string acq(int id) => values[id.ToString()];
}

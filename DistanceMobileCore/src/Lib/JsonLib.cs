using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace DistanceMobileCore
{
    /// <summary>
    /// JSON through Newtonsoft. A value held under an interface or base type (a rotation item's
    /// IPort, a crash report's exception) is written with its type name, so it reads back as the
    /// same type; only core types and exceptions are accepted as such names.
    /// </summary>
    public static class JsonLib
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            SerializationBinder = new CoreTypesBinder()
        };

        public static T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, settings);
        }

        /// <summary>Indented text unless indented is false.</summary>
        public static string Serialize(object value, bool indented = true)
        {
            return JsonConvert.SerializeObject(value, indented ? Formatting.Indented : Formatting.None, settings);
        }

        private sealed class CoreTypesBinder : DefaultSerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                var type = base.BindToType(assemblyName, typeName);
                if (type.Assembly == typeof(JsonLib).GetTypeInfo().Assembly || typeof(Exception).IsAssignableFrom(type))
                    return type;
                throw new JsonSerializationException("Type not allowed in JSON: " + typeName);
            }
        }
    }
}

// Stand-in for JsonFx.Json (not served by NuGet): its static reader and writer, handing on to
// Newtonsoft.Json. Like JsonFx, it reads and writes public fields only.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
    public static class JsonReader
    {
        public static T Deserialize<T>(string value)
        {
            return JsonConvert.DeserializeObject<T>(value, FieldsContractResolver.settings);
        }
    }

    public static class JsonWriter
    {
        public static string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value, FieldsContractResolver.settings);
        }
    }

    /// <summary>
    /// Public instance fields without [NonSerialized]; properties are left out, so computed getters
    /// are neither written nor read. Lists read from the text replace the ones a constructor made.
    /// </summary>
    internal class FieldsContractResolver : DefaultContractResolver
    {
        public static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            return objectType.GetFields(BindingFlags.Public | BindingFlags.Instance)
                .Where(field => !field.IsDefined(typeof(NonSerializedAttribute))).Cast<MemberInfo>().ToList();
        }
    }
}

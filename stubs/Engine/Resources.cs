// Stand-in for UnityEngine's Resources: a ScriptableObject is read from Resources/<path>.json beside the program
// (public and [SerializeField] fields, names as written in C#); a Sprite is a blank placeholder carrying the name.
// Each asset is loaded once and the same instance is handed out after, as the engine does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<(Type, string), Object> loaded = new Dictionary<(Type, string), Object>();

        private static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            Converters = { new AssetReferenceConverter() },
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { AddSerializedFields } }
        };

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (loaded.TryGetValue((systemTypeInstance, path), out Object asset))
                return asset;
            string assetName = path.Substring(path.LastIndexOf('/') + 1);
            if (systemTypeInstance == typeof(Sprite))
                asset = new Sprite(assetName);
            else if (typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
                if (File.Exists(file))
                {
                    asset = (Object)JsonSerializer.Deserialize(File.ReadAllText(file), systemTypeInstance, options);
                    asset.name = assetName;
                }
            }
            if (asset != null)
                loaded[(systemTypeInstance, path)] = asset;
            return asset;
        }

        // Private fields marked [SerializeField] are read too, as the engine's serializer reads them.
        private static void AddSerializedFields(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object || info.Type.IsValueType)
                return;
            for (Type t = info.Type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.IsDefined(typeof(SerializeField)))
                    {
                        JsonPropertyInfo p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                        p.Get = f.GetValue;
                        p.Set = f.SetValue;
                        info.Properties.Add(p);
                    }
        }

        // A reference to another asset (a Sprite and the like) is written in the JSON as its name.
        private sealed class AssetReferenceConverter : JsonConverterFactory
        {
            public override bool CanConvert(Type typeToConvert)
            {
                return typeof(Object).IsAssignableFrom(typeToConvert) && !typeof(ScriptableObject).IsAssignableFrom(typeToConvert);
            }

            public override JsonConverter CreateConverter(Type typeToConvert, JsonSerializerOptions options)
            {
                return (JsonConverter)Activator.CreateInstance(typeof(ByName<>).MakeGenericType(typeToConvert));
            }

            private sealed class ByName<T> : JsonConverter<T> where T : Object
            {
                public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
                {
                    return reader.TokenType == JsonTokenType.Null ? null : (T)Load(reader.GetString(), typeToConvert);
                }

                public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
                {
                    writer.WriteStringValue(value.name);
                }
            }
        }
    }
}

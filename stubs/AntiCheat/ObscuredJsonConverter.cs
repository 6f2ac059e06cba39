// Stand-in for CodeStage Anti-Cheat Toolkit's serialization of obscured values: JSON reads and writes them as their plain values.
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public sealed class ObscuredJsonConverter : JsonConverter
	{
		public override bool CanConvert(Type objectType)
		{
			Type type = Nullable.GetUnderlyingType(objectType) ?? objectType;
			return type == typeof(ObscuredInt) || type == typeof(ObscuredLong) || type == typeof(ObscuredFloat)
				|| type == typeof(ObscuredDouble) || type == typeof(ObscuredBool) || type == typeof(ObscuredString);
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			if (value is ObscuredInt) writer.WriteValue((int)(ObscuredInt)value);
			else if (value is ObscuredLong) writer.WriteValue((long)(ObscuredLong)value);
			else if (value is ObscuredFloat) writer.WriteValue((float)(ObscuredFloat)value);
			else if (value is ObscuredDouble) writer.WriteValue((double)(ObscuredDouble)value);
			else if (value is ObscuredBool) writer.WriteValue((bool)(ObscuredBool)value);
			else writer.WriteValue((string)(ObscuredString)value);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			JToken token = JToken.Load(reader);
			Type type = Nullable.GetUnderlyingType(objectType) ?? objectType;
			if (token.Type == JTokenType.Null)
				return type == objectType && type.IsValueType ? Activator.CreateInstance(type) : null;

			if (type == typeof(ObscuredInt)) return (ObscuredInt)token.ToObject<int>(serializer);
			if (type == typeof(ObscuredLong)) return (ObscuredLong)token.ToObject<long>(serializer);
			if (type == typeof(ObscuredFloat)) return (ObscuredFloat)token.ToObject<float>(serializer);
			if (type == typeof(ObscuredDouble)) return (ObscuredDouble)token.ToObject<double>(serializer);
			if (type == typeof(ObscuredBool)) return (ObscuredBool)token.ToObject<bool>(serializer);
			return (ObscuredString)token.ToObject<string>(serializer);
		}
	}
}

// Stand-in for FullSerializer's fsSerializer: converts objects to and from fsData with Newtonsoft.Json, following FullSerializer's default rules.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace FullSerializer
{
	public class fsSerializer
	{
		public fsConfig Config = new fsConfig();

		public fsResult TrySerialize(Type storageType, object instance, out fsData data)
		{
			try
			{
				data = new fsData(instance == null ? JValue.CreateNull() : JToken.FromObject(instance, CreateJsonSerializer()));
				return fsResult.Success;
			}
			catch (JsonException e)
			{
				data = null;
				return fsResult.Fail("fsSerializer: cannot serialize " + storageType + ": " + e.Message);
			}
		}

		public fsResult TryDeserialize(fsData data, Type storageType, ref object result)
		{
			try
			{
				result = data.Token.ToObject(storageType, CreateJsonSerializer());
				return fsResult.Success;
			}
			catch (Exception e) when (e is JsonException || e is FormatException || e is ArgumentException)
			{
				return fsResult.Fail("fsSerializer: cannot deserialize " + storageType + ": " + e.Message);
			}
		}

		public fsResult TryDeserialize<T>(fsData data, ref T result)
		{
			object deserialized = null;
			fsResult fsResult = TryDeserialize(data, typeof(T), ref deserialized);
			if (!fsResult.Failed)
				result = (T)deserialized;
			return fsResult;
		}

		private JsonSerializer CreateJsonSerializer()
		{
			var settings = new JsonSerializerSettings
			{
				ContractResolver = new fsContractResolver(),
				DateParseHandling = DateParseHandling.None,
				Culture = CultureInfo.InvariantCulture,
			};
			settings.Converters.Add(new StringEnumConverter());
			settings.Converters.Add(new IsoDateTimeConverter
			{
				DateTimeFormat = Config.CustomDateTimeFormatString ?? "o",
				Culture = CultureInfo.InvariantCulture,
			});
			return JsonSerializer.Create(settings);
		}

		/// <summary>
		/// FullSerializer's default member rules: public instance fields and properties with a public getter and setter,
		/// less [NonSerialized] ones; objects without a parameterless constructor are made without running a constructor.
		/// </summary>
		private sealed class fsContractResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				var members = new List<MemberInfo>();
				foreach (FieldInfo field in objectType.GetFields(BindingFlags.Public | BindingFlags.Instance))
				{
					if (!field.IsDefined(typeof(NonSerializedAttribute), false))
						members.Add(field);
				}
				foreach (PropertyInfo property in objectType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
				{
					if (property.GetGetMethod() != null && property.GetSetMethod() != null && property.GetIndexParameters().Length == 0)
						members.Add(property);
				}
				return members;
			}

			protected override JsonObjectContract CreateObjectContract(Type objectType)
			{
				JsonObjectContract contract = base.CreateObjectContract(objectType);
				bool hasParameterlessConstructor = objectType.IsValueType
					|| objectType.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null) != null;
				if (!hasParameterlessConstructor && !objectType.IsAbstract)
				{
					contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
					contract.DefaultCreatorNonPublic = false;
				}
				return contract;
			}
		}
	}
}

// Stand-in for Firebase Analytics (Firebase.Analytics): each logged event is written to the log.
using System.Globalization;
using System.Text;

namespace Firebase.Analytics
{
	public static class FirebaseAnalytics
	{
		public const string ParameterCharacter = "character";
		public const string ParameterIndex = "index";
		public const string ParameterItemName = "item_name";
		public const string ParameterLevel = "level";
		public const string ParameterPrice = "price";
		public const string ParameterQuantity = "quantity";
		public const string ParameterValue = "value";

		public static void LogEvent(string name, params Parameter[] parameters)
		{
			var line = new StringBuilder("[Firebase Analytics] ").Append(name);
			foreach (Parameter parameter in parameters)
				line.Append(' ').Append(parameter.Name).Append('=').Append(parameter.Value);
			UnityEngine.Debug.Log(line.ToString());
		}
	}

	public class Parameter
	{
		public string Name { get; }
		public string Value { get; }

		public Parameter(string name, string value)
		{
			Name = name;
			Value = value;
		}

		public Parameter(string name, long value)
		{
			Name = name;
			Value = value.ToString(CultureInfo.InvariantCulture);
		}

		public Parameter(string name, double value)
		{
			Name = name;
			Value = value.ToString(CultureInfo.InvariantCulture);
		}
	}
}

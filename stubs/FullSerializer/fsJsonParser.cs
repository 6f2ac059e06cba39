// Stand-in for FullSerializer's fsJsonParser: reads JSON text into an fsData with Newtonsoft.Json.
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
	public static class fsJsonParser
	{
		public static fsData Parse(string input)
		{
			try
			{
				using (var reader = new JsonTextReader(new StringReader(input)) { DateParseHandling = DateParseHandling.None })
					return new fsData(JToken.ReadFrom(reader));
			}
			catch (JsonException e)
			{
				throw new Exception("fsJsonParser: invalid JSON: " + e.Message, e);
			}
		}
	}
}

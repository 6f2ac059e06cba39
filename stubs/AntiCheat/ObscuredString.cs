// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredString: a plain string with the conversions the game uses.
using Newtonsoft.Json;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[JsonConverter(typeof(ObscuredJsonConverter))]
	public sealed class ObscuredString
	{
		private readonly string m_value;

		public ObscuredString(string value)
		{
			m_value = value;
		}

		public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }
		public static implicit operator string(ObscuredString value) { return value == null ? null : value.m_value; }

		public override string ToString() { return m_value; }
	}
}

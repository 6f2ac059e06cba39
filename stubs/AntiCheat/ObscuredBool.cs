// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredBool: a plain bool with the conversions the game uses.
using Newtonsoft.Json;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[JsonConverter(typeof(ObscuredJsonConverter))]
	public struct ObscuredBool
	{
		private readonly bool m_value;

		public ObscuredBool(bool value)
		{
			m_value = value;
		}

		public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
		public static implicit operator bool(ObscuredBool value) { return value.m_value; }

		public override string ToString() { return m_value.ToString(); }
	}
}

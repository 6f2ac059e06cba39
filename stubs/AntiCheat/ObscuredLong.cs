// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredLong: a plain long with the conversions the game uses.
using Newtonsoft.Json;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[JsonConverter(typeof(ObscuredJsonConverter))]
	public struct ObscuredLong
	{
		private readonly long m_value;

		public ObscuredLong(long value)
		{
			m_value = value;
		}

		public static implicit operator ObscuredLong(long value) { return new ObscuredLong(value); }
		public static implicit operator long(ObscuredLong value) { return value.m_value; }

		public override string ToString() { return m_value.ToString(); }
	}
}

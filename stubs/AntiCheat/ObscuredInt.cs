// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredInt: a plain int with the conversions the game uses.
using Newtonsoft.Json;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[JsonConverter(typeof(ObscuredJsonConverter))]
	public struct ObscuredInt
	{
		private readonly int m_value;

		public ObscuredInt(int value)
		{
			m_value = value;
		}

		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
		public static implicit operator int(ObscuredInt value) { return value.m_value; }

		public static ObscuredInt operator ++(ObscuredInt value) { return new ObscuredInt(value.m_value + 1); }
		public static ObscuredInt operator --(ObscuredInt value) { return new ObscuredInt(value.m_value - 1); }

		public override string ToString() { return m_value.ToString(); }
	}
}

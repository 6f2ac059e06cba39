// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredDouble: a plain double with the conversions the game uses.
using Newtonsoft.Json;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[JsonConverter(typeof(ObscuredJsonConverter))]
	public struct ObscuredDouble
	{
		private readonly double m_value;

		public ObscuredDouble(double value)
		{
			m_value = value;
		}

		public static implicit operator ObscuredDouble(double value) { return new ObscuredDouble(value); }
		public static implicit operator double(ObscuredDouble value) { return value.m_value; }

		public override string ToString() { return m_value.ToString(); }
	}
}

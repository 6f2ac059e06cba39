// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredFloat: a plain float with the conversions the game uses.
using Newtonsoft.Json;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[JsonConverter(typeof(ObscuredJsonConverter))]
	public struct ObscuredFloat
	{
		private readonly float m_value;

		public ObscuredFloat(float value)
		{
			m_value = value;
		}

		public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
		public static implicit operator float(ObscuredFloat value) { return value.m_value; }

		public override string ToString() { return m_value.ToString(); }
	}
}

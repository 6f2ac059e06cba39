// Stand-in for FullSerializer's fsConfig: the serializer settings the game changes.
namespace FullSerializer
{
	public class fsConfig
	{
		/// <summary>Format for DateTime values; null means the round-trip format ("o").</summary>
		public string CustomDateTimeFormatString;
	}
}

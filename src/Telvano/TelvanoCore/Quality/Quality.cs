namespace Telvano.TelvanoCore.Quality
{
	/// <summary>
	/// Niveles de calidad grafica, de menor a mayor.
	/// </summary>
	public enum Quality
	{
		VeryLow,
		Low,
		Medium,
		Good,
		High,
		VeryHigh,
		Ultra
	}
}

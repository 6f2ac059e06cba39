namespace Telvano
{
	/// <summary>
	/// Curva de interpolacion que aplica RMath.EasedLerp.
	/// </summary>
	public enum EasingType
	{
		Linear,
		SinIn,
		SinOut,
		SinInOut,
		Quadratic,
		Cubic
	}
}

namespace Telvano.TelvanoCore.Quality
{
	/// <summary>
	/// Modo en el que se configura la calidad: juego normal o cinematica.
	/// </summary>
	public enum Mode
	{
		InGame,
		Cinematic
	}
}

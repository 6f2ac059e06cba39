namespace Telvano.TapHero
{
    /// <summary>
    /// Idiomas del juego. El nombre es la columna del fichero de textos y el sprite de la bandera.
    /// </summary>
    public enum Language
    {
        English,
        Spanish
    }
}

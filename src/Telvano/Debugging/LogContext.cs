namespace Telvano.Debugging
{
    /// <summary>
    /// Etiquetas de log de los sistemas del core.
    /// </summary>
    public static class LogContext
    {
        public const string SOUND = "SOUND";
    }
}

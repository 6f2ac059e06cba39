using UnityEngine;

namespace Telvano.Debugging
{
    /// <summary>
    /// Log con etiqueta: escribe en la consola de Unity "[TAG] mensaje".
    /// </summary>
    public static class Debugger
    {
        public static void Log(string tag, object message, Object context = null)
        {
            Debug.Log(Format(tag, message, context));
        }

        public static void LogError(string tag, object message, Object context = null)
        {
            Debug.LogError(Format(tag, message, context));
        }

        private static string Format(string tag, object message, Object context)
        {
            string text = "[" + tag + "] " + message;
            if (context != null)
            {
                text += " (" + context.name + ")";
            }
            return text;
        }
    }
}

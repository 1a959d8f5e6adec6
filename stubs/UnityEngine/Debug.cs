// Stand-in for Unity's Debug and Gizmos: logging to the console; the drawing calls draw nothing (no renderer).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        // Log goes to standard output; warnings and errors go to standard error with a prefix.
        public static void Log(object message)
        {
            Console.Out.WriteLine(Format(message));
            Application.RaiseLog(Format(message), LogType.Log);
        }

        public static void Log(object message, UnityEngine.Object context)
        {
            Log(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + Format(message));
            Application.RaiseLog(Format(message), LogType.Warning);
        }

        public static void LogWarning(object message, UnityEngine.Object context)
        {
            LogWarning(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + Format(message));
            Application.RaiseLog(Format(message), LogType.Error);
        }

        public static void LogError(object message, UnityEngine.Object context)
        {
            LogError(message);
        }

        // Printed like an error: "Error: " then the exception with its stack trace.
        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("Error: " + Format(exception));
            Application.RaiseLog(Format(exception), LogType.Exception);
        }

        // Unity prints a null message as "Null".
        private static string Format(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }
    }

    // Editor scene-view drawing: remembers the color, draws nothing.
    public static class Gizmos
    {
        private static Color currentColor = Color.white;

        public static Color color
        {
            get => currentColor;
            set => currentColor = value;
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }
}

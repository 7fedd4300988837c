// Stand-in for Unity's engine services (Time, Input, Debug, Application) and the attributes the
// game's scripts use: only the members they call.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        /// <summary>True during the frame after Host.Press(buttonName).</summary>
        public static bool GetButtonDown(string buttonName) => Host.down.Contains(buttonName);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    public static class Application
    {
        /// <summary>
        /// This is a fixed folder under local application data. Unity derives this path from the
        /// company and product names.
        /// </summary>
        public static string persistentDataPath =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-game");
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    public class SpaceAttribute : Attribute
    {
    }

    public class TextAreaAttribute : Attribute
    {
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    public class MinAttribute : Attribute
    {
        public MinAttribute(float min)
        {
        }
    }
}

// Stand-in for the game engine (UnityEngine): its clocks, dice, log and device, and the one
// stand-in-only entry, Engine.Frame, that plays the engine's part for a frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Advances the clocks, resumes due coroutines, then calls OnPreRender and OnGUI on the
        /// enabled behaviours of live, active objects.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.time += deltaTime;
            Time.realtimeSinceStartup += deltaTime;
            MonoBehaviour.ResumeCoroutines();
            foreach (var message in new[] { "OnPreRender", "OnGUI" })
            {
                foreach (var behaviour in Object.FindObjectsOfType<Behaviour>().Where(b => b.enabled && b.gameObject.activeSelf && !b.destroyed))
                    behaviour.SendMessage(message);
            }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
    }

    public static class Random
    {
        static System.Random dice = new System.Random();

        public static void InitState(int seed) => dice = new System.Random(seed);

        public static float value => (float)dice.NextDouble();

        /// <summary>
        /// From min up to but not including max.
        /// </summary>
        public static int Range(int min, int max) => max > min ? dice.Next(min, max) : min;

        public static float Range(float min, float max) => min + (max - min) * value;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Stand-in only: the render texture formats that this device lacks.
        /// </summary>
        public static readonly List<RenderTextureFormat> UnsupportedRenderTextureFormats = new List<RenderTextureFormat>();

        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) => !UnsupportedRenderTextureFormats.Contains(format);
    }
}

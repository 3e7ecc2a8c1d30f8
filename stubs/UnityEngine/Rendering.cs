// Stand-in for the game engine (UnityEngine): materials, shaders, drawing and the GUI. The
// renderer is not rebuilt: it runs no shader and draws nothing; the GUI prints what it would draw.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Looks the shader up by the name in its source's <c>Shader "name"</c> line, among the
        /// .shader resources of the loaded assemblies. Null when there is none.
        /// </summary>
        public static Shader Find(string name)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
            {
                foreach (var resource in assembly.GetManifestResourceNames().Where(r => r.EndsWith(".shader")))
                {
                    using (var reader = new StreamReader(assembly.GetManifestResourceStream(resource)))
                    {
                        if (Regex.Match(reader.ReadToEnd(), "Shader\\s+\"([^\"]*)\"").Groups[1].Value == name)
                            return new Shader { name = name };
                    }
                }
            }
            return null;
        }
    }

    public class Material : Object
    {
        public Shader shader { get; set; }

        public Material(Shader shader)
        {
            this.shader = shader;
        }
    }

    public static class Graphics
    {
        public static void SetRenderTarget(RenderTexture rt)
        {
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
        {
        }
    }

    public static class GL
    {
        public static bool sRGBWrite { get; set; }

        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
        }

        /// <summary>
        /// Calls a native plug-in's render event function, a void(int) function pointer.
        /// </summary>
        public static unsafe void IssuePluginEvent(IntPtr callback, int eventID)
        {
            ((delegate* unmanaged<int, void>)callback)(eventID);
        }
    }

    public static class GUI
    {
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend)
        {
            Console.WriteLine("GUI.DrawTexture " + position + " " + image);
        }

        public static void Label(Rect position, string text)
        {
            Console.WriteLine("GUI.Label " + position + " " + text);
        }
    }
}

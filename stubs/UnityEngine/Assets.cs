// Stands in for the Unity engine: assets (TextAsset, Resources, Texture2D) and the Animator and CanvasGroup components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    /// <summary>Assets by path; the host registers them (prefabs through Engine.Prefab, text assets) as a build would ship them.</summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static Object Load(string path) { return assets.TryGetValue(path, out Object o) ? o : null; }

        public static void Register(string path, Object asset) { assets[path] = asset; }
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    /// <summary>Pixels are kept row by row from the bottom row up, as Unity keeps them.</summary>
    public class Texture2D : Texture
    {
        readonly Color32[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }

        public void SetPixels32(Color32[] colors) { Array.Copy(colors, pixels, pixels.Length); }

        public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }

        public void Apply() { }
    }

    /// <summary>Plays no animation: it records the state last played; bool parameters drive no transition here.</summary>
    public class Animator : Behaviour
    {
        public string playing { get; private set; } = "";

        public void Play(string stateName) { playing = stateName; }
        public void SetBool(string name, bool value) { }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }
}

// Stand-in for Unity's assets and Resources: text from 001_MelmeRen/Resources/ as TextAsset, art as blank placeholders.
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class Texture : Object { }
    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { }
    }
    public class Font : Object { }
    public class AudioClip : Object { }
    public class AnimationClip : Object { }
    public class Shader : Object { }

    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
    }

    public static class Resources
    {
        static readonly string[] textExtensions = { ".txt", ".xml", ".json", ".bytes", ".csv", ".html", ".htm", ".yaml" };

        // No file of text means art: a Font under Fonts/, else a blank Texture2D.
        public static Object Load(string path)
        {
            string dir = Path.Combine(Application.RepoRoot, "001_MelmeRen", "Resources", Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*")
                .FirstOrDefault(f => textExtensions.Contains(Path.GetExtension(f).ToLowerInvariant())) : null;
            string name = Path.GetFileName(path);
            if (file != null) return new TextAsset { name = name, bytes = File.ReadAllBytes(file) };
            if (path.StartsWith("Fonts/")) return new Font { name = name };
            return new Texture2D { name = name };
        }

        public static void UnloadUnusedAssets() { }
    }

    public class AssetBundle : Object
    {
        // The downloaded body: the bundle's path, then the names it holds when it lists them.
        internal string[] names;

        // A bundle's asset: "audio" is a clip, stage art and "_icon" are textures, anything else a prefab.
        public Object Load(string name)
        {
            if (names.Length > 1 && !names.Contains(name)) return null;
            if (name == "audio") return new AudioClip { name = name };
            if (name == "bar" || name == "smallbar" || name == "emblem" || name.EndsWith("_icon")) return new Texture2D { name = name };
            return new GameObject(name, false) { standIn = true };
        }
    }
}

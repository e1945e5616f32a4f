// Stands in for part of the Unity engine: the asset types Sprite, TextAsset and RuntimeAnimatorController.
namespace UnityEngine
{
    /// <summary>An image asset; only its name matters here.</summary>
    public class Sprite : Object
    {
    }

    /// <summary>A text file asset.</summary>
    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }

        /// <summary>The file's text (settable by the host).</summary>
        public string text { get; set; }

        public override string ToString() { return text; }
    }

    /// <summary>An animator controller asset; only its identity matters here.</summary>
    public class RuntimeAnimatorController : Object
    {
    }
}

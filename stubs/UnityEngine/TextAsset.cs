// Stand-in for the Unity engine (UnityEngine): TextAsset, a text file asset.
using System.Text;
namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) => this.text = text;
        public string text { get; }
        public byte[] bytes => Encoding.UTF8.GetBytes(text);
    }
}

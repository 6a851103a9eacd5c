// Stand-in for Unity's Material and Shader: property values kept by id, nothing is drawn.
using System.Collections.Generic;
namespace UnityEngine;
public class Shader : Object
{
    static readonly Dictionary<string, int> ids = new();
    static readonly Dictionary<string, Shader> found = new();
    Shader() { }
    public static int PropertyToID(string name)
    {
        if (!ids.TryGetValue(name, out var id)) ids[name] = id = ids.Count + 1;
        return id;
    }
    /// <summary>
    /// Any name gives a shader, made on first use; Unity's Shader.Find returns null for a shader it
    /// can't find.
    /// </summary>
    public static Shader Find(string name) => found.TryGetValue(name, out var s) ? s : found[name] = new Shader { name = name };
}
public class Material : Object
{
    public Shader shader;
    Dictionary<int, object> values = new();
    Dictionary<int, Vector4> st = new(); // texture scale (x, y) and offset (z, w), as Unity's _ST vectors
    Material() { }
    public Material(Shader shader) { this.shader = shader; }
    public Material(Material source) { shader = source.shader; name = source.name; values = new(source.values); st = new(source.st); }
    static int Id(string n) => Shader.PropertyToID(n);
    T Get<T>(int id, T d) => values.TryGetValue(id, out var v) && v is T t ? t : d;
    public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
    public Texture mainTexture { get => Get<Texture>(Id("_MainTex"), null); set => values[Id("_MainTex")] = value; }
    public bool HasProperty(string name) => HasProperty(Id(name));
    /// <summary>
    /// Only properties set on this material count; Unity answers from the properties its shader
    /// declares, whether set or not.
    /// </summary>
    public bool HasProperty(int nameID) => values.ContainsKey(nameID) || st.ContainsKey(nameID);
    public float GetFloat(string name) => GetFloat(Id(name));
    public float GetFloat(int nameID) => Get(nameID, 0f);
    public void SetFloat(string name, float value) => values[Id(name)] = value;
    public void SetFloat(int nameID, float value) => values[nameID] = value;
    public Color GetColor(string name) => GetColor(Id(name));
    public Color GetColor(int nameID) => Get(nameID, Color.white);
    public void SetColor(string name, Color value) => values[Id(name)] = value;
    public void SetColor(int nameID, Color value) => values[nameID] = value;
    public Vector4 GetVector(string name) => GetVector(Id(name));
    public Vector4 GetVector(int nameID) => Get(nameID, default(Vector4));
    public void SetVector(string name, Vector4 value) => values[Id(name)] = value;
    public void SetVector(int nameID, Vector4 value) => values[nameID] = value;
    Vector4 ScaleOffset(int id) => st.TryGetValue(id, out var v) ? v : new Vector4(1, 1, 0, 0);
    public Vector2 GetTextureScale(string name) => GetTextureScale(Id(name));
    public Vector2 GetTextureScale(int nameID) { var v = ScaleOffset(nameID); return new Vector2(v.x, v.y); }
    public void SetTextureScale(string name, Vector2 value) => SetTextureScale(Id(name), value);
    public void SetTextureScale(int nameID, Vector2 value) { var v = ScaleOffset(nameID); st[nameID] = new Vector4(value.x, value.y, v.z, v.w); }
    public Vector2 GetTextureOffset(string name) => GetTextureOffset(Id(name));
    public Vector2 GetTextureOffset(int nameID) { var v = ScaleOffset(nameID); return new Vector2(v.z, v.w); }
    public void SetTextureOffset(string name, Vector2 value) => SetTextureOffset(Id(name), value);
    public void SetTextureOffset(int nameID, Vector2 value) { var v = ScaleOffset(nameID); st[nameID] = new Vector4(v.x, v.y, value.x, value.y); }
}

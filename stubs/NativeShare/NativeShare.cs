// Stand-in for NativeShare: a share prints its subject, title, text and files; the last one is kept in NativeShare.last.
using System;
using System.Collections.Generic;

public class NativeShare
{
    public static NativeShare last;
    [UnityEngine.RuntimeInitializeOnLoadMethod(UnityEngine.RuntimeInitializeLoadType.SubsystemRegistration)] static void Restart() => last = null;
    public string subject = "", title = "", text = "";
    public readonly List<string> files = new List<string>();
    public NativeShare SetSubject(string subject) { this.subject = subject; return this; }
    public NativeShare SetTitle(string title) { this.title = title; return this; }
    public NativeShare SetText(string text) { this.text = text; return this; }
    public NativeShare AddFile(string filePath, string mime = null) { files.Add(filePath); return this; }
    public void Share()
    {
        last = this;
        Console.Error.WriteLine($"[NativeShare] subject \"{subject}\" title \"{title}\" text \"{text}\" files {string.Join(", ", files)}");
    }
}

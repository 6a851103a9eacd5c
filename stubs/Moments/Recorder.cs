// Stand-in for the Moments GIF recorder (Moments.Recorder): counts the frames it records and saves them as a real GIF89a of blank frames.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Moments
{
    public sealed class Recorder : MonoBehaviour
    {
        [SerializeField] int m_Width = 320, m_Height = 200, m_FramePerSecond = 15, m_Repeat = 0;
        [SerializeField] float m_BufferSize = 3f;
        public Action OnPreProcessingDone;
        public Action<int, float> OnFileSaveProgress;
        public Action<int, string> OnFileSaved;
        public string SaveFolder { get; set; }
        static int workers;
        bool recording;
        int frames, id, encoded;
        float time;
        string path;
        byte[] image;
        List<byte> gif;
        // Record keeps the last m_BufferSize seconds of frames at m_FramePerSecond; Pause stops recording.
        public void Record() => recording = path == null;
        public void Pause() => recording = false;
        public void FlushMemory() { if (path == null) frames = 0; }
        // Writes SaveFolder/<filename>.gif over the next frames: OnPreProcessingDone, OnFileSaveProgress per frame encoded, OnFileSaved.
        public void Save(string filename)
        {
            if (path != null) { Debug.LogWarning("[Moments] already saving"); return; }
            recording = false;
            frames = Math.Max(frames, 1);
            path = Path.Combine(SaveFolder ?? Application.persistentDataPath, filename + ".gif");
            id = workers++;
            encoded = -1;
        }
        void LateUpdate()
        {
            if (recording)
            {
                time += Time.unscaledDeltaTime;
                for (; time >= 1f / m_FramePerSecond; time -= 1f / m_FramePerSecond) frames = Math.Min(frames + 1, Mathf.RoundToInt(m_BufferSize * m_FramePerSecond));
            }
            if (path == null) return;
            if (encoded < 0) { encoded = 0; Begin(); OnPreProcessingDone?.Invoke(); return; }
            // Four frames are encoded per LateUpdate on the main thread here; Moments encodes on a
            // worker thread.
            for (int n = 0; n < 4 && encoded < frames; n++, encoded++) Frame();
            OnFileSaveProgress?.Invoke(id, (float)encoded / frames);
            if (encoded < frames) return;
            gif.Add(0x3B);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, gif.ToArray());
            var p = path;
            path = null;
            gif = null;
            Console.Error.WriteLine("[Moments] saved " + frames + " frames to " + p);
            OnFileSaved?.Invoke(id, p);
        }
        void Short(int v) { gif.Add((byte)v); gif.Add((byte)(v >> 8)); }
        // Header, a 4-colour palette (black, white, greys) and the looping extension; every frame is all black.
        void Begin()
        {
            gif = new List<byte>();
            foreach (var c in "GIF89a") gif.Add((byte)c);
            Short(m_Width); Short(m_Height);
            gif.AddRange(new byte[] { 0xF1, 0, 0, 0, 0, 0, 255, 255, 255, 128, 128, 128, 64, 64, 64 });
            gif.AddRange(new byte[] { 0x21, 0xFF, 11 });
            foreach (var c in "NETSCAPE2.0") gif.Add((byte)c);
            gif.AddRange(new byte[] { 3, 1 }); Short(m_Repeat); gif.Add(0);
            // One blank image is compressed once and written for every frame, where Moments
            // quantizes and encodes each captured camera frame.
            image = Lzw(new byte[m_Width * m_Height], 2);
        }
        void Frame()
        {
            gif.AddRange(new byte[] { 0x21, 0xF9, 4, 0x04 }); Short(100 / m_FramePerSecond); gif.Add(0); gif.Add(0);
            gif.Add(0x2C); Short(0); Short(0); Short(m_Width); Short(m_Height); gif.Add(0);
            gif.Add(2);
            for (int i = 0; i < image.Length; i += 255) { int n = Math.Min(255, image.Length - i); gif.Add((byte)n); for (int j = 0; j < n; j++) gif.Add(image[i + j]); }
            gif.Add(0);
        }
        // GIF's variable-width LZW: codes grow from minSize + 1 bits to 12, with a clear code when the table is full.
        static byte[] Lzw(byte[] px, int minSize)
        {
            var o = new List<byte>();
            int clear = 1 << minSize, next = clear + 2, size = minSize + 1, bits = 0, acc = 0;
            var dict = new Dictionary<int, int>();
            void Put(int code) { acc |= code << bits; bits += size; for (; bits >= 8; bits -= 8, acc >>= 8) o.Add((byte)acc); }
            Put(clear);
            int prefix = px[0];
            for (int i = 1; i < px.Length; i++)
            {
                int key = prefix << 8 | px[i];
                if (dict.TryGetValue(key, out var c)) { prefix = c; continue; }
                Put(prefix);
                if (next < 4096) { dict[key] = next; if (next == 1 << size) size++; next++; }
                else { Put(clear); dict.Clear(); next = clear + 2; size = minSize + 1; }
                prefix = px[i];
            }
            Put(prefix);
            if (next < 4096 && next == 1 << size) size++;
            Put(clear + 1);
            if (bits > 0) o.Add((byte)acc);
            return o.ToArray();
        }
    }
}

/*
 * Stands in for the Unity engine: sound, lines, materials, the camera and UI text. Nothing is
 * heard or drawn: a sound played is printed with the game time, and the spectrum is worked out
 * from the clip's own samples at the source's play position.
 */
using System;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal float[] samples;
        internal int frequency;

        public AudioClip(string name, float[] samples = null, int frequency = 44100)
        {
            this.name = name;
            this.samples = samples;
            this.frequency = frequency;
        }
    }

    public enum FFTWindow
    {
        Rectangular
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        private double playedFrom = Engine.time;

        public void PlayOneShot(AudioClip clip)
        {
            Engine.Print("sound " + clip.name);
        }

        /// <summary>
        /// Fills samples with the magnitudes of a plain DFT of twice as many clip samples from the
        /// play position, so that bin k lies at k times half the sample rate over samples.Length.
        /// </summary>
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            int n = samples.Length;
            float[] data = clip == null ? null : clip.samples;
            if (data == null || data.Length == 0)
            {
                Array.Clear(samples, 0, n);
                return;
            }
            long start = (long)((Engine.time - playedFrom) * clip.frequency);
            for (int k = 0; k < n; k++)
            {
                double re = 0, im = 0;
                for (int j = 0; j < 2 * n; j++)
                {
                    double s = data[(start + j) % data.Length], angle = Math.PI * k * j / n;
                    re += s * Math.Cos(angle);
                    im -= s * Math.Sin(angle);
                }
                samples[k] = (float)(Math.Sqrt(re * re + im * im) / n);
            }
        }
    }

    public class Material : Object
    {
    }

    public class LineRenderer : Component
    {
        private Vector3[] positions = new Vector3[2];
        public Material material;
        public Color startColor, endColor;
        public float startWidth, endWidth;

        public int numPositions
        {
            get { return positions.Length; }
            set { Array.Resize(ref positions, value); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

        public void SetPositions(Vector3[] points)
        {
            Array.Copy(points, positions, Math.Min(points.Length, positions.Length));
        }

        public Vector3 GetPosition(int index)
        {
            return positions[index];
        }
    }

    public class Camera : Component
    {
        public static Camera main
        {
            get { return Engine.Active<Camera>().FirstOrDefault(); }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
        public Color color;
    }
}

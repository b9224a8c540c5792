// Stand-in for Unity's UnityEngine.Gradient and its keys (the engine is not here; see README).
using System;

namespace UnityEngine
{
    public enum GradientMode
    {
        Blend = 0,
        Fixed = 1,
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    [Serializable]
    public class Gradient
    {
        // Unity's new Gradient is opaque white: keys at times 0 and 1.
        private GradientColorKey[] colorKeysStore =
        {
            new GradientColorKey(Color.white, 0f),
            new GradientColorKey(Color.white, 1f),
        };

        private GradientAlphaKey[] alphaKeysStore =
        {
            new GradientAlphaKey(1f, 0f),
            new GradientAlphaKey(1f, 1f),
        };

        public GradientMode mode { get; set; } = GradientMode.Blend;

        // Like Unity, the getters return copies and the setters copy; keys are kept sorted by time.
        public GradientColorKey[] colorKeys
        {
            get => (GradientColorKey[])colorKeysStore.Clone();
            set
            {
                colorKeysStore = (GradientColorKey[])value.Clone();
                Array.Sort(colorKeysStore, (p, q) => p.time.CompareTo(q.time));
            }
        }

        public GradientAlphaKey[] alphaKeys
        {
            get => (GradientAlphaKey[])alphaKeysStore.Clone();
            set
            {
                alphaKeysStore = (GradientAlphaKey[])value.Clone();
                Array.Sort(alphaKeysStore, (p, q) => p.time.CompareTo(q.time));
            }
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        public Color Evaluate(float time)
        {
            Color c = colorKeysStore.Length == 0 ? Color.white : EvaluateKeys(colorKeysStore.Length,
                i => colorKeysStore[i].time, i => colorKeysStore[i].color, time);
            float alpha = alphaKeysStore.Length == 0 ? 1f : EvaluateKeys(alphaKeysStore.Length,
                i => alphaKeysStore[i].time, i => new Color(alphaKeysStore[i].alpha, 0f, 0f), time).r;
            c.a = alpha;
            return c;
        }

        // Blend interpolates between the keys around time; Fixed takes the first key at or after time.
        // Before the first key or after the last one the nearest key holds.
        private Color EvaluateKeys(int count, Func<int, float> timeOf, Func<int, Color> valueOf, float time)
        {
            if (time <= timeOf(0))
            {
                return valueOf(0);
            }
            for (int i = 1; i < count; i++)
            {
                if (time <= timeOf(i))
                {
                    if (mode == GradientMode.Fixed)
                    {
                        return valueOf(i);
                    }
                    float span = timeOf(i) - timeOf(i - 1);
                    float t = span > 0f ? (time - timeOf(i - 1)) / span : 1f;
                    return Color.Lerp(valueOf(i - 1), valueOf(i), t);
                }
            }
            return valueOf(count - 1);
        }
    }
}

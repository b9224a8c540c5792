// Stand-in for Unity's UnityEngine.ParticleSystem (the engine is not here; see README).
using System;

namespace UnityEngine
{
    public enum ParticleSystemGradientMode
    {
        Color = 0,
        Gradient = 1,
        TwoColors = 2,
        TwoGradients = 3,
        RandomColor = 4,
    }

    // Holds settings only; no particles are simulated. Instantiate copies the start colour deeply.
    public class ParticleSystem : Component
    {
        private MinMaxGradient startColorStore = new MinMaxGradient(Color.white);

        // As in Unity, the module is a view: setting through it changes this system.
        public MainModule main => new MainModule(this);

        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxGradient startColor
            {
                get => system.startColorStore;
                set => system.startColorStore = value;
            }
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode { get; set; }
            public Color color { get; set; }
            public Gradient gradient { get; set; }

            public MinMaxGradient(Color color)
            {
                mode = ParticleSystemGradientMode.Color;
                this.color = color;
                gradient = null;
            }

            public MinMaxGradient(Gradient gradient)
            {
                mode = ParticleSystemGradientMode.Gradient;
                color = default;
                this.gradient = gradient;
            }
        }
    }
}

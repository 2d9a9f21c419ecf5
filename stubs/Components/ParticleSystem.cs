// Stand-in for UnityEngine's ParticleSystem: draws and emits nothing; keeps its settings, whether it
// plays, and the live particles handed to it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position;
        }

        [Serializable]
        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        /// Writes through to its particle system, as the engine's module does.
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxCurve startLifetime
            {
                get { return system.startLifetime; }
                set { system.startLifetime = value; }
            }
        }

        [SerializeField] private MinMaxCurve startLifetime = new MinMaxCurve(5f);
        [NonSerialized] private List<Particle> particles = new List<Particle>();

        public MainModule main => new MainModule(this);

        public bool isPlaying { get; private set; }

        public int particleCount => particles.Count;

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        /// Copies as many live particles as fit and returns how many were copied.
        public int GetParticles(Particle[] buffer)
        {
            int count = Math.Min(buffer.Length, particles.Count);
            particles.CopyTo(0, buffer, 0, count);
            return count;
        }

        /// The first size entries become the live particles.
        public void SetParticles(Particle[] buffer, int size)
        {
            particles.Clear();
            particles.AddRange(new ArraySegment<Particle>(buffer, 0, size));
        }
    }
}

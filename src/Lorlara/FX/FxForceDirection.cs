/*
 * Pulls every live particle of a particle system toward a target transform each frame using
 * SmoothDamp, and does nothing while no target is set.
 */
using UnityEngine;

namespace Lorlara.FX {
    public class FxForceDirection : MonoBehaviour {

        public ParticleSystem pSystem;
        private Transform target;

        private ParticleSystem.Particle[] particleList;

        private Vector3[] rVelocity = new Vector3[0];

        private float smoothTime = 10f;

        public void SetTarget(Transform newTarget) {
            target = newTarget;
        }

        void Awake() {
            if (pSystem == null) {
                pSystem = GetComponent<ParticleSystem>();
            }

            // Example: a constant start lifetime of 2 seconds gives a smoothTime of 1 second; only
            // the constant part of the lifetime curve is read.
            smoothTime = pSystem.main.startLifetime.constant * 0.5f;
        }

        void Update() {
            if (target == null) {
                return;
            }


            // The buffer is reallocated every frame to match the current particle count.
            particleList = new ParticleSystem.Particle[pSystem.particleCount];
            int lifeCount = pSystem.GetParticles(particleList);
            // The velocity array only grows, so each index keeps its damping velocity even when
            // the particle count drops.
            if (rVelocity.Length < lifeCount) {
                System.Array.Resize(ref rVelocity, lifeCount);
            }

            for (int i = 0; i < lifeCount; i++) {
                ParticleSystem.Particle p = particleList[i];
                float distance = Vector3.Distance(target.position, p.position);
                Vector3 direction = target.position - p.position;
                // Each particle keeps its own damping velocity from frame to frame.
                p.position = Vector3.SmoothDamp(p.position, target.position, ref rVelocity[i], smoothTime);
                particleList[i] = p;
            }

            pSystem.SetParticles(particleList, lifeCount);
        }
    }
}

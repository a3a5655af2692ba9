/*
 * A singleton whose Emit flag starts or stops every listed particle system together by toggling
 * each one's emission module.
 */
using Quadanor.Core;
using System.Collections.Generic;
using UnityEngine;

namespace Quadanor.Riddlord
{
    /// <summary>
    /// Controls hint particles.
    /// </summary>
    public class InteractionIndication : Singleton<InteractionIndication>
    {
        public List<ParticleSystem> ParticleSystems;

        [SerializeField]
        private bool m_emit;

        public bool Emit
        {
            get
            {
                return m_emit;
            }
            // The setter acts only on a change. Enabling turns emission on and plays each system,
            // and disabling turns it off and stops each one.
            set
            {
                if (m_emit != value)
                {
                    foreach (var particleSystem in ParticleSystems)
                    {
                        var emission = particleSystem.emission;
                        emission.enabled = value;

                        if (emission.enabled)
                            particleSystem.Play();
                        else
                            particleSystem.Stop();
                        // m_emit is assigned inside the loop, so with an empty ParticleSystems
                        // list the stored value never changes.
                        m_emit = value;
                    }
                }
            }
        }
    }
}

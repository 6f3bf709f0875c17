/*
 * Emits one particle per child transform of a ParticleSystem, at the child's local position. Each
 * particle takes the child's UniqueParticleParam values, or the system's start values if the child
 * has none. Start turns off the system's own emission and sets the first wait to startDelay.
 * Update counts that timer down and emits the batch once it runs out. A looping system then waits
 * one emission interval before the next batch, while a non-looping one emits only once.
 */
namespace Wizard
{
    using UnityEngine;

    [RequireComponent(typeof(ParticleSystem))]
    public class SharedParticleEmitter : MonoBehaviour
    {
        private ParticleSystem m_ParticleSystem;
        private float m_Timer = 0.0f;
        private float m_EmissionFrequency = 1.0f;

        // Use this for initialization
        void Start()
        {
            m_ParticleSystem = gameObject.GetComponent<ParticleSystem>();
            if (null == m_ParticleSystem)
            {
                Destroy(this);
                return;
            }

            m_ParticleSystem.enableEmission = false;
            m_Timer = m_ParticleSystem.startDelay;
            // This is the interval in seconds between batches: an emissionRate of 10 gives 0.1. A
            // rate of zero gives positive infinity, so a looping system emits only its first
            // batch.
            m_EmissionFrequency = 1.0f / m_ParticleSystem.emissionRate;
        }

        // Update is called once per frame
        void Update()
        {
            // The frame time is subtracted before the comparison. With a startDelay of 0.5 and 60
            // fps frames, the first batch comes on about the thirtieth frame.
            if ((m_Timer -= Time.deltaTime) > 0.0f)
            {
                return;
            }

            for (int i = 0; i < gameObject.transform.childCount; i++)
            {
                GameObject go = gameObject.transform.GetChild(i).gameObject;

                UniqueParticleParam item = go.GetComponent<UniqueParticleParam>();
                ParticleSystem.Particle particle = new ParticleSystem.Particle();
                if (null != item)
                {
                    particle.angularVelocity = item.angularVelocity;
                    particle.axisOfRotation = item.axisOfRotation;
                    particle.startColor = item.color;
                    particle.lifetime = item.lifeTime;
                    particle.position = go.transform.localPosition;
                    particle.randomSeed = item.randomSeed;
                    particle.rotation = item.rotation;
                    particle.startSize = item.size;
                    particle.startLifetime = item.startLifeTime;
                    particle.velocity = item.velocity;
                }
                else
                {
                    particle.position = go.transform.localPosition;
                    particle.rotation = m_ParticleSystem.startRotation;
                    particle.startColor = m_ParticleSystem.startColor;
                    particle.startLifetime = m_ParticleSystem.startLifetime;
                    particle.startSize = m_ParticleSystem.startSize;
                    particle.lifetime = m_ParticleSystem.startLifetime;
                }

                m_ParticleSystem.Emit(particle);
            }

            if (m_ParticleSystem.loop)
            {
                m_Timer = m_EmissionFrequency;
            }
            else
            {
                m_Timer = float.PositiveInfinity;
            }
        }
    }
}

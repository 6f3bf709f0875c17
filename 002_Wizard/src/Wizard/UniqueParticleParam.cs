/*
 * Per-child particle settings that SharedParticleEmitter reads in place of the system's start
 * values. lifeTime, size and startLifeTime default to 1, and all other fields default to zero.
 */
namespace Wizard
{

    using UnityEngine;

    public class UniqueParticleParam : MonoBehaviour
    {
        public float angularVelocity = 0.0f;
        public Vector3 axisOfRotation = default(Vector3);
        public Color32 color = default(Color32);
        public float lifeTime = 1.0f;
        public uint randomSeed = uint.MinValue;
        public float rotation = 0.0f;
        public float size = 1.0f;
        public float startLifeTime = 1.0f;
        public Vector3 velocity = default(Vector3);
    }
}

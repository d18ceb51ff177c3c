// Stand-in for UnityEngine (Unity is not here): ParticleSystem. Plays on enable (playOnAwake) and stops after its duration unless it loops; its oldest particle flies along the emitter's right at startSpeed for startLifetime.
using System;

namespace UnityEngine
{
	public class ParticleSystem : MonoBehaviour
	{
		public struct Particle
		{
			public Vector3 position;
		}

		public bool playOnAwake = true;
		public float duration = 5f, startSpeed = 5f, startLifetime = 5f;
		public Color startColor = Color.white;
		[SerializeField] bool looping = true;
		float start = -1f;

		// Turning looping off lets the current cycle end.
		public bool loop
		{
			get { return looping; }
			set
			{
				if (looping && !value && start >= 0 && duration > 0) start += MathF.Floor((Time.time - start) / duration) * duration;
				looping = value;
			}
		}
		public bool isPlaying { get { return start >= 0 && (looping || Time.time - start < duration); } }

		public void Play() { if (!isPlaying) start = Time.time; }
		public void Stop() { start = -1f; }

		public int GetParticles(Particle[] particles)
		{
			if (!isPlaying || particles.Length == 0) return 0;
			particles[0].position = transform.TransformPoint(new Vector3(startSpeed * Math.Min(Time.time - start, startLifetime), 0, 0));
			return 1;
		}

		void OnEnable() { if (playOnAwake) Play(); }
		void OnDisable() { Stop(); }
	}
}

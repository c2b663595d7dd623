// Engine stand-in: ParticleSystem. No particles are simulated; it keeps its settings, play state and any particles the code hands it.
using System.Collections.Generic;
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public float lifetime { get => remainingLifetime; set => remainingLifetime = value; }
			public float remainingLifetime { get; set; }
			public float startLifetime { get; set; }
			public float size { get => startSize; set => startSize = value; }
			public float startSize { get; set; }
			public float rotation { get; set; }
			public float angularVelocity { get; set; }
			public Color32 color { get => startColor; set => startColor = value; }
			public Color32 startColor { get; set; }
			public uint randomSeed { get; set; }
		}

		/// <summary>
		/// Particles held here are never moved, aged or removed over time, and emissionRate spawns
		/// nothing, so particleCount changes only through Emit, Clear or SetParticles; Unity
		/// simulates them every frame.
		/// </summary>
		readonly List<Particle> _particles = new List<Particle>();
		[System.NonSerialized] bool _playing, _paused, _started;
		[System.NonSerialized] float _start, _pausedAt;

		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;
		public float startDelay { get; set; }
		public float startLifetime { get; set; } = 5f;
		public float startSpeed { get; set; } = 5f;
		public float startSize { get; set; } = 1f;
		public float startRotation { get; set; }
		public Color startColor { get; set; } = Color.white;
		public float gravityModifier { get; set; }
		public float playbackSpeed { get; set; } = 1f;
		public float emissionRate { get; set; } = 10f;
		public bool enableEmission { get; set; } = true;
		public int maxParticles { get; set; } = 1000;
		public bool playOnAwake { get; set; } = true;
		public uint randomSeed { get; set; }
		public bool useAutoRandomSeed { get; set; } = true;
		public ParticleSystemSimulationSpace simulationSpace { get; set; }

		float Elapsed => ((_paused ? _pausedAt : Time.time) - _start) * playbackSpeed;
		bool Emitting => _playing && !_paused && (loop || Elapsed < startDelay + duration);
		public bool isPlaying => _playing && !_paused && (loop || Elapsed < startDelay + duration + startLifetime);
		public bool isPaused => _paused;
		public bool isStopped => !_playing && !_paused;
		public bool isEmitting => Emitting;
		public float time
		{
			get { if (!_started) return 0f; float t = Mathf.Max(0f, Elapsed - startDelay); return loop && duration > 0f ? t % duration : Mathf.Min(t, duration); }
			set { _started = true; _start = (_paused ? _pausedAt : Time.time) - (value + startDelay) / (playbackSpeed != 0f ? playbackSpeed : 1f); }
		}
		public int particleCount => _particles.Count;

		ParticleSystem[] Tree(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		void OnEnable() { if (playOnAwake && !_started) Play(false); }
		public void Play() => Play(true);
		public void Play(bool withChildren)
		{
			foreach (var ps in Tree(withChildren))
			{
				if (ps._paused) { ps._paused = false; ps._start += Time.time - ps._pausedAt; }
				else if (!ps._playing) { ps._start = Time.time; }
				ps._playing = true; ps._started = true;
			}
		}
		public void Stop() => Stop(true);
		public void Stop(bool withChildren) { foreach (var ps in Tree(withChildren)) { ps._playing = false; ps._paused = false; } }
		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { Stop(withChildren); if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) Clear(withChildren); }
		public void Pause() => Pause(true);
		public void Pause(bool withChildren) { foreach (var ps in Tree(withChildren)) if (ps._playing && !ps._paused) { ps._paused = true; ps._pausedAt = Time.time; } }
		public void Clear() => Clear(true);
		public void Clear(bool withChildren) { foreach (var ps in Tree(withChildren)) ps._particles.Clear(); }
		public bool IsAlive() => IsAlive(true);
		/// <summary>
		/// Because held particles never expire, IsAlive stays true after Stop until Clear or
		/// SetParticles empties them, unlike Unity, where it turns false once they die.
		/// </summary>
		public bool IsAlive(bool withChildren) { foreach (var ps in Tree(withChildren)) if (ps.isPlaying || ps._particles.Count > 0) return true; return false; }
		/// <summary>
		/// Simulate only sets time and leaves the system paused; it creates no particles for the
		/// elapsed time, unlike Unity, which fast-forwards the simulation.
		/// </summary>
		public void Simulate(float t, bool withChildren = true, bool restart = true, bool fixedTimeStep = true) { foreach (var ps in Tree(withChildren)) { if (restart) ps._particles.Clear(); ps._paused = true; ps._playing = true; ps._pausedAt = Time.time; ps.time = t; } }
		public void Emit(int count)
		{
			for (int i = 0; i < count && _particles.Count < maxParticles; i++)
				_particles.Add(new Particle { position = simulationSpace == ParticleSystemSimulationSpace.World ? transform.position : Vector3.zero, velocity = transform.forward * startSpeed, startLifetime = startLifetime, remainingLifetime = startLifetime, startSize = startSize, startColor = startColor });
		}
		public void Emit(Particle p) { if (_particles.Count < maxParticles) _particles.Add(p); }
		public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color32 color)
			=> Emit(new Particle { position = position, velocity = velocity, startSize = size, startLifetime = lifetime, remainingLifetime = lifetime, startColor = color });
		public int GetParticles(Particle[] particles)
		{
			if (particles == null) return 0;
			int n = System.Math.Min(particles.Length, _particles.Count);
			_particles.CopyTo(0, particles, 0, n);
			return n;
		}
		public void SetParticles(Particle[] particles, int size)
		{
			_particles.Clear();
			if (particles == null) return;
			for (int i = 0; i < size && i < particles.Length; i++) if (particles[i].remainingLifetime > 0f) _particles.Add(particles[i]);
		}
	}
	public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
}

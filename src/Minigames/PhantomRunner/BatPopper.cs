/*
 * Turns a group of particle-system bats into tap targets. Once the player comes within range, a
 * click near a live bat particle kills that particle, emits gems at its spot, and plays a pop
 * effect and sound. OnEnable caps each system's particle count and decides whether the bats start
 * visible. Start caches the game manager, its camera and the gem reward. Update first waits for
 * the range check, then tests each click against the particles.
 */
using System.Timers;
using UnityEngine;
using Timer = System.Timers.Timer;

namespace Minigames.PhantomRunner
{
	public class BatPopper : MonoBehaviour
	{
		public float touchRadius = 1.5f;
		/// <summary>
		/// Copied into every bat system's maxParticles on enable; each pop then lowers the popped
		/// system's cap by one.
		/// </summary>
		public int maxParticles = 1;
		/// <summary>
		/// A negative value shows the bats from the start; otherwise they stay hidden until the
		/// player is within this many units behind them on x.
		/// </summary>
		public float activateDistance = 30f;

		public ParticleSystem[] batParticleSystems;
		public GemEmitter gemEmiiter;
		/// <summary>
		/// Particles whose age is at most this many seconds cannot be popped.
		/// </summary>
		public float minParticleLifetime;
		
		private PhantomRunGameManager _game;
		private Camera _gameCamera;
		private bool _activated;

		public GemEmitter gemEmitter;
		public ParticleSystem batPopFX;

		private int gemReward = 1;

		[Space(10f)]
		public ParticleSystem batFX;



		private void OnEnable()
		{
			SetMaxParticles();

			if (activateDistance < 0)
			{
				_activated = true;
				batFX.gameObject.SetActive(true);
			}
			else
			{
				_activated = false;
				batFX.gameObject.SetActive(false);
			}
		}

		private void Start()
		{
			_game = (PhantomRunGameManager)MiniGameBase.instance;

			if (_game && _game.gameCamera)
			{
				_gameCamera = _game.gameCamera.GetComponent<Camera>();
			}

			MiniGameBalanceDef bd = ChartDataObject<MiniGameBalanceDef, MiniGameBalanceChartData>.GetDefWithDefID("20419", true);

			// The balance entry replaces the default reward of 1 only when it is found.
			if (bd != null)
				gemReward = bd.Int;

			if (batPopFX)
				batPopFX.Stop();
		}

		private void Update()
		{
			if (!_game.input.enabled || _game.IsPaused()) return;

			if (!_activated)
			{
				float batPos = transform.position.x;
				float playerPos = _game.gameMover.transform.position.x;
				float dist = batPos - playerPos;

				// Only a bat ahead of the player counts: with activateDistance 30, a bat at x 100
				// activates when the player reaches x 70, and never once the player has passed it.
				if (batPos > playerPos && dist <= activateDistance)
				{
					batFX.gameObject.SetActive(true);
					_activated = true;
				}
			}
			else
			{
				bool touched = false;

				if (Input.GetMouseButtonDown(0))
					touched = true;
				


				if (touched)
				{
					if (batParticleSystems != null && _game != null)
					{
						foreach (ParticleSystem particleSystem in batParticleSystems)
						{
							bool popped = false;

							ParticleSystem.Particle[] particles = new ParticleSystem.Particle[particleSystem.particleCount];
							int particleCount = particleSystem.GetParticles(particles);

							for (int i = 0; i < particleCount; i++)
							{
								// startLifetime minus remaining lifetime is the particle's age:
								// with startLifetime 5 and 4.8 left, the age is 0.2, so the
								// particle is skipped when minParticleLifetime is 0.5.
								if (particles[i].startLifetime - particles[i].lifetime <= minParticleLifetime)
									continue;

								Vector3 pos = particles[i].position;

								// Local-space particles are moved to world space so they can be
								// compared with the camera ray.
								if (particleSystem.simulationSpace == ParticleSystemSimulationSpace.Local)
									pos = particleSystem.gameObject.transform.TransformPoint(particles[i].position);

								// The click ray is cut by a plane facing z through the particle,
								// and the hit must lie within touchRadius of the particle.
								Plane plane = new Plane(Vector3.forward, pos);
								Ray worldRay = _gameCamera.ScreenPointToRay(Input.mousePosition);
								float pointAtRay;
								if (plane.Raycast(worldRay, out pointAtRay))
								{
									Vector3 hitPoint = worldRay.GetPoint(pointAtRay);
									float dist = Vector3.Distance(hitPoint, pos);
									if (dist <= touchRadius)
									{
										popped = true;
									}
								}

								if (popped)
								{
									// A negative lifetime removes the particle when the array is
									// written back; lowering maxParticles leaves the system one
									// bat short of its former cap.
									particles[i].lifetime = -1f;
									particleSystem.SetParticles(particles, particleCount);
									particleSystem.maxParticles = particleSystem.maxParticles - 1;
									gemEmitter.transform.position = pos;
									gemEmitter.StartEmitter(gemReward, 0f, 0f, true);

									if (batPopFX)
									{
										batPopFX.gameObject.transform.position = pos;
										batPopFX.Emit(10);
									}

									PhantomRunAudio.PlayBatPop();

									// Both loops stop here, so one click pops at most one bat.
									break;
								}
							}

							if (popped)
								break;
						}
					}
				}
			}
		}

		private void SetMaxParticles()
		{
			if (batParticleSystems != null)
			{
				for (int i = 0; i < batParticleSystems.Length; i++)
				{
					batParticleSystems[i].maxParticles = maxParticles;
				}
			}
		}

	}

}

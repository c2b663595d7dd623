/*
 * Runs one enemy in the match-3 fight: its health, a turn counter that fills toward an attack, and
 * an optional board attack. SetupPhantom must be called first, because it sets health, the
 * starting turn and the health bar that the other methods update. Each turn, IncrementTurnCount
 * reports whether the counter is full, and Attack then deals damage and resets the counter.
 * DoBoardAttack works in two steps: one call may arm it, and a later call carries it out.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Minigames.Match3
{
	public enum PhantomType
	{
		Standard,
		Spiky,
		Heavy
	}

	public class EnemyPhantom : MonoBehaviour
	{
		public PhantomType phantomType;

		[Space(8)]
		public Animator phantomAnimator;

		public float startingHealth;
		public int turnsPerAttack = 1;
		public float attackDamageBase = 25f;
		public float attackDamageMaxBonus;

		public TileModifierType attackBoardModifier;
		/// <summary>
		/// Compared against Random.value, so 0 almost never arms a board attack and 1 arms one on
		/// every eligible turn.
		/// </summary>
		public float attackModifierChance;

		[Space(8)]
		public PhantomThrowable boardAttackPrefab;
		public float throwSpeed;
		public float throwGravity;

		[Space(8)]
		public HealthBar _healthBar;

		private float health;
		private int turnCount;
		private bool _doBoardAttack;
		private PhantomThrowable boardAttack;

		private Match3GameManager _game;

		void Start()
		{
			_game = (Match3GameManager)MiniGameBase.instance;

			if (phantomAnimator)
			{
				const string kIdleState = "Match3_Idle";

				var idleStateHash = Animator.StringToHash(kIdleState);

				if (phantomAnimator.HasState(0, idleStateHash))
				{
					// Starts the idle animation at a random normalized time.
					phantomAnimator.Play(kIdleState, 0, Random.Range(0f, 1f));
				}
				else
				{
					Dbg.LogError(gameObject.name + " is missing state: " + kIdleState);
				}
			}
		}

		void Update()
		{
		}

		/// <summary>
		/// Shows health as a fraction of startingHealth. For example, 30 of 120 displays 0.25.
		/// </summary>
		public void UpdateHealthBar(bool inDoPowerMeterTween = false)
		{
			if (_healthBar)
			{
				_healthBar.SetHealth(health / startingHealth);
				_healthBar.SetPowerBar(turnCount, turnsPerAttack, inDoPowerMeterTween);
			}
		}

		public void SetupPhantom(HealthBar inHealthBar, int inStartTurn)
		{
			_healthBar = inHealthBar;

			health = startingHealth;
			turnCount = inStartTurn;
			_doBoardAttack = false;

			string nameID = null;

			if (phantomType == PhantomType.Standard)
			{
				nameID = "26669"; // Tock-Tock

				// Each type adds its own effects component to the animator object and hands it
				// this phantom.
				var standardFX = phantomAnimator.gameObject.AddComponent<PhantomStandardFX>();
				if (standardFX)
				{
					standardFX.SetupEffects(this);
				}
			}
			else if (phantomType == PhantomType.Heavy)
			{
				nameID = "26670"; // Ding-Dong

				var heavyFX = phantomAnimator.gameObject.AddComponent<PhantomHeavyFX>();
				if (heavyFX)
				{
					heavyFX.SetupEffects(this);
				}
			}
			else if (phantomType == PhantomType.Spiky)
			{
				nameID = "26671"; // Rat-A-Tat

				var spikyFX = phantomAnimator.gameObject.AddComponent<PhantomSpikyFX>();
				if (spikyFX)
				{
					spikyFX.SetupEffects(this);
				}
			}

			if (!string.IsNullOrEmpty(nameID))
			{
				_healthBar.SetName(LocalizationChartData.GetString(nameID));
			}

			UpdateHealthBar();
		}

		/// <summary>
		/// Increments the turn count and returns whether or not
		/// this phantom will do an attack or not based on
		/// its turns until attack.
		/// </summary>
		public bool IncrementTurnCount()
		{
			var attack = false;

			turnCount++;

			UpdateHealthBar(true);

			if (turnCount >= turnsPerAttack)
			{
				attack = true;

				Match3Audio.PlayEnemyPowerUpFull();
			}
			else
			{
				Match3Audio.PlayEnemyPowerUpFill();
			}

			return attack;
		}

		/// <summary>
		/// Does nothing unless the counter is full. Damage is the base plus a random bonus between
		/// 0 and attackDamageMaxBonus. For example, a base of 25 and a bonus of 10 give 25 to 35.
		/// </summary>
		public void Attack()
		{
			if (turnCount >= turnsPerAttack)
			{
				if (phantomAnimator)
				{
					phantomAnimator.SetTrigger("AttackAvatar");
				}

				PlayAttackAudio();

				var damage = attackDamageBase + Random.Range(0f, attackDamageMaxBonus);
				_game.PlayerAccumulateDamage(damage);

				turnCount = 0;
			}
		}

		void PlayAttackAudio()
		{
			switch (phantomType)
			{
				case PhantomType.Standard:
					Match3Audio.PlayPhantomStandardAttack();
					break;
				case PhantomType.Spiky:
					Match3Audio.PlayPhantomSpikyAttack();
					break;
				case PhantomType.Heavy:
					Match3Audio.PlayPhantomHeavyAttack();
					break;
			}
		}

		/// <summary>
		/// If a board attack was armed on an earlier call, it fires now and is disarmed. Otherwise,
		/// it can only be armed while at least two turns remain before the main attack. For
		/// example, with turnsPerAttack 3, it can be armed only at turnCount 0 or 1.
		/// </summary>
		public bool DoBoardAttack()
		{
			var boardAttacked = false;

			// Need to do the board attack turn now.
			if (_doBoardAttack)
			{
				if (phantomAnimator)
				{
					phantomAnimator.SetTrigger("AttackBoard");
				}

				_game.OnBoardAttack(attackBoardModifier);

				boardAttacked = true;

				_doBoardAttack = false;
			}
			else if (turnCount < turnsPerAttack - 1 && Random.value <= attackModifierChance)
			{
				_doBoardAttack = true;
			}

			return boardAttacked;
		}

		public void TakeDamage(float inDamage, PlayerAttackType inAttackType)
		{
			health -= inDamage;

			if (_game)
			{
				// Damage is passed as a negative number so the flash-up shows a loss.
				_game.uiManager.ShowHealthFlashUp(inDamage * -1f, transform.position, true);
			}

			if (phantomAnimator)
			{
				if (inAttackType == PlayerAttackType.Super)
				{
					phantomAnimator.SetTrigger("HitBySuper");

					Match3Audio.PlayPhantomSpin();
				}
				else
				{
					phantomAnimator.SetTrigger("Hit");

					Match3Audio.PlayPhantomHit();
				}
			}

			UpdateHealthBar();
		}

		public bool IsDead()
		{
			return health <= 0;
		}

		public void SetTakingTurn(bool isTakingTurn)
		{
			_healthBar.SetHealthBarHighlighted(isTakingTurn);
		}
	}
}

/*
 * Runs the player's side of a match-3 battle as a state machine. While Idle it watches the chain
 * length to toggle the avatar's attack-ready pose. During BuildUp, tiles and an optional heart
 * passed in through AddTileToAttack and AddHeartTile fly to the avatar; once OnChainConsumed has
 * chosen the attack type and every piece has arrived, the state becomes Attack. The public attack
 * callbacks compute damage from the tile count and combo table, pass it to the wave manager and
 * destroy the tiles. OnAttackDone then lets the wave strike back, spawns the next wave or reports
 * victory, and OnCounterAttackDone returns to Idle. SetupAttackManager must run first.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

namespace Minigames.Match3
{
	public class AttackManager : MonoBehaviour 
	{
	    //----Jumpinator
		[Header("Jumpinator")]
		public Animation playerHeightAnimation;
	
	    public AnimationCurve shakeCurve; 

	    public GameObject poundAttackBigFX;
	
	    public GameObject poundAttackSmallFX;
	
	    public GameObject lightningAttackFX;
	
	    public GameObject superAttackBurst;

	    public GameObject playerHitByStandardFX;
	    public GameObject playerHitByHeavyFX;
	    public GameObject playerHitBySpikyFX;
	    
		public GameObject megaBoomseedFX;

        /// <summary>
        /// Reaching an entry's threshold gives combo level index + 1 and that entry's damage
        /// multiplier. Entries are scanned in array order, so with rising thresholds the highest
        /// threshold met wins.
        /// </summary>
        public AttackManager.ComboValues[] comboValues;

        //Fun things to hack.
        [Header("Attack Effect Values")]
        public float shakeIntensityScale = 0.15f;
	    public float shakeTime = 0.5f;

		/// <summary>
		/// When the player is powered up, damage is multiplied by megaMultiplier but never drops
		/// below minMegaAttackDamage.
		/// </summary>
		public float megaMultiplier = 4;
		public float minMegaAttackDamage = 100; 

	    [Header("Player Attack Values")]
	    public float baseDamagePerTile;

        /// <summary>
        /// Scales the board's heart chance boost; the boost is set once per chain in
        /// OnChainConsumed.
        /// </summary>
        public float heartChanceBoostPerComboLevel = 0.03f;

        Match3GameManager _game;

		//Attack Data.
		AttackState _attackState;
		Chainer _chain;
		AvatarBase _playerAvatar;

        WaveManager _waveManager;

		/// <summary>
		/// Tiles taken from the board for the current attack. Their count sets damage, combo level
		/// and attack type, and they are destroyed when the hit lands.
		/// </summary>
		List<BoardTile> tiles;
        /// <summary>
        /// Only one heart is held per chain; it is collected and destroyed when it reaches the
        /// avatar.
        /// </summary>
        BoardTile heartTile;
        /// <summary>
        /// OnChainConsumed sets this and OnChainCompleted clears it; build-up cannot finish until
        /// it is true.
        /// </summary>
        bool _chainCosumed;

        Animator _avatarAnimator;
		
		bool _setup;
		
		float _attackIntensity;
        /// <summary>
        /// -1 never equals a real chain count, so it forces the idle pose to be re-evaluated on the
        /// next Idle frame.
        /// </summary>
        int _lastChainLength;

        PlayerAttackType _currentAttackType;

        /// <summary>
        /// The normal cycle runs Idle, BuildUp, Attack, CounterAttack and back to Idle.
        /// </summary>
        public enum AttackState
        {
            Idle,
            BuildUp,
            Attack,
            CounterAttack
        }

        [System.Serializable]
        public class ComboValues
        {
            public int threshold;
            public float multiplier;
        }

		// Use this for initialization
		void Start () 
		{            
			//Default we are not setup. and are in an idle state.
			_setup = false;
			_attackState = AttackState.Idle;

            _lastChainLength = -1;

            tiles = new List<BoardTile>();
		}
	
		// Update is called once per frame
		void Update () 
		{
			//Not setup then get out of here.
			if( _setup == false )
			{
				// No state logic runs until SetupAttackManager has cached the game references.
				return;
			}
		
			//Do some attack specific logic.
			switch( _attackState )
			{
			case AttackState.Idle:
				UpdateIdle();
				break;
			case AttackState.BuildUp:
				UpdateBuildUp(); 
				break;
			case AttackState.Attack:
				UpdateAttack();
				break;
			case AttackState.CounterAttack:
				UpdateCounterAttack();
				break;
			}
		
		}

        #region IdlePhase

        void UpdateIdle()
        {
            //Normal state, gather neccesary info.

            int chainLen = _game.chainer.chain.Count;

            // The animator is touched only when the chain length changes, not on every frame.
            if (chainLen != _lastChainLength)
            {
                //Update attack pose.
                bool doAttackPose = false;

                // A chain of three or more tiles switches the avatar to its attack-ready pose;
                // shorter or empty chains clear the pose.
                if (_game.chainer.chain.Count > 2)
                {
                    //We have a chain, lets change our animation to be a attack ready pose.
                    doAttackPose = true;
                }

                if (_avatarAnimator != null)
                {
                    _avatarAnimator.SetBool("Idle_Attack", doAttackPose);
                }
            }

            _lastChainLength = chainLen;
        }

        #endregion

        #region AttackBuildupPhase

        void UpdateBuildUp()
        {
            Vector3 attractLocation = _game.AvatarAttractPoint.position;

            bool isDone = true;

            //All the disappearing stuff goes towards the avatar....
            for (int i = 0; i < tiles.Count; ++i)
            {
                // A true result from MoveTowards is treated as still travelling, so any tile in
                // flight keeps isDone false.
                if (tiles[i].MoveTowards(attractLocation, 30.0f, 2.5f, false))
                {
                    isDone = false;
                }
                else
                {
                    // Only tiles that are still active play the collect sound, so each one plays
                    // it once, on the frame it arrives, before being hidden.
                    if (tiles[i].gameObject.activeSelf)
                    {
                        if (tiles[i].IsPowerUpType())
                        {
                            Match3Audio.PlayTilePowerupCollected();
                        }
                        else
                        {
                            Match3Audio.PlayTileCollected();
                        }
                    }

                    // Arrived tiles are hidden, not destroyed, because OnPlayerAttack still counts
                    // and destroys them later.
                    tiles[i].gameObject.SetActive(false);
                }
            }

            if (heartTile != null)
            {
                if (heartTile.MoveTowards(attractLocation, 30.0f, 2.5f, false))
                {
                    isDone = false;
                }
                else
                {
                    // Reaching the avatar grants the heart. The tile is then destroyed and the
                    // reference cleared, so the heart is handled once.
                    _game.OnHeartCollected();
                    Match3Audio.PlayTilePowerupCollected();
                    Destroy(heartTile.gameObject);
                    heartTile = null;
                }
            }

            // With no tiles and no heart, isDone stays true, and the attack begins as soon as the
            // chain has been consumed.
            if (isDone == true && _chainCosumed == true && heartTile == null)
            {
                DoAttack();
            }
        }

        #endregion


        #region AttackPhase
        //Attack state should only trigger once and will also send message to the Games Attack Manager when it is finished.
        void DoAttack()
        {
            // Entering Attack stops build-up from calling this again; the state stays here until
            // the attack callbacks run.
            _attackState = AttackState.Attack;

            HidePlayerHitFX();
        }
		
		void UpdateAttack()
        {

        }

        public void OnPlayerAttack()
        {
            //Generic callback for the animation system.
            int tilesCount = tiles.Count;

            // Damage is computed before tiles is cleared, because it depends on the tile count.
            float damageToDeal = CalculateDamage(tilesCount);

            if (_waveManager != null)
            {
                _waveManager.AttackWave(damageToDeal,_currentAttackType);
            }

            for (int i = 0; i < tiles.Count; ++i)
            {
                Destroy(tiles[i].gameObject);
            }

            tiles.Clear();

            if(_avatarAnimator!=null)
            {
                _avatarAnimator.SetBool("Idle_Attack", false);
            }

            // The power-up meter is cleared only after CalculateDamage has read PlayerPoweredUp,
            // so the mega bonus still applies to this hit.
            if ( _game.PlayerPoweredUp )
            {
                _game.ClearPowerUpMeter();
            }
        }

        public void OnPlayerAttackSuper()
        {
            StartCoroutine(SuperAttackFXSequence());
        }

        public void OnPlayerAttackMega()
        {
            StartCoroutine(MegaAttackFXSequence());
        }

        IEnumerator SuperAttackFXSequence()
        {
            // Turning the burst off first restarts it even when it is still active from a previous
            // attack.
            superAttackBurst.SetActive(false);
            superAttackBurst.SetActive(true);

            Match3Audio.PlayPlayerAttackSuperWindBlast();

            // Damage lands 0.28 seconds after the burst: trails are disabled at 0.08 seconds and
            // the hit follows 0.2 seconds later.
            yield return new WaitForSeconds(0.08f);

            // The trails belong to a behaviour on the avatar animator; if none is found, the
            // sequence still deals damage.
            Match3AttackSuperSMB superAttack = _game.avatarAnimator.GetBehaviour<Match3AttackSuperSMB>();

            if (superAttack != null)
            {
                superAttack.DisableTrails();
            }

            yield return new WaitForSeconds(0.20f);

            OnPlayerAttack();
        }

        IEnumerator MegaAttackFXSequence()
        {
            if ( megaBoomseedFX != null )
            {
                megaBoomseedFX.SetActive(true);
            }

            if(_avatarAnimator!=null)
            {
                _avatarAnimator.SetBool("Idle_Attack", false);
            }

            // Damage lands 1.25 seconds into the sequence, and the boomseed effect is hidden two
            // seconds after that.
            yield return new WaitForSeconds(1.25f);

            OnPlayerAttack();

            yield return new WaitForSeconds(2.0f);

            if ( megaBoomseedFX!=null )
            {
                megaBoomseedFX.SetActive(false);
            }
        }

        public void OnAttackDone()
        {
            // The type stays None until the next OnChainConsumed chooses a new one.
            _currentAttackType = PlayerAttackType.None;

            DoCounterAttack();
        }

        /// <summary>
        /// Only triggers the hurt animation; hit effects are shown separately through
        /// ShowPlayerHitFX.
        /// </summary>
        public void PlayerHit()
        {
			if(_avatarAnimator!=null)
			{
                _avatarAnimator.SetTrigger("Hurt");
			}
        }

        #endregion

        #region Counter Attack State

        /// <summary>
        /// If the wave is cleared, either the next wave spawns and the turn goes straight back to
        /// the player, or, when none remain, all phantoms are reported defeated. If the wave
        /// survives, it attacks instead.
        /// </summary>
        void DoCounterAttack()
        {
            //Do this now.
            if (_waveManager.IsWaveFinished())
            {
                //Setup next wave.
                bool nextWaveExists = _waveManager.SpawnNextWave();

                if (nextWaveExists == false)
                {
                    //All waves are done, you win the game man!
                    //(Win the level.)
                    _game.OnPhantomsDefeated();
                }
                else
                {
                    OnCounterAttackDone();
                }
            }
            else
            {
                _waveManager.DoWaveAttack();
            }

            _attackState = AttackState.CounterAttack;
        }

        void UpdateCounterAttack()
        {

        }

        public void OnCounterAttackDone()
        {
            _attackState = AttackState.Idle;

            //Attack is complete, reset the board.
            _game.gameBoard.OnAttacksDone();
        }


        #endregion


        public PlayerAttackType GetPlayerAttackTypeFromComboLevel(int inTileCount)
        {
            PlayerAttackType attackType = PlayerAttackType.Basic;

            int comboLevel = GetComboLevel(inTileCount);
            // Super needs the last threshold reached, since only then does the level equal the
            // table length; with an empty table every chain counts as Super. With thresholds 5 and
            // 8, 9 tiles give level 2 and Super, while 6 tiles give Basic.
            if (comboLevel >= comboValues.Length)
            {
                attackType = PlayerAttackType.Super;
            }

            // Being powered up overrides both results and gives Mega.
            if (_game.PlayerPoweredUp)
            {
                attackType = PlayerAttackType.Mega;
            }

            return attackType;
        }

        //Attack Calculation stuff...
        void PlayAttackAnimation( PlayerAttackType inAttackType )
        {
            // Basic attacks pick jump height from combo level: 0 is lowest, 1 medium and 2
            // highest, and any other level keeps the lowest. Super and Mega play no height
            // animation.
            int comboLevel = GetComboLevel(tiles.Count);

            string playerAttackString = "Basic Attack";
            string jumpString = "Match3_Lowest_Jump";

            if ( inAttackType == PlayerAttackType.Basic )
            {
                if (comboLevel == 1)
                {
                    jumpString = "Match3_Medium_Jump";
                }
                else if (comboLevel == 2)
                {
                    jumpString = "Match3_Highest_Jump";
                }

                Match3Audio.PlayPlayerAttackBasicJump();
            }
            else if (inAttackType == PlayerAttackType.Super)
            {
                playerAttackString = "Super Attack";
                jumpString = null;
                Match3Audio.PlayPlayerAttackSuperJump();
            }
            else if (inAttackType == PlayerAttackType.Mega)
            {
                playerAttackString = "Mega Attack";
                jumpString = null;
                Match3Audio.PlayMegaAttackForAvatar( _game.Avatar.info.defID );
            }

            // Intensity is combo level + 1, so a level-2 attack reports 3 through
            // GetAttackIntensity.
            _attackIntensity = (float)comboLevel + 1.0f;

            _avatarAnimator.SetTrigger(playerAttackString);

            //Clearer way to overcome idle_attack issue. Seems would only trigger first frame.
            _lastChainLength = -1;

			if( jumpString != null )
			{
				playerHeightAnimation.Play(jumpString);
			}
		}

        public void PlayCelebrateAnimation()
        {
            if (_avatarAnimator != null)
            {
                _avatarAnimator.SetTrigger("Celebrate");
            }
        }

        public void PlayDeathAnimation()
        {
            if (_avatarAnimator != null)
            {
                _avatarAnimator.SetTrigger("Death");
            }
        }

        float CalculateDamage( int inTileCount )
        {
            // Scale stays 1 when no threshold is met, so damage is then just tiles × base damage.
            float scale = 1.0f;

            for( int i = 0; i < comboValues.Length; ++i )
            {
                if( inTileCount >= comboValues[i].threshold )
                {
                    scale = comboValues[i].multiplier;
                }
            }

            // Example: thresholds 5 and 8 with multipliers 1.5 and 2, and a base of 10. Nine tiles
            // give 9 × 10 × 2 = 180; powered up with the defaults, that becomes max(100, 720) =
            // 720.
            float damage = inTileCount * baseDamagePerTile * scale;

            if (_game.PlayerPoweredUp)
            {
                damage = Mathf.Max(minMegaAttackDamage, damage * megaMultiplier);
            }

            return damage;
        }

        int GetComboLevel(int inTileCount)
        {
            int comboLevel = 0;

            for (int i = 0; i < comboValues.Length; ++i)
            {
                if (inTileCount >= comboValues[i].threshold)
                {
                    // The level is the 1-based index of the last entry met: with thresholds 5 and
                    // 8, 4 tiles give 0, 6 give 1 and 9 give 2.
                    comboLevel = i + 1;
                }
            }

            return comboLevel;
        }

        /// <summary>
        /// Caches the running Match3 game, its wave manager and the avatar animator, then lets
        /// Update drive the states.
        /// </summary>
        public void SetupAttackManager()
        {
			_game = (Match3GameManager)MiniGameBase.instance;

            if (_game != null)
            {
                _waveManager = _game.waveManager;
                _avatarAnimator = _game.avatarAnimator;
            }

            _setup = true;
        }

        #region Attack Tile Behavior

        public void AddTileToAttack(BoardTile inTile)
        {
            // The tile leaves the board and the chain, and the board is told so, before the tile
            // is kept for the attack.
            inTile.SwitchToOffBoardTile();
            inTile.UnChained();

            _game.gameBoard.OnTileUnChained(inTile);

            if (inTile.TileType == _game.PowerUpType)
            {
                // Each collected power-up-type tile calls OnPlayerPowerUp with 1.
                _game.OnPlayerPowerUp(1);

            }

            //Check for top combo bonus.
            int oldComboLevel = GetComboLevel(tiles.Count);
            int newComboLevel = GetComboLevel(tiles.Count + 1);

            // The 25-gem bonus is paid by the tile that lifts the chain into the last combo level.
            // With thresholds 5 and 8, the eighth tile raises the level from 1 to 2 and pays;
            // later tiles do not raise the level, so they pay nothing.
            if (newComboLevel > oldComboLevel && newComboLevel == comboValues.Length)
            {
                _game.AddEarnedGems(25, inTile.transform.position);
            }

            tiles.Add(inTile);
        }

        public void AddHeartTile(BoardTile inTile)
        {
            if( heartTile != null)
            {
                // A second heart is logged, then execution continues and the new tile replaces the
                // stored one.
                Dbg.LogError( "Game not setup for mulitple hearts at a time!" );
            }

            if (inTile.TileType != BoardTileType.PinkHeart)
            {
                Dbg.LogError("Adding not heart tile for health!");
                // Non-heart tiles are rejected before they are taken off the board, so they stay
                // untouched.
                return;
            }

            inTile.SwitchToOffBoardTile();
            inTile.UnChained();

            _game.gameBoard.OnTileUnChained(inTile);

            heartTile = inTile;
        }

		public void OnChainCompleted()
		{
            // Build-up starts now but cannot end until OnChainConsumed has also been called.
            _attackState = AttackState.BuildUp;

            _chainCosumed = false;
		}


        public void OnChainConsumed()
        {
            // Example: combo level 2 with the default 0.03 sets the board's heart chance boost to
            // 0.06.
            _game.gameBoard.HeartChanceBoost = (float)GetComboLevel(tiles.Count) * heartChanceBoostPerComboLevel;

            // Type and animation are chosen from the full tile count, so every tile must be added
            // before this call.
            _currentAttackType = GetPlayerAttackTypeFromComboLevel( tiles.Count );

            PlayAttackAnimation( _currentAttackType );

            _chainCosumed = true;
        }

        #endregion

        public float GetAttackIntensity()
        {
            return _attackIntensity;
        }

        public void CleanUp()
        {
			// Update stops driving states until SetupAttackManager runs again.
			_setup = false;
			
			_attackState = AttackState.Idle;
			
            if(_avatarAnimator!=null)
            {
                _avatarAnimator.SetTrigger("Reset");
            }
        }

        public void ShowPlayerHitFX(PhantomType inAttackPhantomType)
        {
            // Standard and Heavy hits show their effect and play a sound. Spiky shows only its
            // effect, and any other type does nothing.
            if (inAttackPhantomType == PhantomType.Standard)
            {
				if( playerHitByStandardFX != null )
				{
                	playerHitByStandardFX.SetActive(true);
				}
                Match3Audio.PlayAvatarHitByStandard();
            }
            else if (inAttackPhantomType == PhantomType.Spiky)
            {
                if( playerHitBySpikyFX != null )
				{
                	playerHitBySpikyFX.SetActive(true);
                }
            }
            else if (inAttackPhantomType == PhantomType.Heavy)
            {
                if( playerHitByHeavyFX != null )
				{
                	playerHitByHeavyFX.SetActive(true);
                }
                Match3Audio.PlayAvatarHitByHeavy();
            }
        }

        /// <summary>
        /// Hides all three hit effects; DoAttack calls this as the player's attack begins.
        /// </summary>
        public void HidePlayerHitFX()
        {
			if( playerHitByStandardFX != null )
			{
				playerHitByStandardFX.SetActive(false);
			}

			if( playerHitBySpikyFX != null )
			{
				playerHitBySpikyFX.SetActive(false);
			}

			if( playerHitByHeavyFX != null )
			{
				playerHitByHeavyFX.SetActive(false);
			}
        }
	}
}

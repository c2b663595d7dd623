/*
 * Runs the enemy waves of a level. Setup stores the level and spawns wave 0; each phantom goes to
 * a spawn point chosen by wave size and gets a UI health bar that follows it. AttackWave splits
 * player damage across the active phantoms and removes the dead after a delay, while DoWaveAttack
 * runs the enemies' turn. Both report to the attack manager when done. SpawnNextWave moves to the
 * following wave, IsWaveFinished reports when none are left, and CleanUp destroys whatever
 * remains.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Minigames.Match3
{
    // keeps track of wave types and spawns them
	public class WaveManager : MonoBehaviour
	{
        public HealthBar phantomHealthBarPrefab;

        [Header("Phantom Prefabs")]
        public EnemyPhantom[] phantomPrefabs;
        public GameObject phantomDeathFX;

        [Header("Spawn Points")]
        public SpawnGroup[] spawnGroups;

        private LevelInfo _currentLevel;
        private int _currentWaveIndex;
        private List<EnemyPhantom> _activePhantoms;
        private Match3GameManager _game;
        /// <summary>
        /// Reused across enemy turns; it is created on first use and cleared at the end of each
        /// turn.
        /// </summary>
        private List<EnemyPhantom> _chargedPhantoms;

        [Serializable]
        public class SpawnGroup
        {
            public Transform[] spawns;
        }

        void Start()
        {
            // Spawning and death handling use this manager, so they rely on Start having run.
            _game = ((Match3GameManager)MiniGameBase.instance);
        }

        // Setup a level, placing the enemies in their proper spots.
        public void Setup(LevelInfo inLevelInfo)
        {
            _currentLevel = inLevelInfo;
            _currentWaveIndex = 0;

            SpawnPhantomWave();
        }

        // spawns the current wave phantoms
		public void SpawnPhantomWave()
        {
            if(_currentLevel == null)
            {
                return;
            }

            // A fresh list replaces the previous wave's; phantoms left in the old list are not
            // destroyed here.
            _activePhantoms = new List<EnemyPhantom>();
            WaveInfo curInfo = _currentLevel.waves[_currentWaveIndex];
            
            int numPhantoms = curInfo.phantoms.Length;

            // loop through each phantom to spawn
            for (int i = 0; i < numPhantoms; ++i)
            {
                PhantomInfo phantomInfo = curInfo.phantoms[i];

                GameObject phantomPrefab = null;
                // The first prefab whose phantomType matches is used. A type with no prefab is
                // skipped, but its spawn slot index i is still used up.
                for(int j = 0; j < phantomPrefabs.Length; ++j)
                {
                    if(phantomPrefabs[j].phantomType == phantomInfo.type)
                    {
                        phantomPrefab = phantomPrefabs[j].gameObject;
                        break;
                    }
                }

                if(phantomPrefab == null)
                {
                    continue;
                }
                
                GameObject inst = Instantiate(phantomPrefab);
                // Example: in a wave of three, phantom 0 goes to spawnGroups[2].spawns[0] and
                // phantom 2 goes to spawnGroups[2].spawns[2].
                inst.transform.parent = spawnGroups[numPhantoms - 1].spawns[i];
                inst.transform.localPosition = Vector3.zero;
                inst.transform.localRotation = Quaternion.identity;
                inst.transform.localScale = Vector3.one;

                // setup hud tracker
                GameObject healthBarInst = Instantiate(phantomHealthBarPrefab.gameObject);
                healthBarInst.transform.parent = _game.uiManager.transform;
                healthBarInst.transform.localScale = Vector3.one;

                HudTracker hudTracker = healthBarInst.GetComponent<HudTracker>();
                hudTracker.SetTarget(inst.transform);

                EnemyPhantom phantom = inst.GetComponent<EnemyPhantom>();
                HealthBar healthBar = healthBarInst.GetComponent<HealthBar>();
                if(phantom)
                {
                    phantom.turnsPerAttack = phantomInfo.turnsToAttack;
                    phantom.attackDamageBase = phantomInfo.attackDamageBase;
                    phantom.attackDamageMaxBonus = phantomInfo.attackDamageMaxBonus;

                    // With a random range, health and starting turn count are drawn by
                    // UnityEngine.Random.Range between the given bounds. Otherwise the fixed
                    // values are used, and the starting turn count is passed one higher.
                    if(phantomInfo.useRandomRange)
                    {
                        phantom.startingHealth = UnityEngine.Random.Range(phantomInfo.health, phantomInfo.healthRangeEnd);
                        phantom.SetupPhantom(healthBar, UnityEngine.Random.Range(phantomInfo.startingTurnCount, phantomInfo.startingTurnCountEnd));
                    }
                    else
                    {
                        phantom.startingHealth = phantomInfo.health;
                        phantom.SetupPhantom(healthBar, phantomInfo.startingTurnCount + 1);
                    }
                }

                _activePhantoms.Add(phantom);
            }
        }

        // called when the current wave is defeated and the next wave is needed
        public bool SpawnNextWave()
        {
            bool hasMoreWaves = false;

            // The index advances even when no wave is left, so after the last wave each call
            // returns false without spawning.
            ++_currentWaveIndex;

            if (_currentWaveIndex < _currentLevel.waves.Length)
            {
                SpawnPhantomWave();
                hasMoreWaves = true;
            }

            return hasMoreWaves;
        }

        // inDamage: damage to apply to each enemy in active enemies
        // removes the dead phantoms from the game
        public void AttackWave(float inDamage, PlayerAttackType inAttackType)
        {
            // Damage is split evenly; for example, 30 damage against three phantoms deals 10 to
            // each.
            float enemyDamage = inDamage / _activePhantoms.Count;
            StartCoroutine(AttackEachEnemy(enemyDamage, inAttackType));
        }

        private IEnumerator AttackEachEnemy(float inDamage, PlayerAttackType inAttackType)
        {
            // attack
            for (int i = 0; i < _activePhantoms.Count; ++i)
            {
                _activePhantoms[i].TakeDamage(inDamage, inAttackType);
            }

            // wait
            yield return new WaitForSeconds(1.5f);

            // destroy any dead phantoms
            for (int i = _activePhantoms.Count - 1; i >= 0; --i)
            {
                // Walking the list backward lets RemoveAt drop an entry without skipping the one
                // after it.
                EnemyPhantom phantom = _activePhantoms[i];
                if (phantom.IsDead())
                {
                    Vector3 phantomPos = phantom.transform.position;

                    if (phantomDeathFX)
                    { 
                        GameObject deathFX = GameObject.Instantiate(phantomDeathFX);
                        deathFX.transform.position = phantomPos;
                    }

                    Match3Audio.PlayPhantomDeath();

                    // Grant gems earned for phantom killed
                    _game.AddEarnedGems(50, phantomPos);

                    _activePhantoms.RemoveAt(i);
                    Destroy(phantom._healthBar.gameObject);
                    Destroy(phantom.gameObject);
                }
            }

            // This is reported only after the wait and the removal of dead phantoms, so the active
            // list already excludes them.
            _game.attackManager.OnAttackDone();
        }

        // The phantom has their turn charging up the attack
        public void DoWaveAttack()
        {
            StartCoroutine(EnemiesTakeTurn());
        }

        private IEnumerator EnemiesTakeTurn()
        {
            if(_chargedPhantoms == null)
            {
                _chargedPhantoms = new List<EnemyPhantom>();
            }

            for (int i = 0; i < _activePhantoms.Count; ++i)
            {
                EnemyPhantom phantom = _activePhantoms[i];
                // Phantoms whose turn count reports them as charged attack the player this turn.
                if (phantom.IncrementTurnCount())
                {
                    _chargedPhantoms.Add(phantom);
                }
            }

            yield return new WaitForSeconds(.5f);

            for (int i = 0; i < _chargedPhantoms.Count; ++i)
            {
                _chargedPhantoms[i].Attack();
            }

            // if we attacked a player, let it show
            if(_chargedPhantoms.Count > 0)
            {
                yield return new WaitForSeconds(1.75f);
                _game.ShowPlayerAttacked();
            }
            else
            {
                // When no phantom attacked the player, at most one board attack happens: the first
                // phantom whose DoBoardAttack returns true ends the search.
                bool attackedBoard = false;

                // no player attack ocurred so try attack the board
                for(int i = 0; i < _activePhantoms.Count; ++i)
                {
                    if(_activePhantoms[i].DoBoardAttack())
                    {
                        attackedBoard = true;
                        break;
                    }
                }

                if(attackedBoard)
                {
                    // The 1.75-second pauses give the attack time to play out before the turn
                    // ends.
                    yield return new WaitForSeconds(1.75f);
                }
            }

            for (int i = 0; i < _chargedPhantoms.Count; ++i)
            {
                // Only phantoms that attacked refresh their health bars; the list is then emptied
                // for the next turn.
                _chargedPhantoms[i].UpdateHealthBar(false);
            }
            _chargedPhantoms.Clear();

            _game.attackManager.OnCounterAttackDone();
        }

        public bool IsWaveFinished()
        {
            if(_activePhantoms.Count <= 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Destroys each remaining phantom together with its health bar, then drops the list. The
        /// next SpawnPhantomWave builds a new one.
        /// </summary>
        public void CleanUp()
        {
            if(_activePhantoms != null)
            {
                foreach(EnemyPhantom phantom in _activePhantoms)
                {
                    if(phantom._healthBar != null)
                    {
                        Destroy(phantom._healthBar.gameObject);
                    }
                    Destroy(phantom.gameObject);
                }
            }

            _activePhantoms = null;
        }
    }
}

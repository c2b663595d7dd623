/*
 * Drives the level loop for this minigame. MStart calls InitGame, whose InitLevel coroutine loads
 * the level by index, places the ball at the level's start transform and points the camera at it;
 * 2 s later StartGame sets gameStart, which the camera, level and movers read before acting.
 * LevelComplete clears gameStart, advances the index, and after two 2-second waits resets the
 * counters and reloads. Respawn and RestartLevel follow the same fade-and-delay pattern. The class
 * also keeps shot and gem counts and forwards music and sound requests to the AudioManager
 * singleton.
 */
using UnityEngine;
using System.Collections;

public class PhantomBlastGameManager : MiniGameBase 
{
    /// <summary>
    /// Any value other than -1 overrides currentLevelIndex on every InitLevel, including after
    /// LevelComplete increments it, so normal progression needs -1.
    /// </summary>
    public int jumpToIndex;
    public int currentLevelIndex;
    public PhantomBlastPlayer player;
    public PhantomBlastPlayerBall playerBall;
    public PhantomBlastUIManager uiManager;
    public PhantomBlastLevelManager levelManager;
    public PhantomBallCameraFollow gameCam;
    public bool gameStart;
    public int shotCount;
    public int gemCount;
    public bool levelCompleted;

    [RootSelector("Background Music", "MusicChartData", false, false)]
    public string bgMusic;
    
    private bool isMusicPlaying;

    public override void MStart() 
    {
        base.MStart();
        Dbg.Log("PhantomBlast: Start");
        InitGame();
    }

    public void ResetGame() 
    {
        shotCount = 0;
        gemCount = 0;
        levelCompleted = false;
        playerBall.Reset();
        uiManager.Reset();
    }

    /// <summary>
    /// Reloads currentLevelIndex, so the same level comes back unless jumpToIndex overrides it.
    /// </summary>
    public void RestartLevel() 
    {
        uiManager.FadeFromBlack(false);
        ResetGame();
        StartCoroutine(InitLevel());
    }

    public void InitGame() 
    {
        uiManager.FadeFromBlack(false);
        // Levels start at index 1, and LoadLevel clamps indices past the end to the last prefab.
        currentLevelIndex = 1;
        StartCoroutine(InitLevel());
    }

    /// <summary>
    /// Play resumes 2.5 s after this starts: 0.5 s here plus 2 s in StartLevel.
    /// </summary>
    IEnumerator InitLevel() 
    {
        if (jumpToIndex != -1) 
        {
            currentLevelIndex = jumpToIndex;
        }
        levelCompleted = false;
        yield return new WaitForSeconds(0.5f);
        uiManager.FadeFromBlack(true);
        levelManager.LoadLevel(currentLevelIndex);
        playerBall.PlacePlayer(levelManager.levelStart.position, levelManager.levelStart.eulerAngles);
        Dbg.Log("Placing Player at: " + levelManager.levelStart.position + " And at Angle: " + levelManager.levelStart.eulerAngles);
        gameCam.Reset();
        // Reset runs first so rotation velocity from the previous level is gone before the camera
        // is seeded from the start transform.
        gameCam.SetCameraTrans(levelManager.levelStart);
        StartCoroutine(StartLevel());
    }

    IEnumerator StartLevel() 
    {
        yield return new WaitForSeconds(2f);
        StartGame();
    }

    public override void StartGame() 
    {
        base.StartGame();
        playerBall.StartLevel();
        uiManager.LevelStart();
        gameStart = true;
    }

    public void LevelComplete() 
    {
        Dbg.Log("PhantomBlast: Level Complete");
        gameStart = false;
        levelCompleted = true;
        gameStart = false;
        uiManager.LevelComplete();
        playerBall.StopMovement();
        // From here the next level is playable after about 6.5 s: 2 s, then 2 s, then 0.5 s, then
        // 2 s.
        currentLevelIndex++;
        StartCoroutine(InitNextLevel());
    }

    IEnumerator InitNextLevel() 
    {
        yield return new WaitForSeconds(2f);
        uiManager.FadeFromBlack(false);
        ResetGame();
        StartCoroutine(NextLevel());
    }
    
    IEnumerator NextLevel() 
    {
        yield return new WaitForSeconds(2f);
        StartCoroutine(InitLevel());
    }

    /// <summary>
    /// Clearing gameStart pauses the camera, the level tilt and the movers for the 2-second delay.
    /// </summary>
    public void Respawn() 
    {
        gameStart = false;
        uiManager.FadeFromBlack(false);
        StartCoroutine(RespawnAfterDelay(2f));
    }

    IEnumerator RespawnAfterDelay(float inDelay) 
    {
        yield return new WaitForSeconds(inDelay);
        uiManager.FadeFromBlack(true);
        playerBall.Respawn();
        // Unlike InitLevel, this path does not call the camera's Reset first.
        gameCam.SetCameraTrans(playerBall.transform);
        gameStart = true;
    }

    public override void Success() 
    {
        base.Success();
    }

    public override void Failure() 
    {
        base.Failure();
    }

    public void AddGems(int inAmount) 
    {
        gemCount += inAmount;
    }

    /// <summary>
    /// The flag lets the music start only once until StopMusic clears it.
    /// </summary>
    public void PlayMusic() 
    {
        if (SingletonManagerBase<AudioManager>.instance != null && !isMusicPlaying) 
        {
                isMusicPlaying = true;
                SingletonManagerBase<AudioManager>.instance.PlayMusic(bgMusic);
        }
    }

    public void StopMusic() 
    {
        if (SingletonManagerBase<AudioManager>.instance != null) 
        {
            SingletonManagerBase<AudioManager>.instance.KillAllActiveMusicObjects(true);
        }
        isMusicPlaying = false;
    }

    /// <summary>
    /// Position defaults to the origin with no parent. A missing manager or an empty define is
    /// logged as a warning rather than played.
    /// </summary>
    public void PlaySound(string inDefine, Vector3 inPosition = default(Vector3), Transform inParent = null) 
    {
        if (SingletonManagerBase<AudioManager>.instance != null) 
        {
            if (!string.IsNullOrEmpty(inDefine)) 
            {
                SingletonManagerBase<AudioManager>.instance.PlaySound(inDefine, inPosition, inParent, 0f, true, null, null, true);
            }
            else 
            {
                Dbg.LogWarning("PhantomBlast: SFX is null: " + inDefine);
            }
        }
        else 
        {
            Dbg.LogWarning("PhantomBlast: AudioManager.instance is null");
        }
    }
    
    public override void Update() 
    {
        base.Update();

        // GetKeyDown is true only on the frame R is pressed, so holding R restarts the level once.
        if (Input.GetKeyDown(KeyCode.R)) 
        {
            RestartLevel();
        }
    }
}

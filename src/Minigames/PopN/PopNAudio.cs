/*
 * Plays the PopN minigame's sound cues through the shared AudioManager, using audio ids set on one
 * scene component. Awake registers the component as a static instance, and each static Play method
 * reads its id field from that instance and hands it to PlaySound. A call does nothing when no
 * instance has woken, when the AudioManager singleton is missing, or when the id is null or empty,
 * so callers such as the UI manager can fire cues without checks.
 */
using System;
using UnityEngine;

namespace Minigames.PopN
{
    public class PopNAudio : MonoBehaviour
    {
        /// <summary>
        /// Each string below is an audio id picked from AudioChartData; an empty one makes its Play
        /// method silent rather than failing.
        /// </summary>
        [RootSelector("Correct Balloon", "AudioChartData")]
        public string correctBalloon;

        [RootSelector("Incorrect Balloon", "AudioChartData")]
        public string incorrectBalloon;

        [RootSelector("Bonus Balloon", "AudioChartData")]
        public string bonusBalloon;
        
        [RootSelector("Bomb Balloon", "AudioChartData")]
        public string bombBalloon;

        [RootSelector("Pop Balloon", "AudioChartData")]
        public string popBalloon;

        [RootSelector("How To Play", "AudioChartData")]
        public string howToPlay;

        [RootSelector("How To Play Popup", "AudioChartData")]
        public string howToPlayPopup;

        [RootSelector("First Place", "AudioChartData")]
        public string firstPlace;

        [RootSelector("Second Place", "AudioChartData")]
        public string secondPlace;

        [RootSelector("Ready", "AudioChartData")]
        public string ready;

        private static PopNAudio _instance;
        public static PopNAudio instance
        {
            get{ return _instance; }
        }

        void Awake()
        {
            // A second component is not refused: the error is logged and the newest instance
            // replaces the old one, so the static methods play the ids of whichever component woke
            // last.
            if(_instance != null)
            {
                Dbg.LogError("Multiple Instances of ScoopedAudio!");
            }
            _instance = this;
        }

        /// <summary>
        /// Plays at the world origin with no parent transform, and returns null instead of an
        /// object when playback cannot start, so callers must null-check the result.
        /// </summary>
        public static RuntimeAudioObject PlaySound(string inAudioId)
        {
            if(SingletonManagerBase<AudioManager>.instance == null || String.IsNullOrEmpty(inAudioId))
            {
                return null;
            }
            
            return SingletonManagerBase<AudioManager>.instance.PlaySound(inAudioId, Vector3.zero, null);
        }

        public static void PlayCorrectBalloon()
        {
            if(instance)
            {
                PlaySound(instance.correctBalloon);
            }
        }

        public static void PlayInCorrectBalloon()
        {
            if(instance)
            {
                PlaySound(instance.incorrectBalloon);
            }
        }

        public static void PlayBonusBalloon()
        {
            if(instance)
            {
                PlaySound(instance.bonusBalloon);
            }
        }

        public static void PlayBombBalloon()
        {
            if(instance)
            {
                PlaySound(instance.bombBalloon);
            }
        }

        public static void PlayPopBalloon()
        {
            if(instance)
            {
                PlaySound(instance.popBalloon);
            }
        }

        /// <summary>
        /// Unlike the other cues, this one returns the playing object; it is null when there is no
        /// instance or when PlaySound returned early.
        /// </summary>
        public static RuntimeAudioObject PlayHowToPlay()
        {
            RuntimeAudioObject audioObj = null;
            if(instance)
            {
                audioObj = PlaySound(instance.howToPlay);
            }
            return audioObj;
        }

        public static void PlayHowToPlayPopup()
        {
            if(instance)
            {
                PlaySound(instance.howToPlayPopup);
            }
        }

        public static void PlayFirstPlace()
        {
            if(instance)
            {
                PlaySound(instance.firstPlace);
            }
        }

        public static void PlaySecondPlace()
        {
            if(instance)
            {
                PlaySound(instance.secondPlace);
            }
        }

        public static void PlayReady()
        {
            if(instance)
            {
                PlaySound(instance.ready);
            }
        }
    }
}

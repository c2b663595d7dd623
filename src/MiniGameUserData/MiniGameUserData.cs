/*
 * Reads and writes per-user integer variables through UserInfo.Me, with Shared wrapping the get
 * and set calls and each game class using its own fixed variable IDs. Several setters write only
 * when the new value is higher than the stored one, so they keep a best value. PillBugs finds
 * per-level variable IDs by reflection and needs InitUserVars to run before its per-level getters
 * and setters.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MiniGameUserData
{
    public static class Shared
    {
        // User Variable access
        static public int GetUserData(string inUserVarID)
        {
            return UserInfo.Me.GetUserVar(inUserVarID);
        }

        static public void SetUserData(string inUserVarID, int inValue)
        {
            UserInfo.Me.SetUserVar(inUserVarID, inValue, true, false);
        }

        static public int GetPlayCount(string inGameCountDefID)
        {
            return GetUserData(inGameCountDefID);
        }

        static public void IncrementPlayCount(string inGameCountDefID)
        {
            SetUserData(inGameCountDefID, 1);
        }
    }

    public static class FallingPhantoms
    {
        public static int GetSurviveCount()
        {
            return Shared.GetUserData("17206");
        }

        public static void IncrementSurviveCount()
        {
            Shared.SetUserData("17206", 1);
        }

        public static int GetWinCount()
        {
            return Shared.GetUserData("17207");
        }

        public static void IncrementWinCount()
        {
            Shared.SetUserData("17207", 1);
        }

        public static int GetWinStreak()
        {
            return Shared.GetUserData("17208"); 
        }
        public static int GetBestWinStreak()
        {
            return Shared.GetUserData("17210");
        }

        /// <summary>
        /// The current streak is written unconditionally, and the best streak is raised only when
        /// it is exceeded. Example: with a best of 5, SetWinStreak(7) stores 7 as the best, while
        /// SetWinStreak(3) leaves it at 5.
        /// </summary>
        public static void SetWinStreak(int inWinStreak)
        {
            Shared.SetUserData("17208", inWinStreak);
            int currentBest = GetBestWinStreak();
            if(inWinStreak > currentBest)
                Shared.SetUserData("17210", inWinStreak);

        }


    }

    public static class Overflow
    {
        public static int GetGemCount()
        {
            return Shared.GetUserData("17205");
        }

        /// <summary>
        /// Keeps the highest value: with 12 stored, SetGemCount(9) writes nothing and
        /// SetGemCount(15) stores 15.
        /// </summary>
        public static void SetGemCount(int inGemCount)
        {
            int currentGemCount = GetGemCount();
            if (inGemCount > currentGemCount)
            {
                Shared.SetUserData("17205", inGemCount);
            }
        }

        public static int GetLevelCount()
        {
            return Shared.GetUserData("17212");
        }

        /// <summary>
        /// Same highest-value rule as SetGemCount.
        /// </summary>
        public static void SetLevelCount(int inLevelCount)
        {
            int currentLevelCount = GetLevelCount();
            if (inLevelCount > currentLevelCount)
            {
                Shared.SetUserData("17212", inLevelCount);
            }
        }
    }

    public static class LongShot
    {
        public static int GetHighScore()
        {
            return Shared.GetUserData("17277");
        }

        public static void SetHighScore(int inScore)
        {
            int lHighScore = GetHighScore();
            if (inScore > lHighScore)
            {
                Shared.SetUserData("17277", inScore);
            }
        }
    }

    public static class PillBugs
    {
        private static List<string> _highScoreDefIDs;
        private static List<string> _goldBugDefIDs;

        /// <summary>
        /// Probes levels 1, 2, 3 and onward until either constant is missing, so level N ends up at
        /// list index N-1 and the per-level methods take zero-based indices. Example: if constants
        /// exist for levels 1 to 4, both lists hold 4 entries, used as indices 0 to 3. Calling it
        /// again rebuilds both lists.
        /// </summary>
        public static void InitUserVars()
        {
            _highScoreDefIDs = new List<string>();
            _goldBugDefIDs = new List<string>();

            // These placeholder values only make the loop run its first pass.
            string lhighScore = "1";
            string lgoldBug = "1";

            int lGameLevel = 1;

            while (lhighScore != null && lgoldBug != null)
            {
                lhighScore = GetHighScoreDefID(lGameLevel);
                lgoldBug = GetGoldBugDefID(lGameLevel);

                if (lhighScore != null && lgoldBug != null)
                {
                    _highScoreDefIDs.Add(lhighScore);
                    _goldBugDefIDs.Add(lgoldBug);
                }

                lGameLevel++;
            }
        }

        private static string GetHighScoreDefID(int inLevel)
        {
            return GetLevelDefID("MINIGAME_PILLBUGS_HIGHSCORE_", inLevel);
        }

        private static string GetGoldBugDefID(int inLevel)
        {
            return GetLevelDefID("MINIGAME_PILLBUGS_L", inLevel);
        }

        /// <summary>
        /// Looks up a public static field named by the base name plus the level number, for example
        /// base plus 3. It returns null when no such field exists and otherwise reads the field's
        /// value as a string.
        /// </summary>
        private static string GetLevelDefID(string inBaseIDName, int inLevel)
        {
            string lDefID = null;

            System.Type type = typeof(UserVarDefDefines);
            System.Reflection.FieldInfo field = type.GetField(inBaseIDName + inLevel);

            if (field != null)
            {
                lDefID = (string)field.GetValue(null);
            }

            return lDefID;
        }

        /// <summary>
        /// An out-of-range index returns 0 instead of reading a variable.
        /// </summary>
        public static int GetHighScore(int inLevel)
        {
            if (inLevel < 0 || inLevel >= _highScoreDefIDs.Count)
                return 0;

            return Shared.GetUserData(_highScoreDefIDs[inLevel]);
        }

        public static void SetHighScore(int inLevel, int inScore)
        {
            if (inLevel < 0 || inLevel >= _highScoreDefIDs.Count)
                return;

            int lHighScore = GetHighScore(inLevel);
            if (inScore > lHighScore)
            {
                Shared.SetUserData(_highScoreDefIDs[inLevel], inScore);
            }
        }

        public static int GetLevelUnLockedCount()
        {
            return Shared.GetUserData("17213");
        }

        public static void SetLevelUnLockedCount(int inLevelCount)
        {
            int lLevelUnLockedCount = GetLevelUnLockedCount();
            if (inLevelCount > lLevelUnLockedCount)
            {
                Shared.SetUserData("17213", inLevelCount);
            }
        }

        /// <summary>
        /// The stored value is a count, so an index is unlocked when it is below that count: a
        /// count of 2 unlocks indices 0 and 1. inSessionUnlockedCount lets unlocks from the current
        /// session count before the stored value is raised.
        /// </summary>
        public static bool IsLevelUnLocked(int inLevel, int inSessionUnlockedCount = 0)
        {
            int lLevelUnLockedCount = GetLevelUnLockedCount();
            lLevelUnLockedCount = Mathf.Max(lLevelUnLockedCount, inSessionUnlockedCount);
            if (inLevel < lLevelUnLockedCount)
                return true;

            return false;
        }

        public static int GetGoldBugCount(int inLevel)
        {
            if (inLevel < 0 || inLevel >= _goldBugDefIDs.Count)
                return 0;

            return Shared.GetUserData(_goldBugDefIDs[inLevel]);
        }

        /// <summary>
        /// Unlike the high score setter, this writes without comparing against the stored value.
        /// </summary>
        public static void SetGoldBugCount(int inLevel, int count)
        {
            if (inLevel < 0 || inLevel >= _goldBugDefIDs.Count)
                return;

            Shared.SetUserData(_goldBugDefIDs[inLevel], count);
        }

        public static int GetBugsHitCount()
        {
            return Shared.GetUserData("17214");
        }

        public static void IncrementBugsHitCount(int inAmount)
        {
            Shared.SetUserData("17214", inAmount);
        }
    }

    public static class PhantomRunner
    {
        public static int GetHighScore()
        {
            return Shared.GetUserData("17290");
        }

        public static void SetHighScore(int inScore)
        {
            int lHighScore = GetHighScore();
            if (inScore > lHighScore)
            {
                Shared.SetUserData("17290", inScore);
            }
        }

        public static bool IsTutorialCompleted()
        {
            // Any nonzero stored value counts as completed.
            bool result = (Shared.GetUserData("19023") == 0 ? false : true);
            return result;
        }

        public static void SetTutorialCompleted(bool completed)
        {
            Shared.SetUserData("19023", completed ? 1 : 0);
        }
    }

    public static class FingerDodge
    {
        public static int GetHighScore()
        {
            return Shared.GetUserData("18692");
        }

        /// <summary>
        /// Same highest-value rule as the other high score setters.
        /// </summary>
        public static void SetHighScore(int inScore)
        {
            int lHighScore = GetHighScore();
            if (inScore > lHighScore)
            {
                Shared.SetUserData("18692", inScore);
            }
        }
    }
}

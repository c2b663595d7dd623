/*
 * Fills in the end-of-round popup: shows the success or the try-again container, and on success
 * writes the level and gem labels, using different localized words when the count is above 1, and
 * restarts the total-gems counter from 0.
 */
using UnityEngine;

public class OverflowRoundResults : MonoBehaviour {
    public GameObject successContainer = null;
    public GameObject tryAgainContainer = null;
    public UILabel labelLevelsDone = null;
    public UILabel labelGemsEarned = null;
    public UILabel labelTotalGems = null;
    public UI_Tick tickTotalGems = null;
    OverflowGameManager _game = null;

    public void Show(bool inSuccess) {
        // set game if null
        if (_game == null) {
            // Looked up lazily on first Show, so this component needs no scene reference to the
            // game manager.
            _game = MiniGameBase.instance as OverflowGameManager;
        }

        successContainer.SetActive(inSuccess);
        tryAgainContainer.SetActive(!inSuccess);
        if (inSuccess) {
            if (_game.currentLevel > 1) {
                labelLevelsDone.text = _game.currentLevel.ToString() + " " + LocalizationChartData.GetString("17645");  // Levels done
            } else {
                labelLevelsDone.text = _game.currentLevel.ToString() + " " + LocalizationChartData.GetString("17654");  // Levels done
            }
            if (_game.levelGemsEarned > 1) {
                labelGemsEarned.text = _game.levelGemsEarned.ToString() + " " + LocalizationChartData.GetString("17647");  // Gems earned
            } else {
                labelGemsEarned.text = _game.levelGemsEarned.ToString() + " " + LocalizationChartData.GetString("17653");  // Gems earned
            }

            // The counter is given a new range from 0 to the total gems earned and then reset so
            // it counts up to that total again.
            tickTotalGems.m_min = 0;
            tickTotalGems.m_max = _game.totalGemsEarned;
			tickTotalGems.Reset ();
            if (_game.totalGemsEarned > 1) {
                labelTotalGems.text = LocalizationChartData.GetString("17647");  // Gems
            } else {
                labelTotalGems.text = LocalizationChartData.GetString("17653");  // Gem
            }
        }
    }
}

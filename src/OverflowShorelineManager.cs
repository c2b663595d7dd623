/*
 * Places the shore pieces along the edge beyond the last grid row, puts the water-start piece in
 * the chosen column, and gives the water a start point and gate animations.
 */
using UnityEngine;

public class OverflowShorelineManager : MonoBehaviour {
    public Vector2 placementOffset;
    public GameObject waterStartTile;
    public GameObject[] shoreTiles;
    public Animation gateAnimation;

    public void SetStartTileLocation(int col) {
        var game = MiniGameBase.instance as OverflowGameManager;
        var grid = game.grid;

        bool placedWaterStart = false;
        // Lays out shoreTiles.Length + 1 slots. The water start takes slot col and shore pieces
        // fill the other slots in order. For example, with 3 shore pieces and col 1: slot 0 gets
        // shore 0, slot 1 the water start, and slots 2 and 3 get shore 1 and 2. col must lie
        // between 0 and shoreTiles.Length.
        for (int i = 0; i <= shoreTiles.Length; ++i) {
            if (i == col) {
                waterStartTile.transform.position = new Vector3(col + placementOffset.x, 0.0f, grid.height + placementOffset.y);
                placedWaterStart = true;
            }
            else {
                int index = i;
                if (placedWaterStart) {
                    index = i - 1;
                }
                shoreTiles[index].transform.position = new Vector3(i + placementOffset.x, 0.0f, grid.height + placementOffset.y);
            }
        }
    }

    public Vector3 GetShoreLineStartPos() {
        Vector3 tmp = waterStartTile.transform.position;
        tmp.y -= 0.18f; // move it down a bit, so the water object will look proper
        tmp.z += 1.0f; // move it to the edge, right after the water start
        return tmp;
    }

    public void OpenGate() {
        if (gateAnimation) {
            gateAnimation.Play("Gate_Start");
        }
    }

    public void CloseGate() {
        if (gateAnimation) {
            gateAnimation.Play("Gate_Closed");
        }
    }
}

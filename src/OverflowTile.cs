#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;

[SelectionBase]
public class OverflowTile : MonoBehaviour {
    public enum TileType {
        Empty,
        Straight,
        Turn,
        Cross,
        GoalSide,
        GoalMiddle
    }

    public TileType type;
    public GameObject tileGFXContainer;
    public GameObject tileEmptyGFX;
    public GameObject tileStraightGFX;
    public GameObject tileTurnGFX;
    public GameObject tileCrossGFX;
    public GameObject tileGoalSideGFX;
    public GameObject tileGoalMiddleGFX;

    public int row;
    public int col;
    public OverflowCrabBonus bonusDecoration;
    public GameObject[] otherDecorations;

    bool _hasDecoration = false;
    TileType _lastType;

    #region Properties
    public Vector3 TileEulerAngles {
        get { return tileGFXContainer.transform.eulerAngles; }
        set { tileGFXContainer.transform.eulerAngles = value; }
    }

    public bool HasDecoration {
        get { return _hasDecoration; }
    }
    #endregion

    private void Start() {
        _hasDecoration = false;
        UpdateTypeGfx();
        _lastType = type;
    }

    private void Update() {
        if (_lastType != type) {
            UpdateTypeGfx();
        }
        _lastType = type;
    }

    public void UpdateTypeGfx() {
        // hide everything since we display one at a time
        tileEmptyGFX.SetActive(false);
        tileStraightGFX.SetActive(false);
        tileTurnGFX.SetActive(false);
        tileCrossGFX.SetActive(false);
        tileGoalSideGFX.SetActive(false);
        tileGoalMiddleGFX.SetActive(false);

        switch (type) {
            case TileType.Empty:
                tileEmptyGFX.SetActive(true);
                break;
            
            case TileType.Straight:
                tileStraightGFX.SetActive(true);
                break;

            case TileType.Turn:
                tileTurnGFX.SetActive(true);
                break;

            case TileType.Cross:
                tileCrossGFX.SetActive(true);
                break;

            case TileType.GoalSide:
                tileGoalSideGFX.SetActive(true);
                break;

            case TileType.GoalMiddle:
                tileGoalMiddleGFX.SetActive(true);
                break;
        }
    }

    public void SetBonusDecoration() {
        HideDecorations();
        type = TileType.Empty;
        UpdateTypeGfx();

        if (bonusDecoration) {
            bonusDecoration.gameObject.SetActive(true);
        }

        Vector3 rot = TileEulerAngles;
        rot.y = -90.0f;
        TileEulerAngles = rot;

        _hasDecoration = true;
    }

    public void SetRandomDecoration() {
        // just do one for now
        int index = UnityEngine.Random.Range(0, otherDecorations.Length);
        for (int i = 0; i < otherDecorations.Length; ++i) {
            otherDecorations[i].SetActive(i == index);
            if (bonusDecoration && otherDecorations[i] == bonusDecoration.gameObject) {
                bonusDecoration.enabled = false;
            }
        }

        _hasDecoration = true;
    }

    public void HideDecorations() {
        for (int i = 0; i < otherDecorations.Length; ++i) {
            otherDecorations[i].SetActive(false);
        }
        if (bonusDecoration) {
            bonusDecoration.enabled = true;
            bonusDecoration.gameObject.SetActive(false);
        }

        _hasDecoration = false;
    }

    public void SetInteractive(bool inIsActive) {
        if (GetComponent<Collider>()) {
            GetComponent<Collider>().enabled = inIsActive;
        }
    }
}

/*
 * Builds one stretch of terrain at start: a row of ground tiles, an optional transition tile and
 * background, gem patterns on bonus sets, and spaced spawn objects from the game manager's lists.
 * LateUpdate then uses the stretch's world x range, startPos to endPos. On each frame the player
 * is inside it, LateUpdate records the ground type on the manager and slides the background for
 * parallax. LongShotThemeSet is a serializable array of ground set prefabs.
 */
using UnityEngine;

[System.Serializable]
public class LongShotThemeSet {
    public GameObject[] groundSets;
}

public class LongShotGroundSet : MiniGameObject {
    public BoxCollider2D myCollider;
    /// <summary>
    /// Shared by all sets; each MStart adds one, so it counts the sets started.
    /// </summary>
    static public float spawnNum;

    private LongShotGameManager gameManager;

    static public bool canParallax = true;


    // GROUND
    public LongShotPlayer player;
    public GroundType type;
    public GameObject groundTile;
    public GameObject backgroundTile;
    public GameObject transitionTile;
    public bool isObstacle;
    public string spawnObjName;

    public Transform bgTrans;
    public float bgParallaxSpeed;
    public float startPos;
    public float endPos;

    public float numTiles;
    public float groundTileSize;
    public float groundTileTotalSize;

    public float groundTileOffsetX;
    public float groundTileOffsetY;


    // OBJECTS
    public int numObjects;
    /// <summary>
    /// Spacing bounds for spawned objects, derived in MStart from the tile row length; they stay 0
    /// when there is no ground tile.
    /// </summary>
    private float minObjDistance;
    private float maxObjDistance;
    /// <summary>
    /// Running x of the last spawned object, local to this set, starting at 0.
    /// </summary>
    private float lastSpawnPosX;
    public float objOffsetY;
    public bool isBonusSet;

    // Use this for zinitialization
    public override void MStart()
    {
        base.MStart();
        gameManager = (LongShotGameManager)MiniGameBase.instance;
        player = gameManager.player;
        myCollider = GetComponent<BoxCollider2D>();

        // Check if terrain is either an Obstacle or a Booster spawn.
        if (isObstacle) {
            numObjects = gameManager.numSpawnObstacles;
        }
        else {
            numObjects = gameManager.numSpawnBoosters;
        }

        if (groundTile != null) {
            // Example: tile width 10 and numTiles 8 give a row 80 long; with 4 objects, each gap
            // is random between 14 and 20.
            groundTileSize = groundTile.transform.localScale.x;
            groundTileOffsetX = groundTileSize / 2;
            groundTileTotalSize = (groundTileSize * numTiles);
            maxObjDistance = (groundTileTotalSize / numObjects);
            minObjDistance = (maxObjDistance * 0.7f);

            // Tile i is centred at width × i plus half a width, so the row spans 0 to the total
            // length, with centres at 5, 15 … 75 in the example.
            for (int i = 0; i < numTiles; i++)
            {
                GameObject totalTile = (GameObject)Instantiate(groundTile, Vector3.zero, Quaternion.identity);
                totalTile.transform.parent = this.transform;
                totalTile.transform.localPosition = new Vector3(groundTileSize * i + groundTileOffsetX, groundTileOffsetY, 0);

                // Transition Tile at the end of the set.
                if (i == numTiles - 1 && transitionTile != null) {
                    GameObject transTile = (GameObject)Instantiate(transitionTile, Vector3.zero, Quaternion.identity);
                    transTile.transform.parent = this.transform;
                    // Placed at the row's end, x equal to the total length.
                    transTile.transform.localPosition = new Vector3(groundTileTotalSize, groundTileOffsetY, 0);
                }

                // Bonus sets get a random gem pattern on every even tile, 5 units above it and
                // parented to that tile.
                if (isBonusSet && i % 2 == 0) {
                    int randomIndex = Random.Range(0, gameManager.gemPatternObjects.Length);
                    GameObject gemPattern = (GameObject)Instantiate(gameManager.gemPatternObjects[randomIndex], Vector3.zero, Quaternion.identity);
                    gemPattern.transform.parent = totalTile.transform;
                    gemPattern.transform.localPosition = new Vector3(0, 5, 0);

                }

            }           //End Number of Tiles to loop.

            // Setting Parallax Background
            if (backgroundTile != null)
            {
                GameObject bg = (GameObject)Instantiate(backgroundTile, Vector3.zero, Quaternion.identity);
                bg.transform.parent = this.transform;
                // The background starts with its left edge at the set's origin and sits at z 1,
                // behind the tiles.
                bg.transform.localPosition = new Vector3(bg.transform.localScale.x / 2, 0, 1);
                bgTrans = bg.transform;
            }


        }

        for (int i = 0; i < numObjects; i++) {

            // Gaps accumulate, so objects march forward from 0; four gaps of 14 to 20 put the last
            // one between 56 and 80.
            float spawnDistance = Random.Range(minObjDistance, maxObjDistance);
            lastSpawnPosX += spawnDistance;

            // Sets the Spawn Object.
            LongShotObjectType typeStats = gameManager.FindSpawnTypeByName(spawnObjName);

            GameObject spawnedObject = (GameObject)Instantiate(typeStats.gameObj, Vector3.zero, Quaternion.identity);
            spawnedObject.transform.parent = this.transform;
            spawnedObject.transform.localPosition = new Vector3(lastSpawnPosX, objOffsetY, 0);

            spawnedObject.GetComponent<LongShotObject>().SetSpeedParameters(typeStats.speedMin, typeStats.speedMod, typeStats.obstacleDecel);

        }


        // World x range this set covers, read by LateUpdate; endPos uses groundTileTotalSize,
        // which keeps its assigned value when there is no ground tile.
        startPos = transform.position.x;
        endPos = startPos + groundTileTotalSize;
        spawnNum++;

    }

    // Is Parallax Background Allowed
    static public void SetParallax(bool inSet) {

        canParallax = inSet;
    }

    // Check Parallax Updates After all Objects move
    void LateUpdate() {
        //Setting Parallax Background
        if (backgroundTile != null && gameManager != null) {

            //Parallax Speed based on the player's velocity.
            float parallaxSpeedMod = (player.rbody.velocity.x / player.maxVelocityX);
            float parallaxSpeed = (parallaxSpeedMod * 3);

            // Strictly between startPos and endPos, so only the set under the player sets the
            // ground type and moves its background.
            if (gameManager.playerTrans.position.x > startPos) {

                if (gameManager.playerTrans.position.x < endPos) {
                    gameManager.currentGroundType = type;
                    bgParallaxSpeed += parallaxSpeed * Time.deltaTime;
                    // The background centre follows the player, offset by half its width, minus
                    // the accumulated lag, so it drifts back relative to the foreground.
                    float newXBGPos = gameManager.playerTrans.position.x + bgTrans.localScale.x / 2 - bgParallaxSpeed;
                    const float BG_Z_POS = 1;

                    bgTrans.position = new Vector3(newXBGPos, bgTrans.position.y, BG_Z_POS);

                }
            }
        }
    }

}

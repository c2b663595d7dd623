/*
 * Adds a jump trigger to this ground piece at start, as wide as the piece and as tall as its y
 * scale times jumpTriggerScale, raised half its height; e.g. 2 × 1.5 gives height 3, offset 1.5.
 */
using UnityEngine;

public class LongShotGround : MiniGameObject {
    public GameObject jumpTrigger;
    public float jumpTriggerScale;

    // Use this for zinitialization
    public override void MStart() {
        base.MStart();

        float xxx = this.transform.localScale.y * jumpTriggerScale;

        GameObject jumpTriggerSpawned = (GameObject)Instantiate(jumpTrigger, this.transform.position, Quaternion.identity);
        jumpTriggerSpawned.transform.parent = this.transform;
        jumpTriggerSpawned.GetComponent<BoxCollider2D>().size = new Vector2(this.transform.localScale.x, xxx);
        jumpTriggerSpawned.GetComponent<BoxCollider2D>().offset = new Vector2(0, (xxx / 2));

    }
}

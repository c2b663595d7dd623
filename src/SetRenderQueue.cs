/*
 * Sets this renderer's material render queues whenever the queue field changes, which is checked
 * in each Update. queue goes to the first material, then queues[i] to material i, so a queues
 * entry overrides it at index 0.
 */
using UnityEngine;

[AddComponentMenu ("Effects/SetRenderQueue")]
[RequireComponent(typeof(Renderer))]
public class SetRenderQueue : MonoBehaviour
{
    /// <summary>
    /// Because this starts at 0, a nonzero queue is applied on the first Update, while a queue of 0
    /// waits for a change.
    /// </summary>
    protected int queueCache = 0;
    public int[] queues;
    public int queue = 1;
    public bool useSharedMaterial = true;

    protected void Apply()
    {

        Renderer r = GetComponent<Renderer>();

        if(r == null || queues == null)
        {
            return;
        }

        bool matCheck = useSharedMaterial ? r.sharedMaterial != null : r.material != null;
        if (!matCheck)
        {
            return;
        }

        if (useSharedMaterial)
        {
            r.sharedMaterial.renderQueue = queue;
        }
        else 
        {
            r.material.renderQueue = queue;
        }

        for (int i = 0; i < queues.Length && i < r.sharedMaterials.Length; i++)
        {
            if (useSharedMaterial)
            {
                r.sharedMaterials[i].renderQueue = queues[i];
            }
            else
            {
                r.materials[i].renderQueue = queues[i];
            }
        }
    }

    // Update is called once per frame
    protected void Update()
    {
        if (queue != queueCache)
        {
            queueCache = queue;
            Apply();
        }
    }

    void OnDestroy()
    {
        if(!useSharedMaterial)
        {
            // Reading Renderer.material creates a per-renderer copy, and that copy is destroyed
            // here along with the component.
            DestroyImmediate(GetComponent<Renderer>().material);
        }
    }
}

/*
 * Sets render queues on the materials of every particle renderer found under this object when it
 * is enabled, and reapplies them whenever the queue field changes. When queues has entries, each
 * renderer gets queues[i] on material i; otherwise it gets queue on its first material. With
 * shared materials the change affects every renderer that shares them. Otherwise per-renderer
 * copies are made, and OnDestroy destroys them.
 */
using UnityEngine;

public class SetRenderQueueParticles : MonoBehaviour
{
    protected int queueCache = 0;
    public int[] queues;
    public int queue = 1;
    private ParticleSystemRenderer[] _particleRenderers;
    public bool useSharedMaterial = true;

    void OnEnable()
    {
        // Renderers are gathered only here, so children added later are not covered until the
        // component is enabled again.
        _particleRenderers = GetComponentsInChildren<ParticleSystemRenderer>();
    }

    protected void Apply()
    {
        if (_particleRenderers == null)
        {
            return;
        }

        for (int i = 0; i < _particleRenderers.Length; i++)
        {
            ApplyForRenderer(_particleRenderers[i]);
        }
    }

    void ApplyForRenderer(ParticleSystemRenderer inParticleRenderer)
    {
        bool matCheck = useSharedMaterial ? inParticleRenderer.sharedMaterial != null : inParticleRenderer.material != null;
        if (!matCheck)
        {
            return;
        }

        if (queues.Length > 0)
        {
            Material[] materials = (useSharedMaterial) ? (inParticleRenderer.sharedMaterials) : (inParticleRenderer.materials);
            for (int i = 0; i < queues.Length && i < materials.Length; i++)
            {
                materials[i].renderQueue = queues[i];
            }
            if (useSharedMaterial)
            {
                inParticleRenderer.sharedMaterials = materials;
            }
            else
            {
                inParticleRenderer.materials = materials;
            }
        }
        else
        {
            if (useSharedMaterial)
            {
                inParticleRenderer.sharedMaterial.renderQueue = queue;
            }
            else
            {
                inParticleRenderer.material.renderQueue = queue;
            }
        }

       
    }

    // Update is called once per frame
    protected void Update()
    {
        // queueCache starts at 0, so a queue of 0 is not applied until it changes, and edits to
        // queues alone never trigger Apply.
        if (queue != queueCache)
        {
            queueCache = queue;
            Apply();
        }
    }

    void OnDestroy()
    {
        if(useSharedMaterial || _particleRenderers == null)
        { 
            return;
        }

        for(int i = 0; i < _particleRenderers.Length; i++) 
        {
            if(queues.Length > 0)
            {
                // Only the material slots that Apply could have set are destroyed, matching its
                // limit on the length of queues.
                for(int j = 0; j < queues.Length && j < _particleRenderers[i].materials.Length; j++) 
                {
                    DestroyImmediate(_particleRenderers[i].materials[j]);
                }
            }
            else
            {
                DestroyImmediate(_particleRenderers[i].material);
            }
        }
    }
}

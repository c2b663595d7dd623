/*
 * Spawns one copy of the prefab under parent when enabled, reset to the local origin and made
 * active, and destroys it when disabled, so the copy exists only while this component is enabled.
 */
using UnityEngine;

public class UI_InstancePrefab : ManagedBehaviour
{
    public GameObject prefab;
    public Transform parent;
    private GameObject _spawnedObject;

    public override void MOnEnable()
    {
        base.MOnEnable();
        if (_spawnedObject == null)
        {
            _spawnedObject = SharedUtils.Instance(prefab) as GameObject;
            _spawnedObject.transform.parent = parent;
            _spawnedObject.transform.localPosition = SharedUtils.Zero;
            _spawnedObject.transform.localScale = SharedUtils.One;
            _spawnedObject.transform.localRotation = SharedUtils.Identity;
            SharedUtils.SetActiveUI(_spawnedObject, true);
        }
    }

    public override void MOnDisable()
    {
        base.MOnDisable();
        Destroy(_spawnedObject);
    }
}

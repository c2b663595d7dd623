using UnityEngine;

/// <summary>
/// Scrolls the main texture of its renderer's material at a fixed speed while enabled.
/// </summary>
public class UVScroll : MonoBehaviour
{
	public Vector2 speed = new Vector2(0.5f, 0f);

	Renderer _renderer;

	void Update()
	{
		if (_renderer == null) _renderer = GetComponent<Renderer>();
		if (_renderer == null || _renderer.material == null) return;
		Vector2 offset = _renderer.material.mainTextureOffset + speed * Time.deltaTime;
		_renderer.material.mainTextureOffset = new Vector2(Mathf.Repeat(offset.x, 1f), Mathf.Repeat(offset.y, 1f));
	}
}

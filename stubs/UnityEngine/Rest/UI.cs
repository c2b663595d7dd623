// Engine stand-in: Canvas and the UnityEngine.UI parts the code names. Nothing is drawn; values are kept.
namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
		public float planeDistance { get; set; } = 100f;
		public float scaleFactor { get; set; } = 1f;
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public bool overrideSorting { get; set; }
		public bool pixelPerfect { get; set; }
	}
}
namespace UnityEngine.UI
{
	public abstract class UIBehaviour : MonoBehaviour { public bool IsActive() => isActiveAndEnabled; }
	public abstract class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;
		public Material material { get; set; }
		public bool raycastTarget { get; set; } = true;
		public RectTransform rectTransform => transform as RectTransform;
		public Canvas canvas => GetComponentInParent<Canvas>();
		public virtual Texture mainTexture => null;
		/// <summary>
		/// Does nothing in this stub, unlike Unity, which resizes the rect to the graphic's native
		/// size.
		/// </summary>
		public void SetNativeSize() { }
	}
	public abstract class MaskableGraphic : Graphic { public bool maskable { get; set; } = true; }
	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }
		public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public override Texture mainTexture => texture;
	}
}

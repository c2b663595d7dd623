/*
 * Moves an ant horizontally along the board. It faces and walks left for ANT_LEFT and right for
 * any other value. When all of its renderers are off screen, it reverses direction. _switched
 * limits this to one reversal per off-screen stint, and is cleared as soon as any renderer is
 * visible again. Setup should be called before the first MUpdate so the starting direction is set.
 */
using UnityEngine;

public class PillBugsAnt : PillBugsObject
{
	public GameObject model;
	
	GameObject _clone;
	Animator _animator;
	
	public Transform target;
	public RuntimeAnimatorController controller;
	
	Vector3 _scale = new Vector3(0.2f, 0.2f, 0.2f);
	Vector3 _eulerLeft = new Vector3(0f, 90f, 0f);
	Vector3 _eulerRight = new Vector3(0f, -90f, 0f);
	PillBugsData.EBoardData _data;
	
	public float moveSpeed = 1f;
	
	bool _switched;
	
	System.Collections.Generic.List<Renderer> _renderers = new System.Collections.Generic.List<Renderer>();
	
	public void Setup(PillBugsData.EBoardData inData)
	{
		_data = inData;
	}
	
	public override void MAwake()
	{
		base.MAwake();

		_clone = SharedUtils.Instance(model) as GameObject;
		_clone.transform.parent = gameObject.transform;
		_clone.transform.localPosition = SharedUtils.Zero;
		_clone.transform.localRotation = SharedUtils.Identity;
		_clone.transform.localScale = SharedUtils.One;
		
		gameObject.transform.localScale = _scale;
		gameObject.transform.SetLayer(gameObject.layer);
		
		_animator = _clone.GetComponent<Animator>();
		_animator.runtimeAnimatorController = controller;
	}
	
	public override void MUpdate()
	{
		base.MUpdate();
		
		if(_data == PillBugsData.EBoardData.ANT_LEFT)
		{
			_clone.transform.localEulerAngles = _eulerLeft;
			// Translate defaults to local space, so the movement follows this object's own
			// rotation.
			gameObject.transform.Translate(-Vector3.right * moveSpeed * Time.deltaTime);
		}
		else
		{
			_clone.transform.localEulerAngles = _eulerRight;
			gameObject.transform.Translate(Vector3.right * moveSpeed * Time.deltaTime);
		}
		
		if(_renderers.Count == 0)
		{
			// Re-gathered only while the list is empty, which normally means just the first
			// update.
			_renderers = gameObject.transform.GetAllChildRenderers();
		}
	
		bool visible = false;
		foreach(Renderer renderer in _renderers)
		{
			if(renderer.isVisible)
			{
				visible = true;
				_switched = false;
				break;
			}
		}
		
		if(!visible && !_switched)
		{
			// Only the two ant values flip. _switched is set either way.
			switch(_data)
			{
				case PillBugsData.EBoardData.ANT_LEFT:
					_data = PillBugsData.EBoardData.ANT_RIGHT;
					break;
				case PillBugsData.EBoardData.ANT_RIGHT:
					_data = PillBugsData.EBoardData.ANT_LEFT;
					break;
			}
			
			Dbg.Log("Switch Directions: " + _data.ToString());
			_switched = true;
		}
	}
	
	public override void Hit(PillBug inPillbug)
	{
		base.Hit(inPillbug);
		
		if(hitPoints <= 0f)
		{
			SharedUtils.PlaySound("17356"); //ant sqwelch end
			// The clone's parent is this object, so this destroys this object's parent. When the
			// ant was spawned by PillBugsAntSpawner, that parent is the spawner, and the ant goes
			// with it.
			Destroy(_clone.transform.parent.parent.gameObject);
		}
	}
}

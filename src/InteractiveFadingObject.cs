/*
 * Makes an object's renderers translucent while the player camera's destination transform is
 * inside them. MStart gives each renderer a trigger BoxCollider and records its materials'
 * shaders. The trigger callbacks call FadeOut, which lowers the target alpha and sets a 0.5 second
 * timer. MUpdate counts that timer down, restores the target when it runs out and eases alpha
 * toward the target. Below 0.95 it swaps in fadingShader and writes alpha into each material's
 * color.
 */
using UnityEngine;
using System.Collections.Generic;

public class InteractiveFadingObject : Interactive {
	public Shader fadingShader;
	private List<Shader> _initialShaders = new List<Shader>();
	private List<Renderer> _renderers = new List<Renderer>();

	public GameObject gameObjectToFade;
	
	/// <summary>
	/// This starts at 1, so the target is reset to full alpha one second after start even when no
	/// fade has happened.
	/// </summary>
	private float _timeBeforeFadeIn = 1;
	private float _alpha = 1;
	private float _desiredAlpha = 1;
	private float _alphaMin = 0.2f;
	private float _alphaMax = 1;

	public override void MAwake() {	
		base.MAwake();
		gameObject.transform.SetLayer(GetLayer.FadingObject());
	}

	public override void MStart () {
		base.MStart();
		
		if(gameObjectToFade != null) {		// if we pass the specific gameobject
			_renderers = gameObjectToFade.transform.GetAllChildRenderers();	
			
			foreach (var renderer in _renderers) {
				BoxCollider collider = renderer.gameObject.AddComponent<BoxCollider>();
				collider.isTrigger = true;
				for(int i = 0; i < renderer.materials.Length; i++) {
					// Shaders are stored flat in renderer-then-material order, and MUpdate
					// restores them in the same order, so the renderer list and the material
					// counts must not change in between.
					_initialShaders.Add(renderer.materials[i].shader);
				}
			}
			
			return;
		}
		
		_renderers = gameObject.transform.GetAllChildRenderers();	
		
		foreach (var renderer in _renderers) {
			BoxCollider collider = renderer.gameObject.AddComponent<BoxCollider>();
			collider.isTrigger = true;
			for(int i = 0; i < renderer.materials.Length; i++) {
				_initialShaders.Add(renderer.materials[i].shader);
			}
		}
		
	}
	
	private bool _objectFaded = false;

	private float _stayTimeStep = 0;
	
	public void FadeOut(){
		_desiredAlpha = _alphaMin;
		_timeBeforeFadeIn = 0.5f;
	}

	private void OnTriggerEnter(Collider inCollider) {
		// Only the camera's destination transform fades the object; other colliders entering the
		// trigger are ignored.
		if(inCollider.gameObject.transform == PlayerCamera.instance.DestinationTransform){
			FadeOut();
		}
	}

	private void OnTriggerStay(Collider inCollider) {

		// Every stay callback in a step is checked, so the camera is found even when other
		// colliders are inside too.
		if(Time.time < _stayTimeStep) {
			return;
		} else {
			_stayTimeStep = Time.time;
		}

		if(inCollider.gameObject.transform == PlayerCamera.instance.DestinationTransform){
			FadeOut();
		}
	}
	
	public override void MUpdate() {
		base.MUpdate();
		if(_timeBeforeFadeIn > 0) {
			_timeBeforeFadeIn -= Time.deltaTime;
			if(_timeBeforeFadeIn <= 0) {
				_desiredAlpha = _alphaMax;
			}
		}
		
		// The lerp factor is deltaTime*4. At 60 fps that is about 0.067, so alpha moves from 1
		// toward 0.2 to about 0.947 on the first frame, and the fading shader is swapped in at
		// once.
		_alpha = Mathf.Lerp(_alpha,_desiredAlpha,Time.deltaTime * 4);
		
		if(_alpha < 0.95f) {
			if(_objectFaded == false) {
				foreach (var renderer in _renderers) {
					for(int i = 0; i < renderer.materials.Length; i++) {
						renderer.materials[i].shader = fadingShader;
					}
				}
				_objectFaded = true;
			}
		} else {
			if(_objectFaded) {
				int shaderIndex = 0;
				foreach (var renderer in _renderers) {
					for(int i = 0; i < renderer.materials.Length; i++) {
						renderer.materials[i].shader = _initialShaders[shaderIndex];
						shaderIndex++;
					}
				}
				_objectFaded = false;
			}
		}
		
		if(_objectFaded) {
			foreach (var renderer in _renderers) {
				for(int i = 0; i < renderer.materials.Length; i++) {
					Color color = renderer.materials[i].color;
					color.a = _alpha;
					renderer.materials[i].color = color;
				}
			}
		}
	}
	
	private void OnDrawGizmos() {
		Color color = Color.yellow;
		color.a = 0.25f;
		Gizmos.color = color;
		// The gizmos cover this object's own renderers, not those of gameObjectToFade.
		List<Renderer> renderers = gameObject.transform.GetAllChildRenderers();	
		for(int i = 0; i < renderers.Count; i++) {
			Renderer renderer = renderers[i];
			Gizmos.DrawCube(renderer.bounds.center,renderer.bounds.size);
		}
	}
}

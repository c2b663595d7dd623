/*
 * Pauses the PhantomRun game when the player enters this trigger volume. The game resumes once a
 * watched property meets a set comparison against a configured value. Start parses m_value once,
 * into the field that matches the property's runtime type (int, float or bool). OnTriggerEnter
 * pauses only if the condition does not already hold, or reports completion for the
 * TutorialComplete type. Update then polls the condition and unpauses. _parsed gates both entry
 * and polling, so an unsupported property type or an unparsable string leaves the volume inert.
 */
using UnityEngine;
using Minigames.PhantomRunner;

namespace Minigames.PhantomRunner
{
public class Tutorial : MonoBehaviour 
{
	public enum Comparison
	{
		LessThan,
		LessThanOrEqualTo,
		GreaterThan,
		GreaterThanOrEqualTo,
		Equals
	}
	
	public PhantomRunUIManager.UITutorialType tutorialType;
	public PropertyReference m_unPauseWhen;
	public Comparison m_is;
	public string m_value;
	
	private PhantomRunGameManager _game;
	private PhantomRunObject.PhantomRunObjectType _obstacleType;
	
	private bool _parsed;
	private System.Type _propType;	
	
	// supported types of props
	private float _floatVal;
	private int _intVal;
	private bool _boolVal;
	
	private bool _tutorialActive;
	private float minDisplayTimer;
	
	// Use this for initialization
	void Start () 
	{	
		_game = (PhantomRunGameManager)PhantomRunGameManager.instance;
		_tutorialActive = false;
		// The target value is parsed once here and stays fixed for the component's lifetime. Only
		// the property side is re-read on each check.
		ParseValue();
	}
	
	void Update ()
	{
		// Set to 0.25 when pausing, so the prompt stays up at least that long before a condition
		// already met can dismiss it.
		if(minDisplayTimer > 0)
		{
			minDisplayTimer -= Time.deltaTime;
			return;
		}
		
		if(_tutorialActive && _parsed && CheckCondition())
		{
			_game.TutorialUnPause(tutorialType);
			_tutorialActive = false;
		}
	}
	
	void ParseValue()
	{
		_parsed = false;
		
		object prop = m_unPauseWhen.Get();
		_propType = prop.GetType();
		
		if(_propType == typeof(int))
		{
			if(int.TryParse(m_value, out _intVal))
			{
				_parsed = true;
			}
		}
		else if(_propType == typeof(float))
		{
			if(float.TryParse(m_value, out _floatVal))
			{
				_parsed = true;
			}
		}
		else if(_propType == typeof(bool))
		{
			if(bool.TryParse(m_value, out _boolVal))
			{
				_parsed = true;
			}
		}
		
		// Reached for any type other than int, float or bool, or when TryParse fails, for example
		// "1.5" against an int property.
		if(!_parsed) Dbg.LogError("Tutorial could not parse value ("+m_value+") to type of "+_propType.ToString()+"!\n"
			+ " So far only supported types are int, float and bool.");
	}
	
	bool CheckCondition()
	{
		bool compareResult = false;
		
		object prop = m_unPauseWhen.Get();
		// For a type other than the three supported ones, compareResult stays false, so this
		// returns false.
		System.Type propType = prop.GetType();
		
		if(propType == typeof(int))
		{
			if(CompareValues<int>((int)prop, _intVal, m_is))
			{
				compareResult = true;
			}
		}
		else if(propType == typeof(float))
		{
			if(CompareValues<float>((float)prop, _floatVal, m_is))
			{
				compareResult = true;
			}
		}
		else if(propType == typeof(bool))
		{
			if(CompareValues<bool>((bool)prop, _boolVal, m_is))
			{
				compareResult = true;
			}
		}
		
		return compareResult;
	}
	
	bool CompareValues<T>(T a, T b, Comparison comparison) where T : System.IComparable 
	{
		// The sign of CompareTo drives every case: negative means the property is below the
		// target. For bool, false sorts before true, so GreaterThan "false" matches only true.
		int result = a.CompareTo(b);
		
		switch(comparison)
		{
			case Comparison.Equals: 
				return result == 0;
			case Comparison.LessThan:
				return result < 0;
			case Comparison.LessThanOrEqualTo:
				return result <= 0;
			case Comparison.GreaterThan:
				return result > 0;
			case Comparison.GreaterThanOrEqualTo:
				return result >= 0;
			default:
				return false;
		}
	}
	
	void OnTriggerEnter(Collider otherCollider)
	{
		if(!_parsed) return;
		
		GameObject other = otherCollider.gameObject;
		PhantomRunObject.PhantomRunObjectType type = PhantomRunObject.GetType(other);
		if(type == PhantomRunObject.PhantomRunObjectType.Player)
		{
			if(tutorialType == PhantomRunUIManager.UITutorialType.TutorialComplete)
			{
				_game.OnTutorialComplete();
			}
			else if(!CheckCondition())
			{
				_game.TutorialPause(tutorialType);
				_tutorialActive = true;
				minDisplayTimer = 0.25f;
			}
		}
	}
	
	void OnDrawGizmos() 
	{
		BoxCollider collider = GetComponent<Collider>() as BoxCollider;

		if (collider != null)
		{
			Gizmos.color = new Color(0.4f, 0.4f, 1f, 0.4f);
			// Drawing in object space makes the box follow the collider's rotation and scale. The
			// matrix is reset afterwards so later gizmos are not transformed.
			Gizmos.matrix = Matrix4x4.TRS(transform.position, transform.rotation, transform.lossyScale);
			Gizmos.DrawCube(collider.center, collider.size);
			Gizmos.color = new Color(0.6f, 0.6f, 1f, 0.8f);
			Gizmos.DrawWireCube(collider.center, collider.size);
			Gizmos.matrix = Matrix4x4.identity;
		}		
	}
}
}

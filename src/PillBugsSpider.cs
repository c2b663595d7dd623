/*
 * Spider target that walks between path points grouped by an order number, alternating between
 * idle pauses and moves. MAwake places a copy of model under this object and sets the timers.
 * SetPath then supplies the points and picks the first target. Each time a target is reached,
 * RandomizePath picks the next one from the current order group and advances the order, so the
 * spider walks group after group and wraps back to the lowest. MUpdate turns toward the target in
 * the XY plane and moves only in MOVE. It counts the idle time in IDLE and plays a matching clip
 * when the state changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class PillBugsSpider : PillBugsObject
{
    public enum EState
    {
        NONE,
        IDLE,
        MOVE,
    }

    public GameObject model;
    
    public float moveSpeed = 0.5f;
    public float rotatorSpeed = 100f;
    
    GameObject _clone;
    Animation _animation;
    Transform _target;
    Transform _priorPath;
    Transform _curPath;
    /// <summary>
    /// The order group that the next pick is taken from. It starts at 0 and is raised after each
    /// successful pick.
    /// </summary>
    int _order;
    float _idleTimer;
    EState _desiredState;
    EState _currentState;
    
    /// <summary>
    /// The root is shrunk to this scale, while the model copy keeps a local scale of one under it.
    /// </summary>
    Vector3 _scale = new Vector3(0.25f, 0.25f, 0.25f);
    Vector3 _euler = new Vector3(0f, 90f, -90f);
    List<PillBugsGameManager.Order> _pathPoints = new List<PillBugsGameManager.Order>();

    public RuntimeAnimatorController controller;
    public float idleTime = 2f;

    public void SetPath(List<PillBugsGameManager.Order> inPathPoints)
    {
        _pathPoints = inPathPoints;
        InitializePath();
    }

    public void InitializePath()        
    {
        _target = RandomizePath();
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
        _animation = _clone.GetComponent<Animation>();                
        _idleTimer = idleTime;
        _desiredState = EState.IDLE;
        _clone.transform.localEulerAngles = _euler;
    }

    Transform RandomizePath()
    {
        // Acts as an if statement. With fewer than two points it returns null, and MUpdate then
        // skips all movement.
        while(_pathPoints.Count <= 1)
        {
            Dbg.LogError("============== Not enough path points for: " + gameObject.name + ". There must be at least 2 path points. ==============");
            return null;
        }        

        List<Transform> subPath = new List<Transform>();
        for(int i = 0; i < _pathPoints.Count; i++)
        {                        
            if(_pathPoints[i].order == _order)
                subPath.Add(_pathPoints[i].trans);
        }

        if(subPath.Count <= 0)
        {
            // With no points in this order group, this moves on to the next order group present,
            // or wraps back to the lowest one, and picks again through the recursion below.
            int next = int.MaxValue;
            int lowest = int.MaxValue;
            for(int i = 0; i < _pathPoints.Count; i++)
            {
                int o = _pathPoints[i].order;
                if(o > _order && o < next)
                    next = o;
                if(o < lowest)
                    lowest = o;
            }
            // Example: with groups {0,2,3} and _order 1, the next group is 2; with _order 4, no
            // group is higher, so it wraps to 0.
            _order = next != int.MaxValue ? next : lowest;
        }
        else if(subPath.Count > 2)
        {
            // With more than two candidates, a pick equal to the current or prior point leaves
            // _order unchanged. The recursion below then rolls again.
            int ri = SharedUtils.Randomize(0, subPath.Count - 1);
            Transform t = subPath[ri];
    
            if(t != _curPath && t != _priorPath)
            {
                _priorPath = _curPath;
                _curPath = t;                
                // Raising the order sends the next call to the following group. If no such group
                // exists, the empty-group branch jumps ahead or wraps. Example: orders A0, B0, C1
                // give A (or B), then C, then a wrap to group 0.
                _order ++;
                return t;
            }
        }
        else
        {            
            // With one or two candidates only the current point is excluded. If a single candidate
            // equals the current point, the next order group is tried instead.
            int r = subPath.Count - 1;
            int ri = 0;
            if(r > 0)               
                ri = SharedUtils.Randomize(0, subPath.Count - 1);
            Transform t = subPath[ri];
            if(t != _curPath)
            {
                _priorPath = _curPath;
                _curPath = t;                
                _order ++;
                return t;
            }            
            else if(r == 0)
                _order ++;
        }
        // Each pass either returns a point, changes _order, or rolls again.
        return RandomizePath();        
    }

    public override void MUpdate()
    {
        base.MUpdate();
        if(_target == null)
        {
            return;
        }

        float rot = rotatorSpeed * Time.deltaTime;

        /* Rotate to target */
        Vector3 dir = gameObject.transform.position - _target.position;

        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        Quaternion q = Quaternion.AngleAxis(angle, Vector3.forward);
        // Slerp clamps its factor at 1. With rotatorSpeed 100, any frame longer than 0.01 s snaps
        // straight to the target angle.
        gameObject.transform.rotation = Quaternion.Slerp(gameObject.transform.rotation, q, rot);
        
        switch(_currentState)
        {
            case EState.MOVE:            
            {
                float speed = moveSpeed * Time.deltaTime;
                gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, _target.position, speed);
                        
                float d = Vector3.Distance(gameObject.transform.position, _target.position);
                // Within 0.25 units the spider counts as arrived. It picks its next target now and
                // waits idleTime before walking to it.
                if(d < 0.25f)
                {
                    _target = RandomizePath();    
                    _desiredState = EState.IDLE;                    
                }
                break;
            }
            case EState.IDLE:
            {    
                if(_idleTimer > 0)
                {
                    _idleTimer -= Time.deltaTime;       
                    // The timer is refilled as MOVE begins, so each later idle pause lasts a full
                    // idleTime.
                    if(_idleTimer <= 0)
                    {
                        _idleTimer = idleTime;
                        _desiredState = EState.MOVE;
                    }                                        
                }                
                break;
            }
        }       

        // The first MUpdate moves from NONE to IDLE and plays the Idle clip. After that, clips are
        // replayed only on state changes.
        if(_currentState != _desiredState)
        {
            switch(_desiredState)
            {
                case EState.IDLE:
                    _animation.Play("Idle");
                    break;
                case EState.MOVE:
                    _animation.Play("Move");
                    break;
            }
            _currentState = _desiredState;
        }
    }

    public override void Hit(PillBug inPillbug)
    {
        base.Hit (inPillbug);
        
        // The sound plays at once, while the damage from the base class lands two frames later.
        SharedUtils.PlaySound("17353");
    }
}

/*
 * Drives a butterfly that flies between waypoints. MAwake spawns the model under this object and
 * asks for the MOVE state. SetPath supplies the waypoints and picks the first target. MUpdate then
 * turns the model each frame, flies to the target, idles on arrival, and picks the next waypoint.
 * Waypoints are grouped by an order number that advances with each pick and wraps to 0 when no
 * waypoint has the current number, so the flight walks the groups in sequence.
 */
using UnityEngine;
using System.Collections.Generic;

public class PillBugsButterfly : PillBugsObject
{
    public enum EState
    {
        NONE,
        IDLE,
        MOVE,
    }

    public GameObject model;

    private GameObject _clone;
    private Vector3 _scale = new Vector3(0.3f, 0.3f, 0.3f);

    public float rotatorSpeed = 1f;
    private Animation _animation;
    public float moveSpeed = .5f;

    /// <summary>
    /// Waypoints tagged with an order number; SetPath stores the caller's list reference rather
    /// than a copy.
    /// </summary>
    private List<PillBugsGameManager.Order> _pathPoints = new List<PillBugsGameManager.Order>();
    private Transform _target;

    /// <summary>
    /// The last two picked waypoints, compared against new picks so the butterfly avoids going back
    /// to where it just was.
    /// </summary>
    private Transform _curPath;
    private Transform _priorPath;

    /// <summary>
    /// Order number of the group the next pick comes from; incremented on every accepted pick.
    /// </summary>
    private int _order;

    public float idleTime = 2f;
    private float _idleTimer;

    private EState _desiredState;
    private EState _currentState;

    public RuntimeAnimatorController controller;

    public void SetPath(List<PillBugsGameManager.Order> inPathPoints)
    {
        _pathPoints = inPathPoints;

        InitializePath();
    }

    public void Setup(PillBugsData.EBoardData inData)
    {
    }

    public void InitializePath()
    {
        _target = RandomizePath();
    }

    private Transform RandomizePath()
    {
        // With fewer than two waypoints this logs and returns null at once, so no target is set.
        while (_pathPoints.Count <= 1)
        {
            Dbg.LogError("============== Not enough path points for: " + gameObject.name + ". There must be at least 2 path points. ==============");
            return null;
        }

        var curOrders = new List<Transform>();

        for (int i = 0; i < _pathPoints.Count; i++)
        {
            if (_pathPoints[i].order == _order)
                curOrders.Add(_pathPoints[i].trans);
        }

        // No waypoint carries the current order, so the sequence wraps to group 0 and the
        // recursive call at the end retries from there.
        if (curOrders.Count == 0)
        {
            _order = 0;
        }
        else if (curOrders.Count > 2)
        {
            //Randomize
            var val = SharedUtils.Randomize(0, curOrders.Count - 1);
            var trans = curOrders[val];

            // With three or more candidates the pick must differ from both the current and the
            // prior waypoint; otherwise it falls through and retries with a fresh random draw.
            if (trans != _curPath && trans != _priorPath)
            {
                _priorPath = _curPath;
                _curPath = trans;
                _order++;
                return trans;
            }
        }
        else
        {
            // One or two candidates: with one, the index stays 0. Only the current waypoint is
            // excluded here, so with two candidates a return to the prior waypoint is allowed.
            var count = curOrders.Count - 1;
            var randIndex = 0;

            if(count > 0)
                randIndex = SharedUtils.Randomize(0, curOrders.Count - 1);

            var trans = curOrders[randIndex];

            if (trans != _curPath)
            {
                _priorPath = _curPath;
                _curPath = trans;
                _order++;
                return trans;
            }
        }

        // Reached when no pick was accepted; recursion retries with the reset order or a new
        // random draw.
        return RandomizePath();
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

        // _currentState is still NONE, so the first MUpdate sees a mismatch and plays Move.
        _desiredState = EState.MOVE;
    }

    public override void MUpdate()
    {
        base.MUpdate();

        if (_pathPoints.Count <= 0)
            return;

        float step = rotatorSpeed * Time.deltaTime;

        // The look rotation points along the vector from the target to the model, and
        // RotateTowards caps the turn at rotatorSpeed degrees per second.
        var direction = _clone.transform.position - _target.position;

        var targetRot = Quaternion.LookRotation(direction);
        _clone.transform.rotation = Quaternion.RotateTowards(_clone.transform.rotation, targetRot, step);

        //Start the state machine
        switch(_currentState)
        {
            case EState.MOVE:
                var speedStep = moveSpeed * Time.deltaTime;

                gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, _target.position, speedStep);

                var dist = Vector3.Distance(gameObject.transform.position, _target.position);

                // Arrival threshold of 0.25 units; the IDLE animation starts at the end of this
                // same frame.
                if (dist < .25f)
                {
                    _desiredState = EState.IDLE;
                }

                break;

            case EState.IDLE:
                // With idleTime 2 the timer runs down over about two seconds of frames, then the
                // next target is chosen and the timer is refilled for the next stop.
                if(_idleTimer > 0f)
                {
                    _idleTimer -= Time.deltaTime;

                    if(_idleTimer <= 0f)
                    {
                        _target = RandomizePath();
                        _idleTimer = idleTime;
                        _desiredState = EState.MOVE;
                    }
                }
                break;
        }

        //End the state machine

        if (_currentState != _desiredState)
        {
            // Clips play only when the state changes, so each starts once per transition instead
            // of restarting every frame.
            switch (_desiredState)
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
        base.Hit(inPillbug);

        // The base class handles the hit first, then a sound is played by its id.
        SharedUtils.PlaySound("17352");
    }
}

/*
 * Flies an object onto a board tile over a set time, then stamps the tile with tileModifier and
 * destroys itself. Throw starts the flight; until it is called, _timer stays zero and Update does
 * nothing.
 */
using UnityEngine;
using Minigames.Match3;

namespace Minigames.Match3
{
    public class PhantomThrowable : MonoBehaviour
    {
        public TileModifierType tileModifier;
        public float minLandDistance = 0.1f;

        private BoardTile _targetTile;
        private float _speed;
        private float _duration;
        private float _timer;

        private float _distance = 0;

        private void Update()
        {
            if(_timer > 0)
            {
                _timer -= Time.deltaTime;

                Vector3 destination = _targetTile.transform.position;
                Vector3 current = transform.position;

                // This direction is perpendicular to the line to the target in the XY plane.
                // Stepping along it swings the bearing, so the path curves instead of running
                // straight.
                Vector3 goal = Vector3.Cross((destination - current), Vector3.forward).normalized;

                current += goal * _speed * Time.deltaTime;

                Vector3 authoredDir = (destination - current).normalized;

                float normalizedDuration = Mathf.Clamp01(_timer / _duration);
                // Distance to the tile shrinks in step with the time left. Example: with _distance
                // 4 and half the duration remaining, the object sits 2 units away.
                float distanceLerped = Mathf.Lerp(0, _distance, normalizedDuration);

                transform.position = destination - (authoredDir * distanceLerped);
                
                if(_timer <= 0)
                {
                    Landed();
                }
            }
        }

        public void Throw(BoardTile inTargetTile, float inThrowSpeed, float inDuration)
        {
            _targetTile = inTargetTile;
            _speed = inThrowSpeed;
            _duration = inDuration;
            _timer = inDuration;

            _distance = Vector3.Distance(_targetTile.transform.position, transform.position);
        }

        private void Landed()
        {
            if(_targetTile)
            {
                _targetTile.TileModifier = tileModifier;
                _targetTile = null;
            }

            Destroy(gameObject);
        }
    }
}

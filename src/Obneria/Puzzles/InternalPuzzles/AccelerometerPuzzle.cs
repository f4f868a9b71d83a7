/*
 * Reads the device's sideways tilt each frame, rotates the object to match, and counts swings
 * between the two extremes. Acceleration x is multiplied by 20 and clamped to ±16 degrees, so the
 * extremes are reached at |x| ≥ 0.8. For example, x = 0.5 gives 10 degrees and x = 0.9 clamps to
 * 16. Reaching an extreme on a different side from last time plays a sound and tweens the object
 * 0.75 units down. Once it is below y = -16, _onDown fires on every frame.
 */
using DG.Tweening;
using Obneria.Gameplay.Widgets;
using UnityEngine;
using UnityEngine.Events;

namespace Obneria.Puzzles.InternalPuzzles
{
    public class AccelerometerPuzzle : MonoBehaviour
    {
        [SerializeField]
        private QuestSound _sound;
        [SerializeField]
        private UnityEvent _onDown;
        private float _angle;
        /// <summary>
        /// 0 means no extreme reached yet, 1 means the right extreme, and 2 means the left.
        /// Starting at 0 lets the first extreme on either side count.
        /// </summary>
        private int _side;

        private void Update()
        {
            if (transform.position.y < -16)
            {
                _onDown?.Invoke();
            }
            _angle = Input.acceleration.x * 20.0f;
            if (_angle >= 16.0f)
            {
                _angle = 16.0f;
                if (_side != 1)
                    Moved();
                _side = 1;
            }
            if (_angle <= -16.0f)
            {
                _angle = -16.0f;
                if (_side != 2)
                    Moved();
                _side = 2;
            }
            // A new 0.2 s rotation tween starts every frame, toward the latest angle.
            transform.DORotate(new Vector3(0, 0, _angle), 0.2f);
        }

        private void Moved()
        {
            if (_sound != null)
            {
                _sound.PlaySound();
            }
            transform.DOMoveY(transform.position.y - 0.75f, 0.8f);
        }
    }
}

/*
 * Swings the object back and forth with chained linear rotation tweens from Start onward, and
 * widens the swing as the player tilts the device alternately left and right. After StartPuzzle,
 * each tilt past _needTilt on the side opposite the last one adds (end - begin) / _steps to the
 * amplitude. For example, begin 10, end 40 and steps 3 add 10 per swing, so three tilts reach 40.
 * At the end angle Update sets _endRotate, and Rotate invokes _onWin after the next swing that
 * finishes on the positive side.
 */
using DG.Tweening;
using Obneria.Gameplay.Widgets;
using UnityEngine;
using UnityEngine.Events;

namespace Obneria.Puzzles.InternalPuzzles
{
    public class AccelerometerPuzzle2 : MonoBehaviour
    {
        [SerializeField]
        private int _steps;

        [SerializeField]
        private float _beginAngleForTilt;
        [SerializeField]
        private float _endAngleForTilt;
        [SerializeField]
        private float _duration;
        [SerializeField]
        private float _needTilt;
        [SerializeField]
        private UnityEvent _onWin;
        private float _angle;
        /// <summary>
        /// 0 means no tilt registered yet, 1 means the last counted tilt was negative (left), and 2
        /// means positive (right). Only a tilt past the opposite threshold moves the state on.
        /// </summary>
        private int _side;
        private float _direction;
        private float _rotateTo;
        private bool _endRotate;
        private bool _startPuzzle;

        private void Start()
        {
            _side = 0;
            _startPuzzle = false;
            _direction = 1;
            _rotateTo = _beginAngleForTilt;
            _endRotate = false;
            // Starts swinging immediately; tilt input is ignored until StartPuzzle.
            Rotate();
        }

        private void Update()
        {
            if (!_startPuzzle)
                return;
            if (_rotateTo >= _endAngleForTilt)
            {
                _endRotate = true;
                return;
            }
            _angle = Input.acceleration.x;
            if (_side == 0)
            {
                if (_angle >= _needTilt ||
                   _angle <= -_needTilt)
                {
                    // The first tilt also counts as a step, from either side.
                    _side = _angle < 0 ? 1 : 2;
                    _rotateTo += (_endAngleForTilt - _beginAngleForTilt) / _steps;
                    D.Plain(_rotateTo).Blue.Log();
                }
            }
            if (_side == 1 && _angle >= _needTilt)
            {
                _side = 2;
                _rotateTo += (_endAngleForTilt - _beginAngleForTilt) / _steps;
            }
            if (_side == 2 && _angle <= -_needTilt)
            {
                _side = 1;
                _rotateTo += (_endAngleForTilt - _beginAngleForTilt) / _steps;
            }
        }

        /// <summary>
        /// Called again by each tween's OnComplete, forming a loop. _direction flips before each
        /// tween, so the first swing goes to -_rotateTo. _direction == 1 means the tween that just
        /// ended went to the positive angle.
        /// </summary>
        private void Rotate()
        {
            if (_endRotate && _direction == 1)
            {
                _onWin.Invoke();
                return;
            }
            _direction = -_direction;
            transform.DORotate(new Vector3(0, 0, _direction * _rotateTo), _duration).SetEase(Ease.Linear).OnComplete(Rotate);
        }

        public void StartPuzzle()
        {
            _startPuzzle = true;
        }
    }
}

/*
 * Animates a six-slot lock where two overlapping rings each carry four tokens; a move turns one
 * ring a quarter turn clockwise, so its tokens change slots. _positionCircles maps each slot to
 * the token now in it, _placeCirecles holds each slot's home position and _rotateAngles each
 * slot's start angle around the moving ring. MoveCircle sets up a move, Update drives RotateCircle
 * each frame, and the finished turn rotates the slot map, snaps tokens home and fires the
 * callback. Initialiaze must run before the first frame, because _bigCircleForMove is 0 until then
 * and would start a turn.
 */
using System;
using System.Text;
using Extra.Acme.Gui.Interfaces;
using Extra.Acme.Helpers;
using Plugins.Extensions.NGUI.Scripts.UI;
using Obneria.Gameplay.Widgets;
using Obneria.Ui.Components;
using UnityEngine;

namespace Obneria.Puzzles.Views
{
    public class TwoRingsLock : Prefab
    {
        [SerializeField] private GameObject _background;
        [SerializeField] private Lights _lights;
        [SerializeField] private QuestSound _moveSound;
        [SerializeField] private PushButton[] _buttons;
        [SerializeField] private UILabel[] _numbers;
        [SerializeField] private GameObject[] _circles;
        [SerializeField] private GameObject[] _bigCircles;

        private Action _onBack;

        private float[] _rotateAngles;
        private int _bigCircleForMove;
        private float _angle;
        private Action<int> _onEndMove;

        private int _currentRotate = -1;
        private int[] _positionCircles;
        private Vector3[] _placeCirecles;

        public void Listen(Action onButton1, Action onButton2, Action onBack)
        {
            _buttons[0].Listen(onButton1);
            _buttons[1].Listen(onButton2);
            _background.ListenClick(onBack);
            _onBack = onBack;
            _lights.gameObject.SetActive(false);
        }

        public override void Unlisten()
        {
            _background.UnlistenClick();
            _buttons[0].Unlisten();
            _buttons[1].Unlisten();
        }

        private void PlaySoundMove()
        {
            _moveSound.PlaySound();
        }

        public void MoveCircle(int number, Action<int> onEndMove)
        {
            // A new move is ignored while a turn is still running.
            if (_bigCircleForMove != -1)
                return;

            PlaySoundMove();

            // Angles are radians around the chosen ring's centre: ring 0 carries slots 0, 1, 4 and
            // 3 at about 135°, 45°, -45° and 225°, and ring 1 carries slots 1, 2, 5 and 4 at the
            // same angles. Slots 1 and 4 belong to both rings.
            if (number == 0)
            {
                _rotateAngles[0] = 2.36f;
                _rotateAngles[1] = 0.79f;
                _rotateAngles[4] = -0.79f;
                _rotateAngles[3] = 3.93f;
            }
            else
            {
                _rotateAngles[1] = 2.36f;
                _rotateAngles[2] = 0.79f;
                _rotateAngles[5] = -0.79f;
                _rotateAngles[4] = 3.93f;
            }

            _onEndMove = onEndMove;
            _angle = 0;
            _bigCircleForMove = number;
        }

        private void Update()
        {
            if (_bigCircleForMove != -1) RotateCircle();
            if (Input.GetKeyDown(KeyCode.Escape) && !_lights.gameObject.activeSelf) _onBack.Invoke();
        }

        private void RotateCircle()
        {
            // At 3 rad/s the 1.57 rad quarter turn is passed after about half a second; the last
            // frame can overshoot, so the finish snaps tokens onto exact home positions.
            var speed = 3;
            _angle -= speed * Time.deltaTime;
            if (_angle < -1.57f)
            {
                ShiftPlaces();
                for (var i = 0; i < _placeCirecles.Length; i++)
                    _circles[_positionCircles[i]].transform.localPosition = _placeCirecles[i];
                // The marker is cleared before the callback so the callback can start the next
                // move without MoveCircle returning early; the value passed is therefore -1.
                _bigCircleForMove = -1;
                _onEndMove.Invoke(_bigCircleForMove);
                return;
            }

            if (_bigCircleForMove == 0)
            {
                MoveNumberCircle(0);
                MoveNumberCircle(1);
                MoveNumberCircle(4);
                MoveNumberCircle(3);
            }
            else
            {
                MoveNumberCircle(1);
                MoveNumberCircle(2);
                MoveNumberCircle(5);
                MoveNumberCircle(4);
            }
        }

        private void ShiftPlaces()
        {
            // Each slot takes the token from the slot before it on the ring. For ring 0 the token
            // in slot 0 goes to 1, 1 goes to 4, 4 goes to 3 and 3 goes to 0.
            if (_bigCircleForMove == 0)
            {
                var number = _positionCircles[0];
                _positionCircles[0] = _positionCircles[3];
                _positionCircles[3] = _positionCircles[4];
                _positionCircles[4] = _positionCircles[1];
                _positionCircles[1] = number;
            }
            else
            {
                var number = _positionCircles[1];
                _positionCircles[1] = _positionCircles[4];
                _positionCircles[4] = _positionCircles[5];
                _positionCircles[5] = _positionCircles[2];
                _positionCircles[2] = number;
            }
        }

        private void MoveNumberCircle(int number)
        {
            // Places the token now in slot number on a radius-155 circle around the moving ring,
            // at the slot's start angle plus the turn so far.
            var x = _bigCircles[_bigCircleForMove].transform.localPosition.x;
            var y = _bigCircles[_bigCircleForMove].transform.localPosition.y;
            var radius = 155;
            _circles[_positionCircles[number]].transform.localPosition = new Vector2(
                (float) Math.Cos(_rotateAngles[number] + _angle) * radius + x,
                (float) Math.Sin(_rotateAngles[number] + _angle) * radius + y);
        }

        public void ShowLights(Action _action)
        {
            Unlisten();
            _lights.Show(() => { _action.Invoke(); });
        }

        public void Initialiaze(int[] circles)
        {
            // Every call restarts with token i in slot i; circles needs at least six entries,
            // since moves and CurrentSequence index slots up to 5.
            _positionCircles = new int[circles.Length];
            for (var i = 0; i < _positionCircles.Length; i++)
                _positionCircles[i] = i;

            _bigCircleForMove = -1;
            ShowNumberOnCircles(circles);
            _rotateAngles = new float[circles.Length];
            // The first call records each token's scene position as its slot's home, and later
            // calls put the tokens back there to match the reset map.
            if (_placeCirecles == null)
            {
                _placeCirecles = new Vector3[circles.Length];
                for (var i = 0; i < _placeCirecles.Length; i++)
                    _placeCirecles[i] = _circles[i].transform.localPosition;
            }
            else
            {
                for (var i = 0; i < _placeCirecles.Length; i++)
                    _circles[i].transform.localPosition = _placeCirecles[i];
            }
        }

        public void ShowNumberOnCircles(int[] circles)
        {
            for (int i = 0; i < _numbers.Length; i++)
            {
                _numbers[i].text = circles[i].ToString();
            }
        }

        public string CurrentSequence()
        {
            StringBuilder sequence = new StringBuilder();
            // Joins the labels of the tokens in slots 0 to 5. For example, with labels 1 to 6, one
            // ring-0 move gives the map [3,0,2,4,1,5] and the sequence 413526.
            for (int i = 0; i < 6; i++)
            {
                sequence.Append(_numbers[_positionCircles[i]].text);
            }

            D.Log("current pass=", sequence);
            return sequence.ToString();
        }
    }
}

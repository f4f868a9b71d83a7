/*
 * Animates a three-slot lock where each of two rings swaps a pair of neighbouring tokens by a half
 * turn clockwise: ring 0 swaps slots 0 and 1, and ring 1 swaps slots 1 and 2. _positionCircles
 * maps slot to token and _placeCirecles holds each slot's home. MoveCircle starts a move, Update
 * runs RotateCircle each frame until the swap is committed, and Initialiaze must come first
 * because _bigCircleForMove is 0 until it runs.
 */
using System;
using System.Text;
using Extra.Acme.Gui.Interfaces;
using Extra.Acme.Helpers;
using Plugins.Extensions.NGUI.Scripts.UI;
using Obneria.Gameplay.Widgets;
using Obneria.Puzzles.Components;
using Obneria.Ui.Components;
using UnityEngine;

namespace Obneria.Puzzles.Views
{
    public class TwoRingsLock3 : Prefab
    {
        [SerializeField] private GameObject _background;
        [SerializeField] private Lights _lights;
        [SerializeField] private QuestSound _moveSound;
        [SerializeField] private PushButton[] _buttons;
        [SerializeField] private SelectBegunok[] _circles;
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
            // Calls made during a running swap are ignored.
            if (_bigCircleForMove != -1)
                return;

            PlaySoundMove();

            // Ring 0 puts slot 0 at -180° and slot 1 at 0° from its centre, and ring 1 does the
            // same for slots 1 and 2. Turning both by -180° sends each token to the other's angle,
            // one passing above the centre and the other below.
            if (number == 0)
            {
                _rotateAngles[0] = -3.14f;
                _rotateAngles[1] = 0;
            }
            else
            {
                _rotateAngles[1] = -3.14f;
                _rotateAngles[2] = 0;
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
            var speed = 3;
            // At 3 rad/s the 3.14 rad half turn takes about a second, and the overshoot on the
            // last frame is removed by snapping to home positions.
            _angle -= speed * Time.deltaTime;
            if (_angle < -3.14f)
            {
                ShiftPlaces();
                for (var i = 0; i < _placeCirecles.Length; i++)
                    _circles[_positionCircles[i]].transform.localPosition = _placeCirecles[i];
                // The marker is cleared first so the callback can start the next swap; it
                // therefore receives -1.
                _bigCircleForMove = -1;
                _onEndMove.Invoke(_bigCircleForMove);
                return;
            }

            if (_bigCircleForMove == 0)
            {
                MoveNumberCircle(0);
                MoveNumberCircle(1);
            }
            else
            {
                MoveNumberCircle(1);
                MoveNumberCircle(2);
            }
        }

        private void ShiftPlaces()
        {
            // A half turn just exchanges the two tokens the ring carries.
            if (_bigCircleForMove == 0)
            {
                var number = _positionCircles[0];
                _positionCircles[0] = _positionCircles[1];
                _positionCircles[1] = number;
            }
            else
            {
                var number = _positionCircles[1];
                _positionCircles[1] = _positionCircles[2];
                _positionCircles[2] = number;
            }
        }

        private void MoveNumberCircle(int number)
        {
            // Places the token now in slot number on a radius-150 circle around the moving ring,
            // at its start angle plus the turn so far.
            var x = _bigCircles[_bigCircleForMove].transform.localPosition.x;
            var y = _bigCircles[_bigCircleForMove].transform.localPosition.y;
            var radius = 150;
            _circles[_positionCircles[number]].transform.localPosition = new Vector2(
                (float)Math.Cos(_rotateAngles[number] + _angle) * radius + x,
                (float)Math.Sin(_rotateAngles[number] + _angle) * radius + y);
        }

        public void ShowLights(Action _action)
        {
            Unlisten();
            _lights.Show(() => { _action.Invoke(); });
        }

        public void Initialiaze(int[] circles)
        {
            // circles needs one entry per token, at least three, because swaps index slots up to
            // 2.
            _positionCircles = new int[circles.Length];
            for (var i = 0; i < _positionCircles.Length; i++)
                _positionCircles[i] = i;

            _bigCircleForMove = -1;
            ShowNumberOnCircles(circles);
            _rotateAngles = new float[circles.Length];
            // The first call records the tokens' scene positions as slot homes, and later calls
            // return tokens to them.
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
            for (int i = 0; i < _circles.Length; i++)
            {
                _circles[i].Number = circles[i];
                _circles[i].SetBegunok(circles[i]);
            }
        }

        public string CurrentSequence()
        {
            var sequence = new StringBuilder();
            // For example, with numbers 5, 8 and 3, one ring-1 move gives the map [0,2,1] and the
            // sequence 538.
            for (int i = 0; i < _circles.Length; i++)
            {
                sequence.Append(_circles[_positionCircles[i]].Number);
            }

            D.Log("current pass=", sequence);
            return sequence.ToString();
        }
    }
}

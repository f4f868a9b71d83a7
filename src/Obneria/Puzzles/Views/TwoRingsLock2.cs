/*
 * Animates a seven-slot lock where two rings each carry four tokens and share slot 3; a move turns
 * one ring a quarter turn clockwise. Each token keeps a Number, _positionCircles maps slot to
 * token, _placeCirecles keeps each slot's home position and _rotateAngles each slot's start angle
 * around the moving ring. MoveCircle starts a move, Update steps RotateCircle each frame, and the
 * finished turn rotates the slot map, snaps tokens home and fires the callback. Initialiaze has to
 * run before the first frame, since _bigCircleForMove is 0 until then and would start a turn.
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
    public class TwoRingsLock2 : Prefab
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
            // A new move is dropped while a turn is still in progress.
            if (_bigCircleForMove != -1)
                return;

            PlaySoundMove();

            // Ring 0 carries slots 0, 2, 3 and 5 at 90°, 180°, 0° and -90° from its centre, and
            // ring 1 carries slots 1, 3, 4 and 6 the same way. Slot 3 therefore sits at 0° on ring
            // 0 and at 180° on ring 1.
            if (number == 0)
            {
                _rotateAngles[0] = 1.57f;
                _rotateAngles[2] = 3.14f;
                _rotateAngles[3] = 0;
                _rotateAngles[5] = -1.57f;
            }
            else
            {
                _rotateAngles[1] = 1.57f;
                _rotateAngles[3] = 3.14f;
                _rotateAngles[4] = 0;
                _rotateAngles[6] = -1.57f;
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
            // Sweeps a quarter turn clockwise at 3 rad/s, about 0.52 s; at the end each token is
            // set on the home position of the slot it now holds.
            _angle -= speed * Time.deltaTime;
            if (_angle < -1.57f)
            {
                ShiftPlaces();
                for (var i = 0; i < _placeCirecles.Length; i++)
                    _circles[_positionCircles[i]].transform.localPosition = _placeCirecles[i];
                // The marker is reset before the callback so the callback may begin another move;
                // the argument it gets is therefore -1.
                _bigCircleForMove = -1;
                _onEndMove.Invoke(_bigCircleForMove);
                return;
            }

            if (_bigCircleForMove == 0)
            {
                MoveNumberCircle(0);
                MoveNumberCircle(2);
                MoveNumberCircle(3);
                MoveNumberCircle(5);
            }
            else
            {
                MoveNumberCircle(1);
                MoveNumberCircle(3);
                MoveNumberCircle(4);
                MoveNumberCircle(6);
            }
        }

        private void ShiftPlaces()
        {
            // Turning 90° clockwise, ring 0 sends the token in slot 0 to 3, 3 to 5, 5 to 2 and 2
            // to 0; each slot takes the token from the slot before it.
            if (_bigCircleForMove == 0)
            {
                var number = _positionCircles[0];
                _positionCircles[0] = _positionCircles[2];
                _positionCircles[2] = _positionCircles[5];
                _positionCircles[5] = _positionCircles[3];
                _positionCircles[3] = number;
            }
            else
            {
                var number = _positionCircles[1];
                _positionCircles[1] = _positionCircles[3];
                _positionCircles[3] = _positionCircles[6];
                _positionCircles[6] = _positionCircles[4];
                _positionCircles[4] = number;
            }
        }

        private void MoveNumberCircle(int number)
        {
            // Moves the token now in slot number along a radius-150 circle around the moving ring,
            // at the slot's start angle plus the turn so far.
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
            // circles should have one entry per token: ShowNumberOnCircles reads it for every
            // token, and the home-position loops index tokens by its length.
            _positionCircles = new int[circles.Length];
            for (var i = 0; i < _positionCircles.Length; i++)
                _positionCircles[i] = i;

            _bigCircleForMove = -1;
            ShowNumberOnCircles(circles);
            _rotateAngles = new float[circles.Length];
            // The first call stores each token's scene position as its slot's home; later calls
            // move tokens back there, matching the identity map set above.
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
            // Numbers are joined slot by slot with no separator. For example, with numbers 1 to 7,
            // one ring-1 move gives the map [0,3,2,6,1,5,4] and the sequence 1437265.
            for (int i = 0; i < _circles.Length; i++)
            {
                sequence.Append(_circles[_positionCircles[i]].Number);
            }

            D.Log("current pass=", sequence);
            return sequence.ToString();
        }
    }
}

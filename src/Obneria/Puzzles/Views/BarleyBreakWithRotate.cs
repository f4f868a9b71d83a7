/*
 * Runs a tile puzzle with a four-column grid, in which the sprites that move are separate from the
 * buttons that take clicks. Initialiaze builds the sprite grid from the settings prefab and must
 * run before SetPositonCells. Listen reports clicks by the index of a serialized button.
 * SetPositonCells tweens each sprite to its new slot. Escape and the background call back until
 * ShowLights shows the lights.
 */
using Extra.Acme.Gui.Interfaces;
using UnityEngine;
using Obneria.Puzzles.Settings;
using System;
using Extra.Acme.Helpers;
using Obneria.Puzzles.Components;
using DG.Tweening;
using Plugins.Extensions.NGUI.Scripts.Internal;
using Plugins.Extensions.NGUI.Scripts.UI;
using UnityEngine.Events;
using Obneria.Gameplay.Widgets;

namespace Obneria.Puzzles.Views
{
    public class BarleyBreakWithRotate : Prefab
    {
        [SerializeField]
        private GameObject _background;

        [SerializeField]
        private Lights _lights;

        [SerializeField]
        private Transform _basis;

        [SerializeField]
        private QuestSound _soundBeginPuzzle;

        [SerializeField]
        private QuestSound _soundMoveCell;

        /// <summary>
        /// These take the clicks. The moving pieces are the separate _cells sprites, so a button
        /// index and a cell index are not linked here.
        /// </summary>
        [SerializeField]
        private ButtonBarleyBreak[] _buttons;

        private Action _onBack;
       
        /// <summary>
        /// Built by Initialiaze from the UISprite components found in the instantiated square.
        /// </summary>
        private UISprite[] _cells;

        private GameObject _square;


        public void SetPositonCells(int[] locations)
        {
            for (int i = 0; i < _cells.Length; i++)
            {
                // locations[i] is the sprite that goes to slot i, as in the other tile views.
                SetPosition(_cells[locations[i]], i);
            }
        }

        /// <summary>
        /// Turns a slot number into a position with four columns, 156 units apart, starting at
        /// (-310, 310). Slot 5 is column 1, row 1, at (-154, 154). A sprite that is already at its
        /// target does not start a new tween.
        /// </summary>
        public void SetPosition(UISprite cell, int number)
		{
			if(cell.transform.localPosition != new Vector3(number % 4 * 156 - 310, -(number / 4) * 156 + 310, 0))
			{
                // Moves the sprite over half a second, so the order changes on screen with
                // animation, not at once.
                cell.transform.DOLocalMove(new Vector3(number % 4 * 156 - 310, -(number / 4) * 156 + 310, 0), 0.5f);
            }
        }


        public void Listen(Action<int> onButtons, Action onBack)
        {
            for (int i = 0; i < _buttons.Length; i++)
            {
                _buttons[i].Listen(onButtons, i);
            }
            _onBack = onBack;

            UIEventListenerHelper.ListenClick(_background, onBack);
            _lights.gameObject.SetActive(false);

            _soundBeginPuzzle.PlaySound();
            _lights.gameObject.SetActive(false);
        }

       
        public override void Unlisten()
        {
            UIEventListenerHelper.UnlistenClick(_background);

            foreach (ButtonBarleyBreak button in _buttons)
            {
                button.Unlisten();
            }

        }

        public void Initialiaze(BarleyLockSettings settings)
        {
            DestroyCells();

            _square = Instantiate(settings.BarleySquarePrefab, _basis.transform, false);

            _square.SetActive(true);

            _square.transform.localPosition = Vector3.zero;

            _cells = new UISprite[settings.StartPosition.Length];

            var index = 0;

            // GetComponentsInChildren also returns a UISprite on the square itself. Every sprite
            // it finds takes a slot, so their count may not exceed StartPosition.Length.
            foreach (var cell in _square.GetComponentsInChildren<UISprite>())
            {
                _cells[index] = cell;

                _cells[index].gameObject.SetActive(true);

                // Places each sprite in a grid of four columns, using the same spacing as
                // SetPosition.
                _cells[index].transform.localPosition = new Vector3(index % 4 * 156 - 310, -(index / 4) * 156 + 310, 0);

                index++;
            }
        }

        private void DestroyCells()
        {
            if (_square == null)
                return;

            Destroy(_square);
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) && !_lights.gameObject.activeSelf)
            {
                _onBack();
            }
        }

        public void ShowLights(Action _action)
        {
            Unlisten();
            _lights.Show(_action);
        }

        public void PlaySoundMoveCell()
        {
            _soundMoveCell.PlaySound();
        }
    }
}

/*
 * Shows a rotating-cell puzzle whose cell layout comes from a prefab chosen at run time. SetBasis
 * must run first: it builds the layout and fills the cell array that SetRotationCells, Listen,
 * getNumberFromCell and Unlisten all index. Cell indexes follow the child order returned by
 * GetComponentsInChildren, so the index a click reports is the same one used to read or rotate
 * that cell.
 */
using System;
using Extra.Acme.Gui.Interfaces;
using Extra.Acme.Helpers;
using Obneria.Gameplay.Widgets;
using Obneria.Inventory.Actions;
using Obneria.Puzzles.Components;
using Obneria.Puzzles.Widgets.Buttons;
using UnityEngine;

namespace Obneria.Puzzles.Views
{
    public class RotaryBoxes : Prefab
    {
        [SerializeField] private GameObject _background;
        [SerializeField] private Lights _lights;
        [SerializeField] private QuestSound _rotateSound;
        private Action _onBack;
        private GameObject _basis;
        private ButtonRotaryBoxes[] _cells;

        /// <summary>
        /// locations needs at least one entry per cell; entry i goes to cell i.
        /// </summary>
        public void SetRotationCells(int[] locations)
        {
            for (var i = 0; i < _cells.Length; i++)
                _cells[i].SetRotate(locations[i]);
        }

        public void Listen(Action<int> onCells, Action onBack)
        {
            for (var i = 0; i < _cells.Length; i++)
                _cells[i].Listen(onCells, i);

            _background.ListenClick(onBack);
            _onBack = onBack;
            _lights.gameObject.SetActive(false);
        }

        public int getNumberFromCell(int clickCell)
        {
            return _cells[clickCell].GetNumber();
        }

        public override void Unlisten()
        {
            _background.UnlistenClick();
            foreach (var cell in _cells)
                cell.Unlisten();
        }

        public void PlaySoundRotate()
        {
            _rotateSound.PlaySound();
        }

        private void Update()
        {
            // Escape triggers back only while the lights object is inactive, and Listen
            // deactivates it.
            if (Input.GetKeyDown(KeyCode.Escape) && !_lights.gameObject.activeSelf) _onBack.Invoke();
        }

        /// <summary>
        /// Input is unhooked before the lights start, and action runs from the lights callback.
        /// </summary>
        public void ShowLights(Action _action)
        {
            Unlisten();
            _lights.Show(() => { _action.Invoke(); });
        }

        public void SetBasis(RotaryBoxesSettings basisPrefab)
        {
            // Replacing a layout destroys the previous copy, and cells are then collected only
            // from the new copy.
            if (_basis != null) Destroy(_basis);

            _basis = Instantiate(basisPrefab.gameObject, transform, false);
            _cells = _basis.transform.GetComponentsInChildren<ButtonRotaryBoxes>();
            _basis.SetActive(true);
        }
    }
}

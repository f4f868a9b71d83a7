/*
 * Shows a sliding-cell puzzle. Initialiaze builds the cell grid from a prefab, the caller arranges
 * it with SetPositonCells, and Listen reports taps as cell indexes. The caller then reads numbers,
 * plays the move sound and sets the pressed-cell highlight. Initialiaze must run before the other
 * members, since they all use _cells.
 */
using System;
using DG.Tweening;
using Extra.Acme;
using Extra.Acme.Gui.Interfaces;
using Extra.Acme.Helpers;
using Obneria.Gameplay.Widgets;
using Obneria.Puzzles.Components;
using Obneria.Puzzles.Settings;
using UnityEngine;

namespace Obneria.Puzzles.Views
{
    public class MovedCellsLock : Prefab
    {
        [SerializeField] private GameObject _background;
        [SerializeField] private Lights _lights;
        
        [SerializeField] private Transform _basis;
        
        [SerializeField] private QuestSound _soundBeginPuzzle;
        [SerializeField] private QuestSound _soundMoveCell;
        
        private Action _onBack;
        private GameObject _square;

        private MovedCell[] _cells;

        /// <summary>
        /// locations[i] names the cell placed at position i, so {2, 0, 1} puts cell 2 at position
        /// 0, cell 0 at 1 and cell 1 at 2. The array needs at least as many entries as there are
        /// cells.
        /// </summary>
        public void SetPositonCells(int[] locations)
        {
            for (int i = 0; i < _cells.Length; i++) {
                _cells[locations[i]].SetPosition(i);
            }
        }

        /// <summary>
        /// Each cell reports its own index to onCells.
        /// </summary>
        public void Listen(Action<int> onCells, Action onBack)
        {                           
            for (int i = 0; i < _cells.Length; i++)
            {
                _cells[i].Listen(onCells, i);
            }                     
            _onBack = onBack;
            UIEventListenerHelper.ListenClick(_background, onBack);
                       
            _lights.gameObject.SetActive(false);
            _soundBeginPuzzle.PlaySound();
            _lights.gameObject.SetActive(false);
        }

        public int getNumberFromCell(int clickCell)
        {            
            return _cells[clickCell].GetNumber();    
        }

        public override void Unlisten()
        {
            UIEventListenerHelper.UnlistenClick(_background);
            foreach (var cell in _cells)
            {
                cell.Unlisten();
            }
        }
        
        /// <summary>
        /// Replaces any previous square, then takes cells in child order and lays them out three
        /// per row, 206 apart; index 4 lands at (-104, 104). The array length comes from
        /// StartPosition, so the prefab needs no more MovedCell children than that.
        /// </summary>
        public void Initialiaze(MovedCellsSettings settings)
        {
            DestroyCells();
            _square = Instantiate(settings.SquarePrefab, _basis.transform, false);            
            _square.SetActive(true);
            _square.transform.localPosition = Vector3.zero;
            _cells = new MovedCell[settings.StartPosition.Length];
            var index = 0;
            foreach (var cell in _square.GetComponentsInChildren<MovedCell>())
            {
                _cells[index] = cell;
                _cells[index].gameObject.SetActive(true);
                _cells[index].transform.localPosition = new Vector3((index%3) * 206-310, -(index/3) * 206+310, 0);
                index++;
            }
        }

        private void DestroyCells()
        {
            if (_square == null) return;
            Destroy(_square);
        }

        /// <summary>
        /// Escape acts as back only while the lights effect is hidden.
        /// </summary>
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) && !_lights.gameObject.activeSelf) _onBack();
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

        /// <summary>
        /// Shrinks the pressed cell to 0.6 and returns the rest to full size over 0.3 s; an index
        /// that matches no cell, such as -1, restores all of them.
        /// </summary>
        public void SetAlreadyPressed(int alreadyPressed)
        {
            for (int i = 0; i < _cells.Length; i++)
            {
                _cells[i].transform.DOScale(i == alreadyPressed ? 0.6f : 1f, 0.3f);
            }
        }
    }
}

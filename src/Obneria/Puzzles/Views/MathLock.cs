/*
 * Shows a number grid puzzle whose cells sit three per row; dropping a movable cell on another
 * slot swaps the two cells. Initialiaze writes the numbers, positions slots and cells, and locks
 * the fixed ones. OnMatchClick carries out the swaps, and GetCurrentSequence reads the numbers
 * back in slot order. Lookups go through each cell's current slot, not through list order.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Extra.Acme;
using Extra.Acme.Gui.Interfaces;
using Extra.Acme.Helpers;
using Plugins.Extensions.NGUI.Scripts.UI;
using Obneria.Gameplay.Widgets;
using Obneria.Puzzles.Components;
using Obneria.Puzzles.Settings;
using UnityEngine;

namespace Obneria.Puzzles.Views
{
    public class MathLock : Prefab
    {
        [Header("Standart Fields")]
        [SerializeField] private GameObject _background;
        [SerializeField] private Lights _lights;
        [SerializeField] private QuestSound _moveSound;
        [Header("Own Fields")]                      
        [SerializeField] private GameObject _basis;
        [SerializeField] private GameObject[] _mathPlaces;
        /// <summary>
        /// Initialiaze puts cell i over slot i, and the cell reports i as its index.
        /// </summary>
        [SerializeField] private List<MathCell> _cells;

        private Action _onBack;
        private Action _onMove;
        /// <summary>
        /// Sign graphic instance, created on the first Initialiaze and kept across restarts.
        /// </summary>
        private GameObject _signs;

        /// <summary>
        /// Slot sprites in _mathPlaces order, filled on the first Initialiaze only.
        /// </summary>
        private List<UISprite> _places = new List<UISprite>();

        public void Listen(Action onMove, Action onBack)
        {            
            UIEventListenerHelper.ListenClick(_background, onBack);
            
            _onBack = onBack;
            _onMove = onMove;
            
            _lights.gameObject.SetActive(false);
        }

        public override void Unlisten()
        {
            UIEventListenerHelper.UnlistenClick(_background);
            for (int i = 0; i < _cells.Count; i++)
            {
                _cells[i].UnListen();
            }
        }

        private void PlaySoundMove()
        {
            _moveSound.PlaySound();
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

        private void Destroy()
        {
        }              
                
        /// <summary>
        /// Can be called again to restart. Each cell given a number gets its label, its value, drag
        /// listeners, a yellow colour and an enabled collider.
        /// </summary>
        public void Initialiaze(MathLockSettings settings)
        {                        
            if (_signs == null)
            {
                _signs = Instantiate(settings.Signs, _basis.transform, false);
            }

            if (_places.Count == 0)
            {
                for (int i = 0; i < _mathPlaces.Length; i++)
                {
                    _places.Add(_mathPlaces[i].GetComponent<UISprite>());
                }
            }
            
            for (int i = 0; i < settings.Numbers.Length; i++)
            {
                _cells[i].GetComponent<UILabel>().text = settings.Numbers[i].ToString();                
                _cells[i].Listen(OnMatchClick, i, OnEnterToPlace, OnExitFromPlace);
                _cells[i].Number = settings.Numbers[i];
                _cells[i].GetComponent<UILabel>().color = new Color(1f, 0.9882353f, 0f);                 
                _cells[i].GetComponent<BoxCollider2D>().enabled = true;
                // The grid has three columns 200 apart. For example, i = 4 gives slot (-1, 155)
                // and cell (1, 150), so the cell sits slightly offset from its slot.
                _mathPlaces[i].transform.localPosition = new Vector2(-201 + 200 * (i % 3), 355 - 200 * (i / 3));
                _cells[i].transform.localPosition = new Vector2(-199 + 200 * (i % 3), 350 - 200 * (i / 3));
                _places[i].color = new Color(1f, 1f, 1f, 1f);            
            }
            // Fixed cells turn white and lose their collider, so they cannot be picked up.
            for (int i = 0; i < settings.FixedPositions.Length; i++)
            {
                _cells[settings.FixedPositions[i]].GetComponent<UILabel>().color = Color.white;                         
                _cells[settings.FixedPositions[i]].GetComponent<BoxCollider2D>().enabled = false;
            }
        }

        /// <summary>
        /// Marks the hovered slot red and resets all others to plain white.
        /// </summary>
        void OnEnterToPlace(int place)
        {
            for (int i = 0; i < _places.Count; i++)
            {
                _places[i].color = i == place ? new Color(0.7f, 0f, 0f, 1f) : new Color(1f, 1f, 1f, 1f);
            }
        }

        void OnExitFromPlace(int place)
        {
            // Place -1 means no slot, so there is no sprite to reset.
            if (place == -1)
                return;
            _places[place].color = new Color(1f, 1f, 1f, 1f);
        }

        /// <summary>
        /// A drop outside every slot sends the cell back to its current slot.
        /// </summary>
        private void OnMatchClick(Match.ResultClick result)
        {
            if (result.Place == -1)
            {
                OnExitFromPlace(result.Place);
                _cells[result.Index].transform.DOLocalMove(
                    _mathPlaces[_cells[result.Index].GetCurrentPlace()].transform.localPosition, 0.5f);
                return;
            }

            OnExitFromPlace(result.Place);            
            _moveSound.PlaySound();

            // Swaps with whichever cell reports the target slot. If none does, nothing further
            // happens, although the sound has already played.
            var cellInPlace = FindCellInPlace(result.Place);
            if (cellInPlace== -1)
                return;
            _cells[result.Index].transform.DOLocalMove(_mathPlaces[result.Place].transform.localPosition, 0.25f);            
            // The occupant takes the dragged cell's old slot before that value is overwritten;
            // reversing these lines would give both cells the target slot. A drop on the cell's
            // own slot swaps it with itself but still reports a move.
            _cells[cellInPlace].transform.DOLocalMove(_mathPlaces[_cells[result.Index].GetCurrentPlace()].transform.localPosition, 0.25f);  
            _cells[cellInPlace].SetCurrentPlace(_cells[result.Index].GetCurrentPlace());            
            _cells[result.Index].SetCurrentPlace(result.Place);
            _onMove();
        }

        private int FindCellInPlace(int place)
        {
            for (int i = 0; i < _cells.Count; i++)
            {
                if (place == _cells[i].GetCurrentPlace())
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Appends the number of the cell on slot 0, then slot 1, and so on, so the result follows
        /// on-screen order. For example, cells 5, 1 and 3 on slots 0–2 give "513".
        /// </summary>
        public string GetCurrentSequence()
        {            
            var stringSequence = new System.Text.StringBuilder();
            for (int i = 0; i < _cells.Count; i++)
            {
                stringSequence.Append(_cells[FindCellInPlace(i)].Number);
            }                    
            return stringSequence.ToString();
        }
    }
}

/*
 * Shows a matchstick equation puzzle. Initialiaze turns the settings' start string into matches
 * sitting on fixed slots, drag results come back through OnMatchClick, and GetCurrentSequence
 * reads the equation back from which slots are occupied. Slots 0–20 form three seven-segment
 * digits, with digit position k using slots k*7 to k*7+6. Slot 21 is the minus bar, slot 22 is the
 * bar that makes it a plus, and slots 23–24 are the two equals bars. There is one match object per
 * slot, and slot sprites are tinted to show empty, occupied or hovered. Listen must run before any
 * Escape or move is handled, since both call the actions it stores.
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
    public class MatchLock : Prefab
    {     
        [Header("Standart Fields")]      
        [SerializeField] private GameObject _background;      
        [SerializeField] private Lights _lights;
        [SerializeField] private QuestSound _moveSound;
        
        [Header("Own Fields")]
        [SerializeField] private Match _matchPrefab; 
        /// <summary>
        /// Slot markers; their order defines the slot numbers used by CreateSymbol, IsPlace and the
        /// getters, and _places follows the same order.
        /// </summary>
        [SerializeField] private MatchPlace[] _matchPlaces;
        

        /// <summary>
        /// Seven-segment patterns indexed by digit, so entries 0–9 are read.
        /// </summary>
        [Header("ImageOfSymbol")] [SerializeField]
        private Symbol[] _numbers;
        
        private Action _onBack;
        private Action _onMove;
        
        /// <summary>
        /// One match per slot, all created hidden; only those the start string needs are shown.
        /// </summary>
        private readonly List<Match> _matches = new List<Match>();
        /// <summary>
        /// Sprite of each slot in _matchPlaces order, filled on the first Initialiaze and reused
        /// afterwards.
        /// </summary>
        private List<UISprite> _places = new List<UISprite>();

        public void Listen(Action onMove, Action onBack)
        {      
            UIEventListenerHelper.ListenClick( _background, onBack);
            
            _onBack = onBack;
            _onMove = onMove;
            
            // Lights start hidden, which is also what lets Escape reach _onBack in Update.
            _lights.gameObject.SetActive(false);
        }

        public override void Unlisten()
        {
            UIEventListenerHelper.UnlistenClick(_background);
            for (int i = 0; i < _matches.Count; i++)
            {
                _matches[i].UnListen();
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
            if (Input.GetKeyDown(KeyCode.Escape)&&!_lights.gameObject.activeSelf) _onBack();
        }

        
        /// <summary>
        /// Unlisten first so no match or background input arrives while the lights play.
        /// </summary>
        public void ShowLights(Action _action)
        {
            Unlisten();
            _lights.Show(_action);            
        }
              
        
        /// <summary>
        /// Removes the matches from a previous Initialiaze so repeated calls don't pile up objects.
        /// </summary>
        private void Destroy()
        {
            if (_matches != null)
            {
                D.Log("DESTROY");
                for (int i = 0; i < _matches.Count; i++)
                {
                    Destroy(_matches[i].gameObject);
                }
            }

            _matches.Clear();
        }

        /// <summary>
        /// Can be called again to restart: old matches go, every slot gets the faint empty colour,
        /// then each character of StartPosition is built.
        /// </summary>
        public void Initialiaze(MatchSettings settings)
        {
            Destroy();
            if (_places.Count == 0)
            {
                for (int i = 0; i < _matchPlaces.Length; i++)
                {
                    _places.Add(_matchPlaces[i].GetComponent<UISprite>());
                }
            }
            // Each match starts hidden with current place -1, which equals no slot, so IsPlace and
            // the collision check don't count it.
            for (int i = 0; i < _matchPlaces.Length; i++)
            {                
                var match = Instantiate(_matchPrefab, transform, false);
                match.gameObject.SetActive(false);                
                match.SetCurrentPlace(-1);
                _matches.Add(match);

                _places[i].color = new Color(1f, 1f, 1f, 0.05f);
            }
            for (int i = 0; i < settings.StartPosition.Length; i++)
            {
                CreateSymbol(i, settings.StartPosition.Substring(i, 1));
            }
            
        }

        /// <summary>
        /// pos / 2 maps a string index to a digit position. In "6+4=4", '6' at index 0 gives 0, '4'
        /// at 2 gives 1 and '4' at 4 gives 2, so digits and signs must alternate. Signs ignore pos
        /// because they always use slots 21–24, and any other character creates nothing.
        /// </summary>
        private void CreateSymbol(int pos, string symbol)
        {
            pos /= 2;
            switch (symbol)
            {
                case ("="):
                    CreateMatch(23);
                    CreateMatch(24);
                    break;
                case ("+"):
                    CreateMatch(21);
                    CreateMatch(22);
                    break;
                case ("-"):
                    CreateMatch(21);
                    break;
                case ("0"):
                    CreateNumber(0,pos);
                    break;
                case ("1"):
                    CreateNumber(1,pos);
                    break;
                case ("2"):
                    CreateNumber(2,pos);
                    break;
                case ("3"):
                    CreateNumber(3,pos);
                    break;
                case ("4"):
                    CreateNumber(4,pos);
                    break;
                case ("5"):
                    CreateNumber(5,pos);
                    break;
                case ("6"):
                    CreateNumber(6,pos);
                    break;
                case ("7"):
                    CreateNumber(7,pos);
                    break;
                case ("8"):
                    CreateNumber(8,pos);
                    break;
                case ("9"):
                    CreateNumber(9,pos);
                    break;
            }
        }

        /// <summary>
        /// Shows the matches for a digit at a digit position. For example, pos 1 covers slots 7–13,
        /// and slot 7+i appears for each segment i set to 1.
        /// </summary>
        private void CreateNumber(int number, int pos)
        {
            for (int i = 0; i < 7; i++)
            {
                if (_numbers[number].Places[i] == 1)
                {
                    CreateMatch(pos * 7 + i);
                }
            }
        }

        /// <summary>
        /// Reads back in the start string's layout (digit, sign, digit, equals, digit); indexes 0,
        /// 2 and 4 go through the same / 2 mapping as CreateSymbol.
        /// </summary>
        public String GetCurrentSequence()
        {
            var stringSequence = new System.Text.StringBuilder();
            var number0 = GetNumber(0);
            var znak = GetZnak();
            var number1 = GetNumber(2);
            var equal = GetEqual();
            var number2 = GetNumber(4);
            stringSequence.Append(number0);
            stringSequence.Append(znak);
            stringSequence.Append(number1);
            stringSequence.Append(equal);
            stringSequence.Append(number2);
            return stringSequence.ToString();
        }

        /// <summary>
        /// Returns the first digit whose pattern exactly matches the slots at that position, or a
        /// space when none does.
        /// </summary>
        private string GetNumber(int indexNumber)
        {
            indexNumber /= 2;
            for (int i = 0; i < 10; i++)
            {                
                if (IsNumberBuildNormal(i, indexNumber)) return i.ToString();
            }

            return " ";
        }

        /// <summary>
        /// The match must be exact: every set segment must be occupied and every unset one empty,
        /// so one extra or missing match fails.
        /// </summary>
        private bool IsNumberBuildNormal(int numberForCompare, int posNumber)
        {
            for (int i = 0; i < 7; i++)
            {
                if (_numbers[numberForCompare].Places[i] == 1 && !IsPlace(i + 7 * posNumber)) return false;
                if (_numbers[numberForCompare].Places[i] == 0 && IsPlace(i + 7 * posNumber)) return false;
            }

            return true;
        }

        private string GetZnak()
        {
            // Only slot 22 decides the sign; with it empty the result is "-" even when slot 21 is
            // empty too.
            if (IsPlace(22)) return "+";
            return "-";
        }

        private string GetEqual()
        {
            // Both bars are required; a single bar reads as a space.
            if (IsPlace( 23) && IsPlace( 24)) return "=";
            return " ";
        }

        /// <summary>
        /// Scans each match's current place, so it reflects moves recorded by OnMatchClick.
        /// </summary>
        private bool IsPlace(int place)
        {
            for (int i = 0; i < _matches.Count; i++)
            {               
                if (_matches[i].GetCurrentPlace() == place)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Shows match index and tweens it onto slot index over 0.5 s, then makes that slot sprite
        /// fully transparent. The match reports clicks and slot enter/exit events along with its
        /// index.
        /// </summary>
        private void CreateMatch(int index)
        {            
            _matches[index].gameObject.SetActive(true);
            _matches[index].transform.DORotate(_matchPlaces[index].transform.localEulerAngles, 0.5f);
            _matches[index].transform.DOLocalMove(_matchPlaces[index].transform.localPosition, 0.5f);
            _matches[index].Listen(OnMatchClick, index, OnEnterToPlace, OnExitFromPlace);
            _places[index].color = new Color(1f, 1f, 1f, 0f);
        }

        /// <summary>
        /// Highlights the hovered slot and resets every other slot, occupied ones included, to the
        /// faint empty colour.
        /// </summary>
        void OnEnterToPlace(int place)
        {
            for (int i = 0; i < _places.Count; i++)
            {
                _places[i].color = i == place ? new Color(1f, 0.7f, 0.7f, 0.7f) : new Color(1f, 1f, 1f, 0.05f);
            }

        }

        void OnExitFromPlace(int place)
        {           
            _places[place].color = new Color(1f, 1f, 1f, 0.05f);
        }

        /// <summary>
        /// A drop outside every slot (Place -1) or onto an occupied slot sends the match back to
        /// its current slot.
        /// </summary>
        private void OnMatchClick(Match.ResultClick result)
        {
            if (result.Place == -1 || CollisionWithOtherMatch(result.Place))
            {
                // Only a real slot has a highlight to clear; -1 would index out of range.
                if (result.Place != -1)
                    OnExitFromPlace(result.Place);
                _matches[result.Index].transform.DOLocalMove(_matchPlaces[_matches[result.Index].GetCurrentPlace()].transform.localPosition, 0.5f);
                return;
            }
            
            // A valid move plays the sound, clears the highlight and records the new slot, so
            // later IsPlace checks see it. It then tweens the match over 0.25 s and reports the
            // move.
            _moveSound.PlaySound();
            OnExitFromPlace(result.Place);            
            
            _matches[result.Index].SetCurrentPlace(result.Place);
            _matches[result.Index].transform.DORotate(_matchPlaces[result.Place].transform.localEulerAngles, 0.25f);
            _matches[result.Index].transform.DOLocalMove(_matchPlaces[result.Place].transform.localPosition, 0.25f);
            _onMove();
        }

        /// <summary>
        /// The dragged match counts too, so dropping a match on its own slot snaps it back with no
        /// sound and no move report.
        /// </summary>
        private bool CollisionWithOtherMatch(int resultPlace)
        {
            for (int i = 0; i < _matches.Count; i++)
            {
                if (_matches[i].GetCurrentPlace() == resultPlace) return true;
            }

            return false;
        }

        [Serializable]
        public class Symbol
        {                                    
            
            /// <summary>
            /// One flag per segment 0–6; 1 means the digit uses that segment.
            /// </summary>
            public int[] Places;
        }
    }
}

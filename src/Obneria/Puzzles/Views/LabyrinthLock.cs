/*
 * Hosts a ball labyrinth. SetBasis swaps in an instance of a labyrinth layout, and
 * SetPointsForBall gives the ball three points chosen by that layout's name. ResetPuzzle
 * reinitialises the ball. Listen sends the back action to background clicks and to Escape, and
 * gives the win action to the ball.
 */
using System;
using Extra.Acme.Gui.Interfaces;
using Extra.Acme.Helpers;
using Obneria.Puzzles.Components;
using UnityEngine;

namespace Obneria.Puzzles.Views
{
    public class LabyrinthLock : Prefab
    {
        [SerializeField] private GameObject _background;
        [SerializeField]private global::Widgets.More.Ball _ball;

        private GameObject _basis;
        private string _nameLabyrith;
        private Action _onBack;
        
        public void ResetPuzzle()
        {
            _ball.Init();
        }

        /// <summary>
        /// Any previous layout is destroyed before the new one is created, so swapping layouts does
        /// not pile up copies.
        /// </summary>
        public void SetBasis(GameObject basisPrefab)
        {
            
            if (_basis != null)
            {
                Destroy(_basis);
            }
            _basis = Instantiate(basisPrefab, transform, false);
            _basis.SetActive(true);
        }

        public void SetPointsForBall()
        {
            D.Log("name=",_basis.name);
            // Unity names an instantiated copy after its prefab plus "(Clone)", so these cases
            // match the prefab passed to SetBasis. Any other name leaves the ball's points
            // unchanged.
            switch (_basis.name)
            {
                case "LabyrinthBasis(Clone)": _ball.SetPoints(new Vector2(-210, 3), new Vector2(207, 3), Vector2.zero); break;
                case "LabyrinthBasis2(Clone)": _ball.SetPoints(new Vector2(-210, 280), new Vector2(207, -100), new Vector2(-1, 89)); break;
                case "LabyrinthBasis3(Clone)": _ball.SetPoints(new Vector2(-210, -165), new Vector2(207, 353), Vector2.zero); break;
                default: break;
            }
        }

        public void CloseBasis()
        {
            D.Log("basis in close=",_basis);
            Destroy(_basis);
        }

        public void StopBall()
        {
            // Only clears the ball's IsMove flag; ResetPuzzle is what reinitialises the ball.
            _ball.IsMove = false;
        }

        public void Listen(Action onBack, Action onWin)
        {
            _onBack = onBack;
            UIEventListenerHelper.ListenClick(_background, onBack);
            _ball.Listen(onWin);
        }

        public override void Unlisten()
        {
            UIEventListenerHelper.UnlistenClick(_background);
                _ball.Unlisten();
        }
        
        /// <summary>
        /// No lights guard here: each press of Escape calls _onBack once.
        /// </summary>
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                _onBack.Invoke();
            }
        }
    }
}

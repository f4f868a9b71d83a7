/*
 * Runs a domino-placing puzzle. Initialiaze spawns the dominoes once, then on every call tweens
 * them to their start targets. The StartDominoInCorners pieces are fixed on places 0, 3, 6 and so
 * on, and the StartDominoInCenter pieces listen for presses and drops. A press lifts a domino and
 * frees its place. A drop calls OnPlace, which either sends the domino back to its start target
 * with an error sound or snaps it to a solve target and raises _onMove. GetSequence then reads the
 * placed numbers in place order.
 */
using System;
using DG.Tweening;
using Extra.Acme.Gui.Interfaces;
using Extra.Acme.Helpers;
using Obneria.Gameplay.Widgets;
using Obneria.Puzzles.Components;
using Obneria.Puzzles.Settings;
using UnityEngine;

namespace Obneria.Puzzles.Views
{
    public class DominoLock : Prefab
    {
        [Header("Standart Fields")]
        [SerializeField] private GameObject _background;
        [SerializeField] private Lights _lights;
        [SerializeField] private QuestSound _moveSound;
        [SerializeField] private QuestSound _errorSound;
        [Header("Own Fields")]
        [SerializeField]private GameObject _basis;
        [SerializeField] private Transform[] _targetsForDomino;
        [SerializeField] private GameObject[] _targetsForSolveDomino;

        /// <summary>
        /// Center dominoes come first, then corner ones; the index also selects the start target in
        /// _targetsForDomino.
        /// </summary>
        private Domino[] _blocks;

        private Action _onBack;
        private Action _onMove;

        /// <summary>
        /// The block whose return tween will call OnDown, or -1; only one such tween is tracked at
        /// a time.
        /// </summary>
        private int _indexDown = -1;
       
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
            for (int i = 0; i < _blocks.Length; i++)
            {
                _blocks[i].UnListen();
            }
        }

        private void PlaySoundMove()
        {
            _moveSound.PlaySound();
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (_lights.gameObject.activeSelf) return;
                _onBack.Invoke();
            }
        }

        public void ShowLights(Action _action)
        {
            Unlisten();
            _lights.Show(_action);
        }

        public void Initialiaze(DominoSettings settings)
        {
            // Created only on the first call, or while empty; later calls reuse the same objects
            // and just reset them.
            if (_blocks == null || _blocks.Length==0)
            {
                _blocks = new Domino[settings.StartDominoInCenter.Length + settings.StartDominoInCorners.Length];
                for (int i = 0; i < settings.StartDominoInCenter.Length + settings.StartDominoInCorners.Length; i++)
                {
                    _blocks[i] = Instantiate(settings.DominoPrefab,transform, false);
                }
            }

            for (int i = 0; i < settings.StartDominoInCenter.Length + settings.StartDominoInCorners.Length; i++)
            {
                _blocks[i].transform.localPosition = Vector3.zero;
                _blocks[i].transform.DOLocalMove(_targetsForDomino[i].localPosition, 0.75f);
                _blocks[i].transform.DORotate(_targetsForDomino[i].localEulerAngles, 0.75f);
                

                // Corner pieces get no listeners, so they stay in place. With 6 center and 3
                // corner pieces, blocks 6, 7 and 8 take places 0, 3 and 6.
                if (i >= settings.StartDominoInCenter.Length)
                {
                    _blocks[i].SetNumbers(settings.StartDominoInCorners[i-settings.StartDominoInCenter.Length]);
                    _blocks[i].SetCurrentPlace((i - settings.StartDominoInCenter.Length) * 3 );
                }
                else
                {
                    D.Plain(settings.StartDominoInCenter[i].N1, settings.StartDominoInCenter[i].N2).Red.Log();
                    _blocks[i].SetNumbers(settings.StartDominoInCenter[i]);
                    // The block is given its index i and reports it back in OnPress and in the
                    // OnPlace result.
                    _blocks[i].Listen((r)=> OnPlace(r),i, (index) => OnPress(index));
                    _blocks[i].SetCurrentPlace(-1);
                    _blocks[i].transform.DOScale(0.75f, 0.75f);
                }
            }
        }

        /// <summary>
        /// Clearing the place means IsPlaceOccupied does not count the block's old slot while it
        /// moves, so dropping it back there succeeds.
        /// </summary>
        private void OnPress(int index)
        {
            _blocks[index].transform.DOScale(0.9f, 0.75f);
            _blocks[index].SetUp();
            _blocks[index].SetCurrentPlace(-1);
        }

        private void OnPlace(Match.ResultClick res)
        {
            _blocks[res.Index].SetDown();
            D.Log("place= ",res.Place);
            // Places divisible by 3 belong to corner pieces, so a drop there is always refused,
            // even when the slot looks free.
            if (res.Place != -1 && res.Place%3 == 0)
            {
                _errorSound.PlaySound();
                
                _blocks[res.Index].transform.DOScale(0.75f, 0.4f);
                // If no return tween is tracked, this one records the block and calls OnDown on
                // completion; otherwise the block is set down at once.
                if (_indexDown == -1)
                {
                    _indexDown = res.Index;
                    _blocks[res.Index].transform.DOLocalMove(_targetsForDomino[res.Index].transform.localPosition, 0.4f)
                        .OnComplete(OnDown);
                }
                else
                {
                    _blocks[res.Index].SetDown();
                    _blocks[res.Index].transform.DOLocalMove(_targetsForDomino[res.Index].transform.localPosition, 0.4f);
                }

                _blocks[res.Index].transform.DORotate(_targetsForDomino[res.Index].transform.localEulerAngles, 0.4f);

                return;
            }

            // -1 means the drop missed every place. After OnPress the dragged block's own place is
            // -1, so only other blocks count as occupying.
            if (res.Place == -1 || IsPlaceOccupied(res))
            {
                _errorSound.PlaySound();
                _blocks[res.Index].transform.DOScale(0.75f, 0.4f);
                if (_indexDown == -1)
                {
                    _indexDown = res.Index;
                    _blocks[res.Index].transform.DOLocalMove(_targetsForDomino[res.Index].transform.localPosition, 0.4f)
                        .OnComplete(OnDown);
                }
                else
                {
                    _blocks[res.Index].SetDown();
                    _blocks[res.Index].transform.DOLocalMove(_targetsForDomino[res.Index].transform.localPosition, 0.4f);
                }

                _blocks[res.Index].transform.DORotate(_targetsForDomino[res.Index].transform.localEulerAngles, 0.4f);
            }
            else
            {
                _moveSound.PlaySound();
                D.Log("index=",res.Index);
                // The place is recorded before _onMove runs, so a GetSequence call from that
                // handler already sees it.
                _blocks[res.Index].SetCurrentPlace(res.Place);
                
                _blocks[res.Index].transform.DOScale(1f, 0.4f);
                if (_indexDown == -1)
                {
                    _indexDown = res.Index;
                    _blocks[res.Index].transform.DOLocalMove(_targetsForSolveDomino[res.Place].transform.localPosition, 0.4f).OnComplete(OnDown);
                    
                }
                else
                {
                    _blocks[res.Index].SetDown();
                    _blocks[res.Index].transform.DOLocalMove(_targetsForSolveDomino[res.Place].transform.localPosition, 0.4f);
                }

                _blocks[res.Index].transform.DORotate(_targetsForSolveDomino[res.Place].transform.localEulerAngles, 0.4f);
                _onMove.Invoke();
            }
        }

        /// <summary>
        /// Ends a tracked return: sets that block down and frees _indexDown for the next drop.
        /// </summary>
        private void OnDown()
        {
            _blocks[_indexDown].SetDown();
            _indexDown = -1;
        }

        /// <summary>
        /// Checks every block, corner pieces included, for the drop's place.
        /// </summary>
        private  bool IsPlaceOccupied(Match.ResultClick res)
        {
            for (int i = 0; i < _blocks.Length; i++)
            {
                if (_blocks[i].GetCurrentPlace() == res.Place)
                    return true;
                
            }

            return false;
        }

        /// <summary>
        /// Returns null while any block is unplaced; otherwise each block's numbers go into the
        /// slot for its place. Places are distinct and the array has one more slot than there are
        /// blocks, so one slot keeps its default value.
        /// </summary>
        public Domino.Numbers[] GetSequence()
        {
            Domino.Numbers[] sequence = new Domino.Numbers[_blocks.Length+1];
            for (int i = 0; i < sequence.Length-1; i++)
            {
                if (_blocks[i].GetCurrentPlace() == -1) return null;
                sequence[_blocks[i].GetCurrentPlace()] = new Domino.Numbers(_blocks[i].GetNumber1(), _blocks[i].GetNumber2());
            }
            
            return sequence;
        }
    }
}

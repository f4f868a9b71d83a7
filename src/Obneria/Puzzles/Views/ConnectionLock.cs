/*
 * Runs a wiring puzzle on a grid of vertical and horizontal segments, some preset as dynamite,
 * where clicks turn empty segments into wire and back. Initialiaze clears the old blocks and
 * builds vertical segments first, then horizontal ones, so block 0 is the first vertical segment
 * and block _fieldSize the first horizontal one. It then hooks each block's click to its list
 * index. After each new wire, WinCalculate floods outward from both start blocks through connected
 * non-empty segments. It calls _onWin when both floods reach all the dynamite and the second flood
 * holds every block of the first. Listen supplies the back and win handlers that Update and
 * WinCalculate invoke.
 */
using System;
using System.Collections.Generic;
using Extra.Acme.Gui.Interfaces;
using Extra.Acme.Helpers;
using Obneria.Gameplay.Widgets;
using Obneria.Puzzles.Components;
using Obneria.Puzzles.Settings;
using UnityEngine;
using ConnectionBlock = Obneria.Puzzles.Components.ConnectionBlock;

namespace Obneria.Puzzles.Views
{
    public class ConnectionLock : Prefab
    {
        [Header("Standart Fields")]
        [SerializeField] private GameObject _background;
        [SerializeField] private Lights _lights;
        [SerializeField] private QuestSound _moveSound;
        [Header("Own Fields")]
        [SerializeField]private GameObject _basis;

        /// <summary>
        /// Index order is fixed by CreateBlocks and serves as identity for clicks, for _path and
        /// for the start indices 0 and _fieldSize.
        /// </summary>
        private readonly List<ConnectionBlock> _blocks = new List<ConnectionBlock>();
        /// <summary>
        /// Indices gathered by the current flood in ToNextPoint; it is rebuilt for each start
        /// block.
        /// </summary>
        private List<int> _path = new List<int>();

        private Action _onBack;
        private Action _onWin;

        /// <summary>
        /// Width times Height, which is both the number of vertical segments and the index of the
        /// first horizontal segment.
        /// </summary>
        private int _fieldSize;
        /// <summary>
        /// Number of dynamite blocks a flood must contain to count as winning.
        /// </summary>
        private int _quantityDynamite;
        
        /// <summary>
        /// Built once per instance, on the first Initialiaze; later calls keep the same screws.
        /// </summary>
        private GameObject[] _screws;

        public void Listen(Action onWin, Action onBack)
        {
            UIEventListenerHelper.ListenClick(_background, onBack);
            _onBack = onBack;
            _onWin = onWin;
            // Lights start hidden; Update reads their active state to decide whether Escape still
            // goes back.
            _lights.gameObject.SetActive(false);
        }

        public override void Unlisten()
        {
            foreach (ConnectionBlock block in _blocks)
            {
                block.UnListen();
            }
            UIEventListenerHelper.UnlistenClick(_background);
        }
        
        private void PlaySoundMove()
        {
            _moveSound.PlaySound();
        }

        /// <summary>
        /// Each press of Escape runs _onBack once; it is ignored while the success lights play.
        /// </summary>
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (_lights.gameObject.activeSelf) return;
                _onBack.Invoke();
            }
        }

        /// <summary>
        /// Unlisten runs first so block and background clicks stop while the flash plays; _action
        /// runs when the flash ends.
        /// </summary>
        public void ShowLights(Action _action)
        {
            Unlisten();
            _lights.Show(_action);
        }

        /// <summary>
        /// The Destroy(gameObject) call inside resolves to UnityEngine.Object.Destroy, not to this
        /// parameterless method. Unity removes the objects later, but the list is cleared at once
        /// so new blocks start again from index 0.
        /// </summary>
        private void Destroy()
        {
            if (_blocks != null)
            {
                D.Log("DESTROY");
                for (int i = 0; i < _blocks.Count; i++)
                {
                    Destroy(_blocks[i].gameObject);
                }
            }

            _blocks.Clear();
        }

        public void Initialiaze(ConnectionSettings settings)
        {
            Destroy();
            // Screws are created only when none exist, so their layout follows the first settings
            // passed in.
            if (_screws == null) CreateScrews(settings);
            _fieldSize = settings.FieldHeight * settings.FieldWidth;
            _quantityDynamite = settings._dynamiteBlocks.Length;
            // Vertical blocks must come first so that index 0 and index _fieldSize are the two
            // start segments. With a 3 by 2 field, the verticals take indices 0-5 (x*2+y) and the
            // six horizontals take 6-11, with horizontal (0,0) at 6.
            CreateBlocks(settings, true);
            CreateBlocks(settings, false);
            for (int i = 0; i < _blocks.Count; i++)
            {
                // Each block gets its list index i and passes it back to OnClick, which uses it to
                // find the block in _blocks.
                _blocks[i].Listen((index) => OnClick(index), i);
            }
        }

        /// <summary>
        /// A vertical segment (x,y) joins grid nodes (x,y) and (x,y+1), so y runs 0..H-1. A
        /// horizontal segment (x,y) joins (x,y) and (x+1,y), so x runs 0..W-2 and y runs 0..H. That
        /// gives W*H vertical and (W-1)*(H+1) horizontal blocks.
        /// </summary>
        private void CreateBlocks(ConnectionSettings settings, bool vertical)
        {
            for (int x = 0; x < settings.FieldWidth; x++)
            {
                for (int y = 0; y < settings.FieldHeight + 1; y++)
                {
                    if (!vertical && x == settings.FieldWidth - 1) continue;
                    if (vertical && y == settings.FieldHeight) continue;
                    ConnectionBlock cb = Instantiate(settings.BlockPrefab, _basis.transform, false);
                    // A segment listed in the settings' dynamite array takes that entry as its
                    // block data and the Dynamite type; every other segment starts Empty.
                    ConnectionBlock.Block db = IsDynamite(settings._dynamiteBlocks, x, y, vertical);
                    cb.SetCoords(GetCoords(settings.FieldWidth, settings.FieldHeight, x, y, vertical));
                    if (db != null)
                    {
                        cb.SetBlock(db);
                        cb.SetTypeBlock(ConnectionBlock.TypeConnection.Dynamite);
                    }
                    else
                    {
                        cb.SetBlock(x, y, vertical);
                        cb.SetTypeBlock(ConnectionBlock.TypeConnection.Empty);
                    }

                    _blocks.Add(cb);
                }
            }
        }

        /// <summary>
        /// Places a pair of screws at each vertical segment's coordinates, shifted 50 units down
        /// and 50 up, which are the grid nodes at its two ends.
        /// </summary>
        private void CreateScrews(ConnectionSettings settings)
        {
            _screws = new GameObject[settings.FieldHeight * settings.FieldWidth*2 + settings.FieldWidth*2];
            for (int x = 0; x < settings.FieldWidth; x++)
            {
                for (int y = 0; y < settings.FieldHeight; y++)
                {
                    _screws[x * settings.FieldHeight*2+y] = Instantiate(settings.ScrewPrefab, _basis.transform, false);
                    _screws[x * settings.FieldHeight*2+y].transform.localPosition =
                        GetCoords(settings.FieldWidth, settings.FieldHeight, x, y, true)-new Vector2(0, 50);
                    _screws[x * settings.FieldHeight*2+y+1] = Instantiate(settings.ScrewPrefab, _basis.transform, false);
                    _screws[x * settings.FieldHeight*2+y+1].transform.localPosition =
                        GetCoords(settings.FieldWidth, settings.FieldHeight, x, y, true)+new Vector2(0, 50);
                }
            }
        }

        /// <summary>
        /// Grid node (x,y) sits at ((x - width/2)*100, -(y - height/2)*100), using integer halves.
        /// A vertical segment is drawn 50 below its top node and a horizontal one 50 right of its
        /// left node. With width 4 and height 3, vertical (0,0) is at (-200, 50) and horizontal
        /// (0,0) is at (-150, 100).
        /// </summary>
        private Vector2 GetCoords(int width, int height, int fromX, int fromY, bool vertical)
        {
            return vertical ? new Vector2((fromX - width / 2) * 100, -(fromY - height / 2) * 100 - 50) :
                new Vector2((fromX - width / 2) * 100 + 50, -(fromY - height / 2) * 100 + 50 - 50);
        }

        /// <summary>
        /// Linear search of the dynamite array by coordinates and orientation; returns null when
        /// the segment is not dynamite.
        /// </summary>
        private ConnectionBlock.Block IsDynamite(ConnectionBlock.Block[] dynamiteBlocks, int x, int y, bool vertical)
        {
            for (int i = 0; i < dynamiteBlocks.Length; i++)
            {
                if (dynamiteBlocks[i].FromX == x && dynamiteBlocks[i].FromY == y && dynamiteBlocks[i].Vertical == vertical)
                    return dynamiteBlocks[i];
            }

            return null;
        }

        /// <summary>
        /// Clicks toggle between Empty and Wire; any other type, such as Dynamite, ignores clicks.
        /// Only adding wire can complete the circuit, so only that branch runs WinCalculate.
        /// </summary>
        private void OnClick(int index)
        {
            D.Log("block type=", _blocks[index].GetType());
            if (_blocks[index].GetType() == ConnectionBlock.TypeConnection.Empty)
            {
                _blocks[index].SetTypeBlock(ConnectionBlock.TypeConnection.Wire);
                _moveSound.PlaySound();
                WinCalculate();
            }
            else if (_blocks[index].GetType() == ConnectionBlock.TypeConnection.Wire)
            {
                _blocks[index].SetTypeBlock(ConnectionBlock.TypeConnection.Empty);
            }
        }

        /// <summary>
        /// The first flood is copied into path before _path is replaced for the second. Both floods
        /// must hold every dynamite block, and every block of the first must also be in the second.
        /// If a start block is Empty its flood is empty, and that fails whenever the settings hold
        /// any dynamite.
        /// </summary>
        private void WinCalculate()
        {
            _path=new List<int>();
            ToNextPoint(0);
            bool win1 = WinDetect(_path);
            List<int> path = new List<int>();
            for (int i = 0; i < _path.Count; i++)
            {
                path.Add(_path[i]);
            }
            _path=new List<int>();
            ToNextPoint(_fieldSize);
            bool win2 = WinDetect(_path);
            if (win1 && win2 && CompareList(_path, path))
            {
                for (int i = 0; i < _blocks.Count; i++)
                {
                    _blocks[i].ShowElectricity();
                    _moveSound.PlaySound();
                }
                _onWin.Invoke();
            }
        }

        /// <summary>
        /// Checks only that every element of path2 appears in path1; it does not check the reverse
        /// direction, and the counts are only logged.
        /// </summary>
        private bool CompareList(List<int> path1, List<int> path2)
        {
            D.Plain("len1=", path1.Count).Red.Log();
            D.Plain("len2=",path2.Count).Red.Log();
            
                for (int i = 0; i < path2.Count; i++)
                {
                    if (!path1.Contains(path2[i]))
                        return false;
                }
            

            return true;
        }

        /// <summary>
        /// Counts the dynamite blocks in a flood. The start blocks never enter a flood, so dynamite
        /// at index 0 or _fieldSize is not counted.
        /// </summary>
        private bool WinDetect(List<int> path)
        {
            int dynamiteCount = 0;
            for (int i = 0; i < path.Count; i++)
            {
                if (_blocks[path[i]].GetType() == ConnectionBlock.TypeConnection.Dynamite)
                    dynamiteCount++;
            }

            D.Plain(dynamiteCount).Red.Log();
            return _quantityDynamite == dynamiteCount;
        }
        
        /// <summary>
        /// Depth-first flood from index through segments that share a grid node. An Empty block
        /// stops the walk, and FindBlock returns only non-Empty blocks, so wire and dynamite both
        /// carry it. Neighbours already in _path are dropped and the rest are added before
        /// recursing, so each block enters _path at most once and the walk ends.
        /// </summary>
        private void ToNextPoint(int index)
        {
            if (_blocks[index].GetType() == ConnectionBlock.TypeConnection.Empty) return;
            
            List<int> neighbours = new List<int>();
            // At its top node, a vertical segment (x,y) touches horizontals (x-1,y) and (x,y) and
            // vertical (x,y-1). At its bottom node it touches horizontals (x-1,y+1) and (x,y+1)
            // and vertical (x,y+1).
            if (_blocks[index].GetBlock().Vertical)
            {
                int neighbour = FindBlock(index, false, _blocks[index].GetBlock().FromX - 1, _blocks[index].GetBlock().FromY);
                if (neighbour != -1) neighbours.Add(neighbour);
                neighbour = FindBlock(index, false, _blocks[index].GetBlock().FromX, _blocks[index].GetBlock().FromY);
                if (neighbour != -1) neighbours.Add(neighbour);
                neighbour = FindBlock(index, true, _blocks[index].GetBlock().FromX, _blocks[index].GetBlock().FromY - 1);
                if (neighbour != -1) neighbours.Add(neighbour);
                neighbour = FindBlock(index, false, _blocks[index].GetBlock().FromX - 1, _blocks[index].GetBlock().FromY + 1);
                if (neighbour != -1) neighbours.Add(neighbour);
                neighbour = FindBlock(index, false, _blocks[index].GetBlock().FromX, _blocks[index].GetBlock().FromY + 1);
                if (neighbour != -1) neighbours.Add(neighbour);
                neighbour = FindBlock(index, true, _blocks[index].GetBlock().FromX, _blocks[index].GetBlock().FromY + 1);
                if (neighbour != -1) neighbours.Add(neighbour);
            }
            else
            {
                // At its left node, a horizontal segment (x,y) touches horizontal (x-1,y) and
                // verticals (x,y-1) and (x,y). At its right node it touches verticals (x+1,y-1)
                // and (x+1,y) and horizontal (x+1,y).
                int neighbour = FindBlock(index, false, _blocks[index].GetBlock().FromX - 1, _blocks[index].GetBlock().FromY);
                if (neighbour != -1) neighbours.Add(neighbour);
                neighbour = FindBlock(index, true, _blocks[index].GetBlock().FromX, _blocks[index].GetBlock().FromY - 1);
                if (neighbour != -1) neighbours.Add(neighbour);
                neighbour = FindBlock(index, true, _blocks[index].GetBlock().FromX, _blocks[index].GetBlock().FromY);
                if (neighbour != -1) neighbours.Add(neighbour);
                neighbour = FindBlock(index, true, _blocks[index].GetBlock().FromX + 1, _blocks[index].GetBlock().FromY - 1);
                if (neighbour != -1) neighbours.Add(neighbour);
                neighbour = FindBlock(index, true, _blocks[index].GetBlock().FromX + 1, _blocks[index].GetBlock().FromY);
                if (neighbour != -1) neighbours.Add(neighbour);
                neighbour = FindBlock(index, false, _blocks[index].GetBlock().FromX + 1, _blocks[index].GetBlock().FromY);
                if (neighbour != -1) neighbours.Add(neighbour);
            }

            if (neighbours.Count == 0) return;
            
            for (int i = 0; i < _path.Count; i++)
            {
                neighbours.RemoveAll(x => x == _path[i]);
            }

            // Both start blocks are kept out of every path, so neither flood lists them, even when
            // it reaches the other start.
            neighbours.Remove(0);
            neighbours.Remove(_fieldSize);
            _path.AddRange(neighbours);
            
            for (int i = 0; i < neighbours.Count; i++)
            {
                ToNextPoint(neighbours[i]);
            }
        }

        /// <summary>
        /// Linear scan for a non-Empty segment with the given coordinates and orientation, skipping
        /// current. Returns -1 when there is none, including for coordinates off the grid.
        /// </summary>
        private int FindBlock(int current, bool vertical, int x, int y)
        {
            for (int i = 0; i < _blocks.Count; i++)
            {
                if (_blocks[i].GetType()!=ConnectionBlock.TypeConnection.Empty && i!=current&& _blocks[i].GetBlock().FromX == x && _blocks[i].GetBlock().FromY == y && _blocks[i].GetBlock().Vertical == vertical)
                {
                    return i;
                }
            }

            return -1;
        }
    }
}

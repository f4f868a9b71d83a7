/*
 * Shows a pipe puzzle on a square grid of rotatable pipe buttons. SetSettings stores the settings
 * and rebuilds the grid, and it must come before Listen, ResetPuzzle or RotateCell. ResetPuzzle
 * scrambles the pieces while keeping the winning path's piece types. The caller rotates cells,
 * reads their data through GetCell and marks water with FillWaterCell. The cells at (0,0) and at
 * the opposite corner never turn, because ResetPuzzle and RotateCell both skip them.
 */
using System;
using Extra.Acme;
using Extra.Acme.Gui.Interfaces;
using Extra.Acme.Helpers;
using Obneria.Gameplay.Widgets;
using Obneria.Puzzles.Components;
using Obneria.Puzzles.Settings;
using UnityEngine;

namespace Obneria.Puzzles.Views
{
    public class PlumberLock : Prefab
    {
        [SerializeField] private GameObject _background;
        [SerializeField] private Lights _lights;

        [SerializeField] private QuestSound _rotateSound;

        [HideInInspector]
        public PlumberSettings Settings;             
        
        private Action _onBack;        

        /// <summary>
        /// Indexed [x, y]: x is the column and y the row, counted downward from the top.
        /// </summary>
        private ButtonPlumber[,] _cells;
        
        
        public void Listen(Action<int> onCells, Action onBack)
        {                           
            for (int i = 0; i < Settings.FieldSize; i++)
            {
                for (int j = 0; j < Settings.FieldSize; j++)
                {                    
                    // The cell id packs both coordinates as x*100+y, so (3, 7) becomes 307; ids
                    // stay distinct while FieldSize is at most 100.
                    _cells[i,j].Listen(onCells, i*100+j);
                }
            }
            
            UIEventListenerHelper.ListenClick(_background, onBack);
            _onBack = onBack;
                               
            _lights.gameObject.SetActive(false);
        }

        public int[] GetCell(int x, int y)
        {            
            return _cells[x, y].GetType();
        }

        public override void Unlisten()
        {
            UIEventListenerHelper.UnlistenClick(_background);
            foreach (var cell in _cells)
            {
                cell.Unlisten();
            }
        }

        public void PlaySoundRotate()
        {
            _rotateSound.PlaySound();
        }

        /// <summary>
        /// Escape acts as back only while the lights effect is hidden.
        /// </summary>
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape)&&!_lights.gameObject.activeSelf) _onBack();
        }


        public void ShowLights(Action _action)
        {
            Unlisten();
            _lights.Show(_action);            
        }
        
        public void SetSettings(PlumberSettings settings)
        {
            Settings = settings;
            InitialiazeCells();
        }

        /// <summary>
        /// Destroys the old grid's objects when one exists, then builds FieldSize×FieldSize new
        /// buttons across a 600-unit span.
        /// </summary>
        private void InitialiazeCells()
        {            
            if (_cells != null)
            {
                if (_cells[0, 0] != null)
                {
                    D.Log("DESTROY");
                    for (int i = 0; i < _cells.GetLength(0); i++)
                    {
                        for (int j = 0; j < _cells.GetLength(1); j++)
                        {
                            Destroy(_cells[i, j].gameObject);
                        }
                    }
                }
            }
            _cells = new ButtonPlumber[Settings.FieldSize, Settings.FieldSize];
            for (int i = 0; i < Settings.FieldSize; i++)
            {
                for (int j = 0; j < Settings.FieldSize; j++)
                {
                    _cells[i, j] = Instantiate(Settings.ButtonPlumber, transform, false);
                    float size = 600;
                    // For FieldSize 5, x runs -240, -120, 0, 120, 240 across the columns, and y
                    // runs from 360 for row 0 down to -120 for row 4.
                    _cells[i, j].gameObject.transform.localPosition = new Vector2(size / 2 / Settings.FieldSize - size / 2 + size / Settings.FieldSize * i,
                        -size / 5 / (10f / Settings.FieldSize) - size / 2 / Settings.FieldSize + size / Settings.FieldSize * (Settings.FieldSize - j - 1));
                    // Scale is 10 / FieldSize, for example 2 at FieldSize 5 and 1 at FieldSize 10.
                    _cells[i, j].gameObject.transform.localScale = new Vector3(10f / Settings.FieldSize, 10f / Settings.FieldSize,10f / Settings.FieldSize);
                }
            }            

        }
        
        /// <summary>
        /// Win-path figures 0 and 1 are set directly, while figures of 2 or more become figure-2
        /// plus one turn, so 3 becomes type 1 turned once. Cells off the path get a random type of
        /// 0 or 1, since the integer Range excludes its upper bound.
        /// </summary>
        public void ResetPuzzle()
        {
            for (int i = 0; i < Settings.FieldSize; i++)
            {
                for (int j = 0; j < Settings.FieldSize; j++)
                {
                    if (CellInWinPath(i, j) != -1)
                    {
                        if (CellInWinPath(i, j) <= 1)
                        {
                            _cells[i, j].SetType(CellInWinPath(i, j));
                        }
                        else
                        {
                            _cells[i, j].SetType(CellInWinPath(i, j) - 2);
                            _cells[i, j].Rotate();
                        }
                    }
                    else
                    {
                        _cells[i, j].SetType(UnityEngine.Random.Range(0, 2));
                    }
                    // Every cell except the two fixed corners then gets 0–3 random turns, win-path
                    // cells included.
                    if (i == 0 && j == 0)
                        continue;
                    if(i == _cells.GetLength(0) -1 && j == _cells.GetLength(1) - 1)
                        continue;
                    _cells[i, j].Rotate(UnityEngine.Random.Range(0, 4));
                }
            }
        }

        /// <summary>
        /// Returns the figure of the first win-path entry at (x, y), or -1 when the cell is not on
        /// the path.
        /// </summary>
        private int CellInWinPath(int x, int y)
        {
            for (int i = 0; i < Settings.WinPath.Length; i++)
            {
                if (x == Settings.WinPath[i].XplaceCell && y == Settings.WinPath[i].YplaceCell)
                {
                    return Settings.WinPath[i].Figure;
                }
            }

            return -1;
        }

        /// <summary>
        /// Clicks on the two fixed corners are ignored and play no sound.
        /// </summary>
        public void RotateCell(int x, int y)
        {
            if(x == 0 && y == 0)
                return;
            if(x == _cells.GetLength(0) -1 && y == _cells.GetLength(1) - 1)
                return;
            _cells[x, y].Rotate();
            _rotateSound.PlaySound();
        }

        public void FillWaterCell(int x, int y, bool fill)
        {
            _cells[x, y].Fill(fill);
        }                       
    }
}

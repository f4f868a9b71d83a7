/*
 * Runs a digit-cell lock. Cells whose NumbersForCells entry is -1 can be clicked to step their
 * digit from 0 to 9, while the other cells keep fixed values. After every click, the digits of all
 * cells whose value is not -1 are joined into a string and checked against the lock trigger's
 * password. A match ends input and shows the lights before going back. Open must run before any
 * click, because it builds _values and stores the settings that OnCells reads.
 */
using Acme.Gui;
using Extra.Acme.Gui.Interfaces;
using Extra.Acme.Gui.Signals;
using Plugins.Extensions.Zenject.Source.Usage;
using Obneria.Puzzles.Interfaces;
using Obneria.Puzzles.Settings;
using Obneria.Puzzles.Views;
using Obneria.Signals;
using UnityEngine;

namespace Obneria.Puzzles.Controllers
{
    public class CellsLockController : UxManager, IPuzzle, IOpen<CellsLockSettings>
    {
        private readonly CellsLock _view;
        private readonly NavigationSignal.OnBack _onBack;
        private readonly QuestSignal.GetLock _getLock;
        private LockTrigger _lock;
        private int[] _values;
        private bool _isWin;
        private CellsLockSettings _settings;

        [Inject]
        public CellsLockController(CellsLock view, NavigationSignal.OnBack onBack,
            QuestSignal.GetLock getLock, QuestSignal.LevelStart levelStart) : base(view)
        {

            _view = view;
            _onBack = onBack;
            _getLock = getLock;
        }

        public override void Listen()
        {
            if (_lock == null)
            {
                D.Log("getLock", _getLock);
                _getLock.Fire(this);
            }

            _view.Listen(OnCells, _onBack.Fire, _onBack.Fire);
        }

        private void OnCells(int index)
        {
            // Once the password matches, further clicks are ignored.
            if (_isWin) { return; }
            D.Log("index=", index);
            // Only cells marked -1 in the settings change, and 9 wraps back to 0.
            if (_settings.NumbersForCells[index] == -1)
            {  _values[index]++;
                if (_values[index] > 9)
                {
                    _values[index] = 0;
                }
                _view.RefreshCell(index, _values[index]);
            }

           
            // Example: settings {3, -1, -1} start as {3, 0, 0}, and two clicks on cell 1 give {3,
            // 2, 0} and the text "320".
            System.Text.StringBuilder text= new System.Text.StringBuilder();
            for (int i = 0; i < _values.Length; i++)
            {
                if (_values[i] != -1)
                {
                    text.Append(_values[i]);
                }
            }
            D.Log("current pass", text.ToString());
            // With no lock yet, clicks still change digits but can never win.
            if (_lock != null && _lock.CheckPassword(text.ToString()))
            {
                D.Log("Open");
                _isWin = true;
                _view.ShowLights(_onBack.Fire);
            }
        }

        public void ResetPuzzle()
        {
            // This clears the win flag and redraws each cell from _values, without restoring the
            // starting digits.
            _isWin = false;
            for (int i = 0; i < _values.Length; i++)
            {
                _view.RefreshCell(i, _values[i]);
            }

           
        }

        public void SetLock(LockTrigger trigger)
        {
            D.Log("setlock");
            if (_lock == null)
            {
                _lock = trigger;
                
            }
            else
            {
                if (_lock.Uid != trigger.Uid)
                {
                    _lock = trigger;
                }
            }
        }

        public void Open(CellsLockSettings settings)
        {
            _values = new int[settings.NumbersForCells.Length];
            for (int i = 0; i < _values.Length; i++)
            {
                _values[i] = settings.NumbersForCells[i];
                // Negative entries go up by one. A -1 (an editable cell) starts at 0, while -2
                // becomes -1 and is then left out of the password text.
                if (_values[i] < 0)
                {
                    _values[i]++;
                }
            }
            _settings = settings;
            _view.Initialiaze(settings);
            ResetPuzzle();
        }
    }
}

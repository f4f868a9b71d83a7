/*
 * Checks a domino arrangement built in the DominoLock view. Open passes the settings to the view,
 * and Listen requests a lock and routes each move to OnMove. A closed chain of matching tiles
 * unlocks the trigger and shows the lights before going back. ResetPuzzle only logs, so this
 * controller never restores the arrangement.
 */
using Acme.Gui;
using Extra.Acme.Gui.Interfaces;
using Extra.Acme.Gui.Signals;
using Plugins.Extensions.Zenject.Source.Usage;
using Obneria.Puzzles.Components;
using Obneria.Puzzles.Interfaces;
using Obneria.Puzzles.Settings;
using Obneria.Puzzles.Views;
using Obneria.Signals;
using UnityEngine;

namespace Obneria.Puzzles.Controllers
{
    public class DominoController : UxManager, IPuzzle, IOpen<DominoSettings>
    {
        private readonly DominoLock _view;
        private readonly NavigationSignal.OnBack _onBack;
        private readonly QuestSignal.GetLock _getLock;
        private LockTrigger _lock;

        [Inject]
        public DominoController
        (
            DominoLock view,
            NavigationSignal.OnBack onBack,
            QuestSignal.GetLock getLock
        ) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _getLock = getLock;
        }

        public override void Listen()
        {
            if (_lock == null) _getLock.Fire(this);
            _view.Listen(OnMove, _onBack.Fire);
        }

        private void OnMove()
        {
            var sequence = _view.GetSequence();
            if (sequence == null) return;

            // The final slot is overwritten with the first tile, so the loop also checks that the
            // chain closes. For tiles (1,2), (2,3), (3,1) plus that copy of (1,2), the pairs 2=2,
            // 3=3 and 1=1 all match, and OnWin runs.
            sequence[sequence.Length - 1] = sequence[0];
            for (var i = 1; i < sequence.Length; i++)
            {
                D.Plain(sequence[i].N1, sequence[i].N2).Red.Log();
                // Any mismatched neighbour pair ends the check without a win.
                if (sequence[i - 1].N2 != sequence[i].N1) return;
            }

            OnWin();
        }

        public void UnListen()
        {
            _view.Unlisten();
        }

        public void ResetPuzzle()
        {
            D.Log("RESET!!!!!!!!!!!!!!!!!!!!!!!");
        }

        private void OnWin()
        {
            _lock.Unlock();
            _view.ShowLights(_onBack.Fire);
        }

        /// <summary>
        /// The first trigger is stored; a later one replaces it only when its Uid differs, and
        /// neither case resets the tiles.
        /// </summary>
        public void SetLock(LockTrigger trigger)
        {
            if (_lock == null)
            {
                _lock = trigger;
                D.Log("Reset");
            }
            else if (_lock.Uid != trigger.Uid)
            {
                _lock = trigger;
            }
        }

        public void Open(DominoSettings settings)
        {
            D.Log("OPEN");
            _view.Initialiaze(settings);
        }
    }
}

/*
 * Opens puzzle popups and the menu through OpenSignal objects held by an injected Transitions
 * instance. Each open method logs and fires one signal, and some pass a settings object or a
 * GameObject as the popup's argument. The overloads without a typed settings argument choose their
 * signal from the serialized _dialogs value. Transitions builds every signal in its constructor
 * from the WindowManager, so injection must finish before any open method is called.
 */
using System;
using Extra.Acme.Gui.Signals;
using Extra.Backpack.Models;
using Plugins.Extensions.Zenject.Source.Usage;
using Obneria.Gameplay.Helpers.Enums;
using Obneria.Puzzles.Components;
using Obneria.Puzzles.Controllers;
using Obneria.Puzzles.Settings;
using UnityEngine;

namespace Obneria.Gameplay.Helpers
{
    public class DialogOpener : MonoBehaviour
    {
        /// <summary>
        /// Filled by injection; every open method dereferences it.
        /// </summary>
        [Inject] Transitions _transitions;

        /// <summary>
        /// Chosen in the inspector. Only OpenDialog(), OpenDialog(GameObject) and
        /// OpenTwoRingsPuzzle read it; the other methods fire a fixed signal.
        /// </summary>
        [SerializeField] private Dialogs _dialogs;

        public void OpenDialog()
        {
            D.Log("fire1");
            // Only the six popups that take no argument are handled here. Any other _dialogs
            // value, such as LabyrinthLock, throws ArgumentOutOfRangeException.
            switch (_dialogs)
            {
                case Dialogs.Codelock:
                    _transitions.Codelock.Fire();
                    break;
                case Dialogs.CompassLock:
                    _transitions.CompassLock.Fire();
                    break;
                case Dialogs.WiresLock:
                    _transitions.WiresLock.Fire();
                    break;
                case Dialogs.DoorLock:
                    _transitions.DoorLock.Fire();
                    break;
                case Dialogs.Menu:
                    _transitions.Menu.Fire();
                    break;
                case Dialogs.BarleyBreakLock:
                    _transitions.BarleyLock.Fire();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void OpenDialog(GameObject gameObject)
        {
            D.Log("fire2");
            // Unlike the overload above, a value other than LabyrinthLock or RingLock does nothing
            // here instead of throwing.
            switch (_dialogs)
            {
                case Dialogs.LabyrinthLock:
                    // The given GameObject is passed to the popup as its argument.
                    _transitions.LabyrinthLock.Fire(gameObject);
                    break;
                case Dialogs.RingLock:
                    _transitions.Ring.Fire(gameObject);
                    break;
            }
        }

        public void OpenPlumberPuzzle(PlumberSettings settings)
        {
            D.Log("fire3");
            _transitions.PlumberLock.Fire(settings);
        }

        public void OpenBlocksPuzzle(BlocksSettings settings)
        {
            D.Log("fireBlocks");
            _transitions.BlocksLock.Fire(settings);
        }

        public void OpenTwoRingsPuzzle(TwoRingsSettings settings)
        {
            D.Log("fireTwoRings");
            // Three TwoRings popups share TwoRingsSettings, so _dialogs picks among them. Any
            // other value fires nothing.
            switch (_dialogs)
            {
                case Dialogs.TwoRingsLock:
                    _transitions.TwoRingsLock.Fire(settings);
                    break;
                
                case Dialogs.TwoRingsLock2:
                    _transitions.TwoRingsLock2.Fire(settings);
                    break;
                case Dialogs.TwoRingsLock3:
                    _transitions.TwoRingsLock3.Fire(settings);
                    break;
            }
        }

        public void OpenMatchPuzzle(MatchSettings settings)
        {
            D.Log("fireMatch");
            _transitions.MatchLock.Fire(settings);
        }

        public void OpenMathPuzzle(MathLockSettings settings)
        {
            D.Log("fireMathLock Puzzle");
            _transitions.MathLock.Fire(settings);
        }
        
        public void OpenConnectionPuzzle(ConnectionSettings settings)
        {
            D.Log("connectionhLock Puzzle");
            _transitions.ConnectionLock.Fire(settings);
        }

        
        public void OpenDominoPuzzle(DominoSettings settings)
        {
            D.Log("connectionhLock Puzzle");
            _transitions.DominoLock.Fire(settings);
        }
        
        /// <summary>
        /// BarleyLock2 and BarleyWithRotate both take BarleyLockSettings but open different
        /// controllers, so the method name alone decides which popup appears.
        /// </summary>
        public void OpenBarley2Puzzle(BarleyLockSettings settings)
        {
            D.Log("connectionhLock Puzzle");
            _transitions.BarleyLock2.Fire(settings);
        }
        
        /// <summary>
        /// Chosen over the other OpenDialog overloads by its RotaryBoxesSettings argument.
        /// </summary>
        public void OpenDialog(RotaryBoxesSettings settings)
        {
            D.Log("fire4");
            _transitions.RotaryBoxes.Fire(settings);
        }

        public void OpenCellLockDialog(CellsLockSettings settings)
        {
            D.Log("CellLock start");
            _transitions.CellsLock.Fire(settings);
        }
        
        public void OpenMovedCellsPuzzle(MovedCellsSettings settings)
        {
            D.Log("CellLock start");
            _transitions.MovedCells.Fire(settings);
        }

        public void OpenBarleyWithRotatePuzzle(BarleyLockSettings settings)
        {
            D.Log("BARLEY_WITH_ROTATE Puzzle");
            _transitions.BarleyWithRotate.Fire(settings);
        }


        /// <summary>
        /// One open signal per window. The first type argument is the window controller opened, and
        /// the second, when present, is the argument type passed to Fire.
        /// </summary>
        [Serializable]
        public class Transitions
        {
            public readonly OpenSignal<CodeLockController> Codelock;
            public readonly OpenSignal<RingLockController, GameObject> Ring;
            public readonly OpenSignal<DoorLockController> DoorLock;
            public readonly OpenSignal<WiresLockController> WiresLock;
            public readonly OpenSignal<CompassLockController> CompassLock;
            public readonly OpenSignal<BarleyBreakLockController> BarleyLock;
            public readonly OpenSignal<BarleyBreakLockController2, BarleyLockSettings> BarleyLock2;
            public readonly OpenSignal<CellsLockController, CellsLockSettings> CellsLock;
            public readonly OpenSignal<RotaryBoxesController, RotaryBoxesSettings> RotaryBoxes;
            public readonly OpenSignal<LabyrinthLockController, GameObject> LabyrinthLock;
            public readonly OpenSignal<PlumberLockController, PlumberSettings> PlumberLock;
            public readonly OpenSignal<BlocksLockController, BlocksSettings> BlocksLock;
            public readonly OpenSignal<TwoRingsController, TwoRingsSettings> TwoRingsLock;
            public readonly OpenSignal<TwoRings2Controller, TwoRingsSettings> TwoRingsLock2;
            public readonly OpenSignal<TwoRings3Controller, TwoRingsSettings> TwoRingsLock3;
            public readonly OpenSignal<MatchLockController, MatchSettings> MatchLock;
            public readonly OpenSignal<MathLockController, MathLockSettings> MathLock;
            public readonly OpenSignal<ConnectionLockController, ConnectionSettings> ConnectionLock;
            public readonly OpenSignal<DominoController, DominoSettings> DominoLock;
            public readonly OpenSignal<MovedCellsController, MovedCellsSettings> MovedCells;
            public readonly OpenSignal<BarleyBreakWithRotateController, BarleyLockSettings> BarleyWithRotate;

            public readonly OpenSignal<Ux.Menu> Menu;

            /// <summary>
            /// The WindowManager arrives by constructor injection. All the readonly fields are
            /// assigned here, as readonly fields can only be set in the constructor.
            /// </summary>
            [Inject]
            public Transitions(Extra.Acme.Gui.Controllers.WindowManager window)
            {
                Codelock = window.PopUp<CodeLockController>();
                Ring = window.PopUp<RingLockController, GameObject>();
                DoorLock = window.PopUp<DoorLockController>();
                WiresLock = window.PopUp<WiresLockController>();
                CompassLock = window.PopUp<CompassLockController>();
                BarleyLock = window.PopUp<BarleyBreakLockController>();
                BarleyLock2 = window.PopUp<BarleyBreakLockController2, BarleyLockSettings>();
                CellsLock = window.PopUp<CellsLockController, CellsLockSettings>();
                RotaryBoxes = window.PopUp<RotaryBoxesController, RotaryBoxesSettings>();
                LabyrinthLock = window.PopUp<LabyrinthLockController, GameObject>();
                PlumberLock = window.PopUp<PlumberLockController, PlumberSettings>();
                BlocksLock = window.PopUp<BlocksLockController, BlocksSettings>();
                TwoRingsLock = window.PopUp<TwoRingsController, TwoRingsSettings>();
                TwoRingsLock2 = window.PopUp<TwoRings2Controller, TwoRingsSettings>();
                TwoRingsLock3 = window.PopUp<TwoRings3Controller, TwoRingsSettings>();
                MatchLock = window.PopUp<MatchLockController, MatchSettings>();
                MathLock = window.PopUp<MathLockController, MathLockSettings>();
                ConnectionLock = window.PopUp<ConnectionLockController, ConnectionSettings>();
                DominoLock = window.PopUp<DominoController, DominoSettings>();
                MovedCells = window.PopUp<MovedCellsController, MovedCellsSettings>();
                BarleyWithRotate = window.PopUp<BarleyBreakWithRotateController, BarleyLockSettings>();
                // The menu is the only entry created with Window rather than PopUp.
                Menu = window.Window<Ux.Menu>();
            }
        }
    }
}

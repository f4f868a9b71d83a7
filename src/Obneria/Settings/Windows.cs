/*
 * Serializable bundle of references to the game's UI windows and puzzle lock views, with one
 * public field per window. A serialized owner can have all of them assigned in the Unity inspector
 * and pass them around as one object. The class holds no logic, and a field left unassigned stays
 * null.
 */
using System;
using Obneria.Puzzles.Views;
using Obneria.Puzzles.Views.Codelock;
using Obneria.Ui;
using Obneria.Ui.Map;
using Obneria.Ui.Map.Present;
using UnityEngine;

namespace Obneria.Settings
{
    [Serializable]
    public class Windows
    {
        public Menu Menu;
        public Levels Levels;
        public Options Options;
        public Game Game;
        public Pause Pause;
        public Tips Tips;
        public HelpUI HelpUi;
        public MapUi MapUi;
        public CodelockBase CodelockView;
        public RingLock RingLock;
        public DoorLock DoorLock;
        public WiresLock WiresLock;
        public CompassLock CompassLock;
        public BarleyBreakLock BarleyBreakLock;
        public BarleyBreakLock2 BarleyBreakLock2;
        public CellsLock CellsLock;
        public RotaryBoxes RotaryBoxes;
        public LabyrinthLock LabyrinthLock;
        public PresentPanelUI Present;
        public AchivUI Achiv;
        public PlumberLock PlumberLock;
        public BlocksLock BlocksLock;
        public TwoRingsLock TwoRingsLock;
        public TwoRingsLock2 TwoRingsLock2;
        public TwoRingsLock3 TwoRingsLock3;
        public MatchLock MatchLock;
        public MathLock MathLock;
        public ConnectionLock ConnectionLock;
        public DominoLock DominoLock;
        public MovedCellsLock MovedCellsLock;
        public BarleyBreakWithRotate BarleyWithRotate;
        public UpdateWindow UpdateWindow;
    }
}

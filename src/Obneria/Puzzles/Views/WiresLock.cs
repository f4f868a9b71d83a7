/*
 * Drives the view of a wire puzzle with four coloured wires and four matching holes. Listen hooks
 * each hole and each unplugged wire to a shared handler along with its colour, and hooks the
 * background to back. The caller applies the rules and answers through SelectWire, EnableWire and
 * ResetWires. Each colour has three objects, the unplugged wire, the plugged wire and a selection
 * highlight, and these methods switch them on and off.
 */
using System;
using Extra.Acme.Gui.Interfaces;
using Extra.Acme.Helpers;
using Obneria.Gameplay.Widgets;
using UnityEngine;

namespace Obneria.Puzzles.Views
{
    public class WiresLock : Prefab
    {
        [SerializeField] private GameObject _background;

        [Header("Holes")]
        [SerializeField] private GameObject _redHole;
        [SerializeField] private GameObject _blueHole;
        [SerializeField] private GameObject _greenHole;
        [SerializeField] private GameObject _yellowHole;

        [Header("Off Wires")]
        [SerializeField] private GameObject _redWire;
        [SerializeField] private GameObject _blueWire;
        [SerializeField] private GameObject _greenWire;
        [SerializeField] private GameObject _yellowWire;

        [Header("On Wires")]
        [SerializeField] private GameObject _redWireOn;
        [SerializeField] private GameObject _blueWireOn;
        [SerializeField] private GameObject _greenWireOn;
        [SerializeField] private GameObject _yellowWireOn;

        [Header("Select Wires")]
        [SerializeField] private GameObject _redWireSelect;
        [SerializeField] private GameObject _blueWireSelect;
        [SerializeField] private GameObject _greenWireSelect;
        [SerializeField] private GameObject _yellowWireSelect;

        [Header("Sound")]
        [SerializeField] private QuestSound _ok;

        private Action _onBack;

        /// <summary>
        /// Each hole and unplugged wire is registered with its own colour, so onHole and onWire can
        /// tell which one was clicked. _onBack is kept for the Escape key in Update.
        /// </summary>
        public void Listen(Action<WireColor> onHole, Action<WireColor> onWire, Action onBack)
        {
            _redHole.ListenClick(onHole, WireColor.Red);
            _blueHole.ListenClick(onHole, WireColor.Blue);
            _greenHole.ListenClick(onHole, WireColor.Green);
            _yellowHole.ListenClick(onHole, WireColor.Yellow);

            _redWire.ListenClick(onWire, WireColor.Red);
            _blueWire.ListenClick(onWire, WireColor.Blue);
            _greenWire.ListenClick(onWire, WireColor.Green);
            _yellowWire.ListenClick(onWire, WireColor.Yellow);
            _background.ListenClick(onBack);
            _onBack = onBack;
        }

        /// <summary>
        /// Removes every click handler Listen set up; the Escape key still calls back through
        /// Update.
        /// </summary>
        public override void Unlisten()
        {
            _redHole.UnlistenClick();
            _blueHole.UnlistenClick();
            _greenHole.UnlistenClick();
            _yellowHole.UnlistenClick();

            _redWire.UnlistenClick();
            _blueWire.UnlistenClick();
            _greenWire.UnlistenClick();
            _yellowWire.UnlistenClick();
            _background.UnlistenClick();
        }

        /// <summary>
        /// Plugs in a wire: the unplugged wire and its highlight are hidden, the plugged wire is
        /// shown and the success sound plays. None changes nothing, and a value outside the enum
        /// throws.
        /// </summary>
        public void EnableWire(WireColor color)
        {
            switch (color)
            {
                case WireColor.Red:
                    _redWire.Deactivate();
                    _redWireOn.Activate();
                    _redWireSelect.Deactivate();
                    _ok.PlaySound();
                    break;
                case WireColor.Blue:
                    _blueWire.Deactivate();
                    _blueWireOn.Activate();
                    _blueWireSelect.Deactivate();
                    _ok.PlaySound();
                    break;
                case WireColor.Green:
                    _greenWire.Deactivate();
                    _greenWireOn.Activate();
                    _greenWireSelect.Deactivate();
                    _ok.PlaySound();
                    break;
                case WireColor.Yellow:
                    _yellowWire.Deactivate();
                    _yellowWireOn.Activate();
                    _yellowWireSelect.Deactivate();
                    _ok.PlaySound();
                    break;
                case WireColor.None:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(color), color, null);
            }
        }

        /// <summary>
        /// Returns every wire to unplugged; the selection highlights are not touched.
        /// </summary>
        public void ResetWires()
        {
            _redWire.Activate();
            _redWireOn.Deactivate();

            _blueWire.Activate();
            _blueWireOn.Deactivate();

            _greenWire.Activate();
            _greenWireOn.Deactivate();

            _yellowWire.Activate();
            _yellowWireOn.Deactivate();
        }

        /// <summary>
        /// Shows the highlight for one colour and hides the other three, so exactly one highlight
        /// is on after a colour is chosen. None leaves all highlights unchanged rather than
        /// clearing them.
        /// </summary>
        public void SelectWire(WireColor color)
        {
            switch (color)
            {
                case WireColor.Red:
                    _redWireSelect.Activate();
                    _blueWireSelect.Deactivate();
                    _greenWireSelect.Deactivate();
                    _yellowWireSelect.Deactivate();
                    Debug.Log("Red");
                    break;
                case WireColor.Blue:
                    _blueWireSelect.Activate();
                    _greenWireSelect.Deactivate();
                    _yellowWireSelect.Deactivate();
                    _redWireSelect.Deactivate();
                    Debug.Log("Blue");
                    break;
                case WireColor.Green:
                    _greenWireSelect.Activate();
                    _blueWireSelect.Deactivate();
                    _yellowWireSelect.Deactivate();
                    _redWireSelect.Deactivate();
                    Debug.Log("green");
                    break;
                case WireColor.Yellow:
                    _yellowWireSelect.Activate();
                    _blueWireSelect.Deactivate();
                    _redWireSelect.Deactivate();
                    _greenWireSelect.Deactivate();
                    Debug.Log("Yellow");
                    break;
                case WireColor.None:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(color), color, null);
            }
        }

        /// <summary>
        /// Listen has to run before the first Escape press, because _onBack is set only there.
        /// </summary>
        private void Update()
        {
            // Back runs once per press of Escape; unlike the ring puzzles there is no lights check.
            if (Input.GetKeyDown(KeyCode.Escape)) _onBack.Invoke();
        }

        /// <summary>
        /// None is the first member and so the enum's default value; EnableWire and SelectWire both
        /// treat it as no action.
        /// </summary>
        public enum WireColor
        {
            None,
            Red,
            Blue,
            Green,
            Yellow
        }
    }
}

/*
 * Defines the abstract keypad view that callers use: listen for digits, reset and back, show the
 * typed text in a colour, and play sounds by numeric code.
 */
using System;
using Extra.Acme.Gui.Interfaces;
using UnityEngine;

namespace Obneria.Puzzles.Views.Codelock
{
    public abstract class CodelockBase : Prefab
    {
        public abstract void Listen(
            Action<string> onNum,
            Action onReset,
            Action onBack);

        public abstract void Reset();

        public abstract void SetQueue(string password, Color color);
		
		public abstract void PressKeySound(int sound);
	}
}

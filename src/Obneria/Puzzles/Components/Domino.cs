/*
 * A domino piece built on Match. Listen stores a press callback and hands the place callback and
 * index on to Match. OnLift, an override of Match, forwards its index to that press callback.
 * SetNumbers shows one child per half, and SetUp and SetDown shift the draw depth of its widgets.
 */
using System;
using Plugins.Extensions.NGUI.Scripts.Internal;
using UnityEngine;

namespace Obneria.Puzzles.Components
{
    /// <summary>
    /// A domino dragged like a match; each half shows the child for its number.
    /// </summary>
    public class Domino : Match
    {
        [SerializeField] private GameObject[] _numbers1;
        [SerializeField] private GameObject[] _numbers2;
        [SerializeField] private UIWidget[] _widgets;

        private Numbers _numbers;
        private Action<int> _onPress;
        private bool _isUp;

        public void Listen(Action<ResultClick> onPlace, int index, Action<int> onPress)
        {
            // The press callback is stored before the base Listen runs. The base Listen gets null
            // for its last two arguments.
            _onPress = onPress;
            Listen(onPlace, index, null, null);
        }

        public void SetNumbers(Numbers numbers)
        {
            _numbers = numbers;
            // Each array is indexed by the number it shows, so N1 = 3 activates only _numbers1[3].
            // A number outside the array hides every child of that half.
            for (int i = 0; i < _numbers1.Length; i++) _numbers1[i].SetActive(i == numbers.N1);
            for (int i = 0; i < _numbers2.Length; i++) _numbers2[i].SetActive(i == numbers.N2);
        }

        public int GetNumber1()
        {
            return _numbers.N1;
        }

        public int GetNumber2()
        {
            return _numbers.N2;
        }

        /// <summary>
        /// A lifted domino is drawn above the others; lifting or dropping twice changes nothing.
        /// </summary>
        public void SetUp()
        {
            SetLifted(true);
        }

        public void SetDown()
        {
            SetLifted(false);
        }

        private void SetLifted(bool up)
        {
            // Without this guard, two SetUp calls would add 20 and depths would drift out of step
            // with SetDown.
            if (_isUp == up) return;
            _isUp = up;
            foreach (UIWidget widget in _widgets)
            {
                // Every widget of the piece moves by the same 10, so their order within the piece
                // is kept; depths 5 and 6 become 15 and 16.
                widget.depth += up ? 10 : -10;
            }
        }

        protected override void OnLift(int index)
        {
            // Passes the index straight to the press callback stored by this class's Listen.
            _onPress(index);
        }

        [Serializable]
        public struct Numbers
        {
            public int N1;
            public int N2;

            /// <summary>
            /// Builds a pair in code, with N1 for the first half and N2 for the second.
            /// </summary>
            public Numbers(int n1, int n2)
            {
                N1 = n1;
                N2 = n2;
            }
        }
    }
}

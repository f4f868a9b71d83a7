/*
 * Runs a keypad for entering a code. Each digit button sends its index as a string, and the reset
 * and back buttons call their own callbacks. SetQueue shows the current input in a given colour,
 * Reset clears it, and PressKeySound plays a sound for a numeric code. Escape calls back at any
 * time, since this view has no lights panel.
 */
using System;
using Extra.Acme.Helpers;
using Plugins.Extensions.NGUI.Scripts.UI;
using Obneria.Gameplay.Widgets;
using Obneria.Puzzles.Views.Codelock;
using UnityEngine;

namespace Obneria.Puzzles.Views
{
    public class CodeLock : CodelockBase
    {
        [SerializeField]
        private GameObject _back;

        [SerializeField]
        private GameObject _reset;

        [SerializeField]
        private GameObject[] _nums;

        [SerializeField]
        private UILabel _screen;

        [SerializeField]
        private QuestSound _keySound;

        [SerializeField]
        private QuestSound _errorCode;

        [SerializeField]
        private QuestSound _correctCode;


        private Action _onBack;

        public override void Listen(Action<string> onNum, Action onReset, Action onBack)
        {
            UIEventListenerHelper.ListenClick(_reset, onReset);
            UIEventListenerHelper.ListenClick(_back, onBack);
            _onBack = onBack;
            for (int i = 0; i < _nums.Length; i++)
            {
                // The button's position in _nums becomes the digit it sends, so button 0 sends
                // "0".
                UIEventListenerHelper.ListenClick(_nums[i], onNum, i.ToString());
            }
        }


        public override void SetQueue(string password, Color color)
        {
            _screen.text = password;
            _screen.color = color;
        }

        public override void Reset()
        {
            _screen.text = string.Empty;
        }

        public override void Unlisten()
        {
            UIEventListenerHelper.UnlistenClick(_reset);
            UIEventListenerHelper.UnlistenClick(_back);
            foreach (var num in _nums)
            {
                UIEventListenerHelper.UnlistenClick(num);
            }

        }
		
		public override void PressKeySound(int sound)
		{
			//ввод символа
			switch (sound)
			{
                // Codes other than 0, 1 and 2 play no sound.
                case 0:
                    _keySound.PlaySound();
					break;
				//Код неверный
				case 1:
                    _errorCode.PlaySound();
					break;
				//Код верный
				case 2:
                    _correctCode.PlaySound();
					break;
			}
		}

        private void Update()
        {
            // Calls back on Escape even before Listen has set _onBack.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                _onBack();
            }
        }
    }
}

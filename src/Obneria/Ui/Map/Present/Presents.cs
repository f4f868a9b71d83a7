/*
 * One day cell of the present calendar. SetOpenPrize swaps between closed and open prize art and
 * between the day label and the take button. SetPresentCompleted shows the check mark and shade.
 * In timer mode, set through SetDayText, FixedUpdate blinks the colon.
 */
using System;
using Obneria.Ui.Components;
using UnityEngine;
using Plugins.Extensions.NGUI.Scripts.UI;

namespace Obneria.Ui.Map.Present
{
	public class Presents : PushButton
	{
		[SerializeField] private GameObject[] _prize;
		[SerializeField] private GameObject _galochka;
		[SerializeField] private GameObject _cellShadow;
		[SerializeField] private UILabel _dayText;
		[SerializeField] private GameObject _takeButton;
		[SerializeField] private GameObject _colon;

		private bool _isTimer;

		public void SetOpenPrize(bool active)
		{
			_prize[0].SetActive(!active);
			_prize[1].SetActive(active);
			_galochka.SetActive(false);
			_takeButton.SetActive(active);
			_dayText.gameObject.SetActive(!active);
		}
		
		public void SetPresentCompleted(bool complete)
		{
			_galochka.SetActive(complete);
			_cellShadow.SetActive(complete);
		}

		public void SetDayText(string text, bool timer)
		{
			_dayText.text = text;
			// Timer text is pink, and plain day text uses the same beige as the map's price
			// labels.
			_dayText.color = timer ? new Color(1.0f, 175 / 255.0f, 175 / 255.0f) : new Color(217f / 255, 208f / 255, 190f / 255, 1f);
			
			_isTimer = timer;
		}

		private void FixedUpdate()
		{
			if (!_isTimer)
			{
				_colon.SetActive(false);
				return;
			}
			
			// DateTime ticks are 100 ns, so dividing by 5,000,000 counts half-seconds and the
			// colon toggles every 0.5 s.
			_colon.SetActive(DateTime.Now.Ticks / 5000000L % 2 == 0);
		}
	}	
}

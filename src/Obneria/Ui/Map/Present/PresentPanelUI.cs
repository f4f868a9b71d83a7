/*
 * Shows the daily present calendar and the box-opening steps. Listen wires the close, open and
 * collect buttons and stores a tick action that FixedUpdate runs on each physics step until
 * Unlisten clears it. ShowDays marks each day cell as taken, pending or ahead, and SetTimerPresent
 * puts a countdown on one cell. Day 7 uses the second box and opened-box visuals, and days below 7
 * use the first.
 */
using System;
using Extra.Acme.Gui.Interfaces;
using Plugins.Extensions.NGUI.Scripts.UI;
using Plugins.Extensions.Utils;
using Obneria.Gameplay.Widgets;
using Obneria.Ui.Components;
using UnityEngine;

namespace Obneria.Ui.Map.Present
{
	public class PresentPanelUI : Prefab
	{
		[SerializeField] private PushButton _closePresent;
		
		[Header("Presenetses")]
		[SerializeField] private Presents[] _presentses;
		
		[Header("Present box")]
		[SerializeField] private GameObject[] _presentBox;
		[SerializeField] private PushButton _presentBoxButton;
		[SerializeField] private QuestSound _bumSound;
		
		[Header("Collect teeths")]
		[SerializeField] private GameObject[] _openBox;
		[SerializeField] private PushButton _collectButton;

		private Action _tick;

		public void Listen(Action onOpen, Action onClosePresent, Action tick)
		{
			_closePresent.Listen(onClosePresent);

			_presentBoxButton.Listen(onOpen);
			// Collecting closes the panel through the same action as the close button.
			_collectButton.Listen(onClosePresent);
			
			_tick = tick;
		}

		public override void Unlisten()
		{
			_presentBoxButton.Unlisten();
			_closePresent.Unlisten();
			_collectButton.Unlisten();

			_tick = null;
		}

		public void SetTextForPresentButton(string text)
		{
			_presentBoxButton.gameObject.GetComponentInChildren<UILabel>().text = text;
		}

		public void ShowPresentBox(bool active, int day=0)
		{
			D.Log("Show");
			// A day above 7 shows neither box, though the open button still appears.
			_presentBox[0].SetActive(active && day < 7);
			_presentBox[1].SetActive(active && day == 7);
			_presentBoxButton.gameObject.SetActive(active);
		}

		public void ShowPresentes(bool active)
		{
			for(int i = 0; i < _presentses.Length; i++)
			{
				_presentses[i].gameObject.SetActive(active);
			}
		}

		public void ShowCollectTeeths(bool active, int day=0)
		{
			_openBox[0].SetActive(active && day < 7);
			_openBox[1].SetActive(active && day == 7);

			if (active)
			{
				_bumSound.PlaySound();
			}

			_collectButton.gameObject.SetActive(active);
		}

		public bool IsShowCollect()
		{
			return _collectButton.gameObject.activeSelf;
		}

		public void SetAmountTeeth(string text)
		{
			_collectButton.GetComponentInChildren<UILabel>().text = text;
		}
		
		public void SetTimerPresent(int currentDay, string textTimer)
		{
			// A day equal to the cell count wraps to cell 0; with seven cells, day 7 puts the
			// timer on the first cell. Other days outside 0 to the cell count are ignored.
			if (currentDay < 0 || currentDay > _presentses.Length) return;
			if (currentDay == _presentses.Length) currentDay = 0; 
			_presentses[currentDay].SetDayText(textTimer, true);
		}

		public void ShowDays(int currentDay, bool isNeedTakePrize, Action onTakePresent, string dayText, string takePrize)
		{
			// With a prize waiting, the pending cell is the one before currentDay; day 3 with a
			// prize pending marks cells 0 and 1 taken and opens cell 2.
			if (isNeedTakePrize) currentDay--;
			
			for (int i = 0; i < _presentses.Length; i++)
			{
				// Every cell is first reset: its listener is removed, its prize is closed, and it
				// is labelled with dayText and its 1-based number.
				_presentses[i].Unlisten();
				_presentses[i].SetOpenPrize(false);
				_presentses[i].SetDayText(dayText+" "+(i+1), false);
			}
			
			for (int i = 0; i < currentDay; i++)
			{
				_presentses[i].SetPresentCompleted(true);
			}

			// Cells from currentDay on lose their completed mark only while currentDay is below
			// the last index, and the pending cell keeps its state.
			if (currentDay < _presentses.Length - 1)
			{
				for (int i = currentDay; i < _presentses.Length; i++)
				{
					if (!isNeedTakePrize || i!=currentDay)
					{
						_presentses[i].SetPresentCompleted(false);
					}
				}
			}

			if (isNeedTakePrize)
			{
				_presentses[currentDay].SetOpenPrize(true);
				_presentses[currentDay].Listen(onTakePresent);		
			}
		}
		
		private void FixedUpdate()
		{
			if(_tick != null)
			{
				_tick();
			}
		}
	}
}

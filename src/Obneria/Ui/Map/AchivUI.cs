/*
 * Achievements panel. Listen stores the close action, the prize callback and three display
 * strings. CreateAchievments uses those later, so Listen has to run first. The first
 * CreateAchievments call creates one row per achievement under the scroll panel. Later calls only
 * refill the existing rows and listen to them again. The panel also plays a sound when teeth are
 * taken.
 */
using System;
using System.Collections.Generic;
using Extra.Acme.Gui.Interfaces;
using Obneria.Ui.Components;
using Obneria.Gameplay.Widgets;
using Obneria.Ui.Map.Achivs;
using Obneria.Ux.Map;
using UnityEngine;

namespace Obneria.Ui.Map
{
	public class AchivUI : Prefab
	{
		[SerializeField] private PushButton _closeAchiv;

		[Header("Achievments Panel")]
		[SerializeField] private Transform _scrollPanel; // Панель прокрутки достижений
		[SerializeField] private Achievment _achievmentPrefab; // Префаб одного достижения

		[SerializeField] private QuestSound _takeTeeth;

		private Achievment[] _achievments;

		private Action<string> _onTakePrize;

		private string _completed;
		private string _takePrize;
		private string _reward;

		public void Listen(Action onClose, Action<string> onTakePrize, string takePrize, string completed,
			string reward)
		{
			_closeAchiv.Listen(onClose);

			_onTakePrize = onTakePrize;
			_completed = completed;
			_takePrize = takePrize;
			_reward = reward;
		}

		/// <summary>
		/// With existing rows, they are refreshed and no new rows are instantiated.
		/// </summary>
		public void CreateAchievments(List<AchivUx.AchivForDraw> achivs)
		{
			if (_achievments != null)
			{
				// Refills the existing rows; the row count does not change, even when the list has
				// a different length.
				UpdateAchivForDraw(achivs);
				return;
			}
			
			// Rows are sized from the first list passed in.
			_achievments = new Achievment[achivs.Count];

			for (var i = 0; i < _achievments.Length; i++)
			{
				_achievments[i] = Instantiate(_achievmentPrefab, _scrollPanel, false);
				_achievments[i].Fill(achivs[i], _takePrize, _completed, _reward);
				_achievments[i].Listen(_onTakePrize, achivs[i].Uid);
			}
		}

		public void UpdateAchivForDraw(List<AchivUx.AchivForDraw> achivs)
		{
			// Walks the existing rows and indexes the list with the same i, so the list must have
			// at least that many items.
			for (var i = 0; i < _achievments.Length; i++)
			{
				_achievments[i].Fill(achivs[i], _takePrize, _completed, _reward);
				_achievments[i].Listen(_onTakePrize, achivs[i].Uid);
			}
		}

		public void PlayTakeTeethSound()
		{
			_takeTeeth.PlaySound();
		}

		public override void Unlisten()
		{
			_closeAchiv.Unlisten();
			// Needs CreateAchievments to have run first; _achievments stays null until then.
			for (var i = 0; i < _achievments.Length; i++)
			{
				_achievments[i].UnListen();
			}
		}
	}
}

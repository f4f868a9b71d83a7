/*
 * One achievement row. Fill shows the name, the stars earned, the progress text and either the
 * take-prize button or the reward text, all from an AchivForDraw. Listen links the take button to
 * a callback that receives this row's uid.
 */
using System;
using Obneria.Ui.Components;
using Obneria.Ux.Map;
using UnityEngine;
using Plugins.Extensions.NGUI.Scripts.UI;

namespace Obneria.Ui.Map.Achivs
{
	public class Achievment : PushButton
	{
		[SerializeField] private UILabel _name;
		[SerializeField] private UILabel _progress;
		[SerializeField] private PushButton _takeButton;
		[SerializeField] private GameObject _rewardText;
		[SerializeField] private UILabel _reward;
		[SerializeField] private UILabel _quantityReward;
		[SerializeField] private UILabel _takeLabel;
		[SerializeField] private GameObject[] _emptyStar;
		[SerializeField] private GameObject[] _fillStar;

		private string _uid;
		private Action<string> _action;

		public void Fill(AchivUx.AchivForDraw achiv,
			string takePrize,
			string completed,
			string reward)
		{
			// Shows the next level. When CurrentLevel is 1, the label reads takePrize + " 2".
			_takeLabel.text = takePrize + " " + (achiv.CurrentLevel + 1);
			_name.text = achiv.Name;

			// Stars below CurrentLevel are filled. With CurrentLevel 1 and three stars, star 0 is
			// filled and stars 1 and 2 are empty.
			for (var i = 0; i < _emptyStar.Length; i++)
			{
				_emptyStar[i].SetActive(i >= achiv.CurrentLevel);
				_fillStar[i].SetActive(i < achiv.CurrentLevel);
			}
			
			_takeButton.gameObject.SetActive(achiv.IsCanTakePrize);
			_quantityReward.text = (achiv.CurrentLevel + 1).ToString();
			_reward.text = reward;
			_rewardText.SetActive(!achiv.IsCanTakePrize);

			// An EndValue of -1 marks a finished achievement. The third star is forced filled and
			// the completed text replaces the "progress / end" count.
			if (achiv.EndValue == -1)
			{
				_progress.text = completed;
				_progress.color = new Color(200f / 255f, 202f / 255f, 190f / 255f);
				_fillStar[2].SetActive(true);
				_emptyStar[2].SetActive(false);
				_rewardText.SetActive(false);
			}
			else
			{
				// Shows a count such as "3 / 10".
				_progress.text = achiv.Progress + " / " + achiv.EndValue;
			}
		}

		/// <summary>
		/// Only the inner take button is wired. Clicks on the row's own button are not connected
		/// here.
		/// </summary>
		public void Listen(Action<string> action, string uid)
		{
			_action = action;
			_uid = uid;
			_takeButton.Listen(OnClickTakePrize);
		}

		private void OnClickTakePrize()
		{
			D.Log("click");
			_action.Invoke(_uid);
		}

		public void UnListen()
		{
			_takeButton.Unlisten();
		}
	}
}

/*
 * Drives the map screen: it holds one live map instance and the panels around it (currency bar,
 * error, tooth offer, level start, stairs, achievements, presents). InitialiazeMap must run before
 * Listen and the map-facing calls, since they all go through the instance it creates. Listen
 * connects every button to the caller's actions and stores a tick action that FixedUpdate runs on
 * each physics step until Unlisten clears it. The remaining setters only change labels, colours
 * and visibility, and the map-facing methods forward to MapDrawing with a few per-map adjustments.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Extra.Acme.Gui.Interfaces;
using Extra.Acme.Helpers;
using Plugins.Extensions.NGUI.Scripts.Interaction;
using Plugins.Extensions.NGUI.Scripts.UI;
using Plugins.Extensions.Utils;
using Plugins.Extensions.Utils.Enums;
using Obneria.Gameplay.Widgets;
using Obneria.Scripts.Data;
using Obneria.Ui.Components;
using Obneria.Ui.Map;
using UnityEngine;

public class MapUi : Prefab
{
	[SerializeField] private MapDrawing[] _maps;
	
	[SerializeField] private QuestSound _soundStep;
	
	[Header("Buttons")]
	[SerializeField] private PushButton[] _present;
	[SerializeField] private PushButton[] _achiv;
	[SerializeField] private UILabel _quantityFinishedAchievments;
	
	[Header("Top Panel")]
	[SerializeField] private PushButton _leftPlus;
	[SerializeField] private PushButton _rightPlus;
	[SerializeField] private UILabel _amountGoldenTooths;
	[SerializeField] private UILabel _amountSilverTooths;
	
	[Header("Error Buy Panel")]
	[SerializeField] private PushButton _errorBuyPanel;
	[SerializeField] private UILabel _errorText;

	[Header("Tooth Panel")]
	[SerializeField] private GameObject _toothPanel;
	[SerializeField] private PushButton _showVideo;
	[SerializeField] private PushButton _visitShop;
	[SerializeField] private PushButton _closeToothPanel;
	[SerializeField] UILabel _textOnButtonShowVideo;
	[SerializeField] private QuestSound _soundGiveTooth;
	[SerializeField] private UILabel _amountGolden; 

	[Header("Start Level Panel")]
	[SerializeField] private GameObject _startPanel;
	[SerializeField] private UILabel _levelName;
	[SerializeField] private UILabel _awardText;
	[SerializeField] private GameObject[] _difficultyStarsOn;
	[SerializeField] private GameObject[] _difficultyStarsOff;
	[SerializeField] private PushButton[] _startLevelButtons;
	[SerializeField] private PushButton _closeStartLevel;
	[SerializeField] private UILabel[] _paywallAmountTooths;
	[SerializeField] private GameObject _timePanel;
	[SerializeField] private UILabel _timeToOpenLevel;
	[SerializeField] GameObject _handsForStart;
	[SerializeField] private UILabel _textOnButtonSkipVideo;
	
	[Header("Stairs")]
	[SerializeField] private GameObject _stairsPanel;
	[SerializeField] private PushButton _stairsButton;
	[SerializeField] private PushButton _closeStairsButton;
	
	private Action _tick;
	private int _quatityLights;
	/// <summary>
	/// The map instance cloned from _maps; it is null until InitialiazeMap runs.
	/// </summary>
	private MapDrawing _map;
	/// <summary>
	/// Index into _maps of the live map, starting at -1 so the first InitialiazeMap call always
	/// builds one; ScrollMap, ShowTransitions and ShiftForScreen3x4 branch on it.
	/// </summary>
	private int _currentMap = -1;
	/// <summary>
	/// Set once the 3x4 clip adjustment has been applied, so that adjustment runs at most once per
	/// instance.
	/// </summary>
	private bool _isShift;
	private float _highLevelY;
	/// <summary>
	/// World corner of the map's scroll panel, cached by SetLimitScroll and handed to
	/// MapDrawing.ScrollMap; it stays Vector3.zero until then.
	/// </summary>
	private Vector3 _heightPanel;

	public void InitialiazeMap(int numberMap)
	{
		// Asking for the map already shown keeps the existing instance along with its man position
		// and listeners.
		if (_currentMap == numberMap)
		{
			return;
		}
		
		if (_map!=null)
		{
			// The old map's level buttons are released before it is destroyed, so no click can
			// reach a destroyed map.
			_map.UnListen();
			Destroy(_map.gameObject);
		}
		
		// worldPositionStays is false, so the clone keeps the prefab's local layout under this
		// object.
		_map = Instantiate(_maps[numberMap], transform, false);
		
		_map.gameObject.SetActive(true);
		
		_currentMap = numberMap;

		// A fresh map starts with the man at -1, which MapDrawing treats as having no level.
		_map.ManPosition = -1;
	}

	public void Listen(Action plus, Action onPresent, Action onCloseError, Action onShowVideo, Action onVisitShop, Action onCloseTooth, Action<int> onSelect, Action onStartLevel, Action onPaidSilver, Action onBuyGolden, Action onCloseStart, Action onAchiv, Action tick, Action onGo, Action onCloseGo, int startLevel)
	{
		// Runs first so the 3x4 clip change is applied to the map that has just been created.
		ShiftForScreen3x4();
		
		_leftPlus.Listen(plus);
		_rightPlus.Listen(plus);
		
		_errorBuyPanel.Listen(onCloseError);
		
		_showVideo.Listen(onShowVideo);
		
		_visitShop.Listen(onVisitShop);

		_closeToothPanel.Listen(onCloseTooth);
		
		// The three start buttons are matched by index to the free start, the silver payment and
		// the golden purchase; SetVariantStartButton shows one at a time.
		_startLevelButtons[0].Listen(onStartLevel);
		_startLevelButtons[1].Listen(onPaidSilver);
		_startLevelButtons[2].Listen(onBuyGolden);

		_closeStartLevel.Listen(onCloseStart);

		_present[0].Listen(onPresent);
		_present[1].Listen(onPresent);
		
		_achiv[0].Listen(onAchiv);
		_achiv[1].Listen(onAchiv);
		
		_stairsButton.Listen(onGo);
		_closeStairsButton.Listen(onCloseGo);
		
		_tick = tick;
		
		// Each level button on the map reports startLevel plus its own index to onSelect.
		_map.Listen(onSelect, startLevel);

		_quatityLights = 0;

		_timePanel.SetActive(false);
	}

	public override void Unlisten()
	{
		_leftPlus.Unlisten();
		
		_present[0].Unlisten();
		_present[1].Unlisten();
		
		_showVideo.Unlisten();
		
		_visitShop.Unlisten();

		_closeToothPanel.Unlisten();

		_errorBuyPanel.Unlisten();
		
		_rightPlus.Unlisten();
		
		_achiv[0].Unlisten();
		_achiv[1].Unlisten();

		foreach (var button in _startLevelButtons)
		{
			button.Unlisten();
		}
		
		// Requires _map to be set, just as Listen does.
		_map.UnListen();
		
		_stairsButton.Unlisten();
		_closeStairsButton.Unlisten();
		
		// With the tick cleared, FixedUpdate stops calling back into the caller.
		_tick = null;

		_closeStartLevel.Unlisten();
	}

	public void SetQuantityFinishedAchiv(int quantity)
	{
		// The two achievement buttons swap: the first shows when nothing is finished, the second
		// when the count is above zero.
		_achiv[0].gameObject.SetActive(quantity == 0);
		_achiv[1].gameObject.SetActive(!(quantity == 0));
		// A single space rather than an empty string is written when the count is zero.
		_quantityFinishedAchievments.text = quantity == 0 ? " " : quantity.ToString();
	}

	public void SetVariantStartButton(int variant)
	{
		for (int i = 0; i < _startLevelButtons.Length; i++)
		{
			// Only the button whose index equals variant is shown; a variant outside 0 to 2 hides
			// all three.
			_startLevelButtons[i].gameObject.SetActive(i == variant);
		}

		// Variant 2 (the golden-purchase button) also shows the countdown panel that ShowTime
		// fills.
		_timePanel.SetActive(variant==2);
	}

	public void ShowStartLevelHand(bool active)
	{
		_handsForStart.SetActive(active);
	}

	public void SetAmountSilverTeeths(int amountTeeths, bool enoughForPaid)
	{
		// Only the first paywall label is updated; the colour marks whether the player has enough:
		// beige when enough, red when not.
		_paywallAmountTooths[0].text = amountTeeths.ToString();
		if (enoughForPaid)
		{
			_paywallAmountTooths[0].color = new Color(217f/255, 208f/255,190f/255);
		}
		else
		{
			_paywallAmountTooths[0].color = Color.red;
		}
	}

	

	public void SetTextOnButtonShowVideo(string txt)
	{
		_textOnButtonShowVideo.text = txt;
	}
	
	public void SetTextOnButtonSkipVideo(string txt)
	{
		_textOnButtonSkipVideo.text = txt;
	}
	
	public void SetAmountSilverTooths(int amount)
	{
		_amountSilverTooths.text = amount.ToString();
	}

	public void SetAmountGoldenTooths(int amount)
	{
		// The golden count appears in two places, the top bar and the tooth panel, and both get
		// the same value.
		_amountGoldenTooths.text = amount.ToString();
		_amountGolden.text = amount.ToString();
	}

	public void ShowErrorBuy(bool show)
	{
		_errorBuyPanel.gameObject.SetActive(show);
	}
	
	public void ShowErrorBuy(bool show, string textError)
	{
		_errorText.text = textError;
		_errorBuyPanel.gameObject.SetActive(show);
	}

	public void ShowToothPanel(bool show)
	{
		_toothPanel.SetActive(show);
	}

	public void ShowStairsPanel(bool show)
	{
		_stairsPanel.SetActive(show);
	}

	public void ShowStartLevelPanel(bool show)
	{
		_startPanel.SetActive(show);
	}

	public void ShowStartLevelPanel(string level, bool show)
	{
		_levelName.text = level;
		_startPanel.SetActive(show);
	}

	public void SetAwardText(int award)
	{
		_awardText.text = award.ToString();
	}

	/// <summary>
	/// difficulty must be from 0 to 3, and both star arrays need at least three entries, because
	/// the second loop always runs up to index 2. For difficulty 2, stars 0 and 1 are lit and star
	/// 2 shows its off state.
	/// </summary>
	public void SetStarsDifficulty(int difficulty)
	{
		for (int i = 0; i < difficulty; i++)
		{
			_difficultyStarsOn[i].SetActive(true);
			_difficultyStarsOff[i].SetActive(false);
		}

		for (int i = difficulty; i < 3; i++)
		{
			_difficultyStarsOn[i].SetActive(false);
			_difficultyStarsOff[i].SetActive(true);
		}
	}

	public void PlaySoundGiveTooth()
	{
		_soundGiveTooth.PlaySound();
	}
	
	#region IMap

	public void SetVisibleLockPaywall(int orderNumber, bool visible)
	{
		_map.SetVisibleLockPaywall(orderNumber, visible);
	}

	public void ShowWarShadow(int level, bool show)
	{
		_map.ShowWarShadow(level, show);
	}

	public void ShowTransitions(int level)
	{
		_map.ShowTransitions(level);
		if (_currentMap == 0)
		{
			// The guiding hand is shown only on the first map.
			_map.ShowHand(level);	
		}
	}

	public void ShowComletedLevelShadow(int level, bool show)
	{
		_map.ShowComletedLevelShadow(level, show);
	}

	public void ShowLight(int level)
	{
		_map.ShowLight(level);
	}

	public int WarShadowSize()
	{
		return _map.WarShadowSize();
	}

	/// <summary>
	/// Centres the map on the man's level, but never below a minimum level per map: map 0 scrolls
	/// to at least level 3, and maps 1 and 2 scroll to at least level 2. With the man on level 1 of
	/// map 0, the view centres on level 3. A level outside the map's range is ignored by
	/// MapDrawing.ScrollMap.
	/// </summary>
	public void ScrollMap()
	{
		var level = GetManPosition();

		if (GetManPosition() < 3 && _currentMap==0)
		{
			level = 3;
		}
		
		if (GetManPosition() < 2 && _currentMap==1)
		{
			level = 2;
		}
		
		if (GetManPosition() < 2 && _currentMap==2)
		{
			level = 2;
		}
		
		_map.ScrollMap(level, _heightPanel);
	}

	public void SetLimitScroll(List<int> openLevels)
	{
		// The panel corner is read only on the first call and then reused by ScrollMap.
		if (_heightPanel == Vector3.zero)
		{
			_heightPanel = _map.GetComponent<UIScrollView>().panel.worldCorners[0];
		}

		// Highest local y among the open levels, or -10000 when the list is empty.
		_highLevelY = _map.GetMaxYLevel(openLevels);
		
		if (AspectRatioUtils.Aspect() == AspectRatio.Screen3x4)
		{
			// Clip height and centre come from that y. For example, with a top y of 200 on a 3x4
			// screen, the height is 3542 + 100 = 3642 and the centre is 1318 + (4960 - 3642) / 2 =
			// 1977, so the clip grows as higher levels open.
			_highLevelY = 3542 + _highLevelY / 2;
			_map.GetComponent<UIPanel>().baseClipRegion = new Vector4(0.0f, 1318 + (4960-_highLevelY)/2, 720f, _highLevelY);
		}
		else
		{
			// The same formula with other constants; a top y of 200 gives a height of 3363 and a
			// centre of 1330 + (4700 - 3363) / 2 = 1998.5.
			_highLevelY = 3263 + _highLevelY / 2;
			_map.GetComponent<UIPanel>().baseClipRegion = new Vector4(0.0f, 1330 + (4700-_highLevelY)/2, 720f, _highLevelY);
		}
	}
	#endregion


	private void FixedUpdate()
	{
		if (_tick != null)
		{
			_tick();
		}
	}

	public void PlaySoundStep()
	{
		_soundStep.PlaySound();
	}

	public void ShowTime(long time)
	{
		// The time is taken as seconds and written as minutes and two-digit seconds; 125 gives "2
		// : 05".
		var minutes = time / 60;
		var seconds = time % 60;
		_timeToOpenLevel.text = $"{minutes} : {seconds:D2}";
	}

	public void SetManPosition(int level)
	{
		_map.SetManPosition(level);
	}

	public void SetManRotate()
	{
		_map.RotateMan();
	}

	private void ShiftForScreen3x4()
	{
		if (AspectRatioUtils.Aspect() == AspectRatio.Screen3x4 && !_isShift)
		{
			_isShift = true;
			// The clip region is replaced only on map 0, while the clip offset is reset on every
			// map.
			if (_currentMap == 0) _map.GetComponent<UIPanel>().baseClipRegion = new Vector4(0.0f, 1318, 720f, 4960);
			_map.GetComponent<UIPanel>().clipOffset = new Vector2(0.0f, 0.0f);
		}
	}

	public bool LoadManPositon()
	{
		return _map.LoadManPositon();
	}

	public void MoveMan(int from, int to, Action endMove)
	{
		_map.MoveMan(from, to, endMove);
	}

	public int GetManPosition()
	{
		return _map.ManPosition;
	}

	public void SaveManPosition()
	{
		_map.SaveManPosition();
	}

	public void ShowActivePresent(bool active)
	{
		// The two present buttons swap, so exactly one of them is visible.
		_present[0].gameObject.SetActive(!active);
		_present[1].gameObject.SetActive(active);
	}
}

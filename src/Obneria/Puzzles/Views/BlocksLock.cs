/*
 * Creates the blocks of a block puzzle from settings and tweens each block to the position it
 * reports. Initialiaze must run before Listen, because it fills _blocks. Clicks report the index
 * of a block. MoveBlock plays the move sound, and one overload calls the caller back when the move
 * ends.
 */
using System;
using DG.Tweening;
using Extra.Acme.Gui.Interfaces;
using Extra.Acme.Helpers;
using Obneria.Gameplay.Widgets;
using Obneria.Puzzles.Components;
using Obneria.Puzzles.Settings;
using UnityEngine;

namespace Obneria.Puzzles.Views
{
	public class BlocksLock : Prefab
	{
		[SerializeField]
		private GameObject _background;

		[SerializeField]
		private Lights _lights;

		[SerializeField]
		private QuestSound _moveSound;

		private Action _onBack;

		private ButtonBlocks[] _blocks;

		private const int FIELD_SIZE = 36;


		public void Listen(Action<int> onBlocks, Action onBack)
		{
			for (int i = 0; i < _blocks.Length; i++)
			{
				_blocks[i].Listen(onBlocks, i);
			}

			UIEventListenerHelper.ListenClick(_background, onBack);
			_onBack = onBack;
			_lights.gameObject.SetActive(false);
		}


		public override void Unlisten()
		{
			UIEventListenerHelper.UnlistenClick(_background);

			foreach (ButtonBlocks block in _blocks)
			{
				block.Unlisten();
			}
		}

		private void PlaySoundMove()
		{
			_moveSound.PlaySound();
		}

		private void Update()
		{
			if (Input.GetKeyDown(KeyCode.Escape) && !_lights.gameObject.activeSelf)
			{
				_onBack();
			}
		}

		public void ShowLights(Action _action)
		{
			Unlisten();
			_lights.Show(_action);
		}

		/// <summary>
		/// Keeps a reference to the array the caller passes and fills it in place, so the caller's
		/// array holds the new instances. settings.Blocks needs at least as many entries as the
		/// array.
		/// </summary>
		public void Initialiaze(ButtonBlocks[] blocks, BlocksSettings settings)
		{
			// Blocks from an earlier call are destroyed first. This check is skipped if the first
			// slot is empty.
			if (_blocks != null)
				if (_blocks[0] != null)
				{
					D.Log("DESTROY");
					for (var i = 0; i < _blocks.Length; i++)
					{
						Destroy(_blocks[i].gameObject);
					}
				}

			_blocks = blocks;

			for (int i = 0; i < _blocks.Length; i++)
			{
				_blocks[i] = Instantiate(settings.BlockPrefab, transform, false);

				_blocks[i].SetType(settings.Blocks[i].Type);

				_blocks[i].SetPosition(settings.Blocks[i].X, settings.Blocks[i].Y);
			}
		}

		/// <summary>
		/// The block must already know its target: the tween goes to block.GetPosition() over 0.5
		/// seconds.
		/// </summary>
		public void MoveBlock(ButtonBlocks block)
		{
			block.transform.DOLocalMove(block.GetPosition(), 0.5f);
			PlaySoundMove();
		}

		public void MoveBlock(ButtonBlocks block, TweenCallback onWin)
		{
			// onWin runs only when the tween completes, after the block has reached its place.
			block.transform.DOLocalMove(block.GetPosition(), 0.5f).OnComplete(onWin);
			PlaySoundMove();
		}

	}
}

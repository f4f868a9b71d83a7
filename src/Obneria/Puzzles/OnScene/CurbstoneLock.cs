/*
 * Code lock view paired with a CurbstoneLockController that is built during injection and started
 * in Start, so injection must come first. Listen keeps only the digit callback and resets the
 * puzzle through the controller, dropping the reset and back callbacks. Input arrives through
 * SendNumber, which forwards non-null strings, while the sound and display overrides do nothing.
 */
using System;
using UnityEngine;
using Extra.Acme.Gui.Signals;
using Plugins.Extensions.Zenject.Source.Usage;
using Obneria.Puzzles.Controllers;
using Obneria.Puzzles.Views.Codelock;
using Obneria.Signals;

namespace Obneria.Puzzles.OnScene
{
  public class CurbstoneLock : CodelockBase
  {
    private Action<string> _onNum;

    private CurbstoneLockController _codeLockController;

    [Inject]
    public void ConstructController(NavigationSignal.OnBack onBack, QuestSignal.LevelStart levelStart,
      QuestSignal.GetLock getlock)
    {
      _codeLockController = new CurbstoneLockController(this, onBack, levelStart, getlock);
    }

    private void Start()
    {
      _codeLockController.Listen();
    }

    public override void Listen(Action<string> onNum, Action onReset, Action onBack)
    {
      _onNum = onNum;
      _codeLockController.ResetPuzzle();
    }

    public override void Unlisten()
    {
    }

    public override void PressKeySound(int sound)
    {
    }

    public override void Reset()
    {
      SetQueue(string.Empty, Color.black);
    }

    public override void SetQueue(string password, Color color)
    {
    }

    public void SendNumber(string number)
    {
      if (number != null)
      {
        _onNum?.Invoke(number);
      }
    }
  }
}

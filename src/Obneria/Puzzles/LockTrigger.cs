/*
 * Represents a lock solved with a password. At Start it subscribes to the lock-request signal and,
 * unless it is already solved, hands itself to any requesting puzzle whose runtime type name
 * equals the configured puzzle-type name. CheckPassword compares the whole string and unlocks on a
 * match. CheckPassword2 treats a comma-separated password as alternatives and only reports a
 * match, leaving Unlock2 to the caller.
 */
using UnityEngine;
using UnityEngine.Events;
using Plugins.Extensions.Zenject.Source.Usage;
using Obneria.Puzzles.Enums;
using Obneria.Puzzles.Interfaces;
using Obneria.Signals;

namespace Obneria.Puzzles
{
  public class LockTrigger : MonoBehaviour
	{
		[SerializeField] private string _uid;
		[SerializeField] private PuzzleTypes _dialog;

		[SerializeField] private string _password;
    [SerializeField] private UnityEvent _event;
    
		public bool Solved { get; private set; }

		public string Uid => _uid;
		public string Password => _password;
		
		[Inject] private QuestSignal.GetLock _getLock;
		
		public bool CheckPassword(string password)
    {
			D.Log("CheckPassword");
			// The && short-circuits, so Unlock runs only when the password matches.
			return _password == password && Unlock();
    }
		
		public bool Unlock()
    {
			D.Log("Unlocked");
			Solved = true;
      _event.Invoke();
			return Solved;
		}

		public int GetLengthPassword()
		{
			if (!_password.Contains(","))
			{
				return _password.Length;
			}

			var passwords = _password.Split(new char[] { ',' });
			// For a comma list, the length comes from the first alternative; e.g. "1234,56" gives
			// 4.
			return passwords[0].Length;
		}
		
		public bool CheckPassword2(string password)
		{
			if (_password.Contains(","))
			{
				D.Plain("CheckPassword2").Blue.Bold.Log();
				var passwords = _password.Split(new char[] { ',' });
				for (int i = 0; i < passwords.Length; i++)
				{
					if (password.Equals(passwords[i]))
					{
						return true;
					}
				}
				return false;
			}

			return _password == password;
		}
		
		public void Unlock2()
		{
			D.Log("Unlocked");
			Solved = true;
			_event.Invoke();
		}

		void Start()
		{
			D.Log("StartTrigger");
			_getLock.Listen(SetLock);
		}

		private void SetLock(IPuzzle puzzle)
		{
			if (Solved)
			{
				return;
			}
			
			var type = puzzle.GetType();
			D.Log(_dialog.ToString(), type.Name, _dialog.ToString() == type.Name);
			if (_dialog.ToString() == type.Name)
			{
				puzzle.SetLock(this);
			}
		}

		public void Reset()
		{
		  Solved = false;
		}
  }
}

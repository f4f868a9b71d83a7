/*
 * Listens to the register, save and load signals and moves values between IValue objects and
 * ColaDataBase. Registration loads at once: it restores a stored value, or records the object's
 * current value if none exists. SaveValue updates the in-memory store only; writing to PlayerPrefs
 * happens in ColaDataBase.Save.
 */
using System;
using System.Collections.Generic;
using Plugins.Extensions.Zenject.Source.Usage;
using Extra.Cola.Interfaces;
using Extra.Cola.Signals;
using UnityEngine;

namespace Extra.Cola.Controllers
{
	using Signals = Extra.Cola.Signals.Signals;

	public class ValueManager : IInitializable, IDisposable
	{
		private readonly ColaDataBase _dataBase;
		
		private readonly Signals.RegisterValue _registerValue;
		private readonly Signals.SaveValue     _saveValue;
		private readonly Signals.LoadValue     _loadValue;

		private readonly List<IValue> _values = new List<IValue>();
		
		public ValueManager(ColaDataBase dataBase,
				            Signals.RegisterValue registerValue,
			                Signals.SaveValue saveValue,
			                Signals.LoadValue loadValue)
		{
			_dataBase       = dataBase;
			_registerValue  = registerValue;
			_saveValue      = saveValue;
			_loadValue      = loadValue;
		}

		public void Initialize()
		{
			_registerValue.Listen(Register);
			_saveValue.Listen(Save);
			_loadValue.Listen(Load);
		}
		
		public void Dispose()
		{
			_registerValue.Unlisten(Register);
			_saveValue.Unlisten(Save);
			_loadValue.Unlisten(Load);
		}

		private void Register(IValue value)
		{
			// The list only prevents an object from loading twice.
			if (!_values.Contains(value))
			{
				_values.Add(value);

				Load(value);
			}
		}

		private void Save(IValue value)
		{
			_dataBase.Set(value);
		}

		private void Load(IValue value)
		{
			value.Value = _dataBase.Get(value);
		}
	}
}

/*
 * Keeps values keyed by guid string in memory, and writes them to and reads them from one
 * PlayerPrefs key as JSON.
 */
using System;
using System.Collections.Generic;
using Extra.Cola.Interfaces;
using Extra.Cola.Models;
using UnityEngine;

namespace Extra.Cola.Controllers
{
	public class ColaDataBase
	{
		private readonly Dictionary<string, double> _db = new Dictionary<string, double>();

		public void Set(IValue value)
		{
			_db[value.Guid.Value] = value.Value;
		}

		public double Get(IValue value)
		{
			// An unknown guid is first recorded with the object's current value, and that value is
			// returned.
			if (_db.ContainsKey(value.Guid.Value))
			{
				return _db[value.Guid.Value];
			}
			
			Set(value);
			return value.Value;
		}

		public void Load()
		{
			string saved = PlayerPrefs.GetString("ColaDataBase.Data", "{}");
			
			// "{}" is the default returned when nothing was saved yet, so parsing is skipped.
			if (saved != "{}")
			{
				Entries entries = JsonUtility.FromJson<Entries>(saved);
				for (int i = 0, imax = entries.Values.Length; i < imax; i++)
				{
					// Loaded entries overwrite matching keys; keys not in the saved data stay.
					_db[entries.Values[i].Guid] = entries.Values[i].Value;
				}
			}
		}

		public void Save()
		{
			// The dictionary is flattened into an array, because JsonUtility cannot serialize a
			// dictionary.
			Entries entries = new Entries(_db.Count);

			int i = 0;
			foreach (var kvp in _db)
			{
				entries.Values[i] = new ValueEntry
				{
					Guid  = kvp.Key,
					Value = kvp.Value
				};
				i++;
			}

			string json = JsonUtility.ToJson(entries, true);
			
			PlayerPrefs.SetString("ColaDataBase.Data", json);
			PlayerPrefs.Save();
		}
	}
}

/*
 * Serializable wrapper around an array of ValueEntry, because JsonUtility needs an object, not a
 * bare array, at top level.
 */
using System;

namespace Extra.Cola.Models
{
	[Serializable]
	public class Entries
	{
		public ValueEntry[] Values;

		public Entries(int size)
		{
			Values = new ValueEntry[size];
		}
	}
}

/*
 * Serializable holder for an identifier string set in the inspector. Generate returns a new string
 * but assigns nothing.
 */
using System;
using UnityEngine;

namespace Extra.Cola.Models
{
	[Serializable]
	public class Guid
	{
		[SerializeField] private string _value;

		public string Value => _value;

		public static string Generate()
		{
			return System.Guid.NewGuid().ToString();
		}
	}
}

/*
 * One guid-to-value pair as written into the saved JSON.
 */
using System;

namespace Extra.Cola.Models
{
	[Serializable]
	public class ValueEntry
	{
		public string Guid;
		public double Value;
	}
}

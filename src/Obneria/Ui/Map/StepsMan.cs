/*
 * Waypoint objects tracing the route between levels From and To.
 */
using System;
using UnityEngine;

namespace Obneria.Ui.Map
{
	[Serializable]
	public class StepsMan
	{
		public int From;
		public int To;
		public GameObject[] Steps;
	}
}

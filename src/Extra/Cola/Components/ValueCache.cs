/*
 * A value stored in a serialized field, which other components can read or write through
 * AbstractValue.
 */
using Extra.Cola.Interfaces;
using UnityEngine;

namespace Extra.Cola.Components
{
	public class ValueCache : AbstractValue
	{
		[SerializeField] private double _value;
		
		public override double Value
		{
			get { return _value; }
			set { _value = value; }
		}
	}
}

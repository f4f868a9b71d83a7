/*
 * One node in a sprite chain: it holds a sprite, a link to the next node and a stored value. In
 * passes when there is no condition or the condition's value lies inside the threshold.
 */
using Extra.Cola.Interfaces;
using Extra.Cola.Models;
using UnityEngine;

namespace Extra.Cola.Components
{
	public class QueueState : AbstractValue
	{
		       private double  _value;
		[SerializeField] public  Sprite  Sprite;
		[SerializeField] public  AbstractValue Condition;
		[SerializeField] private Threshold  _threshold;
		[SerializeField] public  QueueState Next;
		
		public override double Value
		{
			get { return _value; }
			set { _value = value; }
		}

		public bool In()
		{
			return Condition == null || _threshold.In(Condition.Value);
		}
	}
}

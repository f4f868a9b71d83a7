/*
 * Combines two values as booleans: each one passes if it falls inside the shared threshold. The
 * result of And, Or or Xor is stored as 1 or 0 in Value.
 */
using Extra.Cola.Enums;
using Extra.Cola.Interfaces;
using Extra.Cola.Models;
using UnityEngine;

namespace Extra.Cola.Components
{
	public class StateLogic: AbstractValue
	{
		[SerializeField] private AbstractValue _a;
		[SerializeField] private AbstractValue _b;
		[SerializeField] private Threshold     _threshold;
		[SerializeField] private LogicOperator _operation;

		private void Update()
		{
			bool a = _threshold.In(_a.Value);
			bool b = _threshold.In(_b.Value);
			// Any Value other than exactly 1 reads as false.
			bool stored = Value == 1;

			switch (_operation)
			{
				case LogicOperator.And:
				{
					// Value is written only when the result differs from what is stored.
					if ((a && b) != stored)
					{
						Value = (a && b) ? 1 : 0;
					}
					break;
				}
				case LogicOperator.Or:
				{
					if ((a || b) != stored)
					{
						Value = (a || b) ? 1 : 0;
					}
					break;
				}
				case LogicOperator.Xor:
				{
					if ((a ^ b) != stored)
					{
						Value = (a ^ b) ? 1 : 0;
					}
					break;
				}
			}
		}
		
		public override double Value { get; set; }
	}
}

/*
 * A contract for an element identified by a Guid that holds a read-write double value.
 */
using Extra.Cola.Models;
using UnityEngine;

namespace Extra.Cola.Interfaces
{
	public interface IValue
	{
		Guid Guid { get; }
		double Value { get; set; }
	}
}

/*
 * Signal types. The last type argument of each is the signal itself. RegisterInteractable carries
 * an item and its priority. OnLocationSwapBegin carries no data.
 */
using Plugins.Extensions.Zenject.OptionalExtras.Signals;
using Extra.Cola.Interfaces;

namespace Extra.Cola.Signals
{
	public class Signals
	{
		public class SaveValue : Signal<IValue, SaveValue>
		{
		}


		public class LoadValue : Signal<IValue, LoadValue>
		{
		}
		

		public class OnLocationSwapBegin: Signal<OnLocationSwapBegin>
		{
		}
		
		public class RegisterInteractable: Signal<IInteractable, int, RegisterInteractable>
		{
		}
		
		
		public class RegisterValue: Signal<IValue, RegisterValue>
		{
		}
	}
}

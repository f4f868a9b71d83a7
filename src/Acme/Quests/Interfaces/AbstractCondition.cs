/*
 * Abstract ScriptableObject base that turns the ICondition members into abstract methods, which
 * each concrete condition asset must implement.
 */
using UnityEngine;

namespace Acme.Quests.Interfaces
{
    public abstract class AbstractCondition : ScriptableObject, ICondition
    {
        public abstract void Initialize();
        public abstract void Destroy();
        public abstract bool IsActual();
        public abstract bool IsComplete();
    }
}

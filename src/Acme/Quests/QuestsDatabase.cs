/*
 * ScriptableObject asset holding the quest definitions set in the inspector. Get returns null for
 * an unknown uid and throws if two quests share one uid.
 */
using System.Linq;
using UnityEngine;

namespace Acme.Quests
{
    [CreateAssetMenu(menuName = "Quests/QuestsDatabase", fileName = "QuestsDatabase")]
    public class QuestsDatabase : ScriptableObject
    {
        [SerializeField] private Quest[] _quests;
        
        public Quest[] GetAll()
        {
            return _quests;
        }

        public Quest Get(string uid)
        {
            return _quests.SingleOrDefault(f => f.Uid == uid);
        }
    }
}

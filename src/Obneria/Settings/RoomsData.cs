/*
 * Asset that lists study rooms first and ordinary rooms after them under one combined index.
 */
using UnityEngine;
using Obneria.Gameplay;

namespace Obneria.Settings
{
    [CreateAssetMenu(fileName = "RoomsData", menuName = "Data/RoomsData")]
    public class RoomsData : ScriptableObject
    {
        [SerializeField] private RoomScene[] _studyLevels;
        [SerializeField] private RoomScene[] _levels;
        [HideInInspector] public int OrdinaryRoom;
        [HideInInspector] public bool IsStudyRoom;

        public RoomScene GetLevel(int index)
        {
            // Sets IsStudyRoom and OrdinaryRoom as a side effect, so read them after this call.
            // Example: with 3 study rooms, index 5 returns _levels[2] and sets OrdinaryRoom to 2
            // and IsStudyRoom to false.
            IsStudyRoom = index < _studyLevels.Length;
            if (IsStudyRoom)
            {
                OrdinaryRoom = index;
            } else {
                OrdinaryRoom = index - _studyLevels.Length;
            }
            return index < _studyLevels.Length? _studyLevels[index] : _levels[index - _studyLevels.Length];
        }

        public int GetLastLevel()
        {
            // Highest valid combined index.
            return _levels.Length + _studyLevels.Length - 1;
        }

        public int GetAmountOrdinary()
        {
            return _studyLevels.Length;
        }

    }
}

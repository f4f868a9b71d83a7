/*
 * Binds the four menu buttons to callbacks from the caller and lets the caller replace the
 * start-game label text. Once Listen has stored a start-first-level callback, Update calls that
 * callback by itself. Unlisten only detaches the buttons, so the stored callback and the Update
 * counter are left as they are.
 */
using System;
using Extra.Acme.Gui.Interfaces;
using Plugins.Extensions.NGUI.Scripts.UI;
using UnityEngine;

namespace Obneria.Ui
{
    /// <summary>
    /// Main menu window with play, levels, map and options buttons; it can also launch the first level by
    /// itself once a start callback is given.
    /// </summary>
    public sealed class Menu : Prefab
    {
        [SerializeField]
        private Components.Button _play;

        [SerializeField]
        private Components.Button _levels;

        [SerializeField]
        private Components.Button _map;

        [SerializeField]
        private Components.Button _options;
        
        [SerializeField] private UILabel _textStartGame;
        
        private Action _startFirstLevel;

        private int _time;
        
        public void Listen(Action onPlay,Action onLevels,Action onMap, Action startFirstLevel, Action onOptions)
        {
            _options.Listen(onOptions);
            _startFirstLevel = startFirstLevel;
            _play.Listen(onPlay);
            _levels.Listen(onLevels);
            _map.Listen(onMap);
        }

        public override void Unlisten()
        {
            _play.Unlisten();
            _levels.Unlisten();
            _map.Unlisten();
            _options.Unlisten();
        }

        public void ChangeTextStartGame(string text)
        {
            _textStartGame.text = text;
        }

        /// <summary>
        /// Counts Update calls only while a start callback is stored and fires it when the count
        /// reaches exactly 2, so the menu gets one extra Update before the level starts. The
        /// counter is never reset, so later calls pass 2 and do not fire it again.
        /// </summary>
        private void Update()
        {
            if (_startFirstLevel == null)
                return;
            _time++;
            if (_time == 2)
            {
                D.Log("Start First Level");
                _startFirstLevel();
            }
        }
    }
}

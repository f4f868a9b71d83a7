/*
 * Displays one backpack slot. Set binds the slot index and the model cell, Listen hooks up the
 * button so that a click reports that index, and Update redraws the slot every frame from the
 * model cell. An empty cell hides the icon, mark and button; a filled one shows the thing's icon
 * scaled to fit, with the mark shown only while the cell is selected.
 */
using System;
using Plugins.Extensions.NGUI.Scripts.UI;
using Obneria.Ui.Components;
using UnityEngine;

namespace Obneria.Ui
{
    public class Cell : MonoBehaviour
    {
        [SerializeField] private UISprite _mark;
        [SerializeField] private UISprite _icon;
        [SerializeField] private PushButton _button;
        
        private Extra.Backpack.Models.Cell _cell;
        
        [SerializeField]
        private Action<int> _onClick;
        
        private int _id;

        /// <summary>
        /// Set should run before a click, or the reported index stays at 0.
        /// </summary>
        public void Listen(Action<int> onClick)
        {
            _onClick = onClick;
            _button.Listen(Click);
        }

        private void Click()
        {
            _onClick(_id);
        }

        public void Unlisten()
        {
            _button.Unlisten();
        }

        public void Set(int index, Extra.Backpack.Models.Cell cell)
        {
            _id = index;
            _cell = cell;
        }

        public void SetComponentsActive(bool state)
        {
            _button.gameObject.SetActive(state);
            _icon.gameObject.SetActive(state);
            _mark.gameObject.SetActive(state);
        }

        /// <summary>
        /// Fits the icon within 120 units, keeps its aspect and centres its rect on the origin. A
        /// tall icon of height 240 and aspect 0.5 becomes 60 by 120; a wide one of width 240 and
        /// aspect 3 becomes 120 by 40; smaller icons keep their size.
        /// </summary>
        private void ResizeIcon()
        {
            float aspect = _icon.aspectRatio;
            if (_icon.height > 120 && aspect <= 1)
            {
                _icon.width = (int) (120 * aspect);
                _icon.height = 120;
                _icon.SetRect(-_icon.width / 2,-_icon.height/2, _icon.width, _icon.height);
            }
            else if(_icon.width>120)
            {
                _icon.width = 120;
                _icon.height = (int) (120 / aspect);
                _icon.SetRect(-_icon.width / 2,-_icon.height/2, _icon.width, _icon.height);
            }
            else
            {
                _icon.SetRect(-_icon.width / 2,-_icon.height/2, _icon.width, _icon.height);
            }
        }

        private void Update()
        {
            // Nothing is drawn until Set supplies a model cell.
            if (_cell == null) return;
            
            if (_cell.IsEmpty())
            {
                SetComponentsActive(false);
                return;
            }
            
            SetComponentsActive(true);
            _icon.spriteName = _cell.Thing.Icon;
            _icon.color = new Color(1, 1, 1, 1);
            // Pixel-perfect sizing comes first, so ResizeIcon scales from that size and not from
            // the previous frame's result.
            _icon.MakePixelPerfect();
            ResizeIcon();
            // SetComponentsActive(true) has just turned the mark on, so the check below leaves it
            // visible only while the cell is selected.
            var markIsActive = _mark.gameObject.activeInHierarchy;
            
            if (_cell.Selected && !markIsActive)
                _mark.gameObject.SetActive(true);
            else if (!_cell.Selected && markIsActive)
                _mark.gameObject.SetActive(false);
        }
    }
}

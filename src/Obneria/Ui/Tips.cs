/*
 * Popup that switches between a get-tip screen, a text tip, picture tips, a no-internet panel and
 * a video-loading panel. It shows which of up to four tips is current, using left and right arrows
 * that each have an empty and a full look. The caller wires button callbacks through Listen and
 * then drives the display: SetTipNumber updates the counters and arrows, and the Show methods swap
 * which screen object is active. Reset returns to the get-tip screen and clears the tip text,
 * which is the value IsShowTip checks.
 */
using Extra.Acme.Gui.Interfaces;
using System;
using Extra.Acme.Helpers;
using Plugins.Extensions.NGUI.Scripts.UI;
using UnityEngine;

namespace Obneria.Ui
{
    public class Tips : Prefab
    {
        [Header("Screens")] [SerializeField] private GameObject _getTipsObject;
        [SerializeField] private GameObject _tipTextObject;
        [SerializeField] private GameObject _noInet;
        [SerializeField] private GameObject _videoLoading;

        [Header("Buttons")] [SerializeField] private Components.PushButton _getTip;
        [SerializeField] private Components.PushButton _closeButton;
        [SerializeField] private Components.PushButton _noInetButton;

        [SerializeField] private Components.PushButton _arrowLeft;
        [SerializeField] private Components.PushButton _arrowRight;

        [Header("Arrows")] [SerializeField] private GameObject _arrowLeftEmty;
        [SerializeField] private GameObject _arrowLeftFull;
        [SerializeField] private GameObject _arrowRightEmpty;
        [SerializeField] private GameObject _arrowRightFull;
        [SerializeField] private UILabel _nextEmpty;
        [SerializeField] private UILabel _nextFull;

        [Header("Text fields")] [SerializeField]
        private UILabel _tipText;
        [SerializeField] private UILabel _tipNumber;
        [SerializeField] private UILabel _getTipNumber;

        [Header("Picture Tips")] [SerializeField]
        private GameObject[] _tipPictureObjects;


        public void Listen(Action onGet, Action onClose, Action OnNoInet, Action PreviousTip, Action NextTip)
        {
            _getTip.Listen(onGet);
            _closeButton.Listen(onClose);
            _noInetButton.Listen(OnNoInet);
            _arrowLeft.Listen(PreviousTip);
            _arrowRight.Listen(NextTip);
        }

        public override void Unlisten()
        {
            _getTip.Unlisten();
            _closeButton.Unlisten();
            _noInetButton.Unlisten();
            _arrowLeft.Unlisten();
            _arrowRight.Unlisten();
        }

        /// <summary>
        /// number is a zero-based hint index from 0 to 3 and must be a valid index into shownTips;
        /// at 3 the hint number label is blanked and the get-hint caption is left unchanged.
        /// </summary>
        public void SetTipNumber(string text, int number,bool[] shownTips)
        {
            // For numbers 0 to 2 the get-tip caption gets a one-based suffix, e.g. text "Tip" with
            // number 1 gives "Tip #2".
            if (number != 3)
                _getTipNumber.text = text + " #" + (number + 1);
            // && binds tighter than ||, so this reads (!shownTips[number] && number == 0) ||
            // number == 3.
            if (!shownTips[number] && number == 0||number == 3)
                _tipNumber.text = " ";
            else
                _tipNumber.text = (number + 1).ToString();

            // The left arrow looks full whenever there is an earlier tip, that is for numbers 1, 2
            // and 3.
            if (number > 0)
                {
                    _arrowLeftEmty.active = false;
                    _arrowLeftFull.active = true;
                }
                else
                {
                    _arrowLeftEmty.active = true;
                    _arrowLeftFull.active = false;
                }

            // The right arrow looks full only below 3 and only when the current tip is marked
            // shown. E.g. number 1 with shownTips[1] true gives a full arrow, while number 3
            // always gives an empty one.
            if (number < 3 && shownTips[number])
                {
                    _arrowRightEmpty.active = false;
                    _arrowRightFull.active = true;
                }
                else
                {
                    _arrowRightEmpty.active = true;
                    _arrowRightFull.active = false;
                }
        }

        /// <summary>
        /// Both arrow label variants get the same text, so the caption stays the same whichever
        /// look is active.
        /// </summary>
        public void SetLabelNextTip(string text)
        {
            D.Log("insert text", text);
            _nextEmpty.text = text;
            _nextFull.text = text;
        }

        public void ShowTip(string text)
        {
            _getTipsObject.Deactivate();
            HideTipPictures();
            _tipText.text = text;
            _tipTextObject.Activate();
        }

        /// <summary>
        /// level indexes _tipPictureObjects directly and must be within its bounds. Pictures
        /// already active are not hidden here.
        /// </summary>
        public void ShowPictureTip(int level)
        {
            _getTipsObject.Deactivate();
            _tipTextObject.Deactivate();
            _tipPictureObjects[level].Activate();
        }

        public void ShowGetTip()
        {
            _tipTextObject.Deactivate();
            HideTipPictures();
            _getTipsObject.Activate();
        }

        /// <summary>
        /// Reuses the get-tip screen with its caption replaced by text. A later SetTipNumber for 0
        /// to 2 overwrites that caption.
        /// </summary>
        public void ShowSkipLevel(string text)
        {
            _tipTextObject.Deactivate();
            HideTipPictures();
            D.Log("text=", text);
            _getTipNumber.text = text;
            _getTipsObject.Activate();
        }

        /// <summary>
        /// Null entries in the picture array are skipped.
        /// </summary>
        private void HideTipPictures()
        {
            foreach (GameObject picture in _tipPictureObjects)
                if (picture != null)
                    picture.Deactivate();
        }

        /// <summary>
        /// True once ShowTip has set non-empty text, until Reset clears it. Picture tips do not
        /// change this text.
        /// </summary>
        public bool IsShowTip()
        {
            return _tipText.text != string.Empty;
        }

        public void Reset()
        {
            _tipTextObject.Deactivate();
            _getTipsObject.Activate();
            HideTipPictures();
            _tipText.text = string.Empty;
        }

        public void ShowNoInet(bool active)
        {
            _noInet.SetActive(active);
        }

        public void ShowVideoLoading(bool active)
        {
            _videoLoading.SetActive(active);
        }
    }
}

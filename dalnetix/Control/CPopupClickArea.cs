/*
 * Keyboard key built on CPopupArea. Mouse down, up and leave track a pressed state, and each
 * change of state or text redraws through refresh, which picks the icon and the text from the
 * layout text, the design and the second state. Presses go to the owning CTastatur as onKeyDown
 * and onKeyUp, with the key number and true while the key is in its first state.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace dalnetix
{
    // A key of the on-screen keyboard: hands its presses to the keyboard that owns it
    public class CPopupClickArea : CPopupArea
    {
        CTastatur myOwner;
        string myKeyText = null;
        bool mySecState = false;
        bool myShouldTranslate = true;
        bool myIsDown = false;

        public CPopupClickArea(CTastatur _owner, CPopupClickAreaData _data) : base(_data)
        {
            myOwner = _owner;

            MouseLeftButtonDown += this_MouseLeftButtonDown;
            MouseLeftButtonUp += this_MouseLeftButtonUp;
            MouseLeave += this_MouseLeave;
        }

        #region properties
        public int _key
        {
            get { return myData.myKey; }
        }

        public bool _secState
        {
            set
            {
                mySecState = value;
                refresh();
            }
        }

        public bool shouldTranslate
        {
            set
            {
                myShouldTranslate = value;
                refresh();
            }
        }

        // Text of the key (from the keyboard layout); null shows the design text
        public string _text
        {
            set
            {
                myKeyText = value;
                refresh();
            }
        }
        #endregion

        public override void run(Canvas _canvas)
        {
            base.run(_canvas);
            refresh();
        }

        private void refresh()
        {
            // Text choice: in the second state with text_sec given, the design's text_sec;
            // otherwise the layout text if any; otherwise text. Example: Shift with text="Shift",
            // text_sec="SHIFT" and no layout text shows "SHIFT" in the second state and "Shift"
            // otherwise.
            bool fromLayout = !(mySecState && myData.mySecText != null) && myKeyText != null;
            string text = fromLayout ? myKeyText : ((mySecState && myData.mySecText != null) ? myData.mySecText : (myData.myPrimeText ?? ""));
            string icon = myData.myIcon;

            // The pressed icon wins over the second-state icon; either falls back to ico when not
            // given.
            if (myIsDown && myData.myIconDown != null)
                icon = myData.myIconDown;
            else if (mySecState && myData.myIconSec != null)
                icon = myData.myIconSec;

            // Design texts are always translated; a layout text only when shouldTranslate is true.
            draw(icon, (myShouldTranslate || !fromLayout) ? CTranslate.translate(text) : text);
        }

        #region events
        private void this_MouseLeftButtonDown(Object sender, MouseButtonEventArgs args)
        {
            myIsDown = true;
            refresh();
            myOwner.onKeyDown(_key, !mySecState);
        }

        private void this_MouseLeftButtonUp(Object sender, MouseButtonEventArgs args)
        {
            // Only a release that follows a press on this key counts as a key up.
            if (myIsDown)
            {
                myIsDown = false;
                refresh();
                myOwner.onKeyUp(_key, !mySecState);
            }
        }

        private void this_MouseLeave(Object sender, MouseEventArgs args)
        {
            // Sliding off the key ends the press without onKeyUp, so the keyboard has seen
            // onKeyDown only.
            if (myIsDown)
            {
                myIsDown = false;
                refresh();
            }
        }
        #endregion
    }
}

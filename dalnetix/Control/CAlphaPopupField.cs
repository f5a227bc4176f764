/*
 * Text field of an alpha popup: a CPopupArea drawn with the shared design in CAlphaPopupBase,
 * whose value changes only through the keyboard. Touching the field shows CTastatur and makes this
 * field its focus. The keyboard then calls onKeyboardChar and onKeyboardCmd, and every change of
 * value or focus redraws the area through refresh.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace dalnetix
{
    // A text input field of an alpha popup (design: CAlphaPopupBase); touching it gives it the keyboard
    public class CAlphaPopupField : IAlphaField
    {
        string myValue = "";
        bool myFocus = false;
        CPopupArea myField;
        Canvas myParentCanvas;

        public CAlphaPopupField(Canvas _parentCanvas)
        {
            myParentCanvas = _parentCanvas;
            // CAlphaPopupBase.onBaseData must have loaded the design first; with myFieldData still
            // null, the CPopupArea constructor throws.
            myField = new CPopupArea(CAlphaPopupBase.myFieldData);
            myField.run(_parentCanvas);
            myField.MouseLeftButtonUp += field_MouseLeftButtonUp;
            // First drawing: the empty value with the normal icon.
            refresh();
        }

        #region properties
        public string _value
        {
            get { return myValue; }
            set
            {
                myValue = value;
                refresh();
            }
        }

        public CPopupArea Field
        {
            get { return myField; }
        }

        public Canvas ParentCanvas
        {
            get { return myParentCanvas; }
        }
        #endregion

        #region IAlphaField
        public bool _focus
        {
            set
            {
                myFocus = value;
                refresh();
            }
        }

        public void onKeyboardCmd(int cmd)
        {
            switch (cmd)
            {
                case CTastatur.keyBackSpace:
                    // An empty value stays as it is.
                    if (myValue.Length > 0)
                        _value = myValue.Substring(0, myValue.Length - 1);
                    break;

                case CTastatur.keyClearAll:
                    _value = "";
                    break;

                case CTastatur.keyReturn:
                    // Return ends the input: the field loses focus and the keyboard closes.
                    CTastatur._item._focus = null;
                    CTastatur._item.hide();
                    break;
            }
        }

        public void onKeyboardChar(string text)
        {
            // The whole text is refused, not cut: with max 14 and 12 characters typed, "abc" gives
            // 15 > 14, so the error box shows and the value stays unchanged.
            if (myValue.Length + text.Length > CAlphaPopupBase.myMaxLength)
                CAlphaPopupError._item.show();
            else
                _value = myValue + text;
        }
        #endregion

        private void refresh()
        {
            CPopupClickAreaData data = CAlphaPopupBase.myFieldData;

            // The focus icon is used only when the design gives ico_sec; otherwise the field keeps
            // ico.
            myField.draw((myFocus && data.myIconSec != null) ? data.myIconSec : data.myIcon, myValue);
        }

        private void field_MouseLeftButtonUp(Object sender, MouseButtonEventArgs args)
        {
            if (CTastatur._item.Visibility != Visibility.Visible)
                CTastatur._item.show();

            // Setting the focus is expected to give this field the keyboard's input and redraw it
            // as focused.
            CTastatur._item._focus = this;
        }
    }
}

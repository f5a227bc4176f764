/*
 * Popup area placed and sized from its CPopupClickAreaData. run adds it to a canvas and creates
 * its background icon and text inside it; draw then changes which icon and text they show.
 */
using System.Windows.Controls;
using System.Windows.Media;

namespace dalnetix
{
    // An area of a popup at the place of its design: a background icon with a text on it
    public class CPopupArea : Canvas
    {
        protected CPopupClickAreaData myData;
        CIconVector myIcon = null;
        CText myText = null;

        public CPopupArea(CPopupClickAreaData _data)
        {
            myData = _data;
            Width = _data.myWidth;
            Height = _data.myHeight;
            SetValue(Canvas.LeftProperty, (double)_data.myLeft);
            SetValue(Canvas.TopProperty, (double)_data.myTop);
            // A transparent background, unlike none, takes touches over the whole area, even where
            // icon and text leave gaps.
            Background = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
        }

        public CText CText
        {
            get { return myText; }
        }

        public virtual void run(Canvas _canvas)
        {
            _canvas.Children.Add(this);
            myIcon = CIconVector.create(myData.myIcon, myData.myWidth, myData.myHeight, this);
            myText = CText.create(myData.myTextData, this);
        }

        internal void draw(string _icon, string _text)
        {
            // Both parts are null before run, and the text stays null when the design has no txt
            // element, so draw skips them.
            if (myIcon != null)
                myIcon._icon = _icon;
            if (myText != null)
                myText._text = _text;
        }
    }
}

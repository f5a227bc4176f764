using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;

namespace dalnetix
{
    // The message shown over the keyboard when an alpha field refuses input; a touch closes it
    public class CAlphaPopupError : Canvas, IPopupBase
    {
        CPopupClickAreaData myData = null;
        Canvas displayCanvas;

        /// <summary>
        /// Private, so _item is the only instance. It starts collapsed until show().
        /// </summary>
        private CAlphaPopupError()
        {
            // The popup covers the whole display, so a touch anywhere closes it.
            MouseLeftButtonUp += this_MouseLeftButtonUp;
            Visibility = System.Windows.Visibility.Collapsed;
        }

        public static CAlphaPopupError _item { get; } = new CAlphaPopupError();

        // <popup_alpha_error left="170" top="150" width="300" height="80" ico="error_box" text="Text too long">
        //   <txt left="10" top="0" width="280" height="80" align="center" />
        // </popup_alpha_error>
        // left/top: in the display; ico: background of the box; text: the message (through CTranslate.translate);
        // txt: place and font of the message (CTextData).
        public void loadDesign(XmlReader xml)
        {
            try
            {
                myData = new CPopupClickAreaData(xml);
            }
            catch (Exception err)
            {
                CLog.logError(GetType().FullName, err);
            }
        }

        #region IPopupBase
        // Prepares the popup on the display (as the keyboard does); show() brings it up
        public void run(Canvas displayCanvas, int baseWidth, int baseHeight)
        {
            try
            {
                this.displayCanvas = displayCanvas;
                // Covering the full display also keeps touches away from the keyboard underneath
                // while the message is up.
                this.Width = baseWidth;
                this.Height = baseHeight;
                SetValue(Canvas.TopProperty, 0.0);
                SetValue(Canvas.LeftProperty, 0.0);
                // A transparent background, unlike a null one, lets the canvas receive hits over
                // its whole area.
                this.Background = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));

                // If loadDesign failed, myData is null. The CPopupArea constructor then throws,
                // and the catch only logs it.
                CPopupArea box = new CPopupArea(myData);
                box.run(this);
                // A missing text attribute is passed to translate as "".
                box.draw(myData.myIcon, CTranslate.translate(myData.myPrimeText ?? ""));
            }
            catch (Exception err)
            {
                CLog.logError(GetType().FullName, err);
            }
        }

        public void show()
        {
            if (displayCanvas != null)
            {
                // The Contains check keeps repeated show() calls from adding the element twice,
                // which WPF refuses.
                if (!displayCanvas.Children.Contains(this))
                    displayCanvas.Children.Add(this);

                Visibility = System.Windows.Visibility.Visible;
            }
        }

        public void hide()
        {
            Visibility = System.Windows.Visibility.Collapsed;

            // hide() may be called when the popup is not shown; it then only collapses.
            if (displayCanvas != null && displayCanvas.Children.Contains(this))
                displayCanvas.Children.Remove(this);
        }
        #endregion

        private void this_MouseLeftButtonUp(Object sender, MouseButtonEventArgs args)
        {
            hide();
        }
    }
}

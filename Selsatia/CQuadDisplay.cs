/*
 * A canvas of the panel's size that draws an optional background icon. It sits at the panel's
 * top-left corner because myLeft and myTop stay 0, and nothing is drawn when no icon name is
 * given.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using dalnetix;

namespace Selsatia
{
    internal class CQuadDisplay : Canvas
    {
        int myLeft;
        int myTop;
        public int myWidth;
        public int myHeight;
        CIconVector myIcoBg;
        string myIcoBgName;

        public CQuadDisplay(int _width, int _height, string _icoBgName)
        {
           myWidth = _width;
           myHeight = _height;
            myIcoBgName = _icoBgName;
        }



        public void run()
        {
            try
            {
                Width = myWidth;
                Height = myHeight;
                SetValue(Canvas.LeftProperty, (double)myLeft);
                SetValue(Canvas.TopProperty, (double)myTop);

                if(myIcoBgName != null)
                {
                    myIcoBg = CIconVector.create(myIcoBgName, myWidth, myHeight, this);

                }
            }
            catch(Exception ex)
            {
                GPContainer.Instance.logDebug(ex.ToString());
            }
        }
    }
}

/*
 * A tab strip with left and right scroll buttons that lets the user pick which content of a
 * CPanelQuad is shown. Its geometry and its button and tab data come from one static
 * CQuadControlData, which init must set before any instance is constructed. The strip shares the
 * panel's content list and keeps the index of the first visible tab and of the selected content.
 * On each change it redraws the tabs and passes the chosen index to the panel's showContent.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using dalnetix;

namespace Selsatia
{
    internal class CQuadControl : Canvas
    {
        int myLeft;
        int myTop;
        int myWidth;
        int myHeight;

        CButton myBtnLeft = null;
        CButton myBtnRight = null;
        CQuadControlTabs myTabs = null;

        List<IQuadContent> myContentList;

        private CPanelQuad myPanelQuad;

        /// <summary>
        /// myControlLeft is the index of the first visible tab; myControlPos is the index of the
        /// selected content.
        /// </summary>
        int myControlLeft = 0;
        int myControlPos = 0;


        static CQuadControlData myControlData;
        public static void init(CQuadControlData _controlData)
        {
            myControlData = _controlData;
        }

        public CQuadControl(CPanelQuad _panelQuad, List<IQuadContent> _contentList)
        {
            myPanelQuad = _panelQuad;
            myContentList = _contentList;
            // Parses the static data. If init was never called, the null data throws and the error
            // is only logged.
            loadData(myControlData);
        }

        void loadData(CQuadControlData _data)
        {
            try
            {
                myLeft = int.Parse(_data.myLeft);
                myTop = int.Parse(_data.myTop);
                myWidth = int.Parse(_data.myWidth);
                myHeight = int.Parse(_data.myHeight);

                Width = myWidth;
                Height = myHeight;
                SetValue(Canvas.LeftProperty, (double)myLeft);
                SetValue(Canvas.TopProperty, (double)myTop);
            }
            catch (Exception ex)
            {
                GPContainer.Instance.logDebug(ex.ToString());
            }
        }

        public delegate void DelegateOnClickBtn();
        public void onClickLeft()
        {
            if (myControlLeft > 0)
            {
                myControlLeft--;
                myTabs.drawTabs(myControlLeft, myControlPos, myContentList);

                myBtnLeft._active = (myControlLeft > 0);
                // Right stays active while there are tabs beyond the visible ones. With 5 contents
                // and 3 tab slots, the strip scrolls at most to left 2, where 2 + 3 = 5 turns
                // right off.
                myBtnRight._active = (myControlLeft + myTabs.Length < myContentList.Count);
            }
        }

        public void onClickRight()
        {
            if (myControlLeft + myTabs.Length < myContentList.Count)
            {
                myControlLeft++;
                myTabs.drawTabs(myControlLeft, myControlPos, myContentList);

                myBtnLeft._active = (myControlLeft > 0);
                myBtnRight._active = (myControlLeft + myTabs.Length < myContentList.Count);
            }
        }

        public delegate void DelegateOnClickTab(int _key);
        /// <summary>
        /// _key is used as the index into the content list; keys past the end are ignored.
        /// </summary>
        public void onClickTab(int _key)
        {
            if (_key < myContentList.Count)
            {
                myControlPos = _key;
                myTabs.drawTabs(myControlLeft, myControlPos, myContentList);
                myPanelQuad.showContent(_key, 0);
            }
        }


        /// <summary>
        /// Finds the content with the given _id and places it second in the strip unless it is
        /// first. For the content at index 3 the strip starts at 2; for index 0 it starts at 0. The
        /// position is passed on to showContent, and an unknown _id changes nothing.
        /// </summary>
        public void selectTab(int _id, int _pos)
        {
            for (int i = 0; i < myContentList.Count; i++)
            {
                if (myContentList[i]._id == _id)
                {
                    int key = i - 1;
                    if (key > myContentList.Count - 2)
                    {
                        key--;
                    }

                    if (key < 0)
                    {
                        key = 0;
                    }
                    myControlLeft = key;
                    myControlPos = i;
                    if (myTabs != null)
                    {
                        myTabs.drawTabs(myControlLeft, myControlPos, myContentList);
                    }
                    myPanelQuad.showContent(myControlPos, _pos);

                    myBtnLeft._active = (myTabs != null && myControlLeft > 0);
                    myBtnRight._active = (myTabs != null && myControlLeft + myTabs.Length < myContentList.Count);
                    return;
                }
            }
        }


        public void run()
        {

            try
            {
                myBtnLeft = CButton.create(myControlData.myBtnLeftData, this, onClickLeft);
                myBtnRight = CButton.create(myControlData.myBtnRightData, this, onClickRight);
                if (myControlData.myTabsData != null)
                {
                    myTabs = new CQuadControlTabs(this, myControlData.myTabsData);
                    Children.Add(myTabs);
                    myTabs.run(onClickTab);
                }

                myBtnLeft._active = false;
                // The strip starts at the first tab, so left is inactive. Right is active only
                // when there are more contents than tab slots.
                myBtnRight._active = (myTabs != null && myContentList.Count > myTabs.Length);

                if (myTabs != null && myContentList.Count > 0)
                {
                    myTabs.drawTabs(myControlLeft, myControlPos, myContentList);
                }

            }
            catch (Exception ex)
            {
                GPContainer.Instance.logDebug(ex.ToString());
            }
        }
    }
}

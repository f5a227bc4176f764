/*
 * Positions a clipped WPF canvas on screen and fills it with a set of IQuadContent plugins,
 * showing one at a time over a CQuadDisplay background, with a CQuadControl tab strip to pick
 * which one. Contents are added with registerContent before run. run builds the display and the
 * control, starts every registered content on the display and shows the first. showContent
 * switches the visible content and remembers the last index and position, which doHide clears and
 * doShow restores. The send methods and setConfigState pass a call to every content, catching each
 * failure so one content cannot stop the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Resources;

using dalnetix;

namespace Selsatia
{
    class CPanelQuad : Canvas
    {
        public int myLeft;
        public int myTop;
        public int myWidth;
        public int myHeight;
        public string myTitle;

        CQuadControl myControl;
        CQuadDisplay myDisplay;

        /// <summary>
        /// Contents in registration order. run hands this same list object to CQuadControl, so
        /// indices here are the tab indices used by showContent and selectTab.
        /// </summary>
        List<IQuadContent> myContentList;
        List<int> myContentPosList;
        /// <summary>
        /// Contents keyed by their _id, filled alongside myContentList.
        /// </summary>
        Dictionary<int, IQuadContent> myContentDict;
        /// <summary>
        /// The content now shown, or null after doHide or while switching. showContent compares
        /// against it so it does not call show again on the content already visible.
        /// </summary>
        IQuadContent myAktContent = null;

        CPanelQuadData myPanelQuadData;

        /// <summary>
        /// Index and position from the last in-range showContent call, replayed by doShow.
        /// </summary>
        int myLastQuad = 0;
        int myLastPos = 0;
        
        public int myId = 0;

        public CPanelQuad(CPanelQuadData _quadData)
        {
            myContentList = new List<IQuadContent>();
            myContentPosList = new List<int>();
            myContentDict = new Dictionary<int, IQuadContent>();

            loadData(_quadData);
        }

        /// <summary>
        /// Parses the string geometry from the data. If any parse fails, the remaining fields keep
        /// their defaults and myPanelQuadData stays null, so run later fails on the background name
        /// and only logs it.
        /// </summary>
        void loadData(CPanelQuadData _data)
        {
            try
            {
                myId = int.Parse(_data.myId);
                myLeft = int.Parse(_data.myLeft);
                myTop = int.Parse(_data.myTop);
                myWidth = int.Parse(_data.myWidth);
                myHeight = int.Parse(_data.myHeight);
                myTitle = _data.myTitle;

                Width = myWidth;
                Height = myHeight;
                SetValue(Canvas.LeftProperty, (double)myLeft);
                SetValue(Canvas.TopProperty, (double)myTop);

                myPanelQuadData = _data;
            }
            catch (Exception ex)
            {
                GPContainer.Instance.logDebug(ex.ToString());
            }
        }

        public void selectTab(int _id, int _pos)
        {
            if(myControl != null)
            {
                myControl.selectTab(_id, _pos);
            }
        }

        public void sendBroadcast(string _msg, string _value)
        {
            foreach (IQuadContent iContent in myContentList)
            {
                try
                {
                    iContent.onBroadcast(_msg, _value);
                }
                catch(Exception ex)
                {
                    GPContainer.Instance.logDebug(ex.ToString());
                }
            }
        }

        public void sendAbortAction()
        {
            foreach (IQuadContent iContent in myContentList)
            {
                try
                {
                    iContent.onAbortAction();
                }
                catch (Exception ex)
                {
                    GPContainer.Instance.logDebug(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Unlike the other calls sent to every content, exceptions from onHaltPlugin are swallowed
        /// without logging.
        /// </summary>
        public void sendHaltPlugin()
        {
            foreach (IQuadContent iContent in myContentList)
            {
                try
                {
                    iContent.onHaltPlugin();
                }
                catch
                {
                }
            }
        }

        public void setConfigState(bool _state)
        {
            foreach (IQuadContent iContent in myContentList)
            {
                try
                {
                    iContent.onSetConfigState(_state);
                }
                catch (Exception ex)
                {
                    GPContainer.Instance.logDebug(ex.ToString());
                }
            }
        }


        /// <summary>
        /// Adds to the list first, then to the dictionary. A duplicate _id throws on the dictionary
        /// add, which is logged, while the content stays in the list.
        /// </summary>
        public void registerContent(IQuadContent _quadContent)
        {
            try
            {
                myContentList.Add(_quadContent);
                myContentDict.Add(_quadContent._id, _quadContent);
            }
            catch (Exception ex)
            {
                GPContainer.Instance.logDebug(ex.ToString());
            }
        }

        public bool containsPlugin(IQuadContent _quadContent)
        {
            try
            {
                return myContentList.Contains(_quadContent);
            }
            catch (Exception ex)
            {
                GPContainer.Instance.logDebug(ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Call this after all contents are registered, because only contents already in the list
        /// here get run(myDisplay).
        /// </summary>
        public void run()
        {
            try
            {
                ClipToBounds = true;    //damit keine Gadgets rausstehen

                myContentPosList.Clear();

                myDisplay = new CQuadDisplay(myWidth, myHeight, myPanelQuadData.myIcoBgName);
                // The display is added before the control, so the control is drawn above it.
                Children.Add(myDisplay);
                myDisplay.run();

                myControl = new CQuadControl(this, myContentList);
                Children.Add(myControl);
                myControl.run();

                // Forces a layout pass before the contents are started on the display.
                UpdateLayout();

                foreach (IQuadContent iContent in myContentList)
                {
                    try
                    {
                        iContent.run(myDisplay);
                    }
                    catch(Exception ex)
                    {
                        GPContainer.Instance.logDebug(ex.ToString());
                    }
                }
                
                
                // The first content is shown at position 0, which matches the initial myLastQuad
                // and myLastPos of 0.
                if (myContentList.Count > 0)
                {
                    myAktContent = myContentList[0];
                    myAktContent.show(0);
                }
            }

            catch(Exception ex)
            {
                GPContainer.Instance.logDebug(ex.ToString());
            }
        }



        /// <summary>
        /// Example: with content 1 showing, showContent(2, 5) clears content 1, records 2 and 5,
        /// and shows content 2 at position 5. A repeated showContent(2, 7) only records 7 and does
        /// not call show again. A key beyond the list changes nothing, and a negative key throws on
        /// the indexer and is only logged.
        /// </summary>
        public void showContent(int _key, int _pos)
        {
            try
            {
                //altes Content ggf. abschalten
                if (myAktContent != null && myContentList.Count > _key && myAktContent != myContentList[_key])
                {
                    myAktContent.clear();
                    myAktContent = null;
                }

                if (myContentList.Count > _key)
                {
                    myLastQuad = _key;
                    myLastPos = _pos;
                    if (myAktContent != myContentList[_key])
                    {
                        myAktContent = myContentList[_key];
                        myAktContent.show(_pos);
                    }
                }
            }
            catch (Exception ex)
            {
                GPContainer.Instance.logDebug(ex.ToString());
            }
        }

        public void doShow()
        {
            try
            {
                // Acts only when the panel is not already visible. Because doHide set myAktContent
                // to null, showContent calls show again on the remembered content.
                if (Visibility != Visibility.Visible)
                {
                    Visibility = Visibility.Visible;
                    showContent(myLastQuad, myLastPos);
                }
            }
            catch (Exception ex)
            {
                GPContainer.Instance.logDebug(ex.ToString());
            }
        }

        public void doHide()
        {
            if (myAktContent != null)
            {
                myAktContent.clear();
                myAktContent = null;
            }

            // A Collapsed panel stays Collapsed. Any other state becomes Hidden, which keeps the
            // panel's layout space.
            if (Visibility != Visibility.Collapsed)
            {
                Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Reverses the content order in place. The list object is refilled rather than replaced,
        /// so CQuadControl, which holds the same reference, sees the new order. myContentDict and
        /// myAktContent are left unchanged.
        /// </summary>
        public void changeOrder()
        {
            List<IQuadContent> list = new List<IQuadContent>();

            //umsortieren...
            for (int i = myContentList.Count-1; i >= 0; i--)
            {
                list.Add(myContentList[i]);
            }

            myContentList.Clear();

            foreach (IQuadContent iContent in list)
            {
                myContentList.Add(iContent);
            }
        }

        public void setHeight(int _height)
        {
            Height = _height;
        }
    }
}

/*
 * Shows a fixed number of tab items as a sliding window over a content list, starting at a left
 * index, and marks which content is active. The constructor applies the strip's position and size.
 * run then builds the empty-tab icon and every tab item, giving each its selected-tab icon on this
 * strip before adding the items as children and wiring the click delegate. drawTabs is called
 * afterwards to map content onto the items.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using dalnetix;

namespace Selsatia
{
	class CQuadControlTabs	: Canvas
	{
		int		myLeft;
		int		myTop;
		int		myWidth;
		int		myHeight;

		CIconVector		myIcoTabEmpty;
		/// <summary>
		/// Filled by run in the order of the parsed tab data; item i displays the content at the
		/// left index plus i.
		/// </summary>
		List<CQuadControlTabItem>	myTabList;

		CQuadControl myQuadControl = null;

		CQuadControlTabsData		myTabsData = null;

		//------------------------------------------------------------------------------
		public CQuadControlTabs(CQuadControl _quadControl, CQuadControlTabsData _tabsData)
		//------------------------------------------------------------------------------
		{
			myQuadControl	= _quadControl;
			myTabList		= new List<CQuadControlTabItem>();
			loadData(_tabsData);
		}

		//------------------------------------------------------------------------------
		public int Length{
		//------------------------------------------------------------------------------
			get{
				if (myTabList != null) {
					return myTabList.Count;
				}
				return 0;
			}
		}

		//------------------------------------------------------------------------------
		public void drawTabs(int _leftPos, int _aktivPos, List<IQuadContent> _contentList)
		//------------------------------------------------------------------------------
		{
			try {
				if (myIcoTabEmpty != null) {
					// The empty-tab icon shows whenever the active content lies outside the
					// visible window. Example: three items with left index 2 cover indices 2, 3
					// and 4, so an active index of 5 is outside and the icon shows.
					if (_aktivPos < _leftPos || _aktivPos >= (_leftPos + myTabList.Count)) {
						myIcoTabEmpty.Visibility = Visibility.Visible;
					}else{
						myIcoTabEmpty.Visibility = Visibility.Collapsed;
					}
				}

				int	itemPos = _leftPos;
				foreach (CQuadControlTabItem tabItem in myTabList) {
					// Items past the end of the content list are cleared. With four contents in
					// that example, the third item (index 4) is blank and inactive.
					if (itemPos < _contentList.Count) {
						IQuadContent	quadContent	= _contentList[itemPos];
						// The absolute content index becomes the tab's key, so a click reports
						// that index.
						tabItem.drawTab(quadContent._title, (itemPos == _aktivPos),  itemPos);
					}else{
						tabItem.clearTab();
					}
					itemPos++;
				}
			}catch (Exception _e ){
				GPContainer.Instance.logDebug(_e.ToString());
			}
		}

		//------------------------------------------------------------------------------
		private void loadData(CQuadControlTabsData _data)
		//------------------------------------------------------------------------------
		{
			try{
				myLeft		= int.Parse(_data.myLeft);
				myTop		= int.Parse(_data.myTop);
				myWidth		= int.Parse(_data.myWidth);
				myHeight	= int.Parse(_data.myHeight);

				Width			= myWidth;		Height		= myHeight;
				SetValue(Canvas.LeftProperty, (double)myLeft);
				SetValue(Canvas.TopProperty, (double)myTop);

				myTabsData = _data;
			}catch (Exception _e ){
				GPContainer.Instance.logDebug(_e.ToString());
			}
		}

		//------------------------------------------------------------------------------
		public void run(CQuadControl.DelegateOnClickTab _onClickTab)
		//------------------------------------------------------------------------------
		{
			try{
				if (myTabsData.myIcoTabEmptyName != null) {
					myIcoTabEmpty		= CIconVector.create(myTabsData.myIcoTabEmptyName, myWidth, myHeight, this);
					myIcoTabEmpty.Visibility	= Visibility.Collapsed;
				}

				foreach (CQuadControlTabItemData tabItemData in myTabsData.myTabDataList) {
					CQuadControlTabItem	tabItem		= new CQuadControlTabItem(tabItemData);
					// Tab icons use the strip's size and are placed on the strip, not on the item.
					tabItem.runTabIcon(this, myWidth, myHeight);
					myTabList.Add(tabItem);
				}

				// All items and their tab icons are created before any item joins Children.
				foreach (CQuadControlTabItem tabItem in myTabList) {
					Children.Add(tabItem);
					tabItem.run(_onClickTab);
				}
			}catch (Exception _e ){
				GPContainer.Instance.logDebug(_e.ToString());
			}
		}
	}
}

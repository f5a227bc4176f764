/*
 * Draws one clickable tab as a transparent canvas positioned from parsed layout data and reports
 * clicks through a delegate. Setup runs in order: the constructor applies position and size,
 * runTabIcon creates the selected-tab icon on a canvas supplied by the caller, and run creates the
 * pressed icon and the title on this item and hooks up the mouse handlers. After that, drawTab
 * binds the item to a content index and title and marks whether it is selected, while clearTab
 * hides it and stops it reacting to clicks. A press shows the pressed icon, and releasing or
 * leaving hides it again.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using dalnetix;

namespace Selsatia
{
	class CQuadControlTabItem	: Canvas
	{
		int									myLeft;
		int									myTop;
		int									myWidth;
		int									myHeight;
		CIconVector								myIcoDown;
		CIconVector								myIcoTab;
		/// <summary>
		/// Set on button down and cleared on up or leave, so the pressed icon is hidden only once
		/// per press.
		/// </summary>
		bool								myIsDown		= false;
		/// <summary>
		/// False after clearTab, so clicks on an empty slot are ignored until drawTab runs again.
		/// </summary>
		bool								myIsAktiv		= true;
		CText								myTitel;
		/// <summary>
		/// The index passed to the click delegate; drawTab sets it to the content position this tab
		/// shows.
		/// </summary>
		int									myKey;
		CQuadControlTabItemData				myTabItemData	= null;
		CQuadControl.DelegateOnClickTab		myOnClickTab	= null;

		//------------------------------------------------------------------------------
		public CQuadControlTabItem(CQuadControlTabItemData _tabItemData)
		//------------------------------------------------------------------------------
		{
			loadData(_tabItemData);
		}
		
		//------------------------------------------------------------------------------
		public void drawTab(string _text, bool _isSelected, int _key)
		//------------------------------------------------------------------------------
		{
			try {
				myKey			= _key;
				// Drawing always reactivates the tab, undoing any earlier clearTab.
				myIsAktiv		= true;
				if (myIcoTab != null) {
					if (_isSelected) {
						myIcoTab.Visibility = Visibility.Visible;
					}else{
						myIcoTab.Visibility = Visibility.Collapsed;
					}
				}
				if (myTitel != null) {
					myTitel._text = _text;
					myTitel._visible = true;
				}
			}catch (Exception _e ){
				GPContainer.Instance.logDebug(_e.ToString());
			}
		}
		
		//------------------------------------------------------------------------------
		public void clearTab()
		//------------------------------------------------------------------------------
		{
			myIsAktiv			= false;
			if (myIcoTab != null) {
				myIcoTab.Visibility = Visibility.Collapsed;
			}
			if (myTitel != null) {
				myTitel._visible = false;
			}
		}
	
		//##############################################################################

		//------------------------------------------------------------------------------
		private void loadData(CQuadControlTabItemData _data)
		//------------------------------------------------------------------------------
		{
			try{
				// Size and position arrive as strings. A value that fails to parse jumps to the
				// catch, leaving the later fields, including the stored data, unset.
				myLeft		= int.Parse(_data.myLeft);
				myTop		= int.Parse(_data.myTop);
				myWidth		= int.Parse(_data.myWidth);
				myHeight	= int.Parse(_data.myHeight);

				Width			= myWidth;		Height		= myHeight;
				SetValue(Canvas.LeftProperty, (double)myLeft);
				SetValue(Canvas.TopProperty, (double)myTop);
				// A fully transparent brush rather than none, so the whole rectangle receives
				// mouse events while staying invisible.
				Background	= new SolidColorBrush(Color.FromArgb(0,0,0,0));

				myTabItemData			= _data;
			}catch (Exception _e ){
				GPContainer.Instance.logDebug(_e.ToString());
			}
		}

		//------------------------------------------------------------------------------
		public void runTabIcon(Canvas _canvas, int _width, int _height)
		//------------------------------------------------------------------------------
		{
			if (myTabItemData != null && myTabItemData.myIcoTabName != null) {
				// The icon is sized and placed using the caller's dimensions and canvas, not this
				// item's, and stays hidden until drawTab selects the tab.
				myIcoTab	= CIconVector.create(myTabItemData.myIcoTabName, _width, _height, _canvas);
				myIcoTab.Visibility =  Visibility.Collapsed;
			}
		}

		//------------------------------------------------------------------------------
		public void run(CQuadControl.DelegateOnClickTab _onClickTab)
		//------------------------------------------------------------------------------
		{
			try{
				myOnClickTab		= _onClickTab;
				if (myTabItemData.myIcoDownName != null) {
					// The pressed icon covers this item's own size and starts hidden.
					myIcoDown		= CIconVector.create(myTabItemData.myIcoDownName, myWidth, myHeight, this);
					myIcoDown.Visibility =  Visibility.Collapsed;
				}
				// The title starts hidden and appears only when drawTab gives it text.
				myTitel			= CText.create(myTabItemData.myTitelData, this);
				if (myTitel != null) {
					myTitel._visible	= false;
				}
				MouseLeftButtonDown			+= this_MouseLeftButtonDown;
				MouseLeftButtonUp			+= this_MouseLeftButtonUp;
				MouseLeave					+= this_MouseLeave;
			}catch (Exception _e ){
				GPContainer.Instance.logDebug(_e.ToString());
			}
		}
	
		//------------------------------------------------------------------------------
		public void this_MouseLeftButtonDown(Object sender, System.Windows.Input.MouseEventArgs eventArgs)
		//------------------------------------------------------------------------------
		{
			try {
				myIsDown								= true;
				if (myIsAktiv) {
					// The delegate receives the content index stored by drawTab, not the tab's
					// slot in the list.
					myOnClickTab(myKey);
					if (myIcoDown != null) {
						myIcoDown.Visibility 					= Visibility.Visible;
					}
				}
			}catch (Exception _e ){
				GPContainer.Instance.logDebug(_e.ToString());
			}
		}
	
		//------------------------------------------------------------------------------
		public void this_MouseLeave(Object sender, EventArgs eventArgs)
		//------------------------------------------------------------------------------
		{
			try {
				// Only a press that began on this tab hides the icon, so leaving without a press
				// changes nothing.
				if (myIsDown) {
					myIsDown								= false;
					if (myIcoDown != null) {
						myIcoDown.Visibility 					= Visibility.Collapsed;
					}
				}
			}catch (Exception _e ){
				GPContainer.Instance.logDebug(_e.ToString());
			}
		}
	
		//------------------------------------------------------------------------------
		public void this_MouseLeftButtonUp(Object sender, System.Windows.Input.MouseEventArgs eventArgs)
		//------------------------------------------------------------------------------
		{
			try {
				if (myIsDown) {
					myIsDown								= false;
					if (myIcoDown != null) {
						myIcoDown.Visibility 					= Visibility.Collapsed;
					}
				}
			}catch (Exception _e ){
				GPContainer.Instance.logDebug(_e.ToString());
			}
		}
	}
}

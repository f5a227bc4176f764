/*
 * Draws one bar chart panel from a ChartDetailData: a Y axis, X-axis labels and up to three rows
 * of bars, with one bar highlighted as selected. run attaches the panel to a display canvas and
 * fixes its position and axis mode; show then builds the axis, labels and bars and selects the
 * last bar. Callers feed in values and timestamps through SetBarValue and SetAxis, and SetMaxValue
 * scales every bar against a maximum and writes that maximum onto the Y axis. The bar and label
 * controls live in the shared data object's Bars and Labels arrays, which clear empties so that
 * show can build them again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;

namespace dalnetix.UI.Module
{
    class ChartDetail : Canvas
    {
        ChartDetailData myData;
        CChartYAxis myAxisY;
        Canvas myDisplay;
        /// <summary>
        /// Index of the highlighted bar in the layer-1 row; show starts it at the last bar.
        /// </summary>
        int mySelectedBar = 0;
        bool myNeed2YAxis = false;

        /// <summary>
        /// Values are kept per row so that SetMaxValue can rescale them later. myValues_1 holds
        /// layer 1, and myValues_2 holds layer 2, whose heights the layer-0 bars share.
        /// </summary>
        double[] myValues_1 = null;
        double[] myValues_2 = null;
        string[] myTimestamps = null;
        string[] myTimestampsFull = null;
        double myMaxValue1 = 0;
        double myMaxValue2 = 0;

        /// <summary>
        /// The bar that was last given the active icon, or -1 before the first selection, so
        /// SetSelectedBar knows which bar to switch back.
        /// </summary>
        int myLastSelectedBar = -1;

        internal int SelectedBar { get { return mySelectedBar; } }

        internal ChartDetail()
        {
            // 建構式
        }

        /// <summary>
        /// The axis flag stored here decides the Y-axis layout that show builds, while show's own
        /// _need2YAxis parameter decides the spacing of bars and labels.
        /// </summary>
        internal void run(Canvas _canvas, int _left, int _top, bool _need2YAxis)
        {
            myDisplay = _canvas;
            myDisplay.Children.Add(this);

            myNeed2YAxis = _need2YAxis;
            this.SetValue(Canvas.LeftProperty, (double)_left);
            this.SetValue(Canvas.TopProperty, (double)_top);
        }

        /// <summary>
        /// _layer 0 draws the layer-1 row with its plain icons, and 1 draws it with the layer-1
        /// icons. A value of 2 or more also adds the neutral layer-0 row and the layer-2 row.
        /// </summary>
        internal void show(int _layer, ChartDetailData _data, BAR_COLOR _color, CChartYAxisData _yAxisData, bool _need2YAxis)
        {
            myData = _data;
            // The value arrays are sized from their bar rows and the timestamps from the layer-1
            // row. The last layer-1 bar becomes selected; an empty row gives -1.
            myValues_1 = new double[myData.myBarLayer1_Data.Count];
            myValues_2 = new double[myData.myBarLayer2_Data.Count];
            myTimestamps = new string[myData.myBarLayer1_Data.Count];
            myTimestampsFull = new string[myData.myBarLayer1_Data.Count];
            mySelectedBar = myData.myBarLayer1_Data.Count - 1;

            int _offset = 0;

            // All three rows get the same color before any of their bars are built.
            myData.myBarLayer0_Data.icon_Data.BarColor = _color;
            myData.myBarLayer1_Data.icon_Data.BarColor = _color;
            myData.myBarLayer2_Data.icon_Data.BarColor = _color;

            if (_yAxisData != null)
            {
                myAxisY = new CChartYAxis(_yAxisData, myNeed2YAxis);
                myAxisY.run(this);
            }

            if (myData.myChartAxisXData.LabelData != null)
            {
                int _ignoreIndex = 0;

                _offset = myData.myChartAxisXData.Space1;
                if (_need2YAxis) { _offset = myData.myChartAxisXData.Space2; }

                // Labels are placed from the last slot backwards, one every Ignore+1 slots, so the
                // newest slot always gets a label. For example, Count 7 and Ignore 2 create labels
                // at slots 6, 3 and 0, and the other slots stay null.
                for (int _no = myData.myChartAxisXData.Count - 1; _no >= 0; _no--)
                {
                    if (_ignoreIndex == 0)
                    {
                        myData.myChartAxisXData.Labels[_no] = new CText(myData.myChartAxisXData.LabelData);
                        // Each copy is shifted by its slot number times the spacing; with Space1
                        // at 40, slot 3 sits 120 to the right of the template.
                        myData.myChartAxisXData.Labels[_no]._left += _offset * _no;
                        myData.myChartAxisXData.Labels[_no].run(this);

                        _ignoreIndex = myData.myChartAxisXData.Ignore + 1;
                    }

                    _ignoreIndex--;
                }
            }

            if (_layer >= 2 && _data.myBarLayer0_Data.bar_Data != null)
            {
                _offset = myData.myBarLayer0_Data.Space1;
                if (_need2YAxis) { _offset = myData.myBarLayer0_Data.Space2; }

                for (int _no = 0; _no < myData.myBarLayer0_Data.Count; _no++)
                {
                    // Each bar is a separate CIconVector built from the row template and moved
                    // right by its slot number times the row spacing.
                    myData.myBarLayer0_Data.Bars[_no] = new CIconVector(myData.myBarLayer0_Data.bar_Data);
                    myData.myBarLayer0_Data.Bars[_no]._icon = myData.myBarLayer0_Data.icon_Data.icon_neutral;

                    myData.myBarLayer0_Data.Bars[_no]._left += _offset * _no;
                    myData.myBarLayer0_Data.Bars[_no].run(this);
                    // The top clip starts at the bar's whole height, so the bar starts at its
                    // lowest fill until SetBar gives it a value.
                    myData.myBarLayer0_Data.Bars[_no]._clipTop = (int)myData.myBarLayer0_Data.Bars[_no].Height;
                }
            }

            if (_data.myBarLayer1_Data.bar_Data != null)
            {
                _offset = myData.myBarLayer1_Data.Space1;
                if (_need2YAxis) { _offset = myData.myBarLayer1_Data.Space2; }

                for (int _no = 0; _no < myData.myBarLayer1_Data.Count; _no++)
                {
                    myData.myBarLayer1_Data.Bars[_no] = new CIconVector(myData.myBarLayer1_Data.bar_Data);

                    // Layer 0 uses the plain icon and every other layer uses the layer-1 icon;
                    // SetSelectedBar follows the same rule when it picks the inactive and active
                    // names.
                    if (_layer == 0)
                    {
                        myData.myBarLayer1_Data.Bars[_no]._icon = myData.myBarLayer1_Data.icon_Data.icon;
                    }
                    else
                    {
                        myData.myBarLayer1_Data.Bars[_no]._icon = myData.myBarLayer1_Data.icon_Data.icon_layer1;
                    }

                    myData.myBarLayer1_Data.Bars[_no]._left += _offset * _no;
                    myData.myBarLayer1_Data.Bars[_no].run(this);
                    myData.myBarLayer1_Data.Bars[_no]._clipTop = (int)myData.myBarLayer1_Data.Bars[_no].Height;
                }
            }

            if (_layer >= 2)
            {
                _offset = myData.myBarLayer2_Data.Space1;
                if (_need2YAxis) { _offset = myData.myBarLayer2_Data.Space2; }

                if (_data.myBarLayer2_Data.bar_Data != null)
                {
                    for (int _no = 0; _no < myData.myBarLayer2_Data.Count; _no++)
                    {
                        myData.myBarLayer2_Data.Bars[_no] = new CIconVector(myData.myBarLayer2_Data.bar_Data);
                        myData.myBarLayer2_Data.Bars[_no]._icon = myData.myBarLayer2_Data.icon_Data.icon_layer2;

                        myData.myBarLayer2_Data.Bars[_no]._left += _offset * _no;
                        myData.myBarLayer2_Data.Bars[_no].run(this);
                        myData.myBarLayer2_Data.Bars[_no]._clipTop = (int)myData.myBarLayer2_Data.Bars[_no].Height;
                    }
                }
            }

            // Selecting the last bar here switches its icon to the active one.
            SetSelectedBar(_layer, mySelectedBar);
        }

        /// <summary>
        /// Clears every bar and label and nulls its slot before dropping the data, so the same
        /// ChartDetailData can be passed to show again; the panel itself stays on the display
        /// canvas.
        /// </summary>
        internal void clear()
        {
            if (myAxisY != null)
            {
                myAxisY.clear();
                myAxisY = null;
            }

            if (myData != null)
            {
                for (int _no = 0; _no < myData.myBarLayer0_Data.Count; _no++)
                {
                    if (myData.myBarLayer0_Data.Bars[_no] != null)
                    {
                        myData.myBarLayer0_Data.Bars[_no].clear();
                        myData.myBarLayer0_Data.Bars[_no] = null;
                    }
                }

                for (int _no = 0; _no < myData.myBarLayer1_Data.Count; _no++)
                {
                    if (myData.myBarLayer1_Data.Bars[_no] != null)
                    {
                        myData.myBarLayer1_Data.Bars[_no].clear();
                        myData.myBarLayer1_Data.Bars[_no] = null;
                    }
                }

                for (int _no = 0; _no < myData.myBarLayer2_Data.Count; _no++)
                {
                    if (myData.myBarLayer2_Data.Bars[_no] != null)
                    {
                        myData.myBarLayer2_Data.Bars[_no].clear();
                        myData.myBarLayer2_Data.Bars[_no] = null;
                    }
                }

                for (int _no = 0; _no < myData.myChartAxisXData.Count; _no++)
                {
                    if (myData.myChartAxisXData.Labels[_no] != null)
                    {
                        myData.myChartAxisXData.Labels[_no].clear();
                        myData.myChartAxisXData.Labels[_no] = null;
                    }
                }

                myData = null;
            }
        }

        /// <summary>
        /// A value outside the layer-1 row leaves the selection unchanged. Otherwise the previously
        /// selected bar gets its plain icon back and the new bar gets the active one, in the
        /// layer-1 row and, for layer 2 or more, in the layer-2 row as well.
        /// </summary>
        internal bool SetSelectedBar(int _layer, int value)
        {
            if (value >= 0 && value < myData.myBarLayer1_Data.Count)
            {
                mySelectedBar = value;
                string _icon = myData.myBarLayer1_Data.icon_Data.icon_layer1;
                string _icon_active = myData.myBarLayer1_Data.icon_Data.icon_layer1_active;

                if (_layer == 0)
                {
                    _icon = myData.myBarLayer1_Data.icon_Data.icon;
                    _icon_active = myData.myBarLayer1_Data.icon_Data.icon_active;
                }


                if (myLastSelectedBar >= 0 && myLastSelectedBar < myData.myBarLayer1_Data.Count)
                {
                    myData.myBarLayer1_Data.Bars[myLastSelectedBar]._icon = _icon;
                }

                myData.myBarLayer1_Data.Bars[value]._icon = _icon_active;

                if (_layer >= 2)
                {
                    if (myLastSelectedBar >= 0 && myLastSelectedBar < myData.myBarLayer2_Data.Count)
                    {
                        myData.myBarLayer2_Data.Bars[myLastSelectedBar]._icon = myData.myBarLayer2_Data.icon_Data.icon_layer2;
                    }

                    myData.myBarLayer2_Data.Bars[value]._icon = myData.myBarLayer2_Data.icon_Data.icon_layer2_active;
                }

                myLastSelectedBar = value;
            }

            // Returns true when the selected bar has a neighbour on both sides; with 7 bars, 3
            // gives true while 0 or 6 gives false.
            return mySelectedBar > 0 && mySelectedBar < myData.myBarLayer1_Data.Count - 1;
        }

        /// <summary>
        /// Turns a percentage into a top clip of (100 - percent) × FullHeight / 100, cut to an int,
        /// after clamping percent to 0..100. A layer below 2 changes the layer-1 bar; 2 or more
        /// gives the layer-0 and layer-2 bars the same height.
        /// </summary>
        private void SetBar(int _layer,int _no, double _percent)
        {
            if (_percent > 100) { _percent = 100; }
            if (_percent < 0) { _percent = 0; }

            if (_layer < 2)
            {
                if (_no < myData.myBarLayer1_Data.Count && _no >= 0 && myData.myBarLayer1_Data.Bars[_no] != null)
                {
                    myData.myBarLayer1_Data.Bars[_no]._clipTop = (int)(((100 - _percent) * myData.myBarLayer1_Data.FullHeight) / 100);

                    // For example, FullHeight 200 at 25% gives a clip of 150. At 0% it gives 200,
                    // which on a bar 200 high is cut back to 197, so an empty bar keeps a 3-unit
                    // stub.
                    if (myData.myBarLayer1_Data.Bars[_no]._clipTop >= myData.myBarLayer1_Data.Bars[_no].Height)
                    {
                        myData.myBarLayer1_Data.Bars[_no]._clipTop = (int)(myData.myBarLayer1_Data.Bars[_no].Height - 3);
                    }
                }
            }
            else
            {
                if (_no < myData.myBarLayer0_Data.Count && _no >= 0 && myData.myBarLayer0_Data.Bars[_no] != null)
                {
                    myData.myBarLayer0_Data.Bars[_no]._clipTop = (int)(((100 - _percent) * myData.myBarLayer0_Data.FullHeight) / 100);

                    if (myData.myBarLayer0_Data.Bars[_no]._clipTop >= myData.myBarLayer0_Data.Bars[_no].Height)
                    {
                        myData.myBarLayer0_Data.Bars[_no]._clipTop = (int)(myData.myBarLayer0_Data.Bars[_no].Height - 3);
                    }
                }

                if (_no < myData.myBarLayer2_Data.Count && _no >= 0 && myData.myBarLayer2_Data.Bars[_no] != null)
                {
                    myData.myBarLayer2_Data.Bars[_no]._clipTop = (int)(((100 - _percent) * myData.myBarLayer2_Data.FullHeight) / 100);

                    if (myData.myBarLayer2_Data.Bars[_no]._clipTop >= myData.myBarLayer2_Data.Bars[_no].Height)
                    {
                        myData.myBarLayer2_Data.Bars[_no]._clipTop = (int)(myData.myBarLayer2_Data.Bars[_no].Height - 3);
                    }
                }
            }
        }

        /// <summary>
        /// Stores the value for later rescaling, then sets the bar height as a share of the row's
        /// maximum: value 30 with maximum 120 gives 25%. With no positive maximum the bar is set to
        /// 0%. Nothing happens while either value array is empty, and an index outside the arrays
        /// is logged instead of thrown.
        /// </summary>
        internal void SetBarValue(int _layer, int _no, double _value)
        {
            try
            {
                if(myValues_1 != null && myValues_1.Length > 0 && myValues_2 != null && myValues_2.Length > 0)
                {
                    if (_layer < 2)
                    {
                        myValues_1[_no] = _value;
                    } else
                    {
                        myValues_2[_no] = _value;
                    }

                    if ((_layer < 2 ? myMaxValue1 : myMaxValue2) > 0)
                    {
                        if (_layer < 2)
                        {
                            SetBar(_layer, _no, ((_value * 100) / myMaxValue1));
                        }
                        else
                        {
                            SetBar(_layer, _no, ((_value * 100) / myMaxValue2));
                        }
                    }
                    else
                    {
                        SetBar(_layer, _no, 0);
                    }
                }
                
            }
            catch (Exception _err)
            {
                CLog.logError("BAR-CHART", _err);
            }
        }

        /// <summary>
        /// Keeps the short and full timestamps for the slot, and shows the short one only where
        /// show created a label. The guard uses the axis count while the arrays follow the layer-1
        /// bar count, so a write past the arrays is logged.
        /// </summary>
        internal void SetAxis(int _no, string _text, string _fulltext)
        {
            if (_no < myData.myChartAxisXData.Count && _no >= 0)
            {
                try
                {
                    myTimestamps[_no] = _text;
                    myTimestampsFull[_no] = _fulltext;
                }
                catch (Exception _err)
                {
                    CLog.logError("BAR-CHART", _err);
                }

                if (myData.myChartAxisXData.Labels[_no] != null)
                    myData.myChartAxisXData.Labels[_no]._text = _text;
            }
        }

        /// <summary>
        /// With one axis, both rows are scaled by _val1 and _val2 is ignored; with two axes, each
        /// row has its own maximum. Every stored value is then redrawn, and the Y axis shows the
        /// maxima rounded to whole numbers, so 123.6 shows as "124".
        /// </summary>
        internal void SetMaxValue(bool _has2Axis, double _val1, double _val2)
        {
            myMaxValue1 = _val1;
            myMaxValue2 = _val1;

            if (_has2Axis)
            {
                myMaxValue2 = _val2;
            }

            for (int i = 0; i < myValues_1.Length; i++)
            {
                if (myMaxValue1 > 0)
                {
                    SetBar(1, i, ((myValues_1[i] * 100) / myMaxValue1));
                }
                else
                {
                    SetBar(1, i, 0);
                }
            }

            for (int i = 0; i < myValues_2.Length; i++)
            {
                if (myMaxValue2 > 0)
                {
                    SetBar(2, i, ((myValues_2[i] * 100) / myMaxValue2));
                } else
                {
                    SetBar(2, i, 0);
                }
            }

            if (myAxisY != null)
            {
                // lblMaxValue2 is written only when _has2Axis is set; it exists only if the Y axis
                // was built in two-axis mode.
                myAxisY.lblMaxValue1._text = myMaxValue1.ToString("0");
                if (_has2Axis)
                {
                    myAxisY.lblMaxValue2._text = myMaxValue2.ToString("0");
                }
            }
        }

        /// <summary>
        /// Finds each row's largest stored value, starting from 0, so a row with no positive value
        /// gives 0. With one axis, the larger of the two maxima becomes the shared scale: maxima of
        /// 80 and 120 scale both rows to 120.
        /// </summary>
        internal void SetMaxValue(bool _has2Axis)
        {
            double _maxValue1 = 0;
            double _maxValue2 = 0;

            for (int _no = 0; _no < myValues_1.Length; _no++)
            {
                if (myValues_1[_no] > _maxValue1)
                {
                    _maxValue1 = myValues_1[_no];
                }
            }
            for (int _no = 0; _no < myValues_2.Length; _no++)
            {
                if (myValues_2[_no] > _maxValue2)
                {
                    _maxValue2 = myValues_2[_no];
                }
            }

            if (_has2Axis)
            {
                SetMaxValue(_has2Axis, _maxValue1, _maxValue2);
            }
            else
            {
                double _maxValue = _maxValue1;
                if (_maxValue2 > _maxValue) { _maxValue = _maxValue2; }
                SetMaxValue(_has2Axis, _maxValue, 0);
            }
        }

        /// <summary>
        /// Returns the stored value of the selected bar, taken from the layer-2 row for layer 2 or
        /// more and from the layer-1 row otherwise.
        /// </summary>
        internal double GetSelectedValue(int _layer)
        {
            if (_layer >= 2)
            {
                return myValues_2[mySelectedBar];
            }
            else
            {
                return myValues_1[mySelectedBar];
            }
        }

        /// <summary>
        /// Returns the full timestamp that SetAxis stored for the selected slot, or null if none
        /// was set.
        /// </summary>
        internal string GetSelectedTimestamp()
        {
            return myTimestampsFull[mySelectedBar];
        }
    }
}

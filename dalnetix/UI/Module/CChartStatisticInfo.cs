/*
 * Shows a min, max and average block for a bar chart. CChartStatisticInfoData reads the block's
 * position, size, column count and icon names from the element's attributes, and collects icon and
 * text templates from its child elements. CChartStatisticInfo copies these templates into three
 * columns, shifting each one by a fixed step, and switches to the two-series texts when the layout
 * is LAYER_BOTH. After run has put the block on a parent canvas, the value and unit setters
 * rewrite every label; clear removes the columns and the block.
 */
using System.Windows.Controls;
using System.Xml;

namespace dalnetix.UI.Module
{
    class CChartStatisticInfoData
    {
        internal CIconVectorData ico_InfoMin_Data;
        internal CIconVectorData ico_InfoMax_Data;
        internal CIconVectorData ico_InfoAverage_Data;

        internal CTextData lbl_InfoMin_Data;
        internal CTextData lbl_InfoMin1_Data;
        internal CTextData lbl_InfoMin2_Data;

        internal CTextData lbl_InfoMax_Data;
        internal CTextData lbl_InfoMax1_Data;
        internal CTextData lbl_InfoMax2_Data;

        internal CTextData lbl_InfoAverage_Data;
        internal CTextData lbl_InfoAverage1_Data;
        internal CTextData lbl_InfoAverage2_Data;

        internal int left = 0;
        internal int top = 0;
        internal double width = 0;
        internal double height = 0;
        internal string icoNameMin = "";
        internal string icoNameMax = "";
        internal string icoNameAverage = "";
        internal int count = 3;

        public CChartStatisticInfoData(XmlReader _xml)
        {
            loadXmlData(_xml);
        }

        private void loadXmlData(XmlReader _xml)
        {
            _xml.MoveToContent();

            // TryParse writes 0 when the attribute is missing or is not a number, so the initial 3
            // is replaced by 0, and left, top, width and height also become 0. The
            // CChartStatisticInfo constructor treats a count of 0 or less as 3 when it spaces the
            // columns.
            int.TryParse(_xml.GetAttribute("count"), out count);
            int.TryParse(_xml.GetAttribute("left"), out left);
            int.TryParse(_xml.GetAttribute("top"), out top);

            double.TryParse(_xml.GetAttribute("width"), out width);
            double.TryParse(_xml.GetAttribute("height"), out height);

            // A missing attribute gives null here. The constructor replaces an icon's name only
            // when this value is non-empty.
            icoNameMin = _xml.GetAttribute("ico_min");
            icoNameMax = _xml.GetAttribute("ico_max");
            icoNameAverage = _xml.GetAttribute("ico_average");

            // There is no end-tag check: reading goes on until Read returns false, so any later
            // element with one of these names is also picked up, and the last one wins.
            while (_xml.Read())
            {
                switch (_xml.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (_xml.Name)
                        {
                            case "ico":
                                // One element feeds all three columns, so three separate objects
                                // are built from it, one each for min, max and average.
                                ico_InfoMin_Data = new CIconVectorData(_xml);
                                ico_InfoMax_Data = new CIconVectorData(_xml);
                                ico_InfoAverage_Data = new CIconVectorData(_xml);
                                break;
                            case "txt":
                                lbl_InfoMin_Data = new CTextData(_xml);
                                lbl_InfoMax_Data = new CTextData(_xml);
                                lbl_InfoAverage_Data = new CTextData(_xml);
                                break;
                            case "txt1":
                                lbl_InfoMin1_Data = new CTextData(_xml);
                                lbl_InfoMax1_Data = new CTextData(_xml);
                                lbl_InfoAverage1_Data = new CTextData(_xml);
                                break;
                            case "txt2":
                                lbl_InfoMin2_Data = new CTextData(_xml);
                                lbl_InfoMax2_Data = new CTextData(_xml);
                                lbl_InfoAverage2_Data = new CTextData(_xml);
                                break;
                            default:
                                break;
                        }
                        break;
                    default:
                        break;
                }
            }
        }
    }

    // Min, max and average of the shown period, from <statistic> (read by CChartStatisticInfoData):
    // <statistic left="560" top="80" width="240" height="60" count="3" ico_min="stat_min" ico_max="stat_max"
    //     ico_average="stat_average"> <ico .../> <txt .../> <txt1 .../> <txt2 .../> </statistic>
    // The block at left/top (width x height) has count columns (3 if not given): min, max, average.
    // ico (CIconVectorData, icon ico_min/ico_max/ico_average) and the value texts (CTextData) lie in the first
    // column; txt shows the value of a single series, txt1 and txt2 those of two series (LAYER_BOTH).
    class CChartStatisticInfo : Canvas
    {
        CChartStatisticInfoData myData;
        Canvas myParent;

        /// <summary>
        /// In all five arrays, index 0 is min, 1 is max and 2 is average. The values1/texts1 pair
        /// is the first (or only) series, and values2/texts2 is the second.
        /// </summary>
        CIconVector[] myIcons = new CIconVector[3];
        CText[] myTexts1 = new CText[3];
        CText[] myTexts2 = new CText[3];
        double[] myValues1 = new double[3];
        double[] myValues2 = new double[3];
        string myUnit1 = "";
        string myUnit2 = "";

        /// <summary>
        /// Every setter stores its value and then redraws all six labels through ShowValues, so the
        /// labels stay current after each single assignment.
        /// </summary>
        internal string Unit1 { set { myUnit1 = value; ShowValues(); } }
        internal string Unit2 { set { myUnit2 = value; ShowValues(); } }
        internal double MinValue1 { set { myValues1[0] = value; ShowValues(); } }
        internal double MaxValue1 { set { myValues1[1] = value; ShowValues(); } }
        internal double AverageValue1 { set { myValues1[2] = value; ShowValues(); } }
        internal double MinValue2 { set { myValues2[0] = value; ShowValues(); } }
        internal double MaxValue2 { set { myValues2[1] = value; ShowValues(); } }
        internal double AverageValue2 { set { myValues2[2] = value; ShowValues(); } }

        public CChartStatisticInfo(CChartStatisticInfoData _data, LAYOUT_TYPE _type)
        {
            myData = _data;

            CIconVectorData[] _icoData = { _data.ico_InfoMin_Data, _data.ico_InfoMax_Data, _data.ico_InfoAverage_Data };
            string[] _icoNames = { _data.icoNameMin, _data.icoNameMax, _data.icoNameAverage };
            CTextData[] _txt1Data = { _data.lbl_InfoMin_Data, _data.lbl_InfoMax_Data, _data.lbl_InfoAverage_Data };
            // The second-series texts stay null unless the layout is LAYER_BOTH. In single-series
            // layouts myTexts2 therefore holds only nulls, and run, clear and ShowValues skip
            // them.
            CTextData[] _txt2Data = new CTextData[3];

            if (_type == LAYOUT_TYPE.LAYER_BOTH)
            {
                _txt1Data = new CTextData[] { _data.lbl_InfoMin1_Data, _data.lbl_InfoMax1_Data, _data.lbl_InfoAverage1_Data };
                _txt2Data = new CTextData[] { _data.lbl_InfoMin2_Data, _data.lbl_InfoMax2_Data, _data.lbl_InfoAverage2_Data };
            }

            // The column step is the width divided by count, truncated to an int, with a count of
            // 0 or less treated as 3. For example, width 240 and count 3 give 80, which puts the
            // columns at +0, +80 and +160; width 250 gives 83.
            int _step = (int)(_data.width / (_data.count > 0 ? _data.count : 3));

            // Three columns are always built, whatever count says; count only changes the spacing.
            // Count 4 with width 240 puts the columns at +0, +60 and +120.
            for (int _no = 0; _no < 3; _no++)
            {
                if (_icoData[_no] != null)
                {
                    myIcons[_no] = new CIconVector(_icoData[_no]);
                    // The XML icon name is used only when ico_min, ico_max or ico_average was
                    // given and is non-empty; otherwise the icon keeps the name from its own data.
                    if (!string.IsNullOrEmpty(_icoNames[_no])) { myIcons[_no]._icon = _icoNames[_no]; }
                    myIcons[_no]._left += _step * _no;
                }
                myTexts1[_no] = CreateText(_txt1Data[_no], _step * _no);
                myTexts2[_no] = CreateText(_txt2Data[_no], _step * _no);
            }
        }

        /// <summary>
        /// Adds the block to the parent and positions it, then runs every child on this canvas. The
        /// column offsets and the child coordinates are therefore relative to the block's left and
        /// top.
        /// </summary>
        public void run(Canvas _parent)
        {
            myParent = _parent;
            myParent.Children.Add(this);

            SetValue(Canvas.LeftProperty, (double)myData.left);
            SetValue(Canvas.TopProperty, (double)myData.top);
            Width = myData.width;
            Height = myData.height;

            for (int _no = 0; _no < 3; _no++)
            {
                if (myIcons[_no] != null) { myIcons[_no].run(this); }
                if (myTexts1[_no] != null) { myTexts1[_no].run(this); }
                if (myTexts2[_no] != null) { myTexts2[_no].run(this); }
            }
        }

        /// <summary>
        /// myParent is set only in run, so clear needs a prior run. The children are cleared before
        /// the block leaves its parent.
        /// </summary>
        public void clear()
        {
            for (int _no = 0; _no < 3; _no++)
            {
                if (myIcons[_no] != null) { myIcons[_no].clear(); }
                if (myTexts1[_no] != null) { myTexts1[_no].clear(); }
                if (myTexts2[_no] != null) { myTexts2[_no].clear(); }
            }
            myParent.Children.Remove(this);
        }

        /// <summary>
        /// Returns null when the template is missing; this is how an absent txt, txt1 or txt2
        /// element becomes a column without text.
        /// </summary>
        private CText CreateText(CTextData _textData, int _offset)
        {
            if (_textData == null)
            {
                return null;
            }
            CText _text = new CText(_textData);
            _text._left += _offset;
            return _text;
        }

        /// <summary>
        /// Formats each value with "0.#" and appends a space and the unit, so 12.34 with unit W
        /// gives "12.3 W", 12.36 gives "12.4 W" and 12 gives "12 W". Missing text slots are
        /// skipped.
        /// </summary>
        private void ShowValues()
        {
            for (int _no = 0; _no < 3; _no++)
            {
                if (myTexts1[_no] != null) { myTexts1[_no]._text = myValues1[_no].ToString("0.#") + " " + myUnit1; }
                if (myTexts2[_no] != null) { myTexts2[_no]._text = myValues2[_no].ToString("0.#") + " " + myUnit2; }
            }
        }
    }
}

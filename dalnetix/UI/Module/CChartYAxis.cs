/*
 * Reads and draws the Y axis of the bar chart in one of two variants. CChartYAxisData collects two
 * background icons and up to three label sets: axis_y for a single axis, and axis_y1 and axis_y2
 * for two axes. CChartSingleAxisYData reads each set as unit, maximum-value and origin text
 * templates. CChartYAxis picks the single or the two-axis set when it is built and fills the unit
 * labels from Unit1 and Unit2; run then places the background and labels on a canvas, and clear
 * removes them.
 */
using System.Windows.Controls;
using System.Xml;

namespace dalnetix.UI.Module
{
    class CChartSingleAxisYData
    {
        internal CTextData lblUnitData;
        internal CTextData lblMaxValueData;
        internal CTextData lblOriginData;

        public CChartSingleAxisYData(XmlReader _xml)
        {
            loadXmlData(_xml);
        }

        private void loadXmlData(XmlReader _xml)
        {
            // An empty element has no children, so all three templates stay null.
            if (!_xml.IsEmptyElement)
            {
                var _eName = _xml.Name;

                // Reading stops at the end tag that matches the element's own name. The caller's
                // loop then carries on from there.
                while (_xml.Read())
                {
                    if (_xml.NodeType == XmlNodeType.EndElement && _xml.Name == _eName)
                    {
                        break;
                    }
                    if (_xml.NodeType == XmlNodeType.Element)
                    {
                        switch (_xml.Name)
                        {
                            case "label_unit":
                                lblUnitData = new CTextData(_xml);
                                break;
                            case "label_maxvalue":
                                lblMaxValueData = new CTextData(_xml);
                                break;
                            case "label_origin":
                                lblOriginData = new CTextData(_xml);
                                break;
                            default: break;
                        }
                    }
                }
            }
        }
    }

    class CChartYAxisData
    {
        internal CIconVectorData myIconBG1_Data;
        internal CIconVectorData myIconBG2_Data;
        internal CChartSingleAxisYData myChartAxisYData;

        /// <summary>
        /// Only the two-axis layout uses axis_y1 and axis_y2; only the single-axis layout uses
        /// axis_y.
        /// </summary>
        internal CChartSingleAxisYData myChartAxisY1Data;
        internal CChartSingleAxisYData myChartAxisY2Data;

        /// <summary>
        /// The caller sets these before CChartYAxis is constructed. Their values are copied into
        /// the unit labels at construction, so later changes do not reach labels that already
        /// exist.
        /// </summary>
        internal string Unit1 { get; set; }
        internal string Unit2 { get; set; }

        internal CChartYAxisData(XmlReader _xml)
        {
            loadXmlData(_xml);
        }

        private void loadXmlData(XmlReader _xml)
        {
            if (!_xml.IsEmptyElement)
            {
                _xml.MoveToContent();

                // Unlike the per-axis reader, this loop has no end-tag check and runs until Read
                // returns false; a repeated element name overwrites the earlier result.
                while (_xml.Read())
                {
                    switch (_xml.NodeType)
                    {
                        case XmlNodeType.Element:
                            switch (_xml.Name)
                            {
                                case "ico_bg1":
                                    myIconBG1_Data = new CIconVectorData(_xml);
                                    break;
                                case "ico_bg2":
                                    myIconBG2_Data = new CIconVectorData(_xml);
                                    break;
                                case "axis_y":
                                    myChartAxisYData = new CChartSingleAxisYData(_xml);
                                    break;
                                case "axis_y1":
                                    myChartAxisY1Data = new CChartSingleAxisYData(_xml);
                                    break;
                                case "axis_y2":
                                    myChartAxisY2Data = new CChartSingleAxisYData(_xml);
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
    }

    class CChartYAxis
    {
        /// <summary>
        /// In single-axis mode only the ...1 labels are created and the ...2 labels stay null,
        /// which is why run and clear check every field for null.
        /// </summary>
        internal CIconVector icoBG;
        internal CText lblUnit1;
        internal CText lblMaxValue1;
        internal CText lblOrigin1;
        internal CText lblUnit2;
        internal CText lblMaxValue2;
        internal CText lblOrigin2;

        /// <summary>
        /// use2Axis chooses both the background (ico_bg2 instead of ico_bg1) and which label sets
        /// are read. The chosen axis data needs to be present in the XML, because its template
        /// fields are read without a null check.
        /// </summary>
        internal CChartYAxis(CChartYAxisData _data, bool use2Axis)
        {
            if (!use2Axis)
            {
                icoBG = new CIconVector(_data.myIconBG1_Data);

                lblUnit1 = new CText(_data.myChartAxisYData.lblUnitData);
                lblUnit1._text = _data.Unit1;
                lblOrigin1 = new CText(_data.myChartAxisYData.lblOriginData);
                lblMaxValue1 = new CText(_data.myChartAxisYData.lblMaxValueData);
            }
            else
            {
                icoBG = new CIconVector(_data.myIconBG2_Data);

                lblUnit1 = new CText(_data.myChartAxisY1Data.lblUnitData);
                lblUnit1._text = _data.Unit1;
                lblOrigin1 = new CText(_data.myChartAxisY1Data.lblOriginData);
                lblMaxValue1 = new CText(_data.myChartAxisY1Data.lblMaxValueData);

                lblUnit2 = new CText(_data.myChartAxisY2Data.lblUnitData);
                lblUnit2._text = _data.Unit2;
                lblOrigin2 = new CText(_data.myChartAxisY2Data.lblOriginData);
                lblMaxValue2 = new CText(_data.myChartAxisY2Data.lblMaxValueData);
            }
        }

        /// <summary>
        /// The background is run before the labels, so the labels are added to the parent later and
        /// are drawn over it.
        /// </summary>
        internal void run(Canvas _parent)
        {
            if (icoBG != null) { icoBG.run(_parent); }
            if (lblUnit1 != null) { lblUnit1.run(_parent); }
            if (lblOrigin1 != null) { lblOrigin1.run(_parent); }
            if (lblMaxValue1 != null) { lblMaxValue1.run(_parent); }
            if (lblUnit2 != null) { lblUnit2.run(_parent); }
            if (lblOrigin2 != null) { lblOrigin2.run(_parent); }
            if (lblMaxValue2 != null) { lblMaxValue2.run(_parent); }
        }

        /// <summary>
        /// Each field is set to null after it is cleared, so a second clear does nothing and a run
        /// after clear draws nothing.
        /// </summary>
        internal void clear()
        {
            if (icoBG != null)
            {
                icoBG.clear();
                icoBG = null;
            }
            if (lblUnit1 != null)
            {
                lblUnit1.clear();
                lblUnit1 = null;
            }
            if (lblOrigin1 != null)
            {
                lblOrigin1.clear();
                lblOrigin1 = null;
            }
            if (lblMaxValue1 != null)
            {
                lblMaxValue1.clear();
                lblMaxValue1 = null;
            }
            if (lblUnit2 != null)
            {
                lblUnit2.clear();
                lblUnit2 = null;
            }
            if (lblOrigin2 != null)
            {
                lblOrigin2.clear();
                lblOrigin2 = null;
            }
            if (lblMaxValue2 != null)
            {
                lblMaxValue2.clear();
                lblMaxValue2 = null;
            }
        }
    }
}

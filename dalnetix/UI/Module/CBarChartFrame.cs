/*
 * Shows one or two archived data series as a bar chart, with selectable ranges (24h, 7d, 28d,
 * 52w), live values and optional statistics. The static LoadDesignData must run first. It fills
 * templates shared by every instance, including the list of ranges that each instance filters by
 * its enable flags, and the constructor then reads per-frame settings from XML. Start creates the
 * chart and hooks Loaded, show builds the widgets and draws range 0, and ReDrawChart requests
 * archive data whose callbacks fill bars, axis labels and statistics before onArchiveComplete
 * scales the chart and refreshes values. Tag changes update the newest bar live, and a timer
 * reloads the chart on the UI thread until Stop.
 */
using dalnetix.UI.Module;
using dalnetix.UI.Frame;
using dalnetix.Core.Util;
using System.Xml;
using System;
using System.Windows.Controls;
using System.Collections.Generic;

using System.Timers;
using System.Windows.Threading;

namespace dalnetix.UI.Module
{
    /// <summary>
    /// Frame that owns one ChartDetail plus the buttons, labels, icons and legends around it.
    /// Instance fields hold the series configuration, while the layout templates are static and
    /// shared by all instances.
    /// </summary>
    public class CBarChartFrame : CChildFrame
    {
        /// <summary>
        /// Reload timer, created disabled in the constructor. ReDrawChart sets its interval from
        /// the range and starts it, and Stop halts it. Its Elapsed event runs off the UI thread, so
        /// onReloadTimer goes through the Dispatcher.
        /// </summary>
        private Timer myReloadTimer = null;

        /// <summary>
        /// Signature used to invoke ReloadChart on the UI thread through Dispatcher.Invoke.
        /// </summary>
        private delegate void dlgReload();

        /// <summary>
        /// Design size and position read by LoadDesignData. They are static, so every frame shares
        /// the values of the last design data loaded. Start passes myLeft and myTop to
        /// ChartDetail.run.
        /// </summary>
        private static double myWidth = 0;
        private static double myHeight = 0;
        private static int myLeft = 0;
        private static int myTop = 0;

        /// <summary>
        /// Index into myChartDetails of the range on screen. show resets it to 0, and the prev/next
        /// handlers move it.
        /// </summary>
        private int myChartNo = 0;
        public string ChartName { get { return myChartName; } set { SetChartName(value); } }
        public int ArchiveID_1 { get; set; }
        public int KoID_1 { get; set; }
        public int ArchiveID_2 { get; set; }
        public int KoID_2 { get; set; }
        /// <summary>
        /// Fixed Y-axis maxima. A value of 0 means automatic scaling in onArchiveComplete and
        /// DrawValue, and it also forces two Y axes in a LAYER_BOTH layout. 0 is also what a
        /// missing or non-integer attribute gives.
        /// </summary>
        public int MaxValue1 { get; set; }
        public int MaxValue2 { get; set; }

        /// <summary>
        /// Set in Start; true gives each series its own Y axis.
        /// </summary>
        private bool myNeed2YAxis = false;
        /// <summary>
        /// In single mode, show leaves the back button inactive.
        /// </summary>
        private bool mySingleMode = false;

        /// <summary>
        /// The layout as an int, the form that ChartDetail.show and SetSelectedBar take.
        /// </summary>
        int LayerType { get { return (int)myLayerType; } }
        private LAYOUT_TYPE myLayerType;
        /// <summary>
        /// Invoked with 0 when the back button is clicked.
        /// </summary>
        public Action<int> onCloseView;
        public string Title { get; set; }
        public string IconNameSerial1 { get; set; }
        public string IconNameSerial2 { get; set; }
        public BAR_COLOR BarColor { get; set; }
        public bool UseStatisticInfo { get; set; }
        public string Unit1 { get; set; }
        public string Unit2 { get; set; }

        /// <summary>
        /// Each range flag setter rebuilds myChartDetails through SetEnableChart, so the offered
        /// ranges follow the flags at once. The constructor's assignments rely on this.
        /// </summary>
        private bool myEnableChart_24h = true;
        public bool EnableChart_24h
        {
            get { return myEnableChart_24h; }
            set { myEnableChart_24h = value; SetEnableChart("24h", value); }
        }
        private bool myEnableChart_7d = true;
        public bool EnableChart_7d
        {
            get { return myEnableChart_7d; }
            set { myEnableChart_7d = value; SetEnableChart("7d", value); }
        }
        private bool myEnableChart_28d = true;
        public bool EnableChart_28d
        {
            get { return myEnableChart_28d; }
            set { myEnableChart_28d = value; SetEnableChart("28d", value); }
        }
        private bool myEnableChart_52w = true;
        public bool EnableChart_52w
        {
            get { return myEnableChart_52w; }
            set { myEnableChart_52w = value; SetEnableChart("52w", value); }
        }

        public ARCHIVE_AGGREGATION Aggregation_Series1 { get; set; }
        public ARCHIVE_AGGREGATION Aggregation_Series2 { get; set; }


        /// <summary>
        /// Ranges this frame offers: a subset of myChartDetailsAll filtered by the flags, in the
        /// same order. Every flag setter rebuilds it.
        /// </summary>
        private List<ChartDetailData> myChartDetails = new List<ChartDetailData>();
        /// <summary>
        /// All chart_detail entries from the design data, shared by every frame. LoadDesignData
        /// appends to this list, so loading design data twice yields duplicate ranges.
        /// </summary>
        private static List<ChartDetailData> myChartDetailsAll = new List<ChartDetailData>();
        /// <summary>
        /// Widget templates parsed by LoadDesignData and shared by all instances. A template that
        /// was never loaded stays null, and show then skips that widget.
        /// </summary>
        private static CIconVectorData icoBackground_Data = null;
        private static CButtonData btnBlank_Data = null;
        private static CButtonData btnLeft_Data = null;
        private static CButtonData btnRight_Data = null;
        private static CButtonData btnBack_Data = null;
        private static CIconVectorData icoBrandData = null;
        private static CTextData lblTimestampData = null;
        private static CIconVectorData icoSerial1Data = null;
        private static CTextData lblValue1Data = null;
        private static CIconVectorData icoSerial2Data = null;
        private static CTextData lblValue2Data = null;
        private static CChartStatisticInfoData statisticInfoData=null;
        private static CChartLegendData legend1Data=null;
        private static CChartLegendData legend2Data = null;

        /// <summary>
        /// The chart control. Start creates it and ReDrawChart reuses it; clear empties it but
        /// keeps the object.
        /// </summary>
        private ChartDetail myChart = null;
        private CIconVector icoBackground = null;
        private CQuadSubControl myChartSelect = null;

        private CButton btnBlank = null;
        private CButton btnLeft = null;
        private CButton btnRight = null;
        private CButton btnBack = null;
        private CIconVector icoBrand = null;
        private CText lblTimestamp = null;
        private CIconVector icoSerial1 = null;
        private CText lblValue1 = null;
        private CIconVector icoSerial2 = null;
        private CText lblValue2 = null;
        /// <summary>
        /// Shared Y-axis template. ReDrawChart writes this frame's units into it before each draw,
        /// so an axis element must have been loaded.
        /// </summary>
        private static CChartYAxisData myAxisYData=null;
        /// <summary>
        /// Sum of the days of the current, unfinished week in the weekly view, which DrawValue adds
        /// to the newest bar. The hourly and daily callbacks reset it to 0.
        /// </summary>
        private double myOffsetValue1 = 0.0;
        private double myOffsetValue2 = 0.0;

        private CChartStatisticInfo statisticInfo=null;

        /// <summary>
        /// Running statistics per series. average1 and average2 hold sums until ConfirmStatistics
        /// divides them. InitializeStatistics sets min to double.MaxValue and max to
        /// double.MinValue as "no value yet" markers.
        /// </summary>
        private double min1; 
        private double max1; 
        private double average1; 
        private double min2; 
        private double max2; 
        private double average2;

        private CChartLegend legend1;
        private CChartLegend legend2;
        private string myChartName = "No Name";
        private string myLabel1 = "";
        private string myLabel2 = "";

        /// <summary>
        /// Latest live tag values. DrawValue writes each value plus its offset into the newest bar.
        /// </summary>
        private double myKO1_value = 0.0;
        private double myKO2_value = 0.0;

        /// <summary>
        /// Kept in a field so Stop detaches the same delegate that Start attached.
        /// </summary>
        private System.Windows.RoutedEventHandler loadHandler;
        /// <summary>
        /// Prevents a second registration of the tags when Loaded fires again.
        /// </summary>
        private bool myTagsRegistered = false;
        /// <summary>
        /// Set by Stop and checked on the timer path, so a pending tick neither redraws nor
        /// restarts the timer after Stop.
        /// </summary>
        private bool myStopped = false;

        /// <summary>
        /// Recomputed in show: true when both archive IDs are 0, in which case ReDrawChart takes
        /// SimulationData instead of requesting archives.
        /// </summary>
        public bool mySimulationMode = true;

        /// <summary>
        /// Any layout other than LAYER_BOTH or LAYER_1 is stored as LAYER_SINGLE. All four ranges
        /// are enabled before XML parsing, so a use_chart_* attribute that is missing keeps its
        /// range.
        /// </summary>
        public CBarChartFrame(XmlReader _xml, LAYOUT_TYPE _type, bool _singleMode)
        {
            myLayerType = _type;
            
            if (_type != LAYOUT_TYPE.LAYER_BOTH && _type != LAYOUT_TYPE.LAYER_1)
            {
                myLayerType = LAYOUT_TYPE.LAYER_SINGLE;
            }
            mySingleMode = _singleMode;
            // The timer is wired here but left disabled; ReDrawChart starts it.
            myReloadTimer = new Timer();
            myReloadTimer.Interval = 3600000; // 1h
            myReloadTimer.AutoReset = true;
            myReloadTimer.Elapsed += new ElapsedEventHandler(onReloadTimer);
            myReloadTimer.Enabled = false;
            
            // These assignments also build myChartDetails from the static list, so LoadDesignData
            // must have run before construction or the frame has no ranges.
            EnableChart_24h = true;
            EnableChart_7d = true;
            EnableChart_28d = true;
            EnableChart_52w = true;

            Aggregation_Series1 = ARCHIVE_AGGREGATION.MAX;
            Aggregation_Series2 = ARCHIVE_AGGREGATION.MAX;

            if (_xml != null)
            {
                loadXmlData(_xml);
            }

            // If the XML switched every range off, the 7-day range is switched back on, so at
            // least one flag is always set.
            if (!EnableChart_24h && !EnableChart_28d && !EnableChart_52w && !EnableChart_7d)
            {
                EnableChart_7d = true;
            }

            // Created once, so Start and Stop add and remove the same handler instance.
            loadHandler = new System.Windows.RoutedEventHandler(OnLoad);
        }

        private void SetChartName(string value)
        {
            myChartName = value;
        }

        /// <summary>
        /// Maps a color name without regard to case. Null, empty and unknown names all give YELLOW,
        /// and both "gray" and "grey" give GRAY.
        /// </summary>
        public static BAR_COLOR ParseBarColor(string _col)
        {
            if (string.IsNullOrEmpty(_col))
            {
                _col = "default";
            }
             switch (_col.ToLower())
            {
                case "red": return BAR_COLOR.RED;
                case "green": return BAR_COLOR.GREEN;
                case "blue": return BAR_COLOR.BLUE;
                case "yellow": return BAR_COLOR.YELLOW;
                case "gray":
                case "grey": return BAR_COLOR.GRAY;
                default: return BAR_COLOR.YELLOW;
            }
        }

        /// <summary>
        /// Accepts MIN, MAX or AVERAGE in any case. Null, empty or any other text yields MAX.
        /// </summary>
        internal ARCHIVE_AGGREGATION ParseAggregation(string _val)
        {
            if(string.IsNullOrEmpty(_val))
            {
                return ARCHIVE_AGGREGATION.MAX;
            }
            switch (_val.ToUpper())
            {
                case "MIN": return ARCHIVE_AGGREGATION.MIN;
                case "MAX": return ARCHIVE_AGGREGATION.MAX;
                case "AVERAGE": return ARCHIVE_AGGREGATION.AVERAGE;
            }
            return ARCHIVE_AGGREGATION.MAX;
        }

        /// <summary>
        /// Reads per-frame attributes from the root element. int.TryParse writes 0 on failure, so a
        /// missing archive1 or co1 yields ID 0. Archive IDs of 0 on both series put the frame into
        /// simulation mode in show, and a tag ID of 0 skips live registration in OnLoad.
        /// </summary>
        private void loadXmlData(XmlReader _xml)
        {
            _xml.MoveToContent();

            ChartName = _xml.GetAttribute("name");

            
            int n = 0;
            // n is reused, but each TryParse overwrites it, with 0 on failure, so no value carries
            // over from one attribute to the next.
            int.TryParse(_xml.GetAttribute("maxval1"), out n);
            MaxValue1 = n;
            int.TryParse(_xml.GetAttribute("maxval2"), out n);
            MaxValue2 = n;

            int.TryParse(_xml.GetAttribute("archive1"), out n);
            ArchiveID_1 = n;
            int.TryParse(_xml.GetAttribute("archive2"), out n);
            ArchiveID_2 = n;
            int.TryParse(_xml.GetAttribute("co1"), out n);
            KoID_1 = n;
            int.TryParse(_xml.GetAttribute("co2"), out n);
            KoID_2 = n;

            Unit1 = _xml.GetAttribute("unit1");
            Unit2 = _xml.GetAttribute("unit2");

            
            bool b=false;
            // A missing or unparsable useStatistics leaves b false, which disables the statistics
            // panel.
            bool.TryParse(_xml.GetAttribute("useStatistics"), out b);
            UseStatisticInfo = b;

            
            BarColor = ParseBarColor(_xml.GetAttribute("colorScheme"));

            // icon1 falls back to the generic icon attribute. icon2 has no fallback here; show
            // falls back to the template icon instead.
            IconNameSerial1 = _xml.GetAttribute("icon1");
            if (string.IsNullOrEmpty(IconNameSerial1))
            {
                IconNameSerial1 = _xml.GetAttribute("icon");
            }
            IconNameSerial2 = _xml.GetAttribute("icon2");

            // A range flag changes only when its attribute parses as a boolean, and each
            // successful assignment rebuilds myChartDetails.
            if (bool.TryParse(_xml.GetAttribute("use_chart_24h"), out b))
            {
                EnableChart_24h = b;
            }
            if (bool.TryParse(_xml.GetAttribute("use_chart_7d"), out b))
            {
                EnableChart_7d = b;
            }
            if (bool.TryParse(_xml.GetAttribute("use_chart_28d"), out b))
            {
                EnableChart_28d = b;
            }
            if (bool.TryParse(_xml.GetAttribute("use_chart_52w"), out b))
            {
                EnableChart_52w = b;
            }

            Aggregation_Series1 = ParseAggregation(_xml.GetAttribute("aggregation_series1"));
            Aggregation_Series2 = ParseAggregation(_xml.GetAttribute("aggregation_series2"));

            // Labels stay null when the attributes are absent; OnLoad copies them into the
            // controller's value labels.
            myLabel1 = _xml.GetAttribute("label1");
            myLabel2 = _xml.GetAttribute("label2");
        }

        /// <summary>
        /// Parses the shared design element: size and position from its attributes, then each
        /// descendant element by name into a static template. Only Element nodes are examined,
        /// frame_icons and unknown names are ignored, and reading goes on until the reader has no
        /// more nodes. Legend, axis and statistic templates get a subtree reader that is disposed
        /// after construction; the other templates get the main reader positioned on their element.
        /// An empty root element leaves all templates unchanged.
        /// </summary>
        public static void LoadDesignData(XmlReader _xml)
        {
            if (!_xml.IsEmptyElement)
            {
                _xml.MoveToContent();
                if (_xml.HasAttributes)
                {
                    // TryParse writes 0 into the static field when the attribute is missing.
                    double.TryParse(_xml.GetAttribute("width"), out myWidth);
                    double.TryParse(_xml.GetAttribute("height"), out myHeight);

                    int.TryParse(_xml.GetAttribute("left"), out myLeft);
                    int.TryParse(_xml.GetAttribute("top"), out myTop);
                }

                while (_xml.Read())
                {
                    switch (_xml.NodeType)
                    {
                        case XmlNodeType.Element:
                            switch (_xml.Name)
                            {
                                case "frame_icons": break;
                                case "ico_bg":
                                    icoBackground_Data = new CIconVectorData(_xml);
                                    break;
                                case "btn_blank":
                                    btnBlank_Data = new CButtonData(_xml);
                                    break;
                                case "btn_left":
                                    btnLeft_Data = new CButtonData(_xml);
                                    break;
                                case "btn_right":
                                    btnRight_Data = new CButtonData(_xml);
                                    break;
                                case "btn_ok":
                                    btnBack_Data = new CButtonData(_xml);
                                    break;
                                case "ico_brand":
                                    icoBrandData = new CIconVectorData(_xml);
                                    break;
                                case "label_timestamp":
                                    lblTimestampData = new CTextData(_xml);
                                    break;
                                case "label_value1":
                                    lblValue1Data = new CTextData(_xml);
                                    break;
                                case "label_value2":
                                    lblValue2Data = new CTextData(_xml);
                                    break;
                                case "ico_serial1":
                                    icoSerial1Data = new CIconVectorData(_xml);
                                    break;
                                case "ico_serial2":
                                    icoSerial2Data = new CIconVectorData(_xml);
                                    break;
                                case "legend_s1":
                                    using (XmlReader lr0 = _xml.ReadSubtree())
                                    {
                                        legend1Data = new CChartLegendData(lr0);
                                    }
                                    break;
                                case "legend_s2":
                                    using (XmlReader lr1 = _xml.ReadSubtree())
                                    {
                                        legend2Data = new CChartLegendData(lr1);
                                    }
                                break;
                                case "axis":
                                    using (XmlReader ax = _xml.ReadSubtree())
                                    {
                                        myAxisYData = new CChartYAxisData(ax);
                                    }
                                    break;
                                case "chart_detail":
                                    // Appends rather than replaces: each chart_detail becomes one
                                    // selectable range.
                                    myChartDetailsAll.Add(new ChartDetailData(_xml));
                                    break;
                                case "statistic":
                                    using (XmlReader xs = _xml.ReadSubtree())
                                    {
                                        statisticInfoData= new CChartStatisticInfoData(xs);
                                    }
                                    break;
                            }
                            break;
                    }
                }
            }

        }

        /// <summary>
        /// Prepares the frame for display: resets its position, creates a fresh ChartDetail,
        /// decides the axis mode and hooks Loaded. It must precede show, which only draws once
        /// myChart exists.
        /// </summary>
        public override void Start()
        {
            Visibility = System.Windows.Visibility.Visible;
            SetValue(Canvas.LeftProperty, 0.0);
            SetValue(Canvas.TopProperty, 0.0);

            myChart = new ChartDetail();

            // Two Y axes are used only in LAYER_BOTH, when the units or maxima differ or either
            // maximum is 0. Example: both maxima 100 with unit "kWh" give one shared axis, while
            // MaxValue1 = 0 gives two. The units are compared by string value, so null and empty
            // count as different.
            myNeed2YAxis = false;
            if (myLayerType == LAYOUT_TYPE.LAYER_BOTH)
            {
                if (Unit1 != Unit2)
                {
                    myNeed2YAxis = true;
                }
                if (MaxValue1 != MaxValue2)
                {
                    myNeed2YAxis = true;
                }
                if (MaxValue1 == 0)
                {
                    myNeed2YAxis = true;
                }
                if (MaxValue2 == 0)
                {
                    myNeed2YAxis = true;
                }
            }
            // Places the chart at the static design offsets.
            myChart.run(this, myLeft, myTop, myNeed2YAxis);
            Loaded += loadHandler;
            myStopped = false;
        }

        /// <summary>
        /// Detaches Loaded, marks the frame stopped so timer ticks do nothing, halts the timer and
        /// removes all widgets.
        /// </summary>
        public override void Stop()
        {
            Loaded -= loadHandler;
            myStopped = true;
            myReloadTimer.Stop();

            clear();
        }

        /// <summary>
        /// Maps a series number to a chart layer. LAYER_1 keeps the number; every other layout
        /// swaps 1 and 2, so series 1 is drawn on layer 2 in LAYER_BOTH. Other numbers pass through
        /// unchanged.
        /// </summary>
        private int GetLayerID(int _id)
        {
            if (myLayerType == LAYOUT_TYPE.LAYER_1)
            {
                return _id;
            }

            switch (_id)
            {
                case 1: return 2;
                case 2: return 1;
            }

            return _id;
        }

        /// <summary>
        /// Registers live tag callbacks once per frame, for tag IDs above 0, then puts the
        /// configured labels into the controller's value labels. The flag is set even when no tag
        /// was registered.
        /// </summary>
        private void OnLoad(object sender, System.Windows.RoutedEventArgs args)
        {
            if (KoID_1 > 0 && !myTagsRegistered)
            {
                CQuadEnvironment._item.registerTag(KoID_1, new CQuadEnvironment.DelegateOnTagChanged(onKOChanged));
            }
            if (KoID_2 > 0 && !myTagsRegistered)
            {
                CQuadEnvironment._item.registerTag(KoID_2, new CQuadEnvironment.DelegateOnTagChanged(onKOChanged));
            }
            myTagsRegistered = true;

            if (Controller != null)
            {
                if (Controller.ValueLabel[0] != null)
                {
                    Controller.ValueLabel[0]._text = myLabel1;
                }
                if (Controller.ValueLabel[1] != null)
                {
                    Controller.ValueLabel[1]._text = myLabel2;
                }
            }
        }

        /// <summary>
        /// Live tag update. Values below 0 are ignored, and so are all updates while the frame
        /// offers no range. Otherwise the value goes to the newest bar of the matching series, is
        /// stored for DrawValue and is shown in the controller. If both tag IDs are equal, one
        /// update feeds both series.
        /// </summary>
        private void onKOChanged(int _tagId, double _numValue, string _textValue)
        {
            if (myChartDetails.Count > 0)
            {
                if(_tagId==KoID_1 && _numValue>=0)
                {
                    // Index Count - 1 is the newest bar of the current range; DrawValue then
                    // overwrites it with the value plus any partial-week offset.
                    myChart.SetBarValue(GetLayerID(1), myChartDetails[myChartNo].myBarLayer1_Data.Count - 1, _numValue);
                    myKO1_value = _numValue;
                    if(Controller!=null)
                    {
                        Controller.ValueString[0]._text = _numValue.ToString() + " " + Unit1;
                    }
                }
                if (_tagId == KoID_2 && _numValue >= 0)
                {
                    myChart.SetBarValue(GetLayerID(2), myChartDetails[myChartNo].myBarLayer2_Data.Count - 1, _numValue);
                    myKO2_value = _numValue;
                    if (Controller != null)
                    {
                        Controller.ValueString[1]._text = _numValue.ToString() + " " + Unit2;
                    }
                }
                DrawValue();
            }
        }

        /// <summary>
        /// Midnight of the day _days - 1 days back. For example, 1 gives today at 00:00 and 7 gives
        /// midnight six days ago.
        /// </summary>
        private DateTime GetStartDate(int _days)
        {
            DateTime dt = DateTime.Now.AddDays((-1) * (_days - 1 ));
            return new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0);
        }

        /// <summary>
        /// Label for bar _hour of _range hourly bars, where the last bar is the current hour. With
        /// 24 bars, bar 23 is now and bar 0 is 23 hours earlier. The detail form puts the date in
        /// the translated header format before the hour and adds ":00".
        /// </summary>
        private string GetHour(int _range, int _hour, bool _detail)
        {
            DateTime currentDate = DateTime.Now;

            currentDate = currentDate.AddHours((-1)*(_range-_hour-1));
            if (_detail)
            {
                return currentDate.Date.ToString(CTranslate.translate("#formatHeaderDate")) + "  " + currentDate.TimeOfDay.Hours.ToString() + ":00";
            }
            return currentDate.TimeOfDay.Hours.ToString();
        }

        /// <summary>
        /// Label for bar _day of _range daily bars ending today: the translated weekday
        /// abbreviation, or the date in the header format when _detail is set.
        /// </summary>
        private string GetWeekDay(int _range, int _day, bool _detail)
        {
            DateTime dt = DateTime.Now.AddDays((-1) * (_range - _day - 1));

            if (_detail)
            {
                return dt.Date.ToString(CTranslate.translate("#formatHeaderDate"));
            }

            switch (dt.DayOfWeek)
            {
                case DayOfWeek.Monday: return CTranslate.translate("#mo");
                case DayOfWeek.Tuesday: return CTranslate.translate("#tu");
                case DayOfWeek.Wednesday: return CTranslate.translate("#we");
                case DayOfWeek.Thursday: return CTranslate.translate("#th");
                case DayOfWeek.Friday: return CTranslate.translate("#fr");
                case DayOfWeek.Saturday: return CTranslate.translate("#sa");
                case DayOfWeek.Sunday: return CTranslate.translate("#su");
            }
            return "?";
        }

        /// <summary>
        /// Label for weekly bar number no of 52, where the last bar is the current calendar week.
        /// The week number is the current week plus no, with 52 subtracted past 52; a result above
        /// no belongs to the previous year. Example, current week 10: no = 1 gives week 11 of last
        /// year, no = 43 gives 53 - 52 = week 1 of this year, and no = 52 gives week 10 of this
        /// year.
        /// </summary>
        private string GetCalendarWeek(int no, bool _detail)
        {
            int cw = 0;
            int year = DateTime.Now.Year;
            cw = DateUtils.GetCalendarWeek(DateTime.Now).Week + no;
            if (cw > 52)
            {
                cw -= 52;
            }
            if (cw > no)
            {
                year--;
            }
            if (_detail)
            {
                return CTranslate.translate("#week.abbreviation") + " " + cw.ToString() + " / " + year.ToString();
            }
            return cw.ToString();
        }

        /// <summary>
        /// Days elapsed since Monday in the current week, from Monday = 0 to Sunday = 6.
        /// </summary>
        private int GetDaysOfCurrentWeek()
        {
            int dt = 0;

            switch (DateTime.Now.DayOfWeek)
            {
                case DayOfWeek.Monday: dt = 0; break;
                case DayOfWeek.Tuesday: dt = 1; break;
                case DayOfWeek.Wednesday: dt = 2; break;
                case DayOfWeek.Thursday: dt = 3; break;
                case DayOfWeek.Friday: dt = 4; break;
                case DayOfWeek.Saturday: dt =5; break;
                case DayOfWeek.Sunday: dt = 6; break;
            }
            return dt;
        }

        /// <summary>
        /// Requests archive data for the given IDs and routes the result to the callback that
        /// matches the range type; every data-point entry is 0. Statistics are reset first because
        /// the callbacks add into them. Type "M" issues no request, so no callback and no
        /// onArchiveComplete follow.
        /// </summary>
        private void loadArchive(int[] _id, int _timespan, int _count, string type)
        {
            int[] ids = new int[_id.Length];
            int[] dp = new int[_id.Length];
            for (int i = 0; i < _id.Length; i++)
            {
                ids[i] = _id[i];
                dp[i] = 0;
            }
            InitializeStatistics();

            switch (type)
            {
                case "H":
                    // Hourly data starts today at midnight.
                    CQuadEnvironment._item.getArchiv(GetStartDate(1), _timespan, _count, ids, dp, onArchiveItemCompleteHour, onArchiveComplete);
                    break;
                case "D":
                    // _count daily values ending today, starting at midnight _count - 1 days ago.
                    CQuadEnvironment._item.getArchiv(GetStartDate(_count), _timespan, _count, ids, dp, onArchiveItemCompleteDay, onArchiveComplete);
                    break;
                case "W":
                    // Days are requested rather than weeks: all full past weeks plus the days of
                    // the current one. Example: 52 bars on a Wednesday give 51 * 7 + 2 = 359 days,
                    // which onArchiveItemCompleteWeek groups into weeks.
                    int daysOfWeek = ((_count - 1) * 7) + GetDaysOfCurrentWeek();
                    CQuadEnvironment._item.getArchiv(GetStartDate(daysOfWeek), _timespan, daysOfWeek, ids, dp, onArchiveItemCompleteWeek, onArchiveComplete);
                    break;
                case "M":
                    break;
            }
        }

        /// <summary>
        /// Starts a statistics pass. The extreme starting values make the first appended value
        /// become both min and max.
        /// </summary>
        private void InitializeStatistics()
        {
            min1 = double.MaxValue;
            min2 = double.MaxValue;
            max1 = double.MinValue;
            max2 = double.MinValue;
            average1 = 0.0;
            average2 = 0.0;
        }

        /// <summary>
        /// Adds one value to series 1, or to series 2 for any other series number. It updates the
        /// extremes and the running sum kept in the average field.
        /// </summary>
        private void AppendStatistics(int _series, double _val)
        {
            if (_series == 1)
            {
                if (min1 > _val)
                {
                    min1 = _val;
                }
                if (max1 < _val)
                {
                    max1 = _val;
                }
                average1 += _val;
            }
            else
            {
                if (min2 > _val)
                {
                    min2 = _val;
                }
                if (max2 < _val)
                {
                    max2 = _val;
                }
                average2 += _val;
            }
        }

        /// <summary>
        /// Turns the running sum into a mean over _cnt values. With _cnt = 0 the double division
        /// yields NaN rather than an exception. Calling it a second time would divide again, so it
        /// belongs once per pass, after all values are appended.
        /// </summary>
        private void ConfirmStatistics(int _series, int _cnt)
        {
            if (_series == 1)
            {
                average1 = average1 / _cnt;
            }
            else
            {
                average2 = average2 / _cnt;
            }
        }

        /// <summary>
        /// Replaces extremes that were never updated with 0, so a series that received no values
        /// shows 0 rather than the extreme doubles.
        /// </summary>
        private void ValidateStatistics()
        {
            if (min1 == double.MaxValue)
            {
                min1 = 0;
            }
            if (max1 == double.MinValue)
            {
                max1 = 0;
            }
            if (min2 == double.MaxValue)
            {
                min2 = 0;
            }
            if (max2 == double.MinValue)
            {
                max2 = 0;
            }
        }

        /// <summary>
        /// Reduces one archive bucket to a bar value. Example: a sum of 30 over a count of 3 gives
        /// 10 for AVERAGE. An empty AVERAGE bucket gives 0, and any other mode falls back to max.
        /// </summary>
        private double GetAggregationValue(ARCHIVE_AGGREGATION agg, double min, double max, double sum, int count)
        {
            switch (agg)
            {
                case ARCHIVE_AGGREGATION.MIN: return min;
                case ARCHIVE_AGGREGATION.MAX: return max;
                case ARCHIVE_AGGREGATION.AVERAGE: if (count == 0) { return 0; } return sum / count;
            }
            return max;
        }

        /// <summary>
        /// Archive callback for hourly ranges, called per archive key. Bucket i becomes bar i of
        /// the series whose archive ID matches the key, and each value goes into the statistics.
        /// Offsets are cleared because hourly views have no partial bar. Axis labels are written on
        /// every call, whichever key arrived.
        /// </summary>
        private void onArchiveItemCompleteHour(int _key, int[] _count, double[] _sum, double[] _min, double[] _max)
        {
            myOffsetValue1 = 0.0;
            myOffsetValue2 = 0.0;
            double val = 0;
            if (_key == ArchiveID_1)
            {               
                for (int i = 0; i < _count.Length; i++)
                {
                    val = GetAggregationValue(Aggregation_Series1, _min[i], _max[i], _sum[i], _count[i]);
                    myChart.SetBarValue(GetLayerID(1), i, val);
                    AppenStatistic(1, val);
                }
                ConfirmStatistics(1,_count.Length);
            }
            if (_key == ArchiveID_2)
            {
                for (int i = 0; i < _count.Length; i++)
                {
                    val = GetAggregationValue(Aggregation_Series2, _min[i], _max[i], _sum[i], _count[i]);
                    myChart.SetBarValue(GetLayerID(2), i, val);
                    AppenStatistic(2, val);
                }
                ConfirmStatistics(2, _count.Length);
            }
            for (int i = 0; i < _count.Length; i++)
            {
                myChart.SetAxis(i, GetHour(_count.Length, i, false), GetHour(_count.Length, i, true));
            }
        }

        /// <summary>
        /// Works like the hourly handler but with daily buckets and weekday labels; the last bucket
        /// is today.
        /// </summary>
        private void onArchiveItemCompleteDay(int _key, int[] _count, double[] _sum, double[] _min, double[] _max)
        {
            myOffsetValue1 = 0.0;
            myOffsetValue2 = 0.0;
            double val = 0;
            if (_key == ArchiveID_1)
            {
                for (int i = 0; i < _count.Length; i++)
                {
                    val = GetAggregationValue(Aggregation_Series1, _min[i], _max[i], _sum[i], _count[i]);
                    myChart.SetBarValue(GetLayerID(1), i, val);
                    AppenStatistic(1, val);
                }
                ConfirmStatistics(1, _count.Length);
            }
            if (_key == ArchiveID_2)
            {
                for (int i = 0; i < _count.Length; i++)
                {
                    val = GetAggregationValue(Aggregation_Series2, _min[i], _max[i], _sum[i], _count[i]);
                    myChart.SetBarValue(GetLayerID(2), i, val);
                    AppenStatistic(2, val);
                }
                ConfirmStatistics(2, _count.Length);
            }
            for (int i = 0; i < _count.Length; i++)
            {
                myChart.SetAxis(i, GetWeekDay(_count.Length, i, false), GetWeekDay(_count.Length, i, true));
            }
        }

        /// <summary>
        /// Archive callback for the weekly range. Daily values are aggregated, then summed in
        /// groups of seven, one bar per group. idx counts the days in a group and resets after a
        /// bar is written. Example with 359 days: bars 0 to 50 get full weeks, and the last two
        /// days remain in value. Statistics are kept per day and averaged over all days, not per
        /// weekly bar.
        /// </summary>
        private void onArchiveItemCompleteWeek(int _key, int[] _count, double[] _sum, double[] _min, double[] _max)
        {
            int idx = 1;
            double value = 0;
            int bar = 0;

            double val = 0;

            if (_key == ArchiveID_1)
            {
                for (int i = 0; i < _count.Length; i++)
                {
                    val = GetAggregationValue(Aggregation_Series1, _min[i], _max[i], _sum[i], _count[i]);
                    value += val;
                    if (idx == 7)
                    {
                        myChart.SetBarValue(GetLayerID(1), bar, value);
                        idx = 0;
                        value = 0;
                        bar++;
                    }
                    idx++;

                    AppenStatistic(1, val);
                }
                // When idx ends below 7, the days of the unfinished week become the offset that
                // DrawValue adds to the newest bar.
                if (idx < 7)
                {
                    myOffsetValue1 = value;
                }
                ConfirmStatistics(1, _count.Length);
            }
            // The counters are reset so series 2 starts grouping at its own first day.
            idx = 1;
            value = 0;
            bar = 0;

            if (_key == ArchiveID_2)
            {
                for (int i = 0; i < _count.Length; i++)
                {
                    val = GetAggregationValue(Aggregation_Series2, _min[i], _max[i], _sum[i], _count[i]);
                    value += val;
                    if (idx == 7)
                    {
                        myChart.SetBarValue(GetLayerID(2), bar, value);
                        idx = 0;
                        value = 0;
                        bar++;
                    }
                    idx++;

                    AppenStatistic(2, val);
                }
                if (idx < 7)
                {
                    myOffsetValue2 = value;
                }
                ConfirmStatistics(2, _count.Length);
            }
            // Always labels 52 weekly bars, whatever the length of the data.
            for (int i = 0; i < 52; i++)
            {
                myChart.SetAxis(i, GetCalendarWeek(i + 1, false), GetCalendarWeek(i + 1, true));
            }
        }

        /// <summary>
        /// Runs after the archive callbacks, or directly at the end of SimulationMode. A MaxValue1
        /// of 0 lets the chart choose its own scale; otherwise both configured maxima are applied.
        /// The statistics are then cleared of unused extremes, pushed to the panel when it is
        /// enabled, and the labels refreshed.
        /// </summary>
        protected virtual void onArchiveComplete()
        {
            if (MaxValue1 == 0)
            {
                myChart.SetMaxValue(myNeed2YAxis);
            }
            else
            {
                myChart.SetMaxValue(myNeed2YAxis, MaxValue1,MaxValue2);
            }
            ValidateStatistics();
            if (UseStatisticInfo)
            {
                UpdateStatistic();
            }
            DrawValue();
        }

        /// <summary>
        /// Same accumulation as AppendStatistics; the archive callbacks use this one.
        /// </summary>
        private void AppenStatistic(int _series, double _val)
        {
            if (_series == 1)
            {
                if (max1 < _val)
                {
                    max1 = _val;
                }
                if (min1 > _val)
                {
                    min1 = _val;
                }
                average1 += _val;
            }
            else
            {
                if (max2 < _val)
                {
                    max2 = _val;
                }
                if (min2 > _val)
                {
                    min2 = _val;
                }
                average2 += _val;
            }
        }

        /// <summary>
        /// Fills the chart from SimulationData instead of the archive. Bars 0 to _count - 2 get
        /// generated values, and DrawValue fills the newest bar. Layers are given as 1 and 2
        /// directly, without GetLayerID. Outside LAYER_BOTH, the series-2 data fills layer 1 and
        /// the series-1 statistics. Averages divide by _count, and onArchiveComplete follows at
        /// once.
        /// </summary>
        private void SimulationMode(LAYOUT_TYPE _type, int _count, string _mode)
        {
            double val = 0.0;
            InitializeStatistics();
            for (int i = 0; i < _count-1; i++)
            {
                myChart.SetBarValue(1, i, SimulationData.GetDayData(1, _count, i));
                if (_type == LAYOUT_TYPE.LAYER_BOTH)
                {
                    val = SimulationData.GetDayData(1, _count, i);
                    AppendStatistics(1, val);
                    myChart.SetBarValue(1, i, val);
                    val = SimulationData.GetDayData(2, _count, i);
                    AppendStatistics(2, val);
                    myChart.SetBarValue(2, i, val);
                }
                else
                {
                    val = SimulationData.GetDayData(2, _count, i);
                    AppendStatistics(1, val);
                    myChart.SetBarValue(1, i, val);
                }
            }
            ConfirmStatistics(1, _count);
            ConfirmStatistics(2, _count);
            // Axis labels cover all _count bars, using the same label helpers as the archive path;
            // mode "M" only writes a log entry.
            for (int i = 0; i < _count; i++)
            {
                if (_mode == "H")
                {
                    myChart.SetAxis(i, GetHour(_count, i, false), GetHour(_count, i, true));
                }
                else if (_mode == "D")
                {
                    myChart.SetAxis(i, GetWeekDay(_count, i,false), GetWeekDay(_count, i,true));
                }
                else if (_mode == "W")
                {
                    myChart.SetAxis(i, GetCalendarWeek(i+1,false), GetCalendarWeek(i + 1, true) );
                }
                else if (_mode == "M")
                {
                    CLog.logInfo("BAR-CHART","simulation-mode M not supported");
                }
            }
            onArchiveComplete();
        }

        /// <summary>
        /// Builds the visible frame from the static templates and draws range 0. The selector text
        /// is set inside an empty catch, so an empty range list leaves the selector without text
        /// instead of throwing. Each widget is created only when its template was loaded, and
        /// series-2 widgets only outside LAYER_1.
        /// </summary>
        public void show()
        {
            myChartSelect = new CQuadSubControl();
            myChartNo = 0;
            myChartSelect.run(new CQuadSubControl.DelegateOnClick(onPrevChart), new CQuadSubControl.DelegateOnClick(onNextChart));
            try
            {
                myChartSelect._text = string.Format("{0} [{1}]",Title,CTranslate.translate(myChartDetails[myChartNo].Name));
                myChartSelect._leftActive = false;
                // The right arrow is offered only when another range follows index 0.
                myChartSelect._rightActive = myChartDetails.Count > 1;
            }
            catch
            { }
            Children.Add(myChartSelect);
            
            if (icoBackground_Data != null)
            {
                icoBackground = new CIconVector(icoBackground_Data);
                icoBackground.run(this);
            }
            if (btnBlank_Data != null)
            {
                btnBlank = new CButton(btnBlank_Data);
                btnBlank.run(this, null);
            }
            if (btnLeft_Data != null)
            {
                btnLeft = new CButton(btnLeft_Data);
                btnLeft.run(this, onClickLeft, true);
            }
            if (btnRight_Data != null)
            {
                btnRight = new CButton(btnRight_Data);
                btnRight.run(this, onClickRight,true);
            }
            if (btnBack_Data != null)
            {
                btnBack = new CButton(btnBack_Data);
                btnBack.run(this, onClickBack);
                // In single mode the back button is created but left inactive.
                btnBack._active = !mySingleMode;
            }
            if (icoBrandData != null)
            {
                icoBrand = new CIconVector(icoBrandData);
                icoBrand.run(this);
            }
            if (lblTimestampData != null)
            {
                lblTimestamp = new CText(lblTimestampData);
                lblTimestamp.run(this);
            }
            if (icoSerial1Data != null)
            {
                icoSerial1 = new CIconVector(icoSerial1Data);
                // The per-frame icon name, when set, replaces the template icon.
                icoSerial1._icon = !string.IsNullOrEmpty(IconNameSerial1) ? IconNameSerial1 : icoSerial1Data._icon;
                icoSerial1.run(this);
            }
            if (lblValue1Data != null)
            {
                // A LAYER_1 frame builds its first value label from the label_value2 template, and
                // only when label_value1 was loaded as well.
                if (myLayerType == LAYOUT_TYPE.LAYER_1)
                {
                    lblValue1 = new CText(lblValue2Data);
                }
                else
                {
                    lblValue1 = new CText(lblValue1Data);
                }
                lblValue1.run(this);
            }
            if (legend1Data != null)
            {
                legend1 = new CChartLegend(legend1Data);
                // The legend icon falls back from the per-frame name to the template icon, or to
                // null when neither exists.
                legend1.IconName = !string.IsNullOrEmpty(IconNameSerial1) ? IconNameSerial1 : (icoSerial1Data != null ? icoSerial1Data._icon : null);
                legend1.run(this,BarColor, LAYOUT_TYPE.LAYER_1);
            }

            if (myLayerType != LAYOUT_TYPE.LAYER_1)
            {
                if (icoSerial2Data != null)
                {
                    icoSerial2 = new CIconVector(icoSerial2Data);
                    icoSerial2._icon = !string.IsNullOrEmpty(IconNameSerial2) ? IconNameSerial2 : icoSerial2Data._icon;
                    icoSerial2.run(this);
                }
                if (lblValue2Data != null)
                {
                    lblValue2 = new CText(lblValue2Data);
                    lblValue2.run(this);
                }
                if (legend2Data != null)
                {
                    legend2 = new CChartLegend(legend2Data);
                    legend2.IconName = !string.IsNullOrEmpty(IconNameSerial2) ? IconNameSerial2 : (icoSerial2Data != null ? icoSerial2Data._icon : null);
                    legend2.run(this, BarColor, LAYOUT_TYPE.LAYER_2);
                }
            }
            if (UseStatisticInfo)
            {
                statisticInfo = new CChartStatisticInfo(statisticInfoData,myLayerType);
                statisticInfo.Unit1 = Unit1;
                statisticInfo.Unit2 = Unit2;
                statisticInfo.run(this);
            }

            // With no archive IDs configured, the frame shows simulated data.
            mySimulationMode = ArchiveID_1 == 0 && ArchiveID_2 == 0;
                // Drawing needs the chart that Start creates.
                if (myChart != null)
                {
                    ReDrawChart(0);
                }
        }

        /// <summary>
        /// Removes every widget and nulls its reference, so show can rebuild them. The chart object
        /// is only emptied, since ReDrawChart reuses it. The timer keeps running; Stop is what
        /// halts it.
        /// </summary>
        public void clear()
        {
            if (myChartSelect != null)
            {
                myChartSelect.clear();
                myChartSelect = null;
            }
            if (icoBackground != null)
            {
                icoBackground.clear();
                icoBackground = null;
            }
            if (btnBlank != null)
            {
                btnBlank.clear();
                btnBlank = null;
            }
            if (btnLeft != null)
            {
                btnLeft.clear();
                btnLeft = null;
            }
            if (btnRight != null)
            {
                btnRight.clear();
                btnRight = null;
            }
            if (btnBack != null)
            {
                btnBack.clear();
                btnBack = null;
            }
            if (icoBrand != null)
            {
                icoBrand.clear();
                icoBrand = null;
            }
            if (lblTimestamp != null)
            {
                lblTimestamp.clear();
                lblTimestamp = null;
            }
            if (icoSerial1 != null)
            {
                icoSerial1.clear();
                icoSerial1 = null;
            }
            if (lblValue1 != null)
            {
                lblValue1.clear();
                lblValue1 = null;
            }
            if (icoSerial2 != null)
            {
                icoSerial2.clear();
                icoSerial2 = null;
            }
            if (lblValue2 != null)
            {
                lblValue2.clear();
                lblValue2 = null;
            }
            if (legend1 != null)
            {
                legend1.clear();
                legend1 = null;
            }
            if (legend2 != null)
            {
                legend2.clear();
                legend2 = null;
            }
            if (myChart != null)
            {
                myChart.clear();
            }
            if (statisticInfo != null)
            {
                statisticInfo.clear();
                statisticInfo = null;
            }
        }

        /// <summary>
        /// Redraws range _chartNo from scratch. It stops the timer, draws the empty chart in the
        /// range's layout and selects the newest bar. It then loads data from simulation or archive
        /// and restarts the timer with an interval that depends on the range. It throws unless
        /// myAxisYData, myChartSelect and both arrow buttons exist and the index is valid; the
        /// prev/next handlers catch and log such errors.
        /// </summary>
        private void ReDrawChart(int _chartNo)
        {
            myReloadTimer.Stop();
            myChart.clear();
            // The axis template is shared by all frames, so its units are rewritten on every draw.
            myAxisYData.Unit1 = Unit1;
            myAxisYData.Unit2 = Unit2;
            myChart.show(LayerType, myChartDetails[_chartNo],BarColor,myAxisYData,myNeed2YAxis);
            myChartSelect._text = string.Format("{0} [{1}]", Title, CTranslate.translate(myChartDetails[_chartNo].Name));
            myChart.SetSelectedBar(LayerType, myChartDetails[_chartNo].myBarLayer1_Data.Count - 1);
            // The newest bar is selected, so only moving left is possible.
            btnRight._active = false;
            btnLeft._active = true;
            if (mySimulationMode)
            {
                SimulationMode(myLayerType, myChartDetails[_chartNo].myBarLayer1_Data.Count, myChartDetails[_chartNo].Type);
            }
            else
            {
                int[] ids;
                // With only one archive ID set, Math.Max picks the non-zero one; for example, 0
                // and 17 give 17.
                if (ArchiveID_1 > 0 && ArchiveID_2 > 0)
                {
                    ids = new int[] { ArchiveID_1, ArchiveID_2 };
                }
                else
                {
                    ids = new int[] { Math.Max(ArchiveID_1, ArchiveID_2) };
                }
                loadArchive(ids, myChartDetails[_chartNo].TimeSpan, myChartDetails[_chartNo].myBarLayer1_Data.Count, myChartDetails[_chartNo].Type);
            }
            // Refreshes the labels right away; onArchiveComplete refreshes them again when the
            // data arrives.
            DrawValue();
            // Reload interval per range: 10 minutes for 24h, 1 hour for 7d, 24 hours for 28d and
            // 52w. Any other ID keeps the previous interval.
            switch (myChartDetails[_chartNo].ID)
            {
                case "24h":
                    myReloadTimer.Interval = 600000;//10 min
                    break;
                case "7d":
                    myReloadTimer.Interval = 3600000;//1h
                    break;
                case "28d":
                    myReloadTimer.Interval = 86400000;//24h
                    break;
                case "52w":
                    myReloadTimer.Interval = 86400000;//24h
                    break;
            }
            myReloadTimer.Start();
        }

        private void onClickBack()
        {
            if (onCloseView != null)
                onCloseView(0);
        }

        /// <summary>
        /// Writes the live value plus offset into the newest bar of each shown series, then
        /// refreshes the value and timestamp labels from the selected bar. Example: a partial-week
        /// offset of 12.5 and a live value of 3 give 15.5. Values print with the format "0.#", so
        /// 15.46 shows as 15.5 and 15.0 as 15. Nothing happens until show has created lblValue1.
        /// </summary>
        private void DrawValue()
        {
            if (lblValue1 != null)
            {
                myChart.SetBarValue(GetLayerID(1), myChartDetails[myChartNo].myBarLayer1_Data.Count - 1, (myKO1_value + myOffsetValue1));
                lblValue1._text = myChart.GetSelectedValue(1).ToString("0.#") + " " + Unit1;
                if (myLayerType != LAYOUT_TYPE.LAYER_1)
                {
                    myChart.SetBarValue(GetLayerID(2), myChartDetails[myChartNo].myBarLayer2_Data.Count - 1, myKO2_value + myOffsetValue2);
                    lblValue2._text = myChart.GetSelectedValue(2).ToString("0.#") + " " + Unit2;
                }
                lblTimestamp._text = myChart.GetSelectedTimestamp();
                try
                {
                    // With automatic scaling, the scale is recomputed after the newest bar
                    // changed; exceptions from this are swallowed.
                    if (MaxValue1 == 0)
                    {
                        myChart.SetMaxValue(myNeed2YAxis);
                    }
                }
                catch
                { }
            }
        }

        /// <summary>
        /// Pushes the computed statistics to the panel, series 2 only in LAYER_BOTH. It needs
        /// statisticInfo, which show creates when UseStatisticInfo is set.
        /// </summary>
        private void UpdateStatistic()
        {
            statisticInfo.MinValue1 = min1;
            statisticInfo.MaxValue1 = max1;
            statisticInfo.AverageValue1 = average1;
            if (myLayerType == LAYOUT_TYPE.LAYER_BOTH)
            {
                statisticInfo.MinValue2 = min2;
                statisticInfo.MaxValue2 = max2;
                statisticInfo.AverageValue2 = average2;
            }
        }

        /// <summary>
        /// Moves the selection one bar back. The left button stays active while SetSelectedBar
        /// returns true, and the right button is enabled because a later bar now exists. Errors are
        /// logged.
        /// </summary>
        private void onClickLeft()
        {
            try
            {
                btnRight._active = true;
                btnLeft._active = myChart.SetSelectedBar(LayerType, myChart.SelectedBar - 1);
                DrawValue();
            }
            catch (Exception ex)
            {
                CLog.logError("BAR-CHART", ex);
            }
        }

        private void onClickRight()
        {
            try
            {
                btnLeft._active = true;
                btnRight._active = myChart.SetSelectedBar(LayerType, myChart.SelectedBar + 1);
                DrawValue();
            }
            catch (Exception ex)
            {
                CLog.logError("BAR-CHART", ex);
            }
        }

        /// <summary>
        /// Switches to the previous range; the left arrow stays available while the index is above
        /// 0. Errors from ReDrawChart are logged after the index has already changed.
        /// </summary>
        private void onPrevChart()
        {
            try
            {
                myChartNo--;
                myChartSelect._leftActive = myChartNo > 0;
                myChartSelect._rightActive = true;
                ReDrawChart(myChartNo);
            }
            catch (Exception ex)
            {
                CLog.logError("BAR-CHART", ex);
            }
        }

        /// <summary>
        /// Switches to the next range; the right arrow stays available while another range follows.
        /// Example with 3 ranges: moving from index 1 to 2 disables the right arrow.
        /// </summary>
        private void onNextChart()
        {
            try
            {
                myChartNo++;
                myChartSelect._rightActive = myChartDetails.Count - 1 > myChartNo;
                myChartSelect._leftActive = true;
                ReDrawChart(myChartNo);
            }
            catch (Exception ex)
            {
                CLog.logError("BAR-CHART",ex);
            }
        }

        /// <summary>
        /// Rebuilds myChartDetails from every design range, using the four current flags. The
        /// result depends only on those flags, so each rebuild reflects every flag set so far. IDs
        /// other than the four known ones are never included.
        /// </summary>
        private void SetEnableChart(string _id, bool value)
        {
            myChartDetails.Clear();
            foreach (ChartDetailData dt in myChartDetailsAll)
            {
                switch (dt.ID)
                {
                    case "24h":
                        if (!EnableChart_24h)
                        {
                            // continue moves on to the next entry without adding this one.
                            continue;
                        }
                        myChartDetails.Add(dt); 
                        break;
                    case "7d":
                        if (!EnableChart_7d)
                        {
                            continue;
                        }
                        myChartDetails.Add(dt); 
                        break;
                    case "28d":
                        if (!EnableChart_28d)
                        {
                            continue;
                        }
                        myChartDetails.Add(dt); 
                        break;
                    case "52w":
                        if (!EnableChart_52w)
                        {
                            continue;
                        }
                        myChartDetails.Add(dt);
                        break;
                }
            }
        }

        /// <summary>
        /// Timer-driven redraw on the UI thread, skipped once Stop has run.
        /// </summary>
        private void ReloadChart()
        {
            if (myStopped)
            {
                return;
            }
            CLog.logInfo("QUAD", "Reload BarChart (byTimer)");
            ReDrawChart(myChartNo);
        }

        /// <summary>
        /// Elapsed runs on a thread-pool thread, so the redraw is invoked synchronously through the
        /// Dispatcher, and errors are logged. The finally block restarts the timer unless the frame
        /// was stopped.
        /// </summary>
        private void onReloadTimer(object source, ElapsedEventArgs e)
        {
            try
            {
                try
                {
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new dlgReload(ReloadChart));
                }
                catch (Exception ex)
                {
                    CLog.logError("BAR-CHART", ex);
                }
            }
            finally
            {
                if (!myStopped)
                {
                    myReloadTimer.Start();
                }
            }
        }
    }
}

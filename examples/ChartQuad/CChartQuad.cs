// A quad plug-in: shows the bar chart (CBarChartFrame) of the archive and the tag that its project data names.
namespace ChartQuad
{
    using System.IO;
    using System.Windows.Controls;
    using System.Xml;

    using dalnetix;
    using dalnetix.UI.Frame;
    using dalnetix.UI.Module;

    public class CChartQuad : IQuadContent
    {
        #region Fields

        private int myId;

        private string myTitle;

        private byte[] myProjectData;

        private CTextData myLabelData;

        private CTextData myValueData;

        private Canvas myCanvas;

        private CBarChartFrame myFrame;

        #endregion

        #region IQuadContent

        public int _id
        {
            get
            {
                return this.myId;
            }
        }

        public string _title
        {
            get
            {
                return this.myTitle;
            }
        }

        public void init(int _id, string _title)
        {
            this.myId = _id;
            this.myTitle = _title;
        }

        // Design of the plug-in class (the design file of its class in the plug-in list):
        //   <chartquad>
        //     <label left="230" top="415" width="160" height="55" size="18" align="right" />
        //     <value left="400" top="415" width="190" height="55" size="22" />
        //   </chartquad>
        // label: the series' name (the project's label1), value: the tag's current value; both CTextData.
        public void onDesignData(byte[] _data)
        {
            using (XmlReader xml = XmlReader.Create(new MemoryStream(_data)))
            {
                while (xml.Read())
                {
                    if (xml.NodeType != XmlNodeType.Element)
                    {
                        continue;
                    }

                    switch (xml.Name)
                    {
                        case "label":
                            this.myLabelData = new CTextData(xml);
                            break;
                        case "value":
                            this.myValueData = new CTextData(xml);
                            break;
                    }
                }
            }
        }

        // The project data is the chart's element as CBarChartFrame reads it
        // (name, archive1, co1, unit1, useStatistics, colorScheme, icon1, aggregation_series1, label1, ...).
        public void onProjectData(byte[] _data)
        {
            this.myProjectData = _data;
        }

        public void onUserDefData(byte[] _data)
        {
            CLog.logInfo(this.myTitle, "user data: " + _data.Length + " bytes");
        }

        public void run(Canvas _canvas)
        {
            this.myCanvas = _canvas;

            XmlReader project = (this.myProjectData != null) ? XmlReader.Create(new MemoryStream(this.myProjectData)) : null;
            this.myFrame = new CBarChartFrame(project, LAYOUT_TYPE.LAYER_1, true);
            this.myFrame.Title = this.myFrame.ChartName;
            this.myFrame.Controller = new CFrameController();
        }

        public void show(int _pos)
        {
            this.clear();

            this.myFrame.Start();
            this.myCanvas.Children.Add(this.myFrame);
            this.myFrame.show();

            CFrameController controller = this.myFrame.Controller;
            controller.ValueLabel[0] = CText.create(this.myLabelData, this.myFrame);
            controller.ValueString[0] = CText.create(this.myValueData, this.myFrame);
            controller.ValueString[0]._text = CTranslate.translate("#chartquad.novalue");
        }

        public void clear()
        {
            if (this.myFrame.Parent != null)
            {
                this.myFrame.Controller.ValueLabel[0].clear();
                this.myFrame.Controller.ValueString[0].clear();
                this.myFrame.Stop();
                this.myCanvas.Children.Remove(this.myFrame);
            }
        }

        public void onBroadcast(string _msg, string _value)
        {
            CLog.logInfo(this.myTitle, "broadcast " + _msg + " = " + _value);
        }

        // the chart has no popup or input of its own that an action could leave open
        public void onAbortAction()
        {
            CLog.logInfo(this.myTitle, "abort action");
        }

        public void onHaltPlugin()
        {
            this.clear();
        }

        public void onSetConfigState(bool _state)
        {
            CLog.logInfo(this.myTitle, "config state " + _state);
        }

        #endregion
    }
}

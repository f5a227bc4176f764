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

            int.TryParse(_xml.GetAttribute("count"), out count);
            int.TryParse(_xml.GetAttribute("left"), out left);
            int.TryParse(_xml.GetAttribute("top"), out top);

            double.TryParse(_xml.GetAttribute("width"), out width);
            double.TryParse(_xml.GetAttribute("height"), out height);

            icoNameMin = _xml.GetAttribute("ico_min");
            icoNameMax = _xml.GetAttribute("ico_max");
            icoNameAverage = _xml.GetAttribute("ico_average");

            while (_xml.Read())
            {
                var tNodeType = _xml.NodeType;

                switch (tNodeType)
                {
                    case XmlNodeType.Element:
                        switch (_xml.Name)
                        {
                            case "ico":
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
}

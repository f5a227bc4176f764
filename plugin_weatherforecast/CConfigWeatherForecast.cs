/*
 * Holds the weather forecast plugin's settings: a portal ID, an update interval, a temperature
 * unit, a wind speed unit and an icon set. The three small classes wrap the choice values so that
 * list fields can show a label while the settings keep a separate stored form. Init must run
 * first: it fills the choice lists, selects the first entry of each as the default and builds the
 * grid fields that OnSelectNode later hands out. LoadFromArray and SaveToArray move the settings
 * to and from a single XML root element. The root element's attributes carry the settings along
 * with two constant addresses.
 */
using System;
using de.oblavio_ha.config_framework;
using System.IO;
using System.Collections.Generic;
using System.Xml;

namespace plugin_weatherforecast
{

    /// <summary>
    /// Pairs a display label with an interval in minutes. ToString gives the label shown in a list,
    /// and GetInterval gives the minutes as text for storage.
    /// </summary>
    public class CComboInterval
    {
        #region c'tors

        /// <summary>
        /// Sets only the label, so _minutes keeps its default of 60 whatever text is given.
        /// </summary>
        public CComboInterval(string _val)
        {
            _interval = _val;
        }

        /// <summary>
        /// Maps known minute values to labels, for example 360 gives "6 h". For any value not in
        /// the switch, _interval keeps its default "1 h" while _minutes holds the given number.
        /// Zero gets a translated label.
        /// </summary>
        public CComboInterval(int _val)
        {
            _minutes = _val;
            
            switch (_val)
            {
                case 0: _interval = CQConfig.FW.Translate("#1-3_interval_off");    break;
                case 30: _interval = "30 min";                          break;
                case 60: _interval = "1 h";                             break;
                case 120: _interval = "2 h";                            break;
                case 360: _interval = "6 h";                            break;
                case 720: _interval = "12 h";                           break;
                case 1440: _interval = "24 h";                          break;
            }
        }

        #endregion


        #region public methods

        public override string ToString()
        {
            return _interval;
        }

        /// <summary>
        /// Returns the stored minutes, not the label: an instance built from 720 shows "12 h" but
        /// returns "12". This is the form SaveToArray writes and LoadFromArray parses back.
        /// </summary>
        public string GetInterval()
        {
            return _minutes.ToString();
        }

        #endregion


        #region private members

        private string _interval = "1 h";
        private int _minutes = 60;

        #endregion
    }
    

    /// <summary>
    /// Wraps a unit symbol. The same text serves as the displayed label and as the stored value.
    /// </summary>
    public class CComboUnit
    {
        #region c'tors

        public CComboUnit(string _val)
        {
            _unit = _val;
        }

        #endregion


        #region public methods

        public override string ToString()
        {
            return _unit;
        }

        #endregion


        #region private members

        private string _unit;

        #endregion
    }

    /// <summary>
    /// Wraps an icon set key. Name is what gets stored, while ToString gives a translated label.
    /// </summary>
    public class CComboIconSet
    {
        #region c'tors

        public CComboIconSet(string name)
        {
            this.name = name;
        }

        #endregion


        #region public members

        public string Name
        {
            get { return name; }
        }

        #endregion


        #region public methods

        /// <summary>
        /// Builds the translation key from a fixed prefix, an underscore and the name, so "s2"
        /// looks up "#1-3_iconSet_s2".
        /// </summary>
        public override string ToString()
        {
            return CQConfig.FW.Translate("#1-3_iconSet" + "_" + name);
        }

        #endregion


        #region private members

        private string name;

        #endregion
    }


    public class CConfigWeatherForecast: IPlugin
    {
        #region c'tors

        public CConfigWeatherForecast()
        {
        }

        #endregion


        #region private members

        private const string server = "http://homeserver.example/dienste/wetter.xml";
        private const string portalUrl = "http://registrierung.example/wetter";

        /// <summary>
        /// Each initial capacity equals the number of entries Init adds to that list.
        /// </summary>
        private List<CComboInterval> intervals = new List<CComboInterval>(7);
        private List<CComboUnit> temperatureUnits = new List<CComboUnit>(2);
        private List<CComboUnit> windSpeedUnits = new List<CComboUnit>(5);
        private List<CComboIconSet> iconSets = new List<CComboIconSet>(2);

        private CPluginImageManager _ImageManager = null;

        /// <summary>
        /// These hold the current selections. They stay null until Init or LoadFromArray sets them.
        /// </summary>
        private CComboInterval interval;
        private CComboUnit temperatureUnit;
        private CComboUnit windSpeedUnit;
        private CComboIconSet iconSet;

        /// <summary>
        /// These grid fields are created only in Init, so OnSelectNode adds null entries if Init
        /// has not run.
        /// </summary>
        private CGridFieldList intervalField;
        private CGridFieldList temperatureUnitField;
        private CGridFieldList windSpeedUnitField;
        private CGridFieldList iconSetsField;

        #endregion
        

        #region IPlugin Member

        public CComboInterval Interval
        {
            get { return interval; }
            set { interval = value; }
        }

        public CComboUnit TemperatureUnit
        {
            get { return temperatureUnit; }
            set { temperatureUnit = value; }
        }
            
        public CComboUnit WindSpeedUnit
        {
            get { return windSpeedUnit; }
            set { windSpeedUnit = value; }
        }

        public CComboIconSet IconSet
        {
            get { return iconSet; }
            set { iconSet = value; }
        }

        private string portalID;
        public string PortalID
        {
            get { return portalID; }
            set { portalID = value; }
        }

        /// <summary>
        /// Fills each choice list in the order it will be shown, then selects the first entry of
        /// each as the default: interval off, °C, km/h and "s1". After that it builds one list
        /// field per setting, with IDs 301 to 304. Each field gets this object and the name of one
        /// of its properties as a string. Any exception is logged and not rethrown, which can leave
        /// later fields unset.
        /// </summary>
        public void Init(string _defaultLang, XmlReader _configXml, CPluginImageManager _images)
        {
            try
            {
                _ImageManager = _images;
                
                intervals.Add(new CComboInterval(0));
                intervals.Add(new CComboInterval(30));
                intervals.Add(new CComboInterval(60));
                intervals.Add(new CComboInterval(120));
                intervals.Add(new CComboInterval(360));
                intervals.Add(new CComboInterval(720));
                intervals.Add(new CComboInterval(1440));

                temperatureUnits.Add(new CComboUnit("°C"));
                temperatureUnits.Add(new CComboUnit("°F"));

                windSpeedUnits.Add(new CComboUnit("km/h"));
                windSpeedUnits.Add(new CComboUnit("mph"));
                windSpeedUnits.Add(new CComboUnit("Bft"));
                windSpeedUnits.Add(new CComboUnit("m/s"));
                windSpeedUnits.Add(new CComboUnit("kn"));

                iconSets.Add(new CComboIconSet("s1"));
                iconSets.Add(new CComboIconSet("s2"));

                interval = intervals[0];
                temperatureUnit = temperatureUnits[0];
                windSpeedUnit = windSpeedUnits[0];
                iconSet = iconSets[0];


                intervalField = new CGridFieldList(301, CQConfig.FW.Translate("#1-3_interval"), CQConfig.FW.Translate("#1-3_interval_info"), intervals.ToArray(), this, "Interval");
                temperatureUnitField = new CGridFieldList(302, CQConfig.FW.Translate("#1-3_temperatureUnit"), CQConfig.FW.Translate("#1-3_temperatureUnit_info"), temperatureUnits.ToArray(), this, "TemperatureUnit");
                windSpeedUnitField = new CGridFieldList(303, CQConfig.FW.Translate("#1-3_windSpeedUnit"), CQConfig.FW.Translate("#1-3_windSpeedUnit_info"), windSpeedUnits.ToArray(), this, "WindSpeedUnit");
                iconSetsField = new CGridFieldList(304, CQConfig.FW.Translate("#1-3_iconSet"), CQConfig.FW.Translate("#1-3_iconSet_info"), iconSets.ToArray(), this, "IconSet");

            }
            catch (Exception ex)
            {
                CQConfig.FW.LogError("Init: " + ex.Message);
            }
        }

        /// <summary>
        /// Adds the text field for the portal ID (ID 300) ahead of the four list fields that Init
        /// built. The fields appear in the order they are added.
        /// </summary>
        public void OnSelectNode(CGridFields _fields)
        {
            _fields.Fields.Add(new CGridFieldStandard(300, CQConfig.FW.Translate("#1-3_portalID"), CQConfig.FW.Translate("#1-3_portalID_info"), this, "PortalID"));
            _fields.Fields.Add(intervalField);
            _fields.Fields.Add(temperatureUnitField);
            _fields.Fields.Add(windSpeedUnitField);
            _fields.Fields.Add(iconSetsField);
        }

        public void OnItemChanged(CHsBase _item, ItemChangedTypes _type)
        {
        }

        /// <summary>
        /// Returns an empty list with sorting turned off. The child methods below also report no
        /// children and refuse to create, delete or move them.
        /// </summary>
        public CPluginListItems GetChilds()
        {
            CPluginListItems lst = new CPluginListItems();
            lst.Sort = false;
            return lst;
        }

        public void OnSelectChild(CPluginListItem _child, CGridFields _fields)
        {
        }

        public CPluginListItem CreateChild()
        {
            return null;
        }

        public bool DeleteChild(CPluginListItem _child)
        {
            return false;
        }

        public void GetLinks(ref List<CPluginLink> _lst)
        {
        }

        /// <summary>
        /// A null array leaves every setting unchanged. Otherwise each setting is replaced by a new
        /// instance built from the root element's attributes.
        /// </summary>
        public void LoadFromArray(byte[] _data)
        {
            if (_data != null)
            {
                try
                {
                    using (XmlReader xmlReader = XmlReader.Create(new MemoryStream(_data)))
                    {
                        // Moves past any declaration to the root element, so GetAttribute reads
                        // that element's attributes.
                        xmlReader.MoveToContent();
                        PortalID = xmlReader.GetAttribute("portalID");

                        int minutes = 0;
                        // If the attribute is missing or not a number, TryParse leaves minutes at
                        // 0, so the interval becomes the "off" entry.
                        int.TryParse(xmlReader.GetAttribute("interval"), out minutes);
                        Interval = new CComboInterval(minutes);

                        // A missing attribute falls back to the same default that Init selects.
                        string val = xmlReader.GetAttribute("temperatureUnit");
                        TemperatureUnit = new CComboUnit(val ?? "°C");

                        val = xmlReader.GetAttribute("windSpeedUnit");
                        WindSpeedUnit = new CComboUnit(val ?? "km/h");

                        val = xmlReader.GetAttribute("iconSet");
                        IconSet = new CComboIconSet(val ?? "s1");
                    }
                }
                catch (Exception ex)
                {
                    CQConfig.FW.LogError("LoadFromArray: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Writes one "project" element whose attributes hold the two constant addresses and the
        /// current settings. The interval is written as minutes and the icon set as its key. If a
        /// selection is null, for example before Init or a load, the exception is caught and _data
        /// is set to null.
        /// </summary>
        public void SaveToArray(out byte[] _data)
        {
            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    using (XmlWriter writer = XmlWriter.Create(ms))
                    {
                        writer.WriteStartElement("project");
                        writer.WriteAttributeString("server", server);
                        writer.WriteAttributeString("portalUrl", portalUrl);
                        writer.WriteAttributeString("portalID", PortalID);
                        writer.WriteAttributeString("interval", Interval.GetInterval());
                        writer.WriteAttributeString("temperatureUnit", TemperatureUnit.ToString());
                        writer.WriteAttributeString("windSpeedUnit", WindSpeedUnit.ToString());
                        writer.WriteAttributeString("iconSet", IconSet.Name);

                        writer.WriteEndElement();
                        writer.Flush();
                    }

                    // The bytes are taken only after the writer's using block has ended, so all
                    // written output is already in the stream.
                    _data = ms.ToArray();
                }
            }
            catch (Exception ex)
            {
                CQConfig.FW.LogError("SaveToArray: " + ex.Message);
                _data = null;
            }
        }

        /// <summary>
        /// Always reports the settings as valid and adds no error items.
        /// </summary>
        public bool Validate(ref List<CPluginErrorItem> _lst)
        {
            return true;
        }

        public void Free()
        {
        }

        public bool CanAddChilds()
        {
            return false;
        }

        public bool CanDeleteChilds()
        {
            return false;
        }

        public bool CanMoveChilds()
        {
            return false;
        }

        public void MoveChildUp(CPluginListItem _child)
        {
        }

        public void MoveChildDown(CPluginListItem _child)
        {
        }

        public void OnGridChanged()
        {
        }

        /// <summary>
        /// Returns a fixed relative path to the plugin's help page.
        /// </summary>
        public string GetHelpTopic()
        {
            return "html/index.htm";
        }

        /// <summary>
        /// Always rejects drops, and the two drop handlers below do nothing.
        /// </summary>
        public bool CanDrop(DragDropDestination _destination, CHsBase _item, int _fieldID)
        {
            return false;
        }

        public void DropOverGrid(CHsBase _item, int _fieldID)
        {
        }

        public CPluginListItem DropOverList(CHsBase _item)
        {
            return null;
        }

        #endregion
    }
}

/*
 * Holds a numeric and a text value for one tag, identified by the id from its project data. Every
 * change runs the registered listeners and then reports the tag's id and both current values to
 * CTags._item.onTagChanged. This applies whether the value is set, copied, toggled, stepped or
 * arrives through setValueFromHS.
 */
using System.Xml;
using System.Collections.Generic;

using dalnetix;

namespace Selsatia
{
    class CTagItem
    {
        int myId;

        double myNumValue;
        string myTextValue;

        List<DelegateOnValueChanged> myEventList;

        /// <summary>
        /// Value of the optional "ko" attribute from project data; 0 when absent.
        /// </summary>
        int myKO = 0;
        internal int _ko
        {
            get { return myKO; }
        }

        public CTagItem()
        {
            myEventList = new List<DelegateOnValueChanged>();
        }

        internal int _id { get { return myId; } }
        internal double _numValue { get { return myNumValue; } }
        internal string _textValue { get { return myTextValue; } }

        delegate void DelegateOnValueChanged();

        public void onProjectData(XmlReader _xml)
        {
            // A missing id attribute makes int.Parse throw, and the exception is not caught here.
            myId = int.Parse(_xml.GetAttribute("id"));

            string xml_ko = _xml.GetAttribute("ko");
            if (xml_ko != null)
            {
                myKO = int.Parse(xml_ko);
            }
        }

        /// <summary>
        /// Example: from 0, toggleValue(5) sets 5. A second toggleValue(5), or any call while the
        /// value is nonzero, sets 0.
        /// </summary>
        public void toggleValue(double _value)
        {
            if (myNumValue != 0)
            {
                myNumValue = 0;
            }
            else
            {
                myNumValue = _value;
            }
            sendValueChanged(false, false);
        }

        /// <summary>
        /// Exceptions from listeners or from the tag report are swallowed here, unlike in setValue.
        /// </summary>
        public void setValueFromHS(string _value)
        {
            try
            {
                myTextValue = _value;
                sendValueChanged(true, true);
            }
            catch
            {
            }
        }

        public void setValueFromHS(double _value)
        {
            try
            {
                myNumValue = _value;
                sendValueChanged(false, true);
            }
            catch
            {
            }
        }


        /// <summary>
        /// Copies only the numeric value. A null tag changes nothing and sends no report.
        /// </summary>
        public void copyValue(CTagItem _tag)
        {
            if (_tag != null)
            {
                myNumValue = _tag._numValue;
                sendValueChanged(false, false);
            }
        }

        public void setValue(double _value)
        {
            myNumValue = _value;
            sendValueChanged(false, false);
        }

        public void setValue(string _value)
        {
            myTextValue = _value;

            sendValueChanged(true, false);
        }

        /// <summary>
        /// Adds, then clamps at the upper border: 8 stepped up by 5 with border 10 gives 10.
        /// </summary>
        public void stepUp(double _value, double _border)
        {
            myNumValue += _value;
            if (myNumValue > _border)
            {
                myNumValue = _border;
            }
            sendValueChanged(false, false);
        }

        /// <summary>
        /// Subtracts, then clamps at the lower border: 3 stepped down by 5 with border 0 gives 0.
        /// </summary>
        public void stepDown(double _value, double _border)
        {
            myNumValue -= _value;

            if (myNumValue < _border)
            {
                myNumValue = _border;
            }
            sendValueChanged(false, false);
        }

        private void sendValueChanged(bool _asText, bool _fromHS)
        {
            foreach (DelegateOnValueChanged onValueChanged in myEventList)
            {
                onValueChanged();
            }
            CTags._item.onTagChanged(myId, myNumValue, myTextValue);
        }
    }
}

/*
 * Builds clickable buttons from XML layout. CButtonData reads position, size, up/down/inactive
 * icon names and text colours from an element and its btn_text child, and CButton turns that data
 * into a transparent canvas holding an icon and optional text. A button is made by create or the
 * constructor, and then run adds it to a parent canvas and stores the click callback, optionally
 * with a repeat timer. Mouse handlers set a pressed flag that, together with the active flag,
 * picks the icon and text colour shown by showState. clear stops the button, drops the callback
 * and detaches it from its canvas.
 */
namespace dalnetix
{
    using System;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Threading;
    using System.Xml;

    using dalnetix.UI.Extension;

    /// <summary>
    /// Holds the parsed values of one button element; position and size stay as raw attribute
    /// strings and are parsed only when a CButton is built.
    /// </summary>
    public class CButtonData
    {
        #region Fields

        /// <summary>
        /// Raw attribute text, null when the attribute is absent; CButton turns a null or
        /// non-numeric value into 0.
        /// </summary>
        internal string myLeft;

        internal string myTop;

        internal string myWidth;

        internal string myHeight;

        internal CIconVectorData iconUpData = null;

        internal CTextData textData = null;

        /// <summary>
        /// White unless btn_text gives a color attribute.
        /// </summary>
        internal Color txtColorActive = Color.FromRgb(255, 255, 255);

        /// <summary>
        /// Replaced by the active colour when btn_text has no color_inactive attribute.
        /// </summary>
        internal Color txtColorInactive = Color.FromRgb(255, 255, 255);

        internal CIconVectorData iconDownData = null;

        internal CIconVectorData iconInactiveData = null;

        #endregion

        #region Constructors

        /// <summary>
        /// Expects the reader positioned on the button element; on return the reader has consumed
        /// that element's children (see loadXmlData).
        /// </summary>
        public CButtonData(XmlReader _xml)
        {
            this.loadXmlData(_xml);
        }

        /// <summary>
        /// These set-only properties override the icon names read from XML; a null or empty value
        /// leaves the current icon data in place rather than clearing it.
        /// </summary>
        public string _upIcon
        {
            set
            {
                if ((value != null) && (value.Length > 0))
                {
                    this.iconUpData = new CIconVectorData();
                    this.iconUpData._icon = value;
                }
            }
        }

        public string _downIcon
        {
            set
            {
                if ((value != null) && (value.Length > 0))
                {
                    this.iconDownData = new CIconVectorData();
                    this.iconDownData._icon = value;
                }
            }
        }

        public string _inactiveIcon
        {
            set
            {
                if ((value != null) && (value.Length > 0))
                {
                    this.iconInactiveData = new CIconVectorData();
                    this.iconInactiveData._icon = value;
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Reads the attributes of the current element, then, unless the element is self-closing,
        /// reads forward to the end tag of the same name, leaving the caller's reader on that end
        /// tag. Only btn_text children are used; any other child element is passed over.
        /// </summary>
        private void loadXmlData(XmlReader _xml)
        {
            this.myLeft = _xml.GetAttribute("left");
            this.myTop = _xml.GetAttribute("top");
            this.myWidth = _xml.GetAttribute("width");
            this.myHeight = _xml.GetAttribute("height");

            // An empty ico_* attribute is treated like a missing one, so that icon data stays
            // null.
            string temp = _xml.GetAttribute("ico_up");
            if ((temp != null) && (temp.Length > 0))
            {
                this.iconUpData = new CIconVectorData();
                this.iconUpData._icon = temp;
            }

            temp = _xml.GetAttribute("ico_down");
            if ((temp != null) && (temp.Length > 0))
            {
                this.iconDownData = new CIconVectorData();
                this.iconDownData._icon = temp;
            }

            temp = _xml.GetAttribute("ico_inactive");
            if ((temp != null) && (temp.Length > 0))
            {
                this.iconInactiveData = new CIconVectorData();
                this.iconInactiveData._icon = temp;
            }

            //--- If node is empty, no need to loop on child
            if (!_xml.IsEmptyElement)
            {
                //--- Store node name
                string myName = _xml.Name;

                while (_xml.Read())
                {
                    if (_xml.NodeType == XmlNodeType.EndElement && _xml.Name == myName)
                        //--- If we reach end node we can return
                        return;

                    if (_xml.NodeType == XmlNodeType.Element)
                    {
                        switch (_xml.Name)
                        {
                            case "btn_text":
                                // The active colour is read first so the fallback below copies the
                                // value just parsed; for example, color given without
                                // color_inactive yields the same colour in both states.
                                temp = _xml.GetAttribute("color");
                                if (temp != null)
                                {
                                    this.txtColorActive = CTools.String2Color(temp);
                                }

                                temp = _xml.GetAttribute("color_inactive");
                                if (temp != null)
                                {
                                    this.txtColorInactive = CTools.String2Color(temp);
                                }
                                else
                                {
                                    this.txtColorInactive = this.txtColorActive;
                                }

                                // CTextData reads the text layout while the reader still sits on
                                // btn_text.
                                this.textData = new CTextData(_xml);
                                break;
                        }
                    }
                }
            }
        }

        #endregion
    }

    // A button of the design (CButtonData): the up icon, the down icon while pressed, the inactive icon and text
    // colour while not active (an inactive button does not click). It clicks when released over it, or, run as a
    // repeat button, when pressed and then again while it stays pressed.
    public class CButton : Canvas
    {
        #region Fields

        /// <summary>
        /// Milliseconds from a press to the first repeated click; later repeated clicks come every
        /// repeatInterval.
        /// </summary>
        private const int repeatDelay = 500;

        /// <summary>
        /// Holding a repeat button for just over a second clicks at about 0, 500, 600, 700, 800,
        /// 900 and 1000 ms.
        /// </summary>
        private const int repeatInterval = 100;

        private CButtonData myData;

        private Canvas myCanvas = null;

        private CIconVector myIcon;

        private CText myText;

        /// <summary>
        /// Current icon names; they start from the data and are replaced by SetIcons.
        /// </summary>
        private string myUpIcon;

        private string myDownIcon;

        private string myInactiveIcon;

        /// <summary>
        /// Null until run and again after clear, so clicks in those states do nothing.
        /// </summary>
        private CQuadSubControl.DelegateOnClick myOnClick = null;

        /// <summary>
        /// Non-null only for a repeat button; its presence switches the mouse handlers between
        /// click-on-release and click-on-press-then-repeat.
        /// </summary>
        private DispatcherTimer myRepeatTimer = null;

        /// <summary>
        /// When false, presses are ignored and the inactive icon and colour are shown.
        /// </summary>
        private bool myActive = true;

        /// <summary>
        /// Set by a press on an active button and cleared by release, which is called by mouse up,
        /// mouse leave, deactivation, a repeat tick on a released button, and clear.
        /// </summary>
        private bool myPressed = false;

        #endregion

        #region Constructors

        public CButton(CButtonData _data)
        {
            // int.TryParse leaves 0 when the string is null or not a whole number, so a missing
            // width attribute gives a zero-width button.
            int left, top, width, height;
            int.TryParse(_data.myLeft, out left);
            int.TryParse(_data.myTop, out top);
            int.TryParse(_data.myWidth, out width);
            int.TryParse(_data.myHeight, out height);

            this.myData = _data;
            this.Left(left);
            this.Top(top);
            this.Width = width;
            this.Height = height;
            // A transparent background, unlike a null one, lets the whole rectangle receive mouse
            // events, including areas the icon does not cover.
            this.Background = Brushes.Transparent;

            this.myUpIcon = (_data.iconUpData != null) ? _data.iconUpData._icon : null;
            this.myDownIcon = (_data.iconDownData != null) ? _data.iconDownData._icon : null;
            this.myInactiveIcon = (_data.iconInactiveData != null) ? _data.iconInactiveData._icon : null;

            // The icon starts with the up icon name; showState at the end of the constructor
            // switches it if needed.
            this.myIcon = CIconVector.create(this.myUpIcon, width, height, this);
            this.myText = CText.create(_data.textData, this);

            // Handlers are attached here, but a click reaches a callback only after run stores
            // one.
            this.MouseLeftButtonDown += this.onMouseDown;
            this.MouseLeftButtonUp += this.onMouseUp;
            this.MouseLeave += this.onMouseLeave;

            this.showState();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Deactivating also releases a held press and stops repeating, so a button turned off
        /// mid-press neither clicks on mouse up nor keeps ticking.
        /// </summary>
        public bool _active
        {
            get
            {
                return this.myActive;
            }
            set
            {
                this.myActive = value;
                if (!value)
                {
                    this.release();
                }

                this.showState();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns null for null data, so a button absent from the XML yields no control and
        /// callers must check the result.
        /// </summary>
        public static CButton create(CButtonData _data, Canvas _canvas, CQuadSubControl.DelegateOnClick _onClick)
        {
            if (_data == null)
            {
                return null;
            }

            CButton button = new CButton(_data);
            button.run(_canvas, _onClick);
            return button;
        }

        public void run(Canvas _canvas, CQuadSubControl.DelegateOnClick _onClick)
        {
            this.run(_canvas, _onClick, false);
        }

        // _repeat: a repeat button (e.g. stepping through the bars of a chart).
        public void run(Canvas _canvas, CQuadSubControl.DelegateOnClick _onClick, bool _repeat)
        {
            this.myOnClick = _onClick;

            if (_repeat)
            {
                // The timer is created stopped; onMouseDown sets its interval and starts it.
                this.myRepeatTimer = new DispatcherTimer();
                this.myRepeatTimer.Tick += this.onRepeat;
            }

            this.myCanvas = _canvas;
            this.myCanvas.Children.Add(this);
        }

        public void clear()
        {
            // Stops any repeat timer before the callback is dropped and the button detached.
            this.release();
            this.myOnClick = null;

            if (this.myCanvas != null)
            {
                this.myCanvas.Children.Remove(this);
                this.myCanvas = null;
            }
        }

        // _icons: "up[;down[;inactive]]" icon names; a missing down or inactive icon shows the up icon.
        public void SetIcons(string _icons)
        {
            // For example, "a;;c" gives a down name of "" rather than null, and showState then
            // uses the empty name instead of falling back to the up icon.
            string[] names = _icons.Split(';');
            this.myUpIcon = names[0];
            this.myDownIcon = (names.Length > 1) ? names[1] : null;
            this.myInactiveIcon = (names.Length > 2) ? names[2] : null;

            this.showState();
        }

        /// <summary>
        /// Picks the inactive icon when inactive and one is named, otherwise the down icon while
        /// pressed and one is named, otherwise the up icon. The text colour depends only on the
        /// active flag.
        /// </summary>
        private void showState()
        {
            string icon = this.myUpIcon;
            if (!this.myActive && this.myInactiveIcon != null)
            {
                icon = this.myInactiveIcon;
            }
            else if (this.myPressed && this.myDownIcon != null)
            {
                icon = this.myDownIcon;
            }

            this.myIcon._icon = icon;

            if (this.myText != null)
            {
                this.myText._fontColor = this.myActive ? this.myData.txtColorActive : this.myData.txtColorInactive;
            }
        }

        private void click()
        {
            if (this.myOnClick != null)
            {
                this.myOnClick();
            }
        }

        private void release()
        {
            this.myPressed = false;

            if (this.myRepeatTimer != null)
            {
                this.myRepeatTimer.Stop();
            }
        }

        private void onMouseDown(object _sender, MouseButtonEventArgs _args)
        {
            if (this.myActive)
            {
                // A repeat button clicks right away on press and then from the timer; a plain
                // button only marks the press and waits for mouse up.
                this.myPressed = true;
                this.showState();

                if (this.myRepeatTimer != null)
                {
                    // The first tick is delayed by repeatDelay; onRepeat shortens the interval
                    // after it.
                    this.myRepeatTimer.Interval = TimeSpan.FromMilliseconds(repeatDelay);
                    this.myRepeatTimer.Start();
                    this.click();
                }
            }
        }

        private void onMouseUp(object _sender, MouseButtonEventArgs _args)
        {
            // Only a press that started on this button and was not cancelled by leaving counts, so
            // pressing elsewhere and releasing here does nothing.
            if (this.myPressed)
            {
                this.release();
                this.showState();

                // Repeat buttons already clicked on press, so they do not click again on release.
                if (this.myRepeatTimer == null)
                {
                    this.click();
                }
            }
        }

        private void onMouseLeave(object _sender, MouseEventArgs _args)
        {
            // Dragging off the button cancels the press, so a plain button then gives no click on
            // mouse up.
            this.release();
            this.showState();
        }

        private void onRepeat(object _sender, EventArgs _args)
        {
            // Both flags are checked because a tick can arrive after the state changed; in that
            // case the timer is stopped instead.
            if (this.myPressed && this.myActive)
            {
                // From the first tick on, repeats come every repeatInterval.
                this.myRepeatTimer.Interval = TimeSpan.FromMilliseconds(repeatInterval);
                this.click();
            }
            else
            {
                this.release();
            }
        }

        #endregion
    }
}

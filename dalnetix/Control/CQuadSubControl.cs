/*
 * Lays out a composite control on a canvas: a background icon, left and right buttons, a text and
 * up to two action buttons, all described by a CQuadSubControlData. The data comes either from the
 * constructor argument or from a static default that loadDefaultData must fill before the
 * parameterless constructor runs. run creates the children and wires the caller's callbacks
 * through private handlers, and clear removes the children, callbacks and data again. Properties
 * then switch buttons on and off, and the private Shrink/Expand helpers recompute background and
 * text bounds from the data so they leave room for the buttons shown.
 */
namespace dalnetix
{
    using System.Xml;

    using dalnetix.UI.Extension;

    using System.Windows.Controls;

    public class CQuadSubControl : Canvas
    {
        /// <summary>
        /// Callback type for button clicks, also used by CButton.
        /// </summary>
        public delegate void DelegateOnClick();

        /// <summary>
        /// Shared by every instance built with the parameterless constructor; while it is null,
        /// that constructor throws when loadData reads its fields.
        /// </summary>
        static CQuadSubControlData defaultData = null;

        private CQuadSubControlData myData;

        /// <summary>
        /// Takes icon names in the "up;down;inactive" form passed to CButton.SetIcons; the action
        /// button must exist, which requires run to have been given an action callback.
        /// </summary>
        public string ActionButton1Icon
        {
            set
            {
                this.actionButton1.SetIcons(value);
            }
        }

        public string ActionButton2Icon
        {
            set
            {
                this.actionButton2.SetIcons(value);
            }
        }

        private CButton actionButton1;
        private CButton actionButton2;

        private CButton myBtnLeft;
        private CButton myBtnRight;

        private CIconVector myBgIcon;
        private CText myText;

        /// <summary>
        /// Caller callbacks; the buttons call the private handlers, which forward here, so clear
        /// can cut them off by nulling these fields.
        /// </summary>
        private DelegateOnClick myOnClickLeft;
        private DelegateOnClick myOnClickRight;
        private DelegateOnClick myOnClickAction1;
        private DelegateOnClick myOnClickAction2;

        /// <summary>
        /// Whether an action is wanted is judged from the callback, not from the button object; the
        /// layout helpers use this to decide which widths to subtract.
        /// </summary>
        private bool hasAction1
        {
            get
            {
                return myOnClickAction1 != null;
            }
        }

        private bool hasAction2
        {
            get
            {
                return myOnClickAction2 != null;
            }
        }

        public CQuadSubControl()
        {
            loadData(defaultData);
        }

        public CQuadSubControl(CQuadSubControlData _data)
        {
            loadData(_data);
        }

        /// <summary>
        /// Sizes and places this canvas from the data's own bounds; the data object is kept for
        /// later layout recalculations.
        /// </summary>
        private void loadData(CQuadSubControlData _data)
        {
            myData = _data;

            this.Left(myData.myLeft);
            this.Top(myData.myTop);
            this.Width(myData.myWidth);
            this.Height(myData.myHeight);
        }

        /// <summary>
        /// Replaces the static default for all later parameterless constructions; controls already
        /// built keep the data they were given.
        /// </summary>
        public static void loadDefaultData(XmlReader _xml)
        {
            defaultData = new CQuadSubControlData(_xml);
        }

        public void run(DelegateOnClick _onClickLeft, DelegateOnClick _onClickRight)
        {
            this.run(_onClickLeft, _onClickRight, null, null);
        }

        public void run(DelegateOnClick _onClickLeft, DelegateOnClick _onClickRight, DelegateOnClick _onClickAction1,
                        DelegateOnClick _onClickAction2)
        {
            // Any exception while building the children is logged and swallowed, leaving whichever
            // children were made before it.
            try
            {
                myOnClickLeft = _onClickLeft;
                myOnClickRight = _onClickRight;
                myOnClickAction1 = _onClickAction1;
                myOnClickAction2 = _onClickAction2;

                myBgIcon = CIconVector.create(myData.bgIconData, this);
                // CButton.create returns null for missing button data, so a layout without a right
                // button simply has none.
                myBtnLeft = CButton.create(myData.btnLeftData, this, this.onBtnLeftClick);
                myBtnRight = CButton.create(myData.btnRightData, this, this.onBtnRightClick);
                myText = CText.create(myData.textData, this);

                // Action buttons are built only when a callback was given, whatever the data
                // contains.
                if (hasAction1)
                {
                    this.actionButton1 = CButton.create(myData.ActionButton1Data, this, this.OnAction1);
                }

                if (hasAction2)
                {
                    this.actionButton2 = CButton.create(myData.ActionButton2Data, this, this.OnAction2);
                }

                // With any action button present, the text starts out narrowed.
                if (this.actionButton1 != null || this.actionButton2 != null)
                {
                    this.ShrinkText();
                }
            }
            catch (System.Exception ex)
            {
                CLog.logError(this.GetType().FullName, ex);
            }
        }

        /// <summary>
        /// Also drops the data, so a later run would only log an error; a new control is needed to
        /// rebuild.
        /// </summary>
        public void clear()
        {
            try
            {
                if (this.actionButton1 != null)
                {
                    this.actionButton1.clear();
                    this.actionButton1 = null;
                }

                if (this.actionButton2 != null)
                {
                    this.actionButton2.clear();
                    this.actionButton2 = null;
                }

                if (myBtnLeft != null)
                {
                    myBtnLeft.clear();
                    myBtnLeft = null;
                }

                if (myBtnRight != null)
                {
                    myBtnRight.clear();
                    myBtnRight = null;
                }

                if (myBgIcon != null)
                {
                    myBgIcon.clear();
                    myBgIcon = null;
                }

                if (myText != null)
                {
                    myText.clear();
                    myText = null;
                }

                myOnClickAction1 = null;
                myOnClickAction2 = null;
                myOnClickLeft = null;
                myOnClickRight = null;

                myData = null;
            }
            catch (System.Exception ex)
            {
                CLog.logError(this.GetType().FullName, ex);
            }
        }

        /// <summary>
        /// Has no effect until run has created the left button.
        /// </summary>
        public bool _leftActive
        {
            set
            {
                if (this.myBtnLeft != null)
                {
                    myBtnLeft._active = value;
                }
            }
        }

        public bool _rightActive
        {
            set
            {
                if (this.myBtnRight != null)
                {
                    myBtnRight._active = value;
                }
            }
        }

        /// <summary>
        /// Reads false when there is no action button.
        /// </summary>
        public bool Action1Active
        {
            get
            {
                if (this.actionButton1 == null)
                {
                    return false;
                }

                return this.actionButton1._active;
            }
            set
            {
                if (this.actionButton1 != null)
                {
                    // Acts only on a real change, so repeated sets do not rerun the layout.
                    if (this.actionButton1._active != value)
                    {
                        if (value)
                        {
                            // Placed just right of the left button while that button is enabled,
                            // so a 40-wide left button puts action 1 at x 40; otherwise action 1
                            // takes the left button's position.
                            if (this.myBtnLeft.IsEnabled)
                            {
                                this.actionButton1.Left(this.myBtnLeft.Width);
                            }
                            else
                            {
                                this.actionButton1.Left(this.myBtnLeft.Left());
                            }

                            this.actionButton1.Enable();

                            this.ShrinkText();
                        }
                        else
                        {
                            this.actionButton1.Disable();

                            this.ExpandText();
                        }

                        // Activation is set last, after the position and text width, and triggers
                        // CButton's state refresh.
                        this.actionButton1._active = value;
                    }
                }
            }
        }

        public bool Action2Active
        {
            get
            {
                if (this.actionButton2 == null)
                {
                    return false;
                }

                return this.actionButton2._active;
            }
            set
            {
                if (this.actionButton2 != null)
                {
                    if (this.actionButton2._active != value)
                    {
                        if (value)
                        {
                            // Mirrors action 1 on the right: a control 300 wide, a right button 40
                            // wide and an action button 30 wide give x 230; with the right button
                            // disabled, action 2 takes that button's position.
                            if (this.myBtnRight.IsEnabled)
                            {
                                this.actionButton2.Left(
                                    this.Width - this.myBtnRight.Width - this.actionButton2.Width);
                            }
                            else
                            {
                                this.actionButton2.Left(this.myBtnRight.Left());
                            }

                            this.actionButton2.Enable();

                            this.ShrinkText();
                        }
                        else
                        {
                            this.actionButton2.Disable();

                            this.ExpandText();
                        }

                        this.actionButton2._active = value;
                    }
                }
            }
        }

        /// <summary>
        /// Has no effect until run has created the text.
        /// </summary>
        public string _text
        {
            set
            {
                if (this.myText != null)
                {
                    myText._text = value;
                }
            }
        }

        /// <summary>
        /// Shows or hides both navigation buttons together, resizes the background to match, and
        /// sets both buttons' active flags.
        /// </summary>
        public bool NavigationActive
        {
            set
            {
                if (value)
                {
                    this.myBtnLeft.Enable();
                    this.myBtnRight.Enable();

                    this.ShrinkBackground();
                }
                else
                {
                    this.myBtnLeft.Disable();
                    this.myBtnRight.Disable();

                    this.ExpandBackground();
                }

                this._leftActive = value;
                this._rightActive = value;
            }
        }

        /// <summary>
        /// Stretches the background over the control's full data bounds; used while navigation is
        /// off.
        /// </summary>
        private void ExpandBackground()
        {
            myBgIcon.Collapse();

            myBgIcon._left = myData.myLeft;
            myBgIcon._width = myData.myWidth;

            myBgIcon.Enable();
        }

        /// <summary>
        /// Starts from the data's background bounds and narrows them for the action buttons: action
        /// 1 moves the left edge right by its width, and with both buttons the width shrinks by
        /// both. For example, left 40, width 220 and action widths 30 and 30 give left 70, width
        /// 160.
        /// </summary>
        private void ShrinkBackground()
        {
            myBgIcon.Collapse();

            myBgIcon._left = myData.BackgroundLeft;
            myBgIcon._width = myData.BackgroundWidth;

            if (this.hasAction1)
            {
                // The (int) cast drops any fraction of the button width.
                myBgIcon._left += (int)this.actionButton1.Width;

                if (!this.hasAction2)
                {
                    myBgIcon._width -= (int)this.actionButton1.Width;
                }
            }

            if (this.hasAction2)
            {
                myBgIcon._width -= (int)this.actionButton2.Width;

                if (this.hasAction1)
                {
                    myBgIcon._width -= (int)this.actionButton1.Width;
                }
            }

            myBgIcon.Enable();
        }

        /// <summary>
        /// Restores the full text bounds from the data.
        /// </summary>
        private void ExpandText()
        {
            myText.Collapse();

            myText._left = myData.TextLeft;
            myText._width = myData.TextWidth;

            myText.Enable();
        }

        /// <summary>
        /// Starts from the data's text bounds. With action 1 alone, left 10, width 200 and a
        /// 30-wide button give left 40, width 170. With action 2 alone, left moves by its width and
        /// the width drops by twice that, giving left 40, width 140 for the same numbers.
        /// </summary>
        private void ShrinkText()
        {
            myText.Collapse();

            myText._left = myData.TextLeft;
            myText._width = myData.TextWidth;

            if (this.hasAction1)
            {
                myText._left += (int)this.actionButton1.Width;
                myText._width -= (int)this.actionButton1.Width;
            }

            if (this.hasAction2)
            {
                if (!this.hasAction1)
                {
                    myText._left += (int)this.actionButton2.Width;
                    myText._width -= (int)this.actionButton2.Width;
                }

                myText._width -= (int)this.actionButton2.Width;
            }

            myText.Enable();
        }

        /// <summary>
        /// The null checks stop a missing or cleared callback from throwing.
        /// </summary>
        private void onBtnLeftClick()
        {
            if (myOnClickLeft != null)
            {
                myOnClickLeft();
            }
        }

        private void onBtnRightClick()
        {
            if (myOnClickRight != null)
            {
                myOnClickRight();
            }
        }

        private void OnAction1()
        {
            if (this.hasAction1)
            {
                this.myOnClickAction1();
            }
        }

        private void OnAction2()
        {
            if (this.hasAction2)
            {
                this.myOnClickAction2();
            }
        }
    }
}

/*
 * Provides an on-screen keyboard as one shared canvas that is shown over a display canvas and
 * sends clicked keys, as text or commands, to whichever IAlphaField has focus. loadDesign collects
 * the key areas from XML and addKeyboardLayout supplies up to two layouts; run then builds the key
 * areas in that order, and show and hide attach and detach the keyboard. Key texts come from one
 * of four pages per layout, picked by the shift, caps-lock and special-character flags. When both
 * the application culture and an installed input language are Chinese, a hidden transparent
 * TextBox receives the input method's composition. Its text is copied into the focused popup
 * field, and several keys switch to alternate labels.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;
using System.Globalization;
using System.Xml;
using System.Linq;

using dalnetix.IO;
using dalnetix.UI.Extension;


namespace dalnetix
{
    public class CTastatur : Canvas, IPopupBase
    {
        #region consts
        //Special keys from 901 to 949  
        public const int keyCapsLock        = 901;
        /// <summary>
        /// Ids 901 to 909 are acted on directly in onKeyUp as commands or toggles; every other id
        /// is looked up as text on the current page.
        /// </summary>
        public const int keyToogleLanguage  = 902;
        public const int keyToogleSpecial   = 903;
        public const int keyShift           = 904;
        public const int keyTabLeft         = 905;
        public const int keyTabRight        = 906;
        public const int keyBackSpace       = 907;
        public const int keyClearAll        = 908;
        public const int keyReturn          = 909;
        
        /// <summary>
        /// These are the alternate labels shown on the shape and arrow keys while the input method
        /// is active; the shape key switches between the full and half symbols.
        /// </summary>
        private const string symbolFullShape  = "○";
        private const string symbolHalfShape  = "☽";
        private const string symbolArrowLeft  = "˂";
        private const string symbolArrowRight = "˃";
        private const string symbolArrowUp    = "«";
        private const string symbolArrowDown  = "»";
        #endregion

        #region fields
        /// <summary>
        /// The lazily created single instance returned by _item.
        /// </summary>
        private static CTastatur myItem = null;
        private static readonly Color imeStandardColor = Colors.Black;          // ### deep black: #FF000000
        private static readonly Color imeHighlightColor = Colors.Blue;
        private static readonly Color imeLanguageSwitchKeyColor = Colors.PaleGreen;

        /// <summary>
        /// Slot 0 holds the primary layout and slot 1 the layout used after the language toggle;
        /// addKeyboardLayout fills them.
        /// </summary>
        CTastaturLayout[] myLayout = new CTastaturLayout[2];
        CTastaturLayout aktLayout = null;
        string myBgIcon = "";

        /// <summary>
        /// Key ids below are turned into positions in clickListData and clickList by adding this
        /// offset. For example, keyLanguageSwitch 50 gives index 57, so the click elements in the
        /// design must sit at exactly those positions.
        /// </summary>
        private const int keyToIconOffset = 7;

        const int keyShape          = 1;
        const int keyArrowUp        = 36;
        const int keyArrowDown      = 37;
        const int keyArrowPageUp    = 25;
        const int keyArrowPageDown  = 49;
        const int keyLanguageSwitch = 50;
        const int keySpace          = 51;
        
        /// <summary>
        /// These positions assume that clickList and clickListData share their order, which run
        /// ensures by building one area per data entry in sequence. The largest position, 57, needs
        /// at least 58 click entries.
        /// </summary>
        const int iconShapeIndex            = keyShape + keyToIconOffset;
        const int iconArrowUpIndex          = keyArrowUp + keyToIconOffset;
        const int iconArrowDownIndex        = keyArrowDown + keyToIconOffset;
        const int iconArrowPageUpIndex      = keyArrowPageUp + keyToIconOffset;
        const int iconArrowPageDownIndex    = keyArrowPageDown + keyToIconOffset;
        const int iconLanguageSwitchIndex   = keyLanguageSwitch + keyToIconOffset;

        //List of all KeyAreaDatas
        List<CPopupClickAreaData> clickListData = new List<CPopupClickAreaData>();
        //List of all KeyAreas
        List<CPopupClickArea> clickList = new List<CPopupClickArea>();
        //List sorted by keys of all KeyAreas
        Dictionary<int, CPopupClickArea> clickDict = new Dictionary<int, CPopupClickArea>();

        #region keyboard state
        /// <summary>
        /// Set in run; show adds the keyboard to it and hide removes it.
        /// </summary>
        Canvas displayCanvas;            //The Canvas where this keyboard runs
        CIconVector bgIcon;  // ### (does not seem to be read / used anymore...)

        /// <summary>
        /// The page whose texts appear on the keys and are looked up by ProcessKeyboardInput; only
        /// setLayoutPage assigns it.
        /// </summary>
        CTastaturLayoutPage aktPage;     //The current page

        //Areas that depend on a second state (used for highlighting)
        CPopupClickArea capsArea;
        /// <summary>
        /// The toggle areas are remembered in run so that their second (highlight) state can follow
        /// the flags and so that they can be disabled while the IME is active.
        /// </summary>
        CPopupClickArea shiftArea;
        CPopupClickArea languageToggleArea;
        CPopupClickArea specialToggleArea;

        /// <summary>
        /// A child canvas at the designed position that holds the key areas. It takes keyboard
        /// focus whenever no IME composition is in progress and receives typed text through
        /// OnTextInput.
        /// </summary>
        Canvas baseCanvas;
        /// <summary>
        /// The field that receives key text and commands; change it through _focus so that the
        /// focus flags and the IME text box stay in step.
        /// </summary>
        IAlphaField myFocus;
        /// <summary>
        /// Geometry comes from loadDesign, with the vertical offset already added to myTop; run
        /// reads it, so loadDesign must be called first.
        /// </summary>
        int myTop  = 0; 
        int myLeft = 0; 
        int myWidth  = 0; 
        int myHeight = 0;
        int myVerticalOffset = 0;

        /// <summary>
        /// Together with isSecondLanguage, these flags select the layout and page in setLayoutPage;
        /// show clears all four.
        /// </summary>
        bool isCapsLock = false;
        bool isSpecialCharacter = false;
        bool isSecondLanguage = false;
        bool isShift = false;

        #region fields for CAlphaPopupField compatibility
        /// <summary>
        /// The canvas the hidden TextBox was inserted into, kept so that hide can remove it. It
        /// stays null until PositionInputField first inserts the box.
        /// </summary>
        Canvas          popupCanvas;
        /// <summary>
        /// The focused field cast to CAlphaPopupField. It is null when the focus is another kind of
        /// IAlphaField, and then the text-box copying and colouring steps do nothing.
        /// </summary>
        CAlphaPopupField popupField;
        TextBox         textBox;

        /// <summary>
        /// These are en-US and zh-CN, set in run only when IME support is detected; culture1 labels
        /// the non-conversion state and culture2 the conversion state.
        /// </summary>
        CultureInfo     culture1;
        CultureInfo     culture2;
        IMMProxy        imm;

        /// <summary>
        /// imeEnabled is fixed by run; imeActive follows the current conversion state and only
        /// takes effect when imeEnabled is true.
        /// </summary>
        bool imeEnabled;
        bool imeActive;
        /// <summary>
        /// Set once StoreAlternateKeyContent has cached the alternate labels. It is never cleared,
        /// so the cache is written a single time per instance.
        /// </summary>
        bool isAlternateKeyContentRegistered;
        #endregion
        #endregion
        #endregion

        #region constructor
        /// <summary>
        /// The constructor is private so that the only instance comes from _item. It subscribes to
        /// the input-language events for its whole lifetime and starts collapsed until show.
        /// </summary>
        private CTastatur()
        {
            Loaded += OnLoaded;
            
            InputLanguageManager.Current.InputLanguageChanging += OnInputLanguageChanging;
            InputLanguageManager.Current.InputLanguageChanged += OnInputLanguageChanged;

            Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Creates the instance on first access and returns that same instance afterwards.
        /// </summary>
        public static CTastatur _item
        {
            get
            {
                if (myItem == null)
                {
                    myItem = new CTastatur();
                }
                return myItem;
            }
        }
        #endregion

        #region properties for IME
        public IAlphaField _focus
        {
            get
            {
                return this.myFocus;
            }
            set
            {
                // Before the old field loses focus, any text composed in the text box is written
                // back into it and the box is disabled.
                if (this.myFocus != null)
                {
                    if (this.IsImeActive)
                    {
                        this.ShiftEditToField();
                    }

                    this.myFocus._focus = false;
                }

                this.myFocus = value;

                if (this.myFocus != null)
                {
                    this.myFocus._focus = true;

                    // This becomes null for fields that are not CAlphaPopupField.
                    this.popupField = this.myFocus as CAlphaPopupField;

                    // With the IME active, the field's value is copied into the text box, the box
                    // is laid over the field and focused so the input method composes there, and
                    // the field is drawn in the highlight colour. Otherwise the key canvas is
                    // focused and the standard colour is used.
                    if (this.IsImeActive)
                    {
                        this.ShiftFieldToEdit();
                        this.PositionInputField();

                        Keyboard.Focus(this.textBox);

                        this.ColorContent(imeHighlightColor);
                    }
                    else
                    {
                        Keyboard.Focus(this.baseCanvas);

                        this.ColorContent(imeStandardColor);
                    }
                }
            }
        }

        private bool IsImeEnabled
        {
            get { return imeEnabled; }
        }

        private bool IsImeActive
        {
            get { return imeEnabled && imeActive; }
        }

        private bool IsImeCultureActive
        {
            // This depends on the application's current culture, not on the input language; for
            // example, zh-CN gives "zh" and therefore true.
            get { return CultureInfo.CurrentCulture.TwoLetterISOLanguageName.Equals("zh"); }
        }
        
        private bool IsImeNative
        {
            // Both properties report false while no IMMProxy exists, that is, before show or after
            // hide.
            get { return this.imm != null && this.imm.IsConversionActive(); }
        }

        private bool IsImeFullShape
        {
            get { return this.imm != null && this.imm.IsFullShape(); }
        }
        #endregion

        /// <summary>
        /// id must be 0 or 1, the two slots of myLayout; any other value throws. The layout parses
        /// its own XML.
        /// </summary>
        public void addKeyboardLayout(int id,XmlReader xml)
        {
            myLayout[id] = new CTastaturLayout();
            myLayout[id].load(xml);
        }

        #region IPopupBase
        /// <summary>
        /// Expects loadDesign to have run, because the key canvas takes its size and position from
        /// the loaded geometry and the key areas come from clickListData. Any exception is only
        /// logged, which leaves the keyboard partly built.
        /// </summary>
        public void run(Canvas displayCanvas, int baseWidth, int baseHeight)
        {
            try
            {
                this.displayCanvas = displayCanvas;
                this.Width = baseWidth;
                this.Height = baseHeight;
                SetValue(Canvas.TopProperty, 0.0);
                SetValue(Canvas.LeftProperty, 0.0);
                // A fully transparent (alpha 0) background, which the key canvas reuses.
                this.Background =
                    new SolidColorBrush(Color.FromArgb(0, 0,
                                                       0, 0));

                baseCanvas = new Canvas();
                baseCanvas.Width = myWidth;
                baseCanvas.Height = myHeight;
                baseCanvas.SetValue(Canvas.TopProperty, (double)myTop);
                baseCanvas.SetValue(Canvas.LeftProperty, (double)myLeft);
                baseCanvas.Background = this.Background;

                //bgIcon is only initialized to avoid NULL exceptions
                bgIcon = CIconVector.create(myBgIcon, myWidth, myHeight,
                                            baseCanvas); 

                Children.Add(baseCanvas);


                this.MouseLeftButtonDown += new MouseButtonEventHandler(this_MouseLeftButtonDown);
                this.MouseLeftButtonUp += new MouseButtonEventHandler(this_MouseLeftButtonUp);
                this.MouseLeave += new MouseEventHandler(this_MouseLeave);

                baseCanvas.Focusable = true; // ### mandatory for soft keyboard control
                // TextInput only reaches the canvas while it holds keyboard focus, which Focusable
                // allows.
                baseCanvas.TextInput += OnTextInput;

                // Areas are created in clickListData order, so clickList index i matches
                // clickListData index i, as the icon index constants require. A repeated key id
                // keeps every area in clickList but only the last one in clickDict.
                foreach (CPopupClickAreaData data in clickListData)
                {
                    CPopupClickArea createdArea = new CPopupClickArea(this, data);
                    
                    clickList.Add(createdArea);
                    clickDict[createdArea._key] = createdArea;
                    
                    createdArea.run(baseCanvas);

                    switch (createdArea._key)
                    {
                        case CTastatur.keyShift:
                            shiftArea = createdArea;
                            break;
                        case CTastatur.keyCapsLock:
                            capsArea = createdArea;
                            break;
                        case CTastatur.keyToogleLanguage:
                            languageToggleArea = createdArea;
                            break;
                        case CTastatur.keyToogleSpecial:
                            specialToggleArea = createdArea;
                            break;
                    }
                }

                // IME support is decided once here; the cultures are needed later by
                // StoreAlternateKeyContent and by the language key labels.
                this.imeEnabled = this.DetectImeInputLanguage();

                if (this.IsImeEnabled)
                {
                    this.culture1 = new CultureInfo("en-US");
                    this.culture2 = new CultureInfo("zh-CN");
                }

                // The error popup is set up on the same display canvas with the same size.
                CAlphaPopupError._item.run(this.displayCanvas, baseWidth, baseHeight);
            }
            catch (Exception err)
            {
                CLog.logError(this.GetType().FullName, err);
            }
        }

        /// <summary>
        /// Does nothing unless run has set displayCanvas. Clearing the four flags before
        /// setLayoutPage brings up page 0 of the primary layout, with caps and shift not
        /// highlighted.
        /// </summary>
        public void show()
        {
            try
            {
                CQuadEnvironment._item.forgroundChanged(false);
                
                if (displayCanvas != null)
                {
                    displayCanvas.Children.Add(this);
                  
                    isCapsLock = false;
                    isSpecialCharacter = false;
                    isSecondLanguage = false;
                    isShift = false;

                    if (capsArea != null)
                        capsArea._secState = isCapsLock;
                    if (shiftArea != null)
                        shiftArea._secState = isShift;

                    setLayoutPage();

                    Visibility = System.Windows.Visibility.Visible;

                    // Focus on the key canvas lets input from a physical keyboard arrive through
                    // OnTextInput.
                    Keyboard.Focus(this.baseCanvas);

                    // OnLoaded reads the IMMProxy created here. StoreAlternateKeyContent needs
                    // aktLayout, set by setLayoutPage above, and the cultures from run; it only
                    // does work here if setLayoutPage has not already stored the content.
                    if (this.IsImeEnabled)
                    {
                        this.CreateInputField();
                        this.StoreAlternateKeyContent();

                        imm = new IMMProxy(this);
                    }
                }
            }
            catch (Exception err)
            {
                CLog.logError(this.GetType().FullName, err);
            }
        }

        /// <summary>
        /// Releases the IMM proxy, the subscription added in OnLoaded and the hidden text box, so
        /// the next show starts fresh. popupCanvas is cleared so that PositionInputField inserts
        /// the new box again.
        /// </summary>
        public void hide()
        {
            try
            {
                // If a candidate list is open, an Escape keystroke is sent through SendWait to
                // close it before the proxy is released.
                if (this.IsImeActive && imm.IsCandidateOpen)
                {
                    System.Windows.Forms.SendKeys.SendWait("{ESC}");               // ### hack to close candidates
                }

                Visibility = System.Windows.Visibility.Hidden;

                if (this.imm != null)
                {
                    this.imm.IMMChangeEvent -= this.OnIMMChanged;
                    this.imm.Release();
                    this.imm = null;
                }

                if (this.popupCanvas != null)
                {
                    this.popupCanvas.Children.Remove(this.textBox);
                    this.popupCanvas = null;
                }

                this.textBox = null;

                if (this.displayCanvas != null && displayCanvas.Children.Contains(this))
                {
                    displayCanvas.Children.Remove(this);
                }

                CQuadEnvironment._item.forgroundChanged(true);
            }
            catch (Exception err)
            {
                CLog.logError(GetType().FullName, err);
            }
        }
        #endregion

        /// <summary>
        /// The offset is added to the top attribute and stays stored for later loadDesign calls
        /// made without one.
        /// </summary>
        public void loadDesign(XmlReader xml, int offset)
        {
            myVerticalOffset = offset;
            loadDesign(xml);
        }

        /// <summary>
        /// An empty element leaves the geometry and keys unchanged. A missing or non-numeric
        /// position attribute makes int.Parse throw; the error is logged and the click elements are
        /// skipped. Reading stops at the end tag whose name matches the opening element, and each
        /// "click" element before it appends one area definition in document order.
        /// </summary>
        public void loadDesign(XmlReader xml)
        {
            try
            {
                if (!xml.IsEmptyElement)
                {
                    myTop =  int.Parse(xml.GetAttribute("top"))
                           + myVerticalOffset;
                    myLeft = int.Parse(xml.GetAttribute("left"));
                    myWidth = int.Parse(xml.GetAttribute("width"));
                    myHeight = int.Parse(xml.GetAttribute("height"));
                    myBgIcon = xml.GetAttribute("ico");

                    String keyboardEndNode = xml.Name;
                    while (xml.Read())
                    {
                        if (xml.NodeType == XmlNodeType.EndElement
                            && xml.Name == keyboardEndNode)
                        {
                            break;
                        }
                        else if (xml.NodeType == XmlNodeType.Element)
                        {
                            switch (xml.Name)
                            {
                                case "click":
                                {
                                    clickListData.Add(new CPopupClickAreaData(xml));
                                }
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                CLog.logError(GetType().FullName, err);
            }
        }

        /// <summary>
        /// Handles key-down event for the keyboard
        /// </summary>
        /// <param name="id">
        /// ID of the key-down location
        /// </param>
        public void onKeyDown(int id, bool isPrimary) { }

        /// <summary>
        /// Handles key-up event for the keyboard
        /// </summary>
        /// <param name="id">
        /// ID of the key-up location
        /// </param>
        public void onKeyUp(int id, bool isPrimary)
        {
            // Caps lock and shift are each toggled and their key highlight is updated; having both
            // on cancels out in setLayoutPage. The language and special toggles only change the
            // page. Commands go to the focused field and are dropped when nothing has focus.
            switch (id)
            {
                case keyCapsLock:
                    isCapsLock = !isCapsLock;
                    setLayoutPage();

                    if (capsArea != null)
                        capsArea._secState = isCapsLock;

                    break;

                case keyToogleLanguage:
                    isSecondLanguage = !isSecondLanguage;
                    setLayoutPage();

                    break;

                case keyToogleSpecial:
                    isSpecialCharacter = !isSpecialCharacter;
                    setLayoutPage();

                    break;

                case keyShift:
                    isShift = !isShift;
                    setLayoutPage();

                    if (shiftArea != null)
                        shiftArea._secState = isShift;

                    break;

                case keyTabLeft:
                case keyTabRight:
                    if (myFocus != null)
                    {
                        myFocus.onKeyboardCmd(id);
                    }
                    break;

                // While the IME is active, a Backspace keystroke is sent to the focused text box
                // to edit the composition, and the command still goes to the field.
                case keyBackSpace:
                    if (myFocus != null)
                    {
                        if (this.IsImeActive)
                        {
                            System.Windows.Forms.SendKeys.SendWait("{BACKSPACE}");  // ### sends an alt-key to control candidates
                        }

                        myFocus.onKeyboardCmd(id);
                    }
                    break;

                case keyClearAll:
                    if (myFocus != null)
                    {
                        if (this.IsImeActive)
                        {
                            this.textBox.Clear();
                        }

                        myFocus.onKeyboardCmd(id);
                    }
                    break;

                // In IME mode, Enter is sent to complete the composition, and the text box content
                // is copied into the field instead of the return command being passed on.
                case keyReturn:
                    if (myFocus != null)
                    {
                        if (this.IsImeActive)
                        {
                            System.Windows.Forms.SendKeys.SendWait("{ENTER}"); // ### sends an alt-key to finish composition 
                            this.CopyEditToField();
                        }
                        else
                        {
                            myFocus.onKeyboardCmd(id);
                        }
                    }
                    break;

                //### IME handling
                case keyLanguageSwitch:
                    // Without IME support, the language switch key behaves as an ordinary text
                    // key.
                    if (IsImeEnabled)
                    {
                        this.SwitchInputLanguage();
                    }
                    else
                    {
                        this.ProcessKeyboardInput(id);
                    }
                    break;

                default:
                    this.ProcessKeyboardInput(id);
                    break;
            }
        }

        /// <summary>
        /// Looks up the key's text on the current page and does nothing if that text is empty or
        /// missing, so aktPage must have been set by an earlier setLayoutPage. In IME mode most
        /// keys are sent as keystrokes to the text box the input method composes in. Otherwise the
        /// text goes directly to the field and a pending shift is released.
        /// </summary>
        private void ProcessKeyboardInput(int id)
        {
            if (myFocus != null)
            {
                String keyContent = aktPage.getText(id);

                if (!string.IsNullOrEmpty(keyContent))
                {
                    if (this.IsImeActive)
                    {
                        switch (id)
                        {
                            //### IME handling
                            case keyShape:
                                this.SwitchShapeArea();
                                break;

                            // For ids 2 to 11 with no candidate list open, the text goes straight
                            // to the field and the field is copied back into the text box so both
                            // agree. With candidates open, the text is typed into the composition
                            // and the box is then copied to the field.
                            case 2:
                            case 3:
                            case 4:
                            case 5:
                            case 6:
                            case 7:
                            case 8:
                            case 9:
                            case 10:
                            case 11:
                                if (!imm.IsCandidateOpen)   // ### if no candidates 
                                {
                                    myFocus.onKeyboardChar(keyContent);     // ### no candidates means there is no IME clash, yet
                                    this.ShiftFieldToEdit();
                                }
                                else  // ### candidates may cause side effects when sending chars to the field due to alt-chars
                                {
                                    System.Windows.Forms.SendKeys.SendWait(keyContent);
                                    this.CopyEditToField();
                                }
                                break;

                            // These four keys are sent as navigation keystrokes and never reach
                            // the field directly.
                            case keyArrowPageUp:
                                System.Windows.Forms.SendKeys.SendWait("{PGUP}");  // ### sends an alt-key to browse candidates and field content
                                break;

                            case keyArrowPageDown:
                                System.Windows.Forms.SendKeys.SendWait("{PGDN}");  // ### sends an alt-key to browse candidates and field content
                                break;

                            case keyArrowUp:
                                System.Windows.Forms.SendKeys.SendWait("{UP}");  // ### same as above
                                break;

                            case keyArrowDown:
                                System.Windows.Forms.SendKeys.SendWait("{DOWN}");  // ### same as above
                                break;

                            // Space goes to the input method first; if that leaves no candidate
                            // list open, it is also appended to the field.
                            case keySpace:
                                System.Windows.Forms.SendKeys.SendWait(keyContent);
                                if (!imm.IsCandidateOpen)   // ### no candidates yet may mean there is a no-composition alternate char in that space
                                {
                                    this.myFocus.onKeyboardChar(keyContent);
                                }
                                break;

                            // Any other key is typed into the composition and also passed to the
                            // field.
                            default:
                                System.Windows.Forms.SendKeys.SendWait(keyContent);
                                myFocus.onKeyboardChar(keyContent);
                                break;
                        }
                    }
                    else  // ### default handling
                    {
                        myFocus.onKeyboardChar(keyContent);
                        
                        // Shift applies to a single character: after a character is typed, the
                        // flag is cleared and the page and highlight are reset.
                        if (isShift)
                        {
                            isShift = false;
                            setLayoutPage();

                            if (shiftArea != null)
                                shiftArea._secState = isShift;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Chooses layout 1 when the second language is toggled and layout 0 otherwise, then picks
        /// a page from the flags. The special flag adds 2, and shift and caps lock add 1 when
        /// exactly one of them is on. For example, shift with caps lock gives page 0, shift alone
        /// gives 1, and special with caps lock gives 3. A missing layout or page leaves the current
        /// page and key texts unchanged.
        /// </summary>
        private void setLayoutPage()
        {
            try
            {
                if (isSecondLanguage)
                {
                    aktLayout = myLayout[1];
                }
                else
                {
                    aktLayout = myLayout[0];
                }
                if (aktLayout != null)
                {
                    if (!(isCapsLock ^ isShift) && !isSpecialCharacter)
                    {
                        aktPage = aktLayout.getPage(0);
                    }
                    else if ((isShift ^ isCapsLock) && !isSpecialCharacter)
                    {
                        aktPage = aktLayout.getPage(1);
                    }
                    else if (!(isShift ^ isCapsLock) && isSpecialCharacter)
                    {
                        aktPage = aktLayout.getPage(2);
                    }
                    else if ((isShift ^ isCapsLock) && isSpecialCharacter)
                    {
                        aktPage = aktLayout.getPage(3);
                    }

                    if (aktPage != null)
                    {
                        // Every key area receives the text that its key id has on the new page.
                        foreach (int key in clickDict.Keys)
                        {
                            String keyText = aktPage.getText(key);
                            
                            this.clickDict[key].shouldTranslate = false;
                            this.clickDict[key]._text = keyText;
                        }

                        // ### IME handling: restore cached language names, switch shape symbol and set the language switch key
                        if (this.IsImeEnabled)
                        {
                            // In IME mode the alternate labels are cached first and then written
                            // over the page texts just set, so this step must follow the loop
                            // above. The language key shows "zh" while conversion is active and
                            // "en" otherwise.
                            if (!this.isAlternateKeyContentRegistered)
                            {
                                this.StoreAlternateKeyContent();
                            }

                            if (this.IsImeActive)
                            {
                                this.SwitchKeyContent();
                                this.SetLanguageSwitchAreaText(culture2.TwoLetterISOLanguageName);
                            }
                            else
                            {
                                this.SetLanguageSwitchAreaText(culture1.TwoLetterISOLanguageName);
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                CLog.logError(GetType().FullName, err);
            }
        }

        private void this_MouseLeftButtonDown(Object sender, MouseEventArgs args)
        {
        }

        private void this_MouseLeftButtonUp(Object sender, MouseEventArgs args)
        {
        }

        private void this_MouseLeave(Object sender, EventArgs args)
        {
        }

        /// <summary>
        /// Each time the keyboard enters the visual tree, it subscribes to IMM changes, which hide
        /// removes again. It then feeds in a synthetic conversion-mode event so that labels, field
        /// and focus match the current IME state.
        /// </summary>
        private void OnLoaded(Object sender, RoutedEventArgs args)
        {
            if (this.IsImeEnabled)
            {
                this.imm.IMMChangeEvent += this.OnIMMChanged;

                this.OnIMMChanged(this, new IMMEventArgs(IMMProxy.IMN_SETCONVERSIONMODE));
            }
        }
        /// <summary>
        /// Event handles callback from IME
        /// </summary>
        /// <param name="sender"> parent object generating the events</param>
        /// <param name="args"> event arguments</param>
        private void OnInputLanguageChanging(Object sender, InputLanguageEventArgs args)
        {
            // Conversion counts as active when the new input language is Chinese. Keyboard focus
            // then moves to the text box so the input method composes there, or back to the key
            // canvas otherwise.
            if (args != null && this.IsImeEnabled)
            {
                this.imeActive = args.NewLanguage.TwoLetterISOLanguageName.Equals("zh");

                if (this.imeActive)
                {
                    Keyboard.Focus(this.textBox);
                }
                else
                {
                    Keyboard.Focus(this.baseCanvas);
                }
            }
        }

        /// <summary>
        /// Also called from OnIMMChanged. ShowFirstPage runs first so that the page-0 checks in the
        /// following steps pass. Afterwards the language key shows the code for the actual
        /// conversion state and, while active, the shape key shows the current shape symbol.
        /// </summary>
        private void OnInputLanguageChanged(Object sender, InputLanguageEventArgs args)
        {
            if (args != null && this.IsImeEnabled)
            {
                if (this.aktPage != null) // ### checks if a page was assigned to reset to
                {
                    this.ShowFirstPage();
                    this.SwitchFieldContent();
                    this.SwitchKeyContent();
                    this.SwitchControlAreas();
                }

                this.SetLanguageSwitchAreaText();

                if (this.imeActive)
                {
                    this.SetShapeSwitchAreaText();
                }
            }
        }

        /// <summary>
        /// Handles text typed into the key canvas from a real keyboard. Control characters for
        /// backspace and return are mapped to the matching commands, and anything else is forwarded
        /// as characters.
        /// </summary>
        private void OnTextInput(Object sender, TextCompositionEventArgs args)
        {
            if (myFocus != null)
            {
                switch (args.Text)
                {
                    case "\b":      // ### BackSpace is returned as '\u0008' which is treated as text input :-/
                        myFocus.onKeyboardCmd(CTastatur.keyBackSpace);
                        break;
                    case "\r":      // ### Return is returned as '\u000D';
                        myFocus.onKeyboardCmd(CTastatur.keyReturn);
                        break;
					default:
                        myFocus.onKeyboardChar(args.Text);
                        break;
                }
            }
        }

        /// <summary>
        /// Copies the text box into the field while leaving the box in use; ShiftEditToField also
        /// disables the box when editing returns to the field.
        /// </summary>
        private void CopyEditToField()
        {
            if (popupField != null && textBox != null)
            {
                popupField._value = textBox.Text;
            }
        }

        private void ShiftEditToField()
        {
            if (popupField != null && textBox != null)
            {
                popupField._value = textBox.Text;
                textBox.Disable();
            }
        }

        /// <summary>
        /// Moves the field value into the text box and puts the caret at the end, so that further
        /// composition is appended; for example, "abc" gives index 3.
        /// </summary>
        private void ShiftFieldToEdit()
        {
            if (popupField != null && textBox != null)
            {
                textBox.Text = popupField._value;
                textBox.CaretIndex = textBox.Text.Length;
                textBox.Enable();
            }
        }
        
        /// <summary>
        /// Changes only the font colour of the field's text element.
        /// </summary>
        private void ColorContent(Color color)
        {
            if (popupField != null && popupField.Field != null)
            {
                popupField.Field.CText._fontColor = color;
            }
        }
        
        /// <summary>
        /// Returns true only when the application culture is Chinese and a Chinese input language
        /// is installed; either condition alone leaves IME handling off.
        /// </summary>
        private bool DetectImeInputLanguage()
        {
            if (!IsImeCultureActive)
                return false;

            foreach (CultureInfo alternate in InputLanguageManager.Current.AvailableInputLanguages)
            {
                if (alternate.TwoLetterISOLanguageName.Equals("zh"))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Caches, once, the page-0 labels of the shape and four arrow keys as primary texts, the
        /// symbols as secondary texts, and the two culture codes on the language key. This needs
        /// aktLayout with a page 0, both cultures and at least 58 click entries.
        /// </summary>
        private void StoreAlternateKeyContent()
        {                        
            if (!isAlternateKeyContentRegistered)
            {
                CTastaturLayoutPage page = aktLayout.getPage(0);

                CPopupClickAreaData shapeKeyData    = clickListData[iconShapeIndex];            
                CPopupClickAreaData langKeyData     = clickListData[iconLanguageSwitchIndex];
                CPopupClickAreaData arrowUpKeyData  = clickListData[iconArrowUpIndex];
                CPopupClickAreaData arrowDownKeyData = clickListData[iconArrowDownIndex];
                CPopupClickAreaData arrowPageUpKeyData = clickListData[iconArrowPageUpIndex];
                CPopupClickAreaData arrowPageDownKeyData = clickListData[iconArrowPageDownIndex];

                shapeKeyData.myPrimeText       = page.getText(keyShape);
                langKeyData.myPrimeText        = this.culture1.TwoLetterISOLanguageName;
                langKeyData.mySecText          = this.culture2.TwoLetterISOLanguageName;
                arrowUpKeyData.myPrimeText     = page.getText(keyArrowUp);
                arrowDownKeyData.myPrimeText   = page.getText(keyArrowDown);
                arrowPageUpKeyData.myPrimeText = page.getText(keyArrowPageUp);
                arrowPageDownKeyData.myPrimeText = page.getText(keyArrowPageDown);

                shapeKeyData.mySecText      = symbolFullShape;
                arrowUpKeyData.mySecText    = symbolArrowLeft;
                arrowDownKeyData.mySecText  = symbolArrowRight;
                arrowPageUpKeyData.mySecText = symbolArrowUp;
                arrowPageDownKeyData.mySecText = symbolArrowDown;

                this.isAlternateKeyContentRegistered = true;
            }
        }

        /// <summary>
        /// Toggles the IME conversion status through the proxy.
        /// </summary>
        private void SwitchInputLanguage()
        {
            this.imm.SetConversionStatus(!this.imm.IsConversionActive());
        }

        /// <summary>
        /// Toggles between full and half shape through the proxy.
        /// </summary>
        private void SwitchShapeArea()
        {
            this.imm.SetShapeStatus(!this.imm.IsFullShape());
        }

        /// <summary>
        /// The field's content moves between field and text box only while the first page is shown;
        /// the colour is updated in either case.
        /// </summary>
        private void SwitchFieldContent()
        {
            if (this.aktPage == this.aktLayout.getPage(0))
            {
                if (this.imeActive)
                {
                    this.ShiftFieldToEdit();
                    this.PositionInputField();

                    Keyboard.Focus(this.textBox);
                }
                else
                {
                    this.ShiftEditToField();

                    Keyboard.Focus(this.baseCanvas);
                }
            }

            if (this.imeActive)
            {
                this.ColorContent(imeHighlightColor);
            }
            else
            {
                this.ColorContent(imeStandardColor);
            }
        }

        /// <summary>
        /// On page 0 only, this writes to the shape and arrow keys: the alternate labels while the
        /// IME is active, or the cached page texts otherwise. It also puts the matching culture
        /// code on the language key. Areas and data share the same indices, as built in run.
        /// </summary>
        private void SwitchKeyContent()
        {
            if (this.aktPage == this.aktLayout.getPage(0))
            {
                CPopupClickArea shapeKeyArea = this.clickList[iconShapeIndex];
                CPopupClickArea langKeyArea = this.clickList[iconLanguageSwitchIndex];
                CPopupClickArea arrowUpKeyArea = this.clickList[iconArrowUpIndex];
                CPopupClickArea arrowDownKeyArea = this.clickList[iconArrowDownIndex];
                CPopupClickArea arrowPageUpKeyArea = this.clickList[iconArrowPageUpIndex];
                CPopupClickArea arrowPageDownKeyArea = this.clickList[iconArrowPageDownIndex];

                CPopupClickAreaData shapeKeyData = clickListData[iconShapeIndex];
                CPopupClickAreaData arrowUpKeyData = this.clickListData[iconArrowUpIndex];
                CPopupClickAreaData arrowDownKeyData = this.clickListData[iconArrowDownIndex];
                CPopupClickAreaData arrowPageUpKeyData = this.clickListData[iconArrowPageUpIndex];
                CPopupClickAreaData arrowPageDownKeyData = this.clickListData[iconArrowPageDownIndex];

                if (this.imeActive)
                {
                    shapeKeyArea._text      = shapeKeyData.mySecText;
                    langKeyArea._text       = culture2.TwoLetterISOLanguageName;
                    arrowUpKeyArea._text    = arrowUpKeyData.mySecText;
                    arrowDownKeyArea._text  = arrowDownKeyData.mySecText;
                    arrowPageUpKeyArea._text  = arrowPageUpKeyData.mySecText;
                    arrowPageDownKeyArea._text = arrowPageDownKeyData.mySecText;
                }
                else
                {
                    shapeKeyArea._text      = shapeKeyData.myPrimeText;
                    langKeyArea._text       = culture1.TwoLetterISOLanguageName;
                    arrowUpKeyArea._text    = arrowUpKeyData.myPrimeText;
                    arrowDownKeyArea._text  = arrowDownKeyData.myPrimeText;
                    arrowPageUpKeyArea._text  = arrowPageUpKeyData.myPrimeText;
                    arrowPageDownKeyArea._text = arrowPageDownKeyData.myPrimeText;
                }
            }
        }

        /// <summary>
        /// Disables the caps, shift, language and special toggles while conversion is active and
        /// enables them otherwise. All four must have been found in run.
        /// </summary>
        private void SwitchControlAreas()
        {
            Boolean newState = !this.imeActive;

            this.capsArea.IsEnabled = newState;
            this.shiftArea.IsEnabled = newState;
            this.languageToggleArea.IsEnabled = newState;
            this.specialToggleArea.IsEnabled = newState;
        }

        /// <summary>
        /// When another page is showing, clears the shift, caps and special flags and updates the
        /// highlights. The language toggle is kept, so the result is page 0 of the current layout.
        /// </summary>
        private void ShowFirstPage()
        {
            if (this.aktPage != this.aktLayout.getPage(0))
            {
                this.isSpecialCharacter = false;
                this.isCapsLock = false;
                this.isShift = false;

                setLayoutPage();
                
                if (capsArea != null)
                    capsArea._secState = isCapsLock;
                
                if (shiftArea != null)
                    shiftArea._secState = isShift;
            }
        }
        
        /// <summary>
        /// Labels the language key with "zh" when the IME reports conversion and with "en"
        /// otherwise.
        /// </summary>
        private void SetLanguageSwitchAreaText()
        {
            this.SetLanguageSwitchAreaText(this.IsImeNative ? this.culture2.TwoLetterISOLanguageName : this.culture1.TwoLetterISOLanguageName);
        }

        private void SetLanguageSwitchAreaText(string text)
        {
            this.clickList[iconLanguageSwitchIndex]._text = text;
        }

        /// <summary>
        /// Stores the current shape symbol as the cached secondary text so that later
        /// SwitchKeyContent calls show it as well.
        /// </summary>
        private void SetShapeSwitchAreaText()
        {
            CPopupClickArea shapeArea = this.clickList[iconShapeIndex];
            CPopupClickAreaData shapeData = this.clickListData[iconShapeIndex];

            shapeData.mySecText = (this.IsImeFullShape ? symbolFullShape : symbolHalfShape);

            shapeArea._text = shapeData.mySecText;
        }

        /// <summary>
        /// Both brushes have alpha 0, so the box and its text are invisible and the field displays
        /// the value instead. The box is only placed on a canvas in PositionInputField.
        /// </summary>
        private void CreateInputField()
        {
            this.textBox = new TextBox();

            //### transparent text
            Brush transparency  = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));

            this.textBox.Background = transparency;
            this.textBox.Foreground = transparency;
        }

        /// <summary>
        /// On its first call after show, the box is inserted into the field's parent canvas and
        /// given the field's font; every call then lays it over the field. For example, with a
        /// CText top of 4, the adjustment is 6 and the x offset 12. A field at left 100, top 50,
        /// size 200 by 30 then gives a box at 112, 56, size 188 by 24.
        /// </summary>
        private void PositionInputField()
        {
            try
            {
                if (popupField != null && popupField.Field != null)
                {
                    if (this.popupCanvas == null && this.textBox != null)
                    {
                        this.popupCanvas = popupField.ParentCanvas;
                        // Inserting at index 0 makes the box the first child, so it is drawn
                        // beneath the field.
                        this.popupCanvas.Children.Insert(0, this.textBox);

                        this.textBox.BorderBrush = this.textBox.Background;
                        this.textBox.BorderThickness = new Thickness(0);

                        TextBlock tb = popupField.Field.CText.TextBlock;

                        this.textBox.FontFamily = tb.FontFamily;
                        this.textBox.FontWeight = tb.FontWeight;
                        this.textBox.FontStyle = tb.FontStyle;
                        this.textBox.FontSize = tb.FontSize;

                        this.textBox.Left(20);
                        this.textBox.Top(20);
                        this.textBox.Width = 150;
                        this.textBox.Height = 15;
                    }

                    if (this.textBox != null)
                    {
                        double textAdjustment = popupField.Field.CText.Top() * 1.5;
                        double textXOffset = textAdjustment * 2;

                        this.textBox.Left(popupField.Field.Left() + textXOffset);
                        this.textBox.Top(popupField.Field.Top() + textAdjustment);

                        this.textBox.Width = popupField.Field.Width - textXOffset;
                        this.textBox.Height = popupField.Field.Height - textAdjustment;
                    }
                }
            }
            catch (Exception err)
            {
                CLog.logError(GetType().FullName, err);
            }            
        }

        /// <summary>
        /// receive IMM change events and act on it
        /// </summary>
        /// <param name="args"></param>
        private void OnIMMChanged(Object sender, IMMEventArgs args)
        {
            // Only conversion-mode notifications are acted on. imeActive is read from the proxy,
            // and a language change to culture2 (active) or culture1 is simulated so that
            // OnInputLanguageChanged updates the keys, field and focus.
            if (args != null)
            {
                switch (args.State)
                {
                    case IMMProxy.IMN_SETCONVERSIONMODE:        // ### initial invocation do ...
                        this.imeActive = imm.IsConversionActive();

                        if (this.imeActive)
                        {
                            this.OnInputLanguageChanged(this, new InputLanguageChangedEventArgs(this.culture2, this.culture1));
                        }
                        else
                        {
                            this.OnInputLanguageChanged(this, new InputLanguageChangedEventArgs(this.culture1, this.culture2));
                        }
                        break;
                   
                    default:        // ### we don't care for the chars in the moment
                        break;
                }
            }
        }

        /// <summary>
        /// Logs the application culture, the current input language and both IME flags under the
        /// given method name.
        /// </summary>
        private void LogImeInfo(String method)
        {
            CLog.logInfo(GetType().FullName + "#" + method, "ApplicationCulture [" + CultureInfo.CurrentCulture + "]" + Environment.NewLine +
                                     "KeyboardLanguage   [" + InputLanguageManager.Current.CurrentInputLanguage + "]" + Environment.NewLine +
                                     "IsImeEnabled [" + this.IsImeEnabled + "]" + Environment.NewLine +
                                     "IsImeActive  [" + this.IsImeActive + "]");
        }

        /// <summary>
        /// Logs the conversion status padded to four digits, so 9 becomes "0009", together with the
        /// native and shape flags; it needs imm to exist.
        /// </summary>
        private void LogImeStatus(String method)
        {
            CLog.logInfo(GetType().FullName + "#" + method, "Status: [" + this.imm.GetConversionStatus().ToString("0000") +
                                                            "] - Active: [" + this.IsImeNative +
                                                            "] - Shape: [" + this.IsImeFullShape + "]");
        }

        /// <summary>
        /// Logs the IMM state number carried by an event.
        /// </summary>
        private void LogImeStatus(String method, IMMEventArgs args)
        {
            CLog.logInfo(GetType().FullName + "#" + "OnIMMChanged",
                                                            "IMM State: [" + args.State + "]");  
        }
    }
}

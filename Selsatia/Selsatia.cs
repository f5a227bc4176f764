/*
 * Embeds a WPF panel as a child window of a native host window and connects it to the host
 * application through delegates. A GPContainer is constructed first: it becomes the static
 * Instance and creates a GPCallback, whose delegate properties the host then fills in. init reads
 * the XML config through the LoadFile delegate. createCanvas hosts a Canvas in an HwndSource under
 * the given handle, starts CQuad on it and starts a one-second timer that shows queued plug-ins
 * from QuadQueue once nobody has pressed for 30 seconds. Tag values arrive through
 * notifyObservers, and tag writes leave through the WriteTag delegates. The remaining classes
 * parse XML into tag tables, camera archive lists and panel geometry.
 */
using dalnetix;
using dalnetix.UI.Panel;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml;
using System.Collections.Generic;
using System.Drawing;

namespace Selsatia
{
    /// <summary>
    /// Entry object the host drives: configuration, plug-in registration, showing and hiding,
    /// geometry and snapshots. Every method here relies on the GPCallback delegates the host has
    /// assigned.
    /// </summary>
    public class GPContainer
    {
        /// <summary>
        /// WS_CHILD and WS_VISIBLE are combined in createCanvas so the HwndSource becomes a visible
        /// child of the host handle.
        /// </summary>
        private const int WS_CHILD = 0x40000000;
        private const int WS_VISIBLE = 0x10000000;
        private const int WM_ACTIVATEAPP =  0x001C;
        private const int WS_POPUP = unchecked((int)0x80000000L);

        /// <summary>
        /// Source of plug-in ids, handed out in sequence starting at 0 by loadPlugin.
        /// </summary>
        private int _pluginId;
        /// <summary>
        /// Guards initPlugins so CQuad.initPlugins runs at most once for each container.
        /// </summary>
        private bool _initDone;

        /// <summary>
        /// Static, so constructing another container overwrites the storage id for all readers,
        /// including init.
        /// </summary>
        public static String _StorageId;

        private string _ConfigPath;

        private System.Windows.Window _window;
        private System.Windows.Controls.Canvas _canvas;
        private GPFramework _initializer;

        /// <summary>
        /// Keyed by host handle, so a second createCanvas call for the same handle returns the
        /// existing HwndSource instead of building another.
        /// </summary>
        private Dictionary<IntPtr, HwndSource> _widgets;
        /// <summary>
        /// Tag id to delegates. GPCallback.registerObserver fills it and notifyObservers reads it.
        /// It is separate from the handler table kept inside CTags.
        /// </summary>
        public Dictionary<Int32, List<CQuadEnvironment.DelegateOnTagChanged>> _observers;
        public GPCallback _callback;

        public static int Design;

        /// <summary>
        /// Set to the most recently constructed container. CTags, CDownloadCamArchiv and GPCallback
        /// log and load files through it, so they fail before a container exists.
        /// </summary>
        public static GPContainer Instance { get; private set; }

        public GPContainer(String storageId, String configPath)
        {
            GPContainer.Instance = this;

            this._ConfigPath = configPath;
            GPContainer._StorageId = storageId;
            // The delegates on the callback stay null until the host assigns them. LoadFile,
            // logDebug and runtimeLang are invoked without a null check, so the host must set them
            // before init or before any logging.
            this._callback = new GPCallback(this);

            this._widgets = new Dictionary<IntPtr, HwndSource>();
            this._observers = new Dictionary<int, List<CQuadEnvironment.DelegateOnTagChanged>>();

            // Mouse.OverrideCursor applies to the whole WPF application, so the pointer is hidden
            // everywhere from construction on.
            Mouse.OverrideCursor = Cursors.None;
        }


        /// <summary>
        /// Walks every element of the config at any depth and dispatches on its name. The same
        /// reader is handed to GPFramework and CQuad.init, so any nodes they consume are skipped by
        /// this loop. Errors are not caught here and reach the caller.
        /// </summary>
        public void init()
        {
            byte[] data = GPContainer.Instance.LoadFile(GPContainer._StorageId, _ConfigPath);

            // A null result from LoadFile makes the MemoryStream constructor throw
            // ArgumentNullException.
            XmlReader xml = XmlReader.Create(new MemoryStream(data));
            xml.MoveToContent();
            while (xml.Read())
            {
                if (xml.NodeType == XmlNodeType.Element)
                {
                    switch (xml.Name)
                    {
                        case "public":
                            this._initializer = new GPFramework(xml);
                            break;
                        case "client":
                            CQuad.init(xml);
                            break;
                        case "plugin_list":
                            // The path attribute of plugin_list is resolved in the same storage as
                            // the config itself.
                            String path = xml.GetAttribute("path");
                            CQuad.preparePlugins(_StorageId, path);
                            break;
                    }
                }
            }
        }


        /// <summary>
        /// Registers a plug-in and returns its id. For example, the third call on a container
        /// returns 2. A repeated objectName replaces the dictionary entry, but both instances stay
        /// in quadInstanceList.
        /// </summary>
        public int loadPlugin(String title, String objectName, String className, String pluginType, String masterPluginType , 
                              byte[] projectData, byte[] userData)
        {
            CQuadInstance item = new CQuadInstance(title, objectName, className, pluginType, masterPluginType, projectData, userData);
            item._id = this._pluginId++;
            CQuad.quadInstanceList.Add(item);
            CQuad.quadInstanceDict[item._objectName] = item;
            return item._id;
        }

        /// <summary>
        /// Later calls do nothing, even after more loadPlugin calls.
        /// </summary>
        public void initPlugins()
        {
            if(!this._initDone)
            {
                this._initDone = true;
                CQuad.initPlugins();
            }
        }

        /// <summary>
        /// Queued with BeginInvoke on the panel's dispatcher, so this can be called from another
        /// thread and returns before the panel is shown.
        /// </summary>
        public void showContainer()
        {
            Action action = () => { CQuad._Panel.doShow(); };
            CQuad._Panel.Dispatcher.BeginInvoke(action);
        }

        /// <summary>
        /// hideAll runs at once on the calling thread, while doHide is only queued on the panel's
        /// dispatcher.
        /// </summary>
        public void hideContainer()
        {
            CQuad.hideAll();
            Action action = () => { CQuad._Panel.doHide(); };
            CQuad._Panel.Dispatcher.BeginInvoke(action);
        }

        public byte[] LoadFile(String storage, String path)
        {
            return this._callback.LoadFile(storage, path);
        }

        public string runtimeLang()
        {
            return this._callback.runtimeLang();
        }

        public void logDebug(String msg)
        {
            this._callback.logDebug(msg);
        }

        /// <summary>
        /// Delegates run synchronously on the caller's thread, in registration order. An exception
        /// in one stops the rest and propagates to the caller. Tags without observers are ignored.
        /// </summary>
        public void notifyObservers(int tagId, double value, string strValue)
        {
            if (!this._observers.ContainsKey(tagId))
                return;

            this._observers[tagId].ForEach(a => a(tagId,value,strValue));
        }

        public void showPlugin(int pluginId)
        {
            CQuad.selectTab(pluginId, 0);
        }

        public void setUserConfigMode(bool mode)
        {
            CQuad.setConfigState(mode);
        }

        /// <summary>
        /// Only the canvas is resized; the HwndSource and the Window keep the size given in
        /// createCanvas. Before createCanvas this does nothing.
        /// </summary>
        public void setGeometry(System.Drawing.Rectangle rect)
        {
            if (this._canvas == null)
                return;
            this._canvas.Width = rect.Width;
            this._canvas.Height = rect.Height;            
        }


        /// <summary>
        /// Needs createCanvas to have run first; otherwise _canvas is null and this throws. The
        /// canvas is rendered at 96 DPI into a Pbgra32 bitmap, encoded as BMP and handed to
        /// SetSnapshot.
        /// </summary>
        public void takeSnapshot()
        {
            RenderTargetBitmap bmp = new RenderTargetBitmap((int)this._canvas.Width, (int)this._canvas.Height, 96.0, 96.0, PixelFormats.Pbgra32);
            bmp.Render(this._canvas);
            MemoryStream memoryStream = new MemoryStream();
            
            BmpBitmapEncoder encoder = new BmpBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bmp));
            encoder.Save(memoryStream);

            byte[] data = memoryStream.ToArray();
            this._callback.SetSnapshot(data);
        }


        /// <summary>
        /// On failure the exception is logged through logDebug and IntPtr.Zero is returned. Each
        /// new handle overwrites _window and _canvas, so setGeometry and takeSnapshot then act on
        /// the newest canvas only.
        /// </summary>
        public IntPtr createCanvas(IntPtr handleFromQt, System.Drawing.Rectangle geometry)
        {
            try
            {
                // A repeated handle returns the existing HWND and does not restart CQuad, the
                // keyboard or the timer.
                if (this._widgets.ContainsKey(handleFromQt))
                {
                    return this._widgets[handleFromQt].Handle;
                }

                // The Window is only handed to CQuadEnvironment as mainWindow; the Canvas is what
                // the HwndSource actually hosts.
                this._window = new System.Windows.Window();
                this._window.Width = geometry.Width;
                this._window.Height = geometry.Height;

                this._canvas = new System.Windows.Controls.Canvas();
                this._canvas.Width = geometry.Width;
                this._canvas.Height = geometry.Height;

                HwndSourceParameters param = new HwndSourceParameters();
                param.ParentWindow = handleFromQt;        // application's host HWND
                param.PositionX = 0;
                param.PositionY = 0;
                param.Width = geometry.Width;
                param.Height = geometry.Height;
                param.WindowName = GetType().Assembly.GetName().Name;
                param.WindowStyle = GPContainer.WS_VISIBLE | GPContainer.WS_CHILD;
                HwndSource rootWindow = new HwndSource(param);
                rootWindow.RootVisual = this._canvas;

                // Stored before CQuad starts so that a repeated call for this handle
                // short-circuits.
                this._widgets[handleFromQt] = rootWindow;

                CQuadEnvironment._item.mainCanvas = this._canvas;
                CQuadEnvironment._item.mainWindow = this._window;

                CQuad.showQuad();
                CQuad.run(this._canvas);
                // Starts the 30-second idle countdown used by showQueuedQuad from the moment the
                // canvas is created.
                CQuad.lastBtnPress = DateTime.Now;
                // Any mouse press on the canvas resets the touch timeout, which delays queued
                // plug-ins.
                this._canvas.PreviewMouseDown += (sender, e) => CQuad.resetMyTouchTimeout();
                // This DispatcherTimer constructor starts the timer at once, so showQueuedQuad
                // fires every second on the canvas dispatcher. Each new handle adds one more
                // timer.
                new DispatcherTimer(TimeSpan.FromSeconds(1), DispatcherPriority.Background, GPCallback.showQueuedQuad, this._canvas.Dispatcher);
                CTastatur._item.run(this._canvas, geometry.Width, geometry.Height);
            
                return rootWindow.Handle; 
            }
            catch (Exception e)
            {
                logDebug(e.ToString());
                return IntPtr.Zero;
            }
        }


    }

    /// <summary>
    /// Lazily created singleton holding every tag by id, plus a second index by KO number for
    /// values coming from the HS.
    /// </summary>
    class CTags
    {
        private static CTags myItem;
        private Dictionary<Int32, CTagItem> hTags; //alle Tags
        /// <summary>
        /// Only tags with a KO number greater than 0 are indexed here.
        /// </summary>
        private Dictionary<Int32, CTagItem> hKoTags; //Tags mit gueltiger KO-Nummer
        private Dictionary<Int32, List<CQuadEnvironment.DelegateOnTagChanged>> dictChangeEvents;
        public static CTags _item
        {
            get
            {
                if (null == CTags.myItem)
                    CTags.myItem = new CTags();
                return CTags.myItem;
            }
        }
        public CTags()
        {
            this.hTags = new Dictionary<Int32, CTagItem>();
            this.hKoTags = new Dictionary<Int32, CTagItem>();
            this.dictChangeEvents = new Dictionary<Int32, List<CQuadEnvironment.DelegateOnTagChanged>>();
        }
        //load from Xml
        public void onProjectData(XmlReader _xml)
        {
            // Expects the reader to be on the opening element. It reads until the first end
            // element with the same name, and reads only tag elements.
            if (_xml.IsEmptyElement)
                return;

            string endName = _xml.Name;
            while (_xml.Read())
            {
                if (_xml.NodeType == XmlNodeType.EndElement && _xml.Name == endName)
                    break;

                if (_xml.NodeType != XmlNodeType.Element)
                    continue;

                if (_xml.Name == "tag")
                { 
                    CTagItem tagItem = new CTagItem();
                    tagItem.onProjectData(_xml);
                    // A duplicate tag id replaces the earlier entry.
                    this.hTags[tagItem._id] = tagItem;
                    // Tags with a KO number of 0 or less never enter hKoTags, so setValueFromHS
                    // cannot reach them.
                    if (0 < tagItem._ko)
                        this.hKoTags[tagItem._ko] = tagItem;
                }
            }
        }
        /// <summary>
        /// Returns null for id 0, for an unknown id and for any exception.
        /// </summary>
        public CTagItem getTag(int _id)
        {
            try
            {
                if (0 != _id)
                {
                    if (this.hTags.ContainsKey(_id))
                        return this.hTags[_id];
                }
            }
            catch (Exception)
            {
            }
            
            return null;
        }
        //setzt einen Tagwert anhand der KO-Nummer aus dem HS
        public void setValueFromHS(int _ko, string _value)
        {
            // An unknown KO number is ignored silently. Exceptions from the tag are logged, not
            // rethrown.
            try
            {
                if (this.hKoTags.ContainsKey(_ko))
                    this.hKoTags[_ko].setValueFromHS(_value);
            }
            catch(Exception e1)
            {
                GPContainer.Instance.logDebug(e1.ToString());
            }
        }
        //setzt einen Tagwert anhand der KO-Nummer aus dem HS
        public void setValueFromHS(int _ko, double _value)
        {
            try
            {
                if (this.hKoTags.ContainsKey(_ko))
                    this.hKoTags[_ko].setValueFromHS(_value);
            }
            catch (Exception e1)
            {
                GPContainer.Instance.logDebug(e1.ToString());
            }
        }
        /// <summary>
        /// Null delegates are ignored. Registering the same delegate twice makes it fire twice. If
        /// the tag is already known, the delegate is called at once with the current values, so the
        /// caller must be ready before registering.
        /// </summary>
        public void registerChangeEvents(int _tagId,CQuadEnvironment.DelegateOnTagChanged _onTagChanged)
        {
            if (null != _onTagChanged)
            { 
                if (this.dictChangeEvents.ContainsKey(_tagId))
                {
                    this.dictChangeEvents[_tagId].Add(_onTagChanged);     
                }
                else
                {
                    List<CQuadEnvironment.DelegateOnTagChanged> newList = new List<CQuadEnvironment.DelegateOnTagChanged>();
                    newList.Add(_onTagChanged);
                    this.dictChangeEvents[_tagId] = newList;
                }
                if (this.hTags.ContainsKey(_tagId)) //wenn Tag mir dieser Id verfuegbar, sofort aufrufen
                {
                    CTagItem tagItem = this.hTags[_tagId];
                    _onTagChanged(_tagId, tagItem._numValue, tagItem._textValue);
                }
            }
        }
        /// <summary>
        /// An exception in one handler is logged and skips the remaining handlers for that tag.
        /// </summary>
        public void onTagChanged(int _tagId, double _numValue, string _textValue)
        {
            try
            {
                if (dictChangeEvents.ContainsKey(_tagId))
                { 
                    foreach(CQuadEnvironment.DelegateOnTagChanged onTagChanged in this.dictChangeEvents[_tagId])
                         onTagChanged(_tagId, _numValue, _textValue);
                }
            }
            catch (Exception e1)
            {
                GPContainer.Instance.logDebug(e1.ToString());
            }
        }
        /// <summary>
        /// Writes to unknown tag ids are dropped without logging.
        /// </summary>
        public void writeTagNum(int _tagId, double _numValue)
        { 
            try
            {
                if (this.hTags.ContainsKey(_tagId))
                { 
                    CTagItem tagItem = this.hTags[_tagId];
                    tagItem.setValue(_numValue);
                }
            }
            catch (Exception e1)
            {
                GPContainer.Instance.logDebug(e1.ToString());
            }
            
        }
        public void writeTagString(int _tagId, string _stringValue)
        {
            try
            {
                if (this.hTags.ContainsKey(_tagId))
                { 
                    CTagItem tagItem = this.hTags[_tagId];
                    tagItem.setValue(_stringValue);
                }
            }
            catch (Exception e1)
            {
                GPContainer.Instance.logDebug(e1.ToString());
            }
        }

        /// <summary>
        /// Unknown tag ids are ignored. The toggle logic itself is in CTagItem.toggleValue.
        /// </summary>
        public void toggleTagNum(int _tagId, double _numValue)
        {
            try
            {
                if (this.hTags.ContainsKey(_tagId))
                {
                    CTagItem tagItem = this.hTags[_tagId];
                    tagItem.toggleValue(_numValue);
                }
            }
            catch (Exception e1)
            {
                GPContainer.Instance.logDebug(e1.ToString());
            }
        }
    }

    /// <summary>
    /// Plain record of one loaded plug-in. _id stays -1 until loadPlugin assigns it.
    /// </summary>
    class CQuadInstance
    {
        public string _title;
        public int _id = -1;
        public string _objectName;
        public string _pluginType;
        public string _className;
        public string _masterPluginType;
        public byte[] _projectData;
        public byte[] _userData;

        public CQuadInstance(String title, String objectName, String className, String pluginType, String masterPluginType, 
                             byte[] projectData, byte[] userData)
        {
            this._title = title;
            this._objectName = objectName;
            this._pluginType = pluginType;
            this._className = className;
            this._masterPluginType = masterPluginType;
            this._projectData = projectData;
            this._userData = userData;
        }
    }

    /// <summary>
    /// Loads the picture list of one camera archive from storage and reports it through the
    /// completion delegate. The work runs synchronously inside run.
    /// </summary>
    class CDownloadCamArchiv
    {
        private int myKey;
        public CDownloadCamArchiv(int _key)
        {
            this.myKey = _key;
        }
        /// <summary>
        /// For example, with key 5 onItemComplete reports (5, dates, ids) and clears the delegate,
        /// so onAllComplete adds no call. With key 0 the only call is (0, null, null).
        /// </summary>
        public void run(string _sessKey, CQuadEnvironment.DelegateCamArchivComplete _onComplete)
        {
            try
            {
                this.myOnComplete = _onComplete;
                if (myKey > 0)
                {
                    // The list file path is built from the key under storage "".
                    this.onItemComplete(GPContainer.Instance.LoadFile("", "plugins\\camarch\\list\\" + this.myKey.ToString()));
                    onAllComplete();
                }
                else
                {
                    onAllComplete();
                }
            }
            catch(Exception e1)
            {
                GPContainer.Instance.logDebug(e1.ToString());
            }
        }
        private CQuadEnvironment.DelegateCamArchivComplete myOnComplete;
        /// <summary>
        /// Reads the children of the root element. A camarch element sizes the arrays from its
        /// count attribute, and each pic element fills the next slot.
        /// </summary>
        private void onItemComplete(byte[] itemData)
        {

            try
            {
                if (null != this.myOnComplete)
                {
                    string[] aDate = null;
                    string[] aKey = null;
                    int picCount = 0;
                    if ((null != itemData) && (0 < itemData.Length))
                    {
                        System.Xml.XmlReader _xml = System.Xml.XmlReader.Create(new MemoryStream(itemData));
                        _xml.MoveToContent();
                        if (!_xml.IsEmptyElement)
                        {
                            string endName = _xml.Name;
                            while (_xml.Read())
                            {
                                if (_xml.NodeType == XmlNodeType.EndElement && _xml.Name == endName)
                                    break;

                                if (_xml.NodeType != XmlNodeType.Element)
                                    continue;

                                switch (_xml.Name)
                                {
                                    case "camarch":
                                        // A missing or non-numeric count makes int.Parse throw.
                                        // The exception is logged and the delegate is not called
                                        // here, so onAllComplete then reports (0, null, null).
                                        int count = int.Parse(_xml.GetAttribute("count"));
                                        // A count outside 1 to 1000 leaves the arrays null, and
                                        // the delegate receives null arrays.
                                        if (count > 0 && count <= 1000)
                                        {
                                            aDate = new string[count];
                                            aKey = new string[count];
                                        }
                                        break;
                                    case "pic":
                                        // Pictures beyond the announced count are counted but
                                        // dropped. For example, count 2 with three pic elements
                                        // keeps only the first two.
                                        if ((null != aDate) && (aDate.Length > picCount))
                                        {
                                            aDate[picCount] = _xml.GetAttribute("date");
                                            aKey[picCount] = _xml.GetAttribute("id");
                                        }
                                        picCount++;
                                        break;
                                }

                            }
                        }
                    }

                    // If fewer pics than count were found, the trailing slots stay null. Clearing
                    // the delegate afterwards ensures it fires only once per run.
                    this.myOnComplete(this.myKey, aDate, aKey);
                    this.myOnComplete = null;
                }
            }
            catch (Exception e)
            {
                GPContainer.Instance.logDebug(e.ToString());
            }
        }
        private void onAllComplete()
        {
            try
            {
                if (null != this.myOnComplete)
                {
                    this.myOnComplete(0, null, null);
                }
                this.myOnComplete = null;
            }
            catch (Exception e)
            {
                GPContainer.Instance.logDebug(e.ToString());
            }

        }
    }

    /// <summary>
    /// Holds the delegates the host assigns and, in its constructor, wires the shared
    /// CQuadEnvironment callbacks to this object. Because CQuadEnvironment is shared, the last
    /// GPCallback created wins. The protected getters keep some host delegates readable only from
    /// GPCallback and derived classes.
    /// </summary>
    public class GPCallback
    {
        private GPContainer _container;

        public Func<String, String, Byte[]> LoadFile{get;set;}

        public Func<int, string, string, int, double[]> DataloggerChannelData { get; set; }

        public Func<String> runtimeLang { get; set; }

        public Action<String, Byte[]> SaveFile { get; set; }

        public Action<Byte[]> SetSnapshot { get; set; }

        public Action<String, String> SendBroadcastMsg { get; set; }

        public Action<String> logDebug{get;set;}

        public Action<Int32> RegisterKNXObserver { protected get; set; }

        public Action<Int32, Double> ToggleTagDouble { protected get; set; }

        public Action<Int32, Double> WriteTagDouble { protected get; set; }

        public Action<Int32, String> WriteTagString { protected get; set; }

        public GPCallback(GPContainer container)
        {
            this._container = container;

            // Observers registered by plug-ins end up in the container's _observers and are served
            // by notifyObservers.
            CQuadEnvironment._item.cbRegisterTag = registerObserver;
            CQuadEnvironment._item.cbSendBroadcast = CQuad.sendBroadcast;

            // Uploads are skipped while SaveFile is unassigned; writeUserdata checks SaveFile
            // again.
            CQuadEnvironment._item.cbUploadUserDef = (id, data) => { if (this.SaveFile != null) writeUserdata(id, data); };
            // These three wrappers drop writes and toggles silently while the host has not yet
            // assigned the matching delegate.
            CQuadEnvironment._item.cbWriteTagNum = ((tagId, value) => { if (this.WriteTagDouble != null) this.WriteTagDouble(tagId, value); });
            CQuadEnvironment._item.cbWriteTagText = ((tagId, value) => { if (this.WriteTagString != null) this.WriteTagString(tagId, value); });
            CQuadEnvironment._item.cbToggleTagNum = ((tagId, value) => { if (this.ToggleTagDouble != null) this.ToggleTagDouble(tagId, value); });

            CQuadEnvironment._item.cbGetArchiv = loadArchiv;
            CQuadEnvironment._item.cbGetMsgArchiv = loadMsgArchiv;
            CQuadEnvironment._item.cbGetCamArchiv = loadCamArchiv; 
            CQuadEnvironment._item.cbBuildCamArchivPicUrl = buildCamArchPicUrl;

            // Sequence and scene commands only log the caller's method name.
            CQuadEnvironment._item.cbCallSequenceCmd = (_seqId,_cmd) => { notImplemented(); };
            CQuadEnvironment._item.cbCallSceneCmd = (_scId, _cmd) => { notImplemented(); };
            
            CQuadEnvironment._item.cbOnTopAndClearPopups = onTopAndClearPopups;
            CQuadEnvironment._item.cbOnTopEnqueue = onTopEnqueue;
        }

        /// <summary>
        /// Finds the first plug-in with this id by linear search and saves the data under its
        /// objectName. An unknown id saves nothing.
        /// </summary>
        public void writeUserdata(Int32 id, Byte[] userdata)
        {
            foreach (var p in CQuad.quadInstanceList)
            {
                if (p._id != id)
                    continue;

                if(this.SaveFile != null)
                    this.SaveFile(p._objectName, userdata);

                break;
            }
        }

        /// <summary>
        /// Needs SendBroadcastMsg to be assigned; this call does not check for null.
        /// </summary>
        public void sendBroadcastMsg(String msg, String value)
        {
            this.SendBroadcastMsg(msg, value);
        }

        /// <summary>
        /// Stack frame 1 is the immediate caller, so the log names the method that called
        /// notImplemented.
        /// </summary>
        public static void notImplemented()
        {
            GPContainer.Instance.logDebug("Callback not implemented: " + new StackTrace().GetFrame(1).GetMethod().Name);
        }

        /// <summary>
        /// Several delegates can share one tag. The host is told through RegisterKNXObserver on
        /// every registration, repeats included.
        /// </summary>
        public void registerObserver(int tagId, CQuadEnvironment.DelegateOnTagChanged onTagChanged)
        {
            if (onTagChanged == null)
            {
                GPContainer.Instance.logDebug("Missing callback delegate");
                return;
            }

            if (!this._container._observers.ContainsKey(tagId))
                this._container._observers.Add(tagId, new List<CQuadEnvironment.DelegateOnTagChanged>());

            this._container._observers[tagId].Add(onTagChanged);

            if(RegisterKNXObserver != null)
                RegisterKNXObserver(tagId);
        }

        /// <summary>
        /// Queries the host's datalogger once per archive for count, sum, min and max over the
        /// whole period. Without DataloggerChannelData it returns without calling dlgArchivReady.
        /// Without dlgArchivItemReady it only logs the archive ids before calling dlgArchivReady.
        /// </summary>
        public void loadArchiv(DateTime timeStart, Int32 blockSize, Int32 blockCount, Int32[] aArchives, Int32[] aPrec,
                                            CQuadEnvironment.DelegateArchivItemComplete dlgArchivItemReady, CQuadEnvironment.DelegateArchivComplete dlgArchivReady)
        { 
            // kuerzeste Blockgroesse ist 1 Minute, daher muessen aus blockSize und blockCount für den begrenzenden String werte errechnert werden
            if (DataloggerChannelData == null)
                return;

            for (int ii = 0; ii < aArchives.Length; ii++)
            {
                GPContainer.Instance.logDebug("Hole Daten fuer Archiv " + aArchives[ii] + ":");

                if (dlgArchivItemReady != null)
                {
                    String sTimeStart = timeStart.ToString("dd.MM.yyyy HH:mm:ss");
                    // The end of the period is blockCount times blockSize minutes after the start.
                    // For example, a start of 10:00 with blockSize 15 and blockCount 4 gives the
                    // period "…10:00:00/…11:00:00".
                    String sTimeEnd = timeStart.AddMinutes(blockCount * blockSize).ToString("dd.MM.yyyy HH:mm:ss");
                    String timePeriod = sTimeStart + "/" + sTimeEnd;
                    GPContainer.Instance.logDebug("Zeitraum: " + sTimeStart + " - " + sTimeEnd);
                    GPContainer.Instance.logDebug("Blockgroesse: " + blockSize);
                    GPContainer.Instance.logDebug("Anzahl Bloecke: " + blockCount);
                    
                    Double[] aCount = DataloggerChannelData(aArchives[ii], timePeriod, "count", blockCount);
                        
                    int[] countList = null;
                    if (aCount != null)
                    {
                        // The casts to int truncate counts toward zero; for example, 3.9 becomes
                        // 3.
                        countList = new Int32[aCount.Length];
                        for (int jj = 0; jj < aCount.Length; jj++)
                            countList[jj] = (int)aCount[jj];
                    }

                    Double[] aSum = DataloggerChannelData(aArchives[ii], timePeriod, "sum", blockCount);
                    Double[] aMin = DataloggerChannelData(aArchives[ii], timePeriod, "min", blockCount);
                    Double[] aMax = DataloggerChannelData(aArchives[ii], timePeriod, "max", blockCount);

                    // One missing result or a length other than blockCount stops processing this
                    // and all following archives, but dlgArchivReady is still called.
                    if ((countList == null) || (aSum == null) || (aMin == null) || (aMax == null) || ((countList.Length != blockCount) || (aSum.Length != blockCount)
                                                                                                    || (aMin.Length != blockCount) || (aMax.Length != blockCount)))
                        break;

                    for (int jj = 0; jj < blockCount; jj++)
                        GPContainer.Instance.logDebug("Block " + jj + ": Count = " + countList[jj] + ", Sum = " + aSum[jj] + ", Min = " + aMin[jj] + ", Max = " + aMax[jj]);

                    dlgArchivItemReady(aArchives[ii], countList, aSum, aMin, aMax);
                }
            }

            if (dlgArchivReady != null)
                dlgArchivReady();
        }

        /// <summary>
        /// Builds the message-archive download from the key and count and runs it with an empty
        /// session string.
        /// </summary>
        public static void loadMsgArchiv(Int32 _key, Int32 _count, CQuadEnvironment.DelegateMsgArchivComplete _onComplete)
        {
            var download = new CDownloadMsgArchiv(_key, _count);

            download.run("", _onComplete);
        }

        /// <summary>
        /// The download runs synchronously, so _onComplete has already fired when this returns.
        /// </summary>
        public void loadCamArchiv(Int32 _key, CQuadEnvironment.DelegateCamArchivComplete _onComplete)
        {
            CDownloadCamArchiv download = new CDownloadCamArchiv(_key);
            download.run("", _onComplete);
        }

        /// <summary>
        /// Relative URI in the same layout as the list files. For example, archive 3 and picture 17
        /// give plugins\camarch\pic\3\17.
        /// </summary>
        public Uri buildCamArchPicUrl(int _archKey, int _picKey)
        {
            string pathTotalImage = "plugins\\camarch\\pic\\" + _archKey.ToString() + "\\" + _picKey.ToString();
            return new Uri(pathTotalImage, UriKind.Relative);
        }

        /// <summary>
        /// Broadcasts _CGP_SHOW_ with the instance id, but only when the instance belongs to the
        /// panel. Exceptions are logged.
        /// </summary>
        public static void onTopAndClearPopups(IQuadContent _instance, int _pos)
        {
            try
            {
                if (null != CQuad._Panel)
                {
                    if (CQuad._Panel.containsPlugin(_instance))
                        GPContainer.Instance._callback.sendBroadcastMsg("_CGP_SHOW_", "" + _instance._id); //weil alle popups gelöscht werden, einer erhalten bleiben
                }
            }
            catch (Exception e1)
            {
                GPContainer.Instance.logDebug(e1.ToString());
            }
        }

        /// <summary>
        /// Queued entries are shown later by showQueuedQuad, not at once.
        /// </summary>
        public static void onTopEnqueue(IQuadContent _instance, int _priority, int _lease, int _pos)
        {
            CQuad.quadQueue.enqueue(_instance, _priority, _lease, _pos);
        }

        /// <summary>
        /// Seconds without a press that must pass before showQueuedQuad shows a queued plug-in.
        /// </summary>
        private const int touchTimeout = 30;

        // after touchTimeout seconds without a press the first queued plug-in whose lease is not over is shown
        public static void showQueuedQuad(object sender, EventArgs e)
        {
            // Runs every second from the timer but does nothing while the panel is missing or
            // hidden, or while the last press is less than 30 seconds old.
            if (CQuad._Panel == null || CQuad._Panel.Visibility != Visibility.Visible
                || (DateTime.Now - CQuad.lastBtnPress).TotalSeconds < GPCallback.touchTimeout)
                return;

            int pos;
            // Expired entries are dropped first, so dequeue only returns entries whose lease has
            // not yet run out.
            CQuad.quadQueue.checkLease();
            IQuadContent instance = CQuad.quadQueue.dequeue(out pos);
            if (instance != null)
            {
                CQuad.hideAll();
                CQuad.resetMyTouchTimeout();
                // Tab selection is queued on the panel dispatcher with the dequeued id and
                // position.
                CQuad._Panel.Dispatcher.BeginInvoke(new dlgSelectTab(CQuad.selectTab), instance._id, pos);
            }
        }

        private delegate void dlgShowQuad();
        private delegate void dlgSelectTab(int _id, int _pos);
    }

    /// <summary>
    /// Distributes design XML to the loaders of areas, click areas and tilers.
    /// </summary>
    static class CQuadPanels
    {
        public static void LoadDesignData(XmlReader reader)
        {
            try
            {
                // The subtree reader stops at the end of the current element, so this cannot read
                // past it.
                using (var xml = reader.ReadSubtree())
                {
                    if (xml.IsEmptyElement)
                        return;

                    while (xml.Read())
                    {
                        if (xml.NodeType != XmlNodeType.Element)
                            continue;

                        switch (xml.Name)
                        {
                            case "area":
                                // Each handler gets its own nested subtree, limited to its
                                // element. An exception in a handler is logged through CLog and
                                // skips all remaining elements.
                                using (var areaReader = xml.ReadSubtree())
                                    CArea.LoadDesignData(areaReader);
                                break;
                            case "area_action":
                                using (var areaReader = xml.ReadSubtree())
                                    CBaseClickArea.LoadDesignData(areaReader);
                                break;

                            case "tiler":
                                using (var tilerReader = xml.ReadSubtree())
                                    Tiler<dalnetix.UI.Frame.CFrame>.LoadDesignData(tilerReader);
                                break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                CLog.logError(e.ToString());
            }

        }
    }

    /// <summary>
    /// Keeps the panel attributes as raw strings. Missing attributes give null, and no parsing is
    /// done here.
    /// </summary>
    class CPanelQuadData
    {
        internal string myLeft;
        internal string myTop;
        internal string myWidth;
        internal string myHeight;
        internal string myId;
        internal string myIcoBgName;
        internal string myTitle;


        public CPanelQuadData(XmlReader _xml)
        {
            this.loadXmlData(_xml);
        }

        private void loadXmlData(XmlReader _xml)
        {
            this.myId = _xml.GetAttribute("id");
            this.myLeft = _xml.GetAttribute("left");
            this.myTop = "0"; //kommt direkt aus design_def
            this.myWidth = _xml.GetAttribute("width");
            this.myHeight = _xml.GetAttribute("height");
            this.myIcoBgName = _xml.GetAttribute("ico_bg");
            this.myTitle = _xml.GetAttribute("title");
        }
    }

    /// <summary>
    /// Entries are object arrays in the form [instance, priority, lease in seconds, enqueue time in
    /// seconds, position]. The list is kept sorted after every enqueue.
    /// </summary>
    class QuadQueue
    { 
        private List<System.Object[]> queue = new List<System.Object[]>();
        
        /// <summary>
        /// Null sorts first. Otherwise a lower priority number sorts first, and at equal priority
        /// the newer entry sorts first. For example, A (prio 2, t 100), B (prio 1, t 105) and C
        /// (prio 1, t 110) sort as C, B, A.
        /// </summary>
        private static int ComparePrio(Object[] x, Object[] y)
        {
            if (null == x)
            {
                if (null == y)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                if (null == y)
                { 
                    return 1;
                }
                else
                {
                    int result = ((int)x[1]).CompareTo((int)y[1]);
                    if (0 == result)
                    { 
                        // Times have one-second resolution, so entries with the same priority in
                        // the same second compare equal. List.Sort is unstable, so their order is
                        // not defined.
                        return -1 * ((long)x[3]).CompareTo((long)y[3]);
                    }
                    else
                    {
                        return result;
                    }
                }
            }
        }

        public int count
        {
            get
            {
                return this.queue.Count;
            }
        }


        public void enqueue(IQuadContent _instance, int _priority, int _lease, int _pos)
        {
            // The time is stored in whole seconds, derived from DateTime ticks, to match
            // checkLease.
            this.queue.Add(new Object[] { _instance, _priority, _lease, DateTime.Now.Ticks/TimeSpan.TicksPerSecond, _pos});
            this.queue.Sort(QuadQueue.ComparePrio);
        }

        /// <summary>
        /// Removes entries older than their lease. For example, an entry with lease 60 enqueued at
        /// second 1000 is kept at 1060 and removed at 1061.
        /// </summary>
        public void checkLease()
        {
            for (int i = 0; i < this.queue.Count; i++)
            {
                long itemTime = (long)this.queue[i][3];
                long currentTime = DateTime.Now.Ticks/TimeSpan.TicksPerSecond;
                if ((currentTime - itemTime) > (int)this.queue[i][2])
                {
                    this.queue.RemoveAt(i);
                    // Steps back because RemoveAt shifts the next entry into the current index.
                    i--;
                }
            }
        }

        /// <summary>
        /// Takes the head of the sorted list. An empty queue returns null with _pos 0.
        /// </summary>
        public IQuadContent dequeue(out int _pos)
        {
            _pos = 0;            
            IQuadContent retVal = null;
            if(this.queue.Count > 0)
            {
                _pos = (int)this.queue[0][4];
                retVal = (IQuadContent)this.queue[0][0];
                this.queue.RemoveAt(0);
            }
            return retVal;
        }
    }

    delegate void DlgBroadcastMessage(string _msg, string _value);
}

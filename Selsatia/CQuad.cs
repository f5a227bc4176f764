/*
 * Static hub that loads the UI configuration from XML files in the container's storage, builds the
 * single CPanelQuad and its plugin contents, and forwards show, hide, broadcast and abort calls to
 * that panel. init creates the lookup tables and reads the design, icon and language files, and a
 * "quad" element in the design data creates _Panel. preparePlugins fills quadClassDict from a
 * class list. initPlugins then creates one content for each entry of quadInstanceList from those
 * classes and registers it on _Panel. Finally run(canvas) attaches and starts the panel, so each
 * step relies on the ones before it.
 */
using System;
using System.Collections.Generic;

using System.Xml;
using System.IO;
using System.Reflection;
using System.Windows.Threading;
using System.Windows.Media.Effects;
using System.Windows;
using System.Windows.Controls;


using System.Diagnostics;

using dalnetix;

namespace Selsatia
{
    class CQuad
    {
        /// <summary>
        /// Plugin classes keyed by their type string, filled by preparePlugins and read by
        /// initPlugins. Null until init runs.
        /// </summary>
        public static Dictionary<string, CQuadClass> quadClassDict = null;
        public static Dictionary<string, CQuadInstance> quadInstanceDict = null;
        public static Dictionary<string, CQuadAssembly> quadAssemblyDict = null;
        public static List<CQuadInstance> quadInstanceList = null;

        public static int maxQuad = 0;

        public static QuadQueue quadQueue = new QuadQueue();
        /// <summary>
        /// Starts at DateTime.MaxValue and is set to the current time by resetMyTouchTimeout.
        /// </summary>
        public static DateTime lastBtnPress = DateTime.MaxValue;

        /// <summary>
        /// The one panel. Each "quad" element in the design data replaces it.
        /// </summary>
        public static CPanelQuad _Panel;


        public static event DlgBroadcastMessage BroadcastMessageEvent;


        public static string _assemblyPath = "";

        /// <summary>
        /// Expects the reader on the start of the configuration element, whose path attribute
        /// prefixes every child's path. Each child's file is loaded before its name is checked;
        /// design, icons and language files then go to their readers. Reading stops at the matching
        /// end element.
        /// </summary>
        public static void init(XmlReader reader)
        {
            // Resets the environment: no canvas or window yet, and every scale factor back to 1.
            CQuadEnvironment._item.mainCanvas = null;
            CQuadEnvironment._item.mainWindow = null;
            CQuadEnvironment._item.scaleWidth = 1.0;
            CQuadEnvironment._item.scaleHeight = 1.0;
            CQuadEnvironment._item.scaleImage = 1;
            CQuadEnvironment._item.scaleCamera = 1;

            quadClassDict = new Dictionary<string, CQuadClass>();
            quadInstanceList = new List<CQuadInstance>();
            quadAssemblyDict = new Dictionary<string, CQuadAssembly>();
            quadInstanceDict = new Dictionary<string, CQuadInstance>();


            string nodeName = reader.Name;

            String path = reader.GetAttribute("path");

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    String fullPath = path + "/" + reader.GetAttribute("path");
                    byte[] data = GPContainer.Instance.LoadFile(GPContainer._StorageId, fullPath);

                    switch (reader.Name)
                    {
                        case "design":
                            readDesignData(new MemoryStream(data));
                            break;

                        case "icons":
                            CIconVector.addArchiv(new MemoryStream(data));
                            break;


                        case "language":
                            CTranslate.readTransData(new MemoryStream(data));
                            break;

                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.Name == nodeName)
                {
                    break;
                }
            }
        }

        public static void createPanel(CPanelQuadData _data)
        {
            _Panel = new CPanelQuad(_data);
        }

        public static void run(Canvas canvas)
        {
            try
            {
                if(_Panel != null)
                {
                    canvas.Children.Add(_Panel);
                    _Panel.run();
                }
            }
            catch(Exception exc)
            {
                Console.WriteLine(exc.StackTrace);
            }
        }

        public static void selectTab(int _id, int _pos)
        {
            if(_Panel != null)
            {
                _Panel.selectTab(_id, _pos);
            }
        }

        /// <summary>
        /// Walks every element of the design document. "trenner" and "reconnect" are accepted
        /// without action, layout and skins go to CSkins, and "quads" goes to onDesignData, which
        /// creates _Panel. Any exception ends the read and is logged.
        /// </summary>
        public static void readDesignData(Stream _xmlStream)
        {
            try
            {
                XmlReader reader = XmlReader.Create(_xmlStream);

                reader.MoveToContent();

                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        switch (reader.Name)
                        {
                            case "trenner":
                                break;

                            case "reconnect":
                                break;


                            case "layout":
                                CSkins.onDesignLayout(reader);
                                break;

                            case "skins":
                                CSkins.onDesignData(reader);
                                break;

                            case "quads":
                                onDesignData(reader);
                                break;
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                GPContainer.Instance.logDebug(ex.ToString());
            }
        }

        /// <summary>
        /// Only "tags" elements are acted on, by handing them to CTags._item. Other elements are
        /// passed over.
        /// </summary>
        public static void readProjectData(Stream _xmlStream)
        {
            try
            {
                XmlReader reader = XmlReader.Create(_xmlStream);

                reader.MoveToContent();

                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        switch (reader.Name)
                        {
                            case "tags":
                                CTags._item.onProjectData(reader);
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                GPContainer.Instance.logDebug(ex.ToString());
            }
        }


        public static void resetMyTouchTimeout()
        {
            lastBtnPress = DateTime.Now;
        }

        /// <summary>
        /// Besides showing the panel, tells the environment the view is now in the foreground.
        /// </summary>
        public static void showQuad()
        {
            _Panel.doShow();
            CQuadEnvironment._item.forgroundChanged(true);
        }

        /// <summary>
        /// Aborts pending actions in every content, brings the view forward, clears the
        /// environment's popups and hides CTastatur._item. It then calls _Panel.doShow, which
        /// restores the last content if the panel was not visible.
        /// </summary>
        public static void hideAll()
        {
            clearPopups();

             CQuadEnvironment._item.clearPopups();

            CTastatur._item.hide();

            _Panel.doShow();
        }

        public static void clearPopups()
        {
            try
            {
                sendAbortAction();
                bringToFront();
            }
            catch (Exception ex)
            {
                GPContainer.Instance.logDebug(ex.ToString());
            }
        }

        public static void doShow()
        {
            _Panel.doShow();
        }

        public static void doHide()
        {
            _Panel.doHide();
        }

        /// <summary>
        /// Delivers the message to three receivers in this order: subscribers of
        /// BroadcastMessageEvent, every content of _Panel, and the container's callback. The
        /// callback is reached even when there is no panel.
        /// </summary>
        public static void sendBroadcast(string _msg, string _value)
        {
            if (BroadcastMessageEvent != null)
            {
                BroadcastMessageEvent(_msg, _value);
            }

            if(_Panel != null)
            {
                _Panel.sendBroadcast(_msg, _value);
            }
            GPContainer.Instance._callback.sendBroadcastMsg(_msg, _value);
        }

        public static void bringToBack()
        {
            CQuadEnvironment._item.forgroundChanged(false);
        }

        public static void bringToFront()
        {
            CQuadEnvironment._item.forgroundChanged(true);
        }

        public static void sendAbortAction()
        {
            if(_Panel != null)
            {
                _Panel.sendAbortAction();
            }
        }

        public static void sendHaltPlugin()
        {
            if (_Panel != null)
            {
                _Panel.sendHaltPlugin();
            }
        }



        public static void setConfigState(bool _state)
        {
            if(_Panel != null)
            {
                _Panel.setConfigState(_state);
            }
        }


        /// <summary>
        /// Reads a class list file. For each "class" element after a "classes" element, it builds a
        /// CQuadClass with the classes' path as parent and stores it under its type, so a later
        /// class with the same type replaces an earlier one. If init has not run, quadClassDict is
        /// null, and the store throws and is logged.
        /// </summary>
        public static void preparePlugins(string storageId, string path)
        {
            try
            {
                byte[] data = GPContainer.Instance.LoadFile(storageId, path);

                XmlReader reader = XmlReader.Create(new MemoryStream(data));

                reader.MoveToContent();

                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element &&
                        reader.Name == "classes")
                    {
                        String parentPath = reader.GetAttribute("path");

                        while (reader.Read())
                        {
                            if (reader.NodeType == XmlNodeType.Element &&
                                reader.Name == "class")
                            {
                                CQuadClass quadClass = new CQuadClass(parentPath, reader);


                                quadClassDict[quadClass._type] = quadClass;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                GPContainer.Instance.logDebug(ex.ToString());
            }
        }

        /// <summary>
        /// For each instance it looks up the class, and an unknown type throws and skips that
        /// instance. It loads the class's translations and icons, then creates the content by class
        /// name, either from the class's own assembly or, when a master type is named, from the
        /// master class's assembly. It passes id and title, then design, project and optional user
        /// data, before registering the content on _Panel. Failures are logged per instance, so one
        /// bad instance does not stop the rest.
        /// </summary>
        public static void initPlugins()
        {
            CQuadClass cClass;
            IQuadContent myQuadContent;
            Assembly assembly;

            foreach (CQuadInstance cInstance in quadInstanceList)
            {
                try
                {
                    cClass = quadClassDict[cInstance._pluginType];

                    if (cClass == null) continue;
                    
                    
                    CTranslate.readTransData(new MemoryStream(cClass._languageData));
                     CIconVector.addArchiv(new MemoryStream(cClass._iconsData));

                    // With no master type named, the class's own assembly holds the content type.
                    if (cInstance._masterPluginType == "")
                    {
                        assembly = cClass._assembly;
                    }
                    else
                    {
                        assembly = quadClassDict[cInstance._masterPluginType]._assembly;
                    }

                    myQuadContent = (IQuadContent)(assembly.CreateInstance(cInstance._className));
                    // CreateInstance returns null when the assembly has no type of that name; the
                    // instance is logged and skipped.
                    if (myQuadContent == null)
                    {
                        GPContainer.Instance.logDebug("Can not create instance of " + cInstance._className + " in assembly " + cClass._path);
                        continue;
                    }
                    
                    myQuadContent.init(cInstance._id, cInstance._title);
                    myQuadContent.onDesignData(cClass._designData);
                    myQuadContent.onProjectData(cInstance._projectData);
                    // User data is passed only when it is present and non-empty.
                    if(cInstance._userData != null && cInstance._userData.Length > 0)
                    {
                        myQuadContent.onUserDefData(cInstance._userData);
                    }

                    _Panel.registerContent(myQuadContent);
                }
                catch(Exception ex)
                {
                    GPContainer.Instance.logDebug(ex.ToString());
                }
            }
        }


        /// <summary>
        /// Expects the reader on a "quads" element and reads its children until the matching end
        /// element; an empty element is skipped entirely. quad_control data is stored statically
        /// for CQuadControl and must be read before a panel's run creates its control.
        /// </summary>
        public static void onDesignData(System.Xml.XmlReader _xml)
        {
            if (!_xml.IsEmptyElement)
            {
                string nodeName = _xml.Name;
                while (_xml.Read())
                {
                    if (_xml.NodeType == System.Xml.XmlNodeType.EndElement && _xml.Name == nodeName)
                    {
                        break;
                    }

                    if (_xml.NodeType == System.Xml.XmlNodeType.Element)
                    {
                        switch (_xml.Name)
                        {
                            case "quad_control":
                                CQuadControlData quadControlData = new CQuadControlData(_xml);
                                CQuadControl.init(quadControlData);
                                break;



                            case "quad_sub_control":
                                CQuadSubControl.loadDefaultData(_xml);
                                break;

                            // Each "quad" element creates a new panel, so when there are several,
                            // the last one becomes _Panel.
                            case "quad":
                                CPanelQuadData panelQuadData = new CPanelQuadData(_xml);
                                createPanel(panelQuadData);
                                break;

                            case "quad_liste_full":
                                CQuadListe.loadListeDataDefault(_xml);
                                break;


                            case "panels":
                                CQuadPanels.LoadDesignData(_xml);
                                break;

                            case "frames":
                                CQuadFrames.LoadDesignData(_xml);
                                break;

                            case "popups":
                                CQuadPopups.LoadDesignData(_xml);
                                break;
                        }
                    }
                }
            }
        }
    }
}

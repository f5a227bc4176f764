/*
 * Shared environment of the quad plug-ins, reached through the one static instance _item. The
 * container fills in the display fields and the cb callbacks, and the plug-ins call those
 * callbacks directly or through registerTag and getArchiv, which only pass their arguments on.
 * forgroundChanged passes the container's foreground state on to ForgroundChangedEvent
 * subscribers, and clearPopups hides the popups lying on mainCanvas. The callbacks must be set
 * before any plug-in uses them.
 */
namespace dalnetix
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    public class CQuadEnvironment
    {
        #region Delegates

        /// <summary>
        /// A changed tag hands over both forms of its value: the number and the text.
        /// </summary>
        public delegate void DelegateOnTagChanged(int _tagId, double _numValue, string _textValue);

        public delegate void DelegateArchivItemComplete(int _key, int[] _count, double[] _sum, double[] _min, double[] _max);

        public delegate void DelegateArchivComplete();

        public delegate void DelegateMsgArchivComplete(int _key, string[] _date, string[] _text);

        public delegate void DelegateCamArchivComplete(int _key, string[] _date, string[] _picKey);

        #endregion

        #region Fields

        public string systemId;

        public string currentUser;

        public int ScreenMode;

        public Canvas mainCanvas;

        public Window mainWindow;

        public double scaleWidth;

        public double scaleHeight;

        public int scaleImage;

        public int scaleCamera;

        // set by the container, called by the plug-ins
        public Action<int, DelegateOnTagChanged> cbRegisterTag;

        public Action<string, string> cbSendBroadcast;

        public Action<int, byte[]> cbUploadUserDef;

        public Action<int, double> cbWriteTagNum;

        public Action<int, string> cbWriteTagText;

        public Action<int, double> cbToggleTagNum;

        public Action<DateTime, int, int, int[], int[], DelegateArchivItemComplete, DelegateArchivComplete> cbGetArchiv;

        public Action<int, int, DelegateMsgArchivComplete> cbGetMsgArchiv;

        public Action<int, DelegateCamArchivComplete> cbGetCamArchiv;

        public Func<int, int, Uri> cbBuildCamArchivPicUrl;

        public Action<int, int> cbCallSequenceCmd;

        public Action<int, int> cbCallSceneCmd;

        public Action<IQuadContent, int> cbOnTopAndClearPopups;

        public Action<IQuadContent, int, int, int> cbOnTopEnqueue;

        // plug-ins: true when the quads are in front again, false while something (e.g. the keyboard) covers them
        public event Action<bool> ForgroundChangedEvent;

        #endregion

        #region Properties

        /// <summary>
        /// Created when the type is first used; the container and the plug-ins share this instance.
        /// </summary>
        public static CQuadEnvironment _item { get; } = new CQuadEnvironment();

        #endregion

        #region Methods

        public void registerTag(int _tagId, DelegateOnTagChanged _onTagChanged)
        {
            // Only forwards; cbRegisterTag must already be set, because a null delegate here
            // throws NullReferenceException.
            this.cbRegisterTag(_tagId, _onTagChanged);
        }

        public void getArchiv(DateTime _timeStart, int _blockSize, int _blockCount, int[] _archives, int[] _prec,
                              DelegateArchivItemComplete _onItemComplete, DelegateArchivComplete _onComplete)
        {
            // Forwards unchanged, so cbGetArchiv has the same precondition as cbRegisterTag above.
            this.cbGetArchiv(_timeStart, _blockSize, _blockCount, _archives, _prec, _onItemComplete, _onComplete);
        }

        public void forgroundChanged(bool _foreground)
        {
            // With no subscriber the event is null, and raising it would throw.
            if (this.ForgroundChangedEvent != null)
            {
                this.ForgroundChangedEvent(_foreground);
            }
        }

        // hides every popup shown on the main canvas (the keyboard, the alpha popups, ...)
        public void clearPopups()
        {
            // mainCanvas is null until the container sets it; then there is nothing to hide.
            if (this.mainCanvas != null)
            {
                // ToList copies the popups first, because hide may remove a popup from Children
                // (CAlphaPopupError.hide does), and changing the collection while enumerating it
                // would throw.
                foreach (IPopupBase popup in this.mainCanvas.Children.OfType<IPopupBase>().ToList())
                {
                    popup.hide();
                }
            }
        }

        #endregion
    }
}

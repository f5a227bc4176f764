namespace dalnetix
{
    using System.Windows;
    using System.Windows.Controls;

    using dalnetix.UI.Extension;

    // A drawn element (icon, text) placed on a canvas at its data's position and size; its one child fills it.
    public abstract class CDrawItem : Decorator
    {
        #region Fields

        private Canvas myCanvas = null;

        #endregion

        #region Constructors

        /// <summary>
        /// A Decorator sizes its child to its own size, so the child fills the item.
        /// </summary>
        protected CDrawItem(CDrawItemData _data, UIElement _child)
        {
            this.Left(_data.myLeft);
            this.Top(_data.myTop);
            this.Width = _data.myWidth;
            this.Height = _data.myHeight;
            this.Child = _child;
        }

        #endregion

        #region Properties

        public int _left
        {
            get
            {
                // The (int) cast drops any fraction of the position.
                return (int)this.Left();
            }
            set
            {
                this.Left(value);
            }
        }

        public int _width
        {
            get
            {
                return (int)this.Width;
            }
            set
            {
                this.Width = value;
            }
        }

        #endregion

        #region Methods

        public void run(Canvas _canvas)
        {
            this.myCanvas = _canvas;
            // An element can have one parent only, so clear() comes before running on another
            // canvas.
            this.myCanvas.Children.Add(this);
        }

        // The create methods of the derived classes: runs the new item on the canvas and gives it back.
        protected static T runItem<T>(T _item, Canvas _canvas) where T : CDrawItem
        {
            _item.run(_canvas);
            return _item;
        }

        public void clear()
        {
            // Does nothing on an item that is not running, so it may be called repeatedly.
            if (this.myCanvas != null)
            {
                this.myCanvas.Children.Remove(this);
                this.myCanvas = null;
            }
        }

        #endregion
    }
}

/*
 * Text item on a canvas: a TextBlock filling the CDrawItem area, set up from CTextData with its
 * alignment, text, color and size, and with the font family that a static field holds for every
 * later text. create adds the text to a canvas and returns null for missing data, so callers can
 * tell a missing txt element.
 */
namespace dalnetix
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    // A line of text in an area, with the font family of the design (setFontFamily).
    public class CText : CDrawItem
    {
        #region Fields

        /// <summary>
        /// Null until setFontFamily runs; texts made before that keep the default font.
        /// </summary>
        private static FontFamily myFontFamily = null;

        #endregion

        #region Constructors

        public CText(CTextData _data)
            : base(_data, new TextBlock())
        {
            // Centers the line in the height of the area.
            this.TextBlock.VerticalAlignment = VerticalAlignment.Center;
            this.TextBlock.TextAlignment = _data.myAlign;
            this.TextBlock.Text = _data.myText;
            this._fontColor = _data.myColor;

            // A size of 0 or less keeps the default font size.
            if (_data.mySize > 0)
            {
                this.TextBlock.FontSize = _data.mySize;
            }

            // Read only here, so setFontFamily has no effect on texts that already exist.
            if (myFontFamily != null)
            {
                this.TextBlock.FontFamily = myFontFamily;
            }
        }

        #endregion

        #region Properties

        public TextBlock TextBlock
        {
            get
            {
                return (TextBlock)this.Child;
            }
        }

        public string _text
        {
            set
            {
                this.TextBlock.Text = value;
            }
        }

        public bool _visible
        {
            set
            {
                // Collapsed hides the text; it is still on the canvas, and setting true shows it
                // again.
                this.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public Color _fontColor
        {
            set
            {
                // Each call makes a new brush of the given color.
                this.TextBlock.Foreground = new SolidColorBrush(value);
            }
        }

        #endregion

        #region Methods

        // Font family of every text made after this call (the design's <fonts base="...">).
        public static void setFontFamily(string _name)
        {
            // Only the name is kept; later texts use this family.
            myFontFamily = new FontFamily(_name);
        }

        public static CText create(CTextData _data, Canvas _canvas)
        {
            return (_data != null) ? runItem(new CText(_data), _canvas) : null;
        }

        #endregion
    }
}

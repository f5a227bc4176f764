namespace dalnetix
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Xml;

    // A named vector icon of the icon archive, stretched to the element's size.
    public class CIconVector : CDrawItem
    {
        #region Fields

        /// <summary>
        /// Shared by all icons and keyed by name. Every element showing an icon uses the same
        /// DrawingImage.
        /// </summary>
        private static readonly Dictionary<string, DrawingImage> myIcons = new Dictionary<string, DrawingImage>();

        private int myClipTop = 0;

        #endregion

        #region Constructors

        public CIconVector(CIconVectorData _data)
            : base(_data, new Image { Stretch = Stretch.Fill })
        {
            this._icon = _data._icon;
        }

        #endregion

        #region Properties

        // Switches the drawn icon; an unknown name draws nothing.
        public string _icon
        {
            set
            {
                // A null or unknown name sets Source to null, which draws nothing.
                DrawingImage icon = null;
                if (value != null)
                {
                    myIcons.TryGetValue(value, out icon);
                }

                ((Image)this.Child).Source = icon;
            }
        }

        // Pixels cut off at the top (a bar of a chart shows its value this way).
        public int _clipTop
        {
            get
            {
                return this.myClipTop;
            }
            set
            {
                this.myClipTop = value;
                // Math.Max keeps the height from going negative. With Height 100 and a value of
                // 30, rows 30 to 100 show, 70 high. The clip uses the size at the time of setting
                // and does not follow later changes.
                this.Clip = new RectangleGeometry(new Rect(0, value, this.Width, Math.Max(0, this.Height - value)));
            }
        }

        #endregion

        #region Methods

        public static CIconVector create(string _icon, int _width, int _height, Canvas _canvas)
        {
            CIconVectorData data = new CIconVectorData();
            data._icon = _icon;
            data.myWidth = _width;
            data.myHeight = _height;
            return create(data, _canvas);
        }

        public static CIconVector create(CIconVectorData _data, Canvas _canvas)
        {
            return (_data != null) ? runItem(new CIconVector(_data), _canvas) : null;
        }

        public static void init()
        {
            // Elements already showing an icon keep their DrawingImage. Only lookups made after
            // this fail until archives are added again.
            myIcons.Clear();
        }

        // Icon archive XML (an icon of the same name replaces the one read before):
        //   <icons>
        //     <icon name="arrow_left" width="48" height="48">
        //       <path fill="#FFFFFF" data="M 30,6 L 12,24 L 30,42 Z" />
        //     </icon>
        //   </icons>
        // width/height: the icon's own drawing area (invariant culture numbers), stretched to the element's size;
        // path: drawn in order; fill as CTools.String2Color, data in WPF path markup (Geometry.Parse).
        public static void addArchiv(Stream _stream)
        {
            using (XmlReader xml = XmlReader.Create(_stream))
            {
                DrawingGroup icon = null;

                while (xml.Read())
                {
                    if (xml.NodeType == XmlNodeType.Element)
                    {
                        switch (xml.Name)
                        {
                            case "icon":
                                // A missing or invalid width or height throws. Icons read before
                                // stay in the dictionary.
                                double width = double.Parse(xml.GetAttribute("width"), CultureInfo.InvariantCulture);
                                double height = double.Parse(xml.GetAttribute("height"), CultureInfo.InvariantCulture);

                                // A transparent area of the icon's size keeps the drawing area when paths leave margins.
                                icon = new DrawingGroup();
                                icon.Children.Add(new GeometryDrawing(Brushes.Transparent, null,
                                                                      new RectangleGeometry(new Rect(0, 0, width, height))));
                                // Stored before its paths are read. The paths go into the same
                                // DrawingGroup, so the stored image gets them too.
                                myIcons[xml.GetAttribute("name")] = new DrawingImage(icon);
                                break;

                            case "path":
                                // A path must come inside an icon element; before the first icon,
                                // icon is still null.
                                icon.Children.Add(new GeometryDrawing(new SolidColorBrush(CTools.String2Color(xml.GetAttribute("fill"))),
                                                                      null, Geometry.Parse(xml.GetAttribute("data"))));
                                break;
                        }
                    }
                }
            }
        }

        #endregion
    }
}

namespace dalnetix
{
    using System.Windows.Media;

    public static class CTools
    {
        #region Methods

        // Colour strings of the design and icon XML: "#RRGGBB", "#AARRGGBB" or a WPF colour name ("White").
        public static Color String2Color(string _value)
        {
            // ConvertFromString returns object, hence the cast; a string it cannot read throws.
            return (Color)ColorConverter.ConvertFromString(_value);
        }

        #endregion
    }
}

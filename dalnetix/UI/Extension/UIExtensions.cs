/*
 * Extension methods that place WPF elements on a Canvas and switch their state. Left and Top write
 * and read the Canvas attached properties, so they only take effect when the element sits in a
 * Canvas. Width and Height set the size directly. Enable and Disable change IsEnabled and
 * Visibility together.
 */
namespace dalnetix.UI.Extension
{
    using System.Windows;
    using System.Windows.Controls;

    public static class UIExtensions
    {
        #region Position and size

        public static void Left(this UIElement _element, double _value)
        {
            _element.SetValue(Canvas.LeftProperty, _value);
        }

        public static double Left(this UIElement _element)
        {
            // The cast unboxes the attached value; on an element that was never placed it returns
            // Canvas's default, NaN.
            return (double)_element.GetValue(Canvas.LeftProperty);
        }

        public static void Top(this UIElement _element, double _value)
        {
            _element.SetValue(Canvas.TopProperty, _value);
        }

        public static double Top(this UIElement _element)
        {
            return (double)_element.GetValue(Canvas.TopProperty);
        }

        public static void Width(this FrameworkElement _element, double _value)
        {
            _element.Width = _value;
        }

        public static void Height(this FrameworkElement _element, double _value)
        {
            _element.Height = _value;
        }

        #endregion

        #region State

        // Shown and usable.
        public static void Enable(this UIElement _element)
        {
            _element.IsEnabled = true;
            _element.Visibility = Visibility.Visible;
        }

        // Hidden and not usable.
        public static void Disable(this UIElement _element)
        {
            _element.IsEnabled = false;
            _element.Visibility = Visibility.Collapsed;
        }

        // Hidden only (e.g. while it is moved or resized); Enable shows it again.
        public static void Collapse(this UIElement _element)
        {
            // Collapsed rather than Hidden, so the element takes no layout space; IsEnabled keeps
            // its value.
            _element.Visibility = Visibility.Collapsed;
        }

        #endregion
    }
}

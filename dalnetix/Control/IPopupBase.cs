using System.Windows.Controls;

namespace dalnetix
{
    // A popup that is prepared once on the display canvas and then shown and hidden on demand
    public interface IPopupBase
    {
        /// <summary>
        /// Called once, before any show or hide; the popup puts its elements on displayCanvas.
        /// </summary>
        void run(Canvas displayCanvas, int baseWidth, int baseHeight);

        void show();

        void hide();
    }
}

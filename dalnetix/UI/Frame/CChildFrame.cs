using System.Windows.Controls;

namespace dalnetix.UI.Frame
{
    /// <summary>
    /// Canvas content that its owner starts and stops.
    /// </summary>
    public abstract class CChildFrame : Canvas
    {
        // texts of the owner's view that show the frame's values; set by the owner, null if it shows none
        public CFrameController Controller { get; set; }

        public abstract void Start();

        public abstract void Stop();
    }
}

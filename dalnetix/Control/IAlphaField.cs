namespace dalnetix
{
    // A text field that takes the input of the on-screen keyboard (CTastatur._focus)
    public interface IAlphaField
    {
        /// <summary>
        /// Write-only: the keyboard tells the field whether key input now goes to it.
        /// </summary>
        bool _focus { set; }

        // cmd: CTastatur.keyTabLeft, keyTabRight, keyBackSpace, keyClearAll, keyReturn
        void onKeyboardCmd(int cmd);

        void onKeyboardChar(string text);
    }
}

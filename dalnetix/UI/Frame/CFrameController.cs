namespace dalnetix.UI.Frame
{
    // the owner puts the texts of its view in (index 0 = series 1, 1 = series 2; a label may stay null,
    // a value text is needed for each series with a tag); the frame writes the series' labels into
    // ValueLabel and their current values into ValueString
    public class CFrameController
    {
        /// <summary>
        /// One slot per series; the frame writes ValueString entries without a null check.
        /// </summary>
        public readonly CText[] ValueLabel = new CText[2];
        public readonly CText[] ValueString = new CText[2];
    }
}

using System;
using System.Xml;

namespace dalnetix
{
    // Base data of the alpha popups: the design of their input field (CAlphaPopupField)
    public static class CAlphaPopupBase
    {
        internal static CPopupClickAreaData myFieldData = null;
        /// <summary>
        /// int.MaxValue stands for no limit when the design gives no max.
        /// </summary>
        internal static int myMaxLength = int.MaxValue;

        // <popup_alpha_base left="20" top="300" width="600" height="50" ico="field" ico_sec="field_focus" max="14">
        //   <txt left="10" top="0" width="580" height="50" />
        // </popup_alpha_base>
        // left/top: in the display (_offset is added to top, as for the keyboard); ico: background of the field,
        // ico_sec: background while the field has the keyboard's focus; max: most characters of a value (none: no limit);
        // txt: place and font of the value (CTextData), needed.
        public static void onBaseData(XmlReader _xml, int _offset)
        {
            try
            {
                // TryParse writes 0 on failure, so without this reset a missing or bad max would
                // refuse every character.
                if (!int.TryParse(_xml.GetAttribute("max"), out myMaxLength))
                    myMaxLength = int.MaxValue;

                myFieldData = new CPopupClickAreaData(_xml);
                // Shifts the field vertically by the same offset the keyboard gets.
                myFieldData.myTop += _offset;
            }
            catch (Exception err)
            {
                // On failure myFieldData keeps its previous value, which is null on the first
                // load. A CAlphaPopupField built afterwards then fails in CPopupArea.
                CLog.logError(typeof(CAlphaPopupBase).FullName, err);
            }
        }
    }
}

/*
 * Reads the "frames" section of the design data and hands each known frame element to the loader
 * for its frame type, so those types hold their design defaults before any frames are created.
 * Each element's subtree is read through its own reader, which keeps a loader from reading past
 * its element. Unknown elements are passed over, and an exception stops the remaining elements and
 * is logged through CLog.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Xml;

using dalnetix;
using dalnetix.UI.Frame;
using dalnetix.UI.Module;

namespace Selsatia
{
    static class CQuadFrames
    {
        public static void LoadDesignData(XmlReader reader)
        {
            try
            {
                // ReadSubtree limits reading to the current element. Disposing it leaves the outer
                // reader on that element's end tag, so reading continues after it.
                using (XmlReader xml = reader.ReadSubtree())
                {
                    if (!xml.IsEmptyElement)
                    {
                        while (xml.Read())
                        {
                            switch (xml.NodeType)
                            {
                                case XmlNodeType.Element:
                                    switch (xml.Name)
                                    {
                                        case "frame":
                                            // The nested subtree reader is disposed before the
                                            // loop's next Read. This leaves xml on the end of this
                                            // frame element, so the loop moves on to the next
                                            // sibling.
                                            using (XmlReader subXml = xml.ReadSubtree())
                                            {
                                                CFrame.LoadDesignData(subXml);
                                            }
                                            break;

                                        // frame_action and frame_basic are both handed to
                                        // CClickableFrame.LoadDesignData, in document order.
                                        case "frame_action":
                                            using (XmlReader subXml = xml.ReadSubtree())
                                            {
                                                CClickableFrame.LoadDesignData(subXml);
                                            }
                                            break;

                                        case "frame_basic":
                                            using (XmlReader subXml = xml.ReadSubtree())
                                            {
                                                CClickableFrame.LoadDesignData(subXml);
                                            }
                                            break;

                                        case "frame_item":
                                            using (XmlReader subXml = xml.ReadSubtree())
                                            {
                                                CListItemFrame.LoadDesignData(subXml);
                                            }
                                            break;

                                        case "frame_text":
                                            using (XmlReader subXml = xml.ReadSubtree())
                                            {
                                                CTextFrame.LoadDesignData(subXml);
                                            }
                                            break;

                                        case "frame_chart":
                                            using (XmlReader subXml = xml.ReadSubtree())
                                            {
                                                CChartFrame.LoadDesignData(subXml);
                                            }
                                            break;

                                        case "frame_barchart":
                                            using (XmlReader subXml = xml.ReadSubtree())
                                            {
                                                CBarChartFrame.LoadDesignData(subXml);
                                            }
                                            break;


                                        case "config_button":
                                            using (XmlReader subXml = xml.ReadSubtree())
                                            {
                                                CConfigButton.LoadDesignData(subXml);
                                            }
                                            break;

                                    }
                                    break;
                            } // switch
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CLog.logError(ex.ToString());
            }
        }
    }
}

/*
 * Converts the window settings to and from a one-element XML document whose root carries seven
 * attributes. WriteSettings builds a fresh document and hangs it on the settings' Document, which
 * Save then writes to disk. ReadSettings takes a document that Load has read and parses each
 * attribute back into its property. Numbers go through the invariant culture on both sides, so a
 * file written under one regional format reads the same under another. A missing or malformed
 * attribute makes a Parse call throw, and Load answers that with default settings.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;

namespace _galreLin
{
    /// <summary>
    /// Turns TuneWindowSettings into its XML document and back, e.g.
    /// &lt;TuneWindowSettings Width="1280" Height="832" X="320" Y="130" WindowState="Normal"
    /// Fullscreen="False" MetricOrImperial="False" /&gt;.
    /// </summary>
    public static class TuneWindowSettingsParser
    {
        private const string mRootName = "TuneWindowSettings";

        public static void WriteSettings(TuneWindowSettings pSettings)
        {
            XmlDocument lDocument = new XmlDocument();
            XmlElement lRoot = lDocument.CreateElement(mRootName);
            lRoot.SetAttribute("Width", pSettings.WindowSize.Width.ToString(CultureInfo.InvariantCulture));
            lRoot.SetAttribute("Height", pSettings.WindowSize.Height.ToString(CultureInfo.InvariantCulture));
            lRoot.SetAttribute("X", pSettings.WindowLocation.X.ToString(CultureInfo.InvariantCulture));
            lRoot.SetAttribute("Y", pSettings.WindowLocation.Y.ToString(CultureInfo.InvariantCulture));
            lRoot.SetAttribute("WindowState", pSettings.WindowState.ToString());
            lRoot.SetAttribute("Fullscreen", pSettings.Fullscreen.ToString());
            lRoot.SetAttribute("MetricOrImperial", pSettings.MetricOrImperial.ToString());
            lDocument.AppendChild(lRoot);
            // The previous document is replaced, not updated, and Save stores whatever was last
            // assigned here, so WriteSettings has to run after the final change and before Save.
            pSettings.Document = lDocument;
        }

        public static void ReadSettings(XmlDocument pDocument, TuneWindowSettings pSettings)
        {
            XmlElement lRoot = pDocument.DocumentElement;
            pSettings.WindowSize = new Size(int.Parse(lRoot.GetAttribute("Width"), CultureInfo.InvariantCulture),
                                            int.Parse(lRoot.GetAttribute("Height"), CultureInfo.InvariantCulture));
            pSettings.WindowLocation = new Point(int.Parse(lRoot.GetAttribute("X"), CultureInfo.InvariantCulture),
                                                 int.Parse(lRoot.GetAttribute("Y"), CultureInfo.InvariantCulture));
            pSettings.WindowState = (FormWindowState)Enum.Parse(typeof(FormWindowState), lRoot.GetAttribute("WindowState"));
            pSettings.Fullscreen = bool.Parse(lRoot.GetAttribute("Fullscreen"));
            pSettings.MetricOrImperial = bool.Parse(lRoot.GetAttribute("MetricOrImperial"));
        }
    }
}

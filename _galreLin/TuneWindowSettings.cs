using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace _galreLin
{
    /// <summary>
    /// The main window's size, place, state, fullscreen flag and units, kept in a file in the
    /// user's application data folder. A width of 0 means the window was never saved.
    /// </summary>
    public class TuneWindowSettings
    {
        public static readonly string FilePath = Path.Combine(Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Tune"), "TuneWindowSettings.xml");

        public Size WindowSize { get; set; }
        public Point WindowLocation { get; set; }
        public FormWindowState WindowState { get; set; }
        public bool Fullscreen { get; set; }

        /// <summary>
        /// true selects imperial units, false metric.
        /// </summary>
        public bool MetricOrImperial { get; set; }

        /// <summary>
        /// The settings as TuneWindowSettingsParser last wrote them; Save stores this document.
        /// </summary>
        public XmlDocument Document { get; set; }

        /// <summary>
        /// A missing or unreadable file gives the defaults.
        /// </summary>
        public static TuneWindowSettings Load()
        {
            TuneWindowSettings lSettings = new TuneWindowSettings();
            if (File.Exists(FilePath))
            {
                try
                {
                    XmlDocument lDocument = new XmlDocument();
                    lDocument.Load(FilePath);
                    TuneWindowSettingsParser.ReadSettings(lDocument, lSettings);
                }
                catch (Exception)
                {
                    lSettings = new TuneWindowSettings();
                }
            }
            return lSettings;
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            Document.Save(FilePath);
        }
    }
}

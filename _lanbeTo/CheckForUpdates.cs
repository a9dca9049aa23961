/*
 * Asks a web server for a small XML file naming the latest release and tells the user, through
 * message boxes, whether it is newer than the running version. CheckNewerAvailable shows the wait
 * cursor and calls NewerAvailable. It then offers to open the download address, reports that no
 * newer version exists, or reports failure, and restores the default cursor. NewerAvailable
 * fetches the XML with a 5 second timeout, reads the version and url texts below a tune root
 * element, and compares versions with System.Version.
 */
using System;
using System.Net;

using System.Xml;
using System.Windows.Forms;
using System.Diagnostics;


namespace _lanbeTo
{
    public class CheckForUpdates
    {
        public static void CheckNewerAvailable(Form pOwner, string pXmlUrl, string pCurrentVersion)
        {
            bool lFailed = false;
            // Stays empty if the XML has no url text; an empty string fails Uri.TryCreate, so
            // answering Yes then opens nothing.
            string lDownloadUrl = "";
            Cursor.Current = Cursors.WaitCursor;
            // lFailed is set for any failure (network, XML or version text), so every such
            // failure gets the "connected to the internet?" message.
            bool lNewer = CheckForUpdates.NewerAvailable(pXmlUrl, ref lDownloadUrl, ref lFailed, pCurrentVersion);

            if (!lFailed)
            {
                if (lNewer)
                {
                    DialogResult lAnswer = MessageBox.Show(pOwner, "There is a newer version available.\nDownload the new version?", "Check for New Version", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    Uri lDownloadUri;
                    // The address is opened only when the user chose Yes and it parses as an
                    // absolute http or https URI; otherwise the dialog just closes with no further
                    // message.
                    if (lAnswer == DialogResult.Yes
                        && Uri.TryCreate(lDownloadUrl, UriKind.Absolute, out lDownloadUri)
                        && (lDownloadUri.Scheme == Uri.UriSchemeHttp || lDownloadUri.Scheme == Uri.UriSchemeHttps))
                    {
                        // Mono cannot hand a URL to the desktop itself, so there the desktop's
                        // opener is started with it.
                        if (Environment.OSVersion.Platform == PlatformID.Unix)
                            Process.Start("xdg-open", lDownloadUri.AbsoluteUri);
                        else
                            Process.Start(lDownloadUri.AbsoluteUri);
                    }
                }
                else
                {
                    MessageBox.Show(pOwner, "No newer version found.\nYou are already using the latest version.", "Check for New Version", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            else
            {
                MessageBox.Show(pOwner, "Could not determine if a newer version exists.\nAre you connected to the internet?", "Check for New Version", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Returns true only when the fetched version is strictly greater than pCurrentVersion.
        /// pFailed is only ever set to true here, never cleared, so the caller passes it in as
        /// false.
        /// </summary>
        public static bool NewerAvailable(string pXmlUrl, ref string pDownloadUrl, ref bool pFailed, string pCurrentVersion)
        {
            Version lLatestVersion = null;
            XmlTextReader lXmlReader = null;

            HttpWebRequest lWebRequest = (HttpWebRequest)WebRequest.Create(pXmlUrl);
            lWebRequest.Timeout = 5000;
            HttpWebResponse lWebResponse = null;


            try
            {
                // Get the response and load the XML data
                lWebResponse = (HttpWebResponse)lWebRequest.GetResponse();
                lXmlReader = new XmlTextReader(lWebResponse.GetResponseStream());
                // With no resolver, external DTDs and entities referenced by the document are not
                // fetched.
                lXmlReader.XmlResolver = null;

                // MoveToContent skips the declaration, comments and whitespace so the check below
                // sees the root element.
                lXmlReader.MoveToContent();
                string lElement = "";
                // If the root is not "tune", nothing is read and lLatestVersion stays null.
                // Version.CompareTo(null) returns 1, so the result is false.
                if ((lXmlReader.NodeType == XmlNodeType.Element) && (lXmlReader.Name == "tune"))
                {
                    while (lXmlReader.Read())
                    {
                        if (lXmlReader.NodeType == XmlNodeType.Element)
                        {
                            // lElement remembers the latest element name, and the text that
                            // follows is attributed to it, so if version appears twice the last
                            // one wins. Whitespace between elements is a Whitespace node, not
                            // Text, and is ignored.
                            lElement = lXmlReader.Name;
                        }
                        else
                        {
                            if ((lXmlReader.NodeType == XmlNodeType.Text) && (lXmlReader.HasValue))
                            {
                                switch (lElement)
                                {
                                    case "version":
                                        // Version needs at least major.minor, so text such as 3 or
                                        // 1.x throws, and the catch turns that into pFailed.
                                        lLatestVersion = new Version(lXmlReader.Value);
                                        break;
                                    case "url":
                                        pDownloadUrl = lXmlReader.Value;
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                pFailed = true;
            }
            finally
            {
                if (lXmlReader != null)
                    lXmlReader.Close();

                if (lWebResponse != null)
                    lWebResponse.Close();
            }

            if (pFailed)
            {
                return false;
            }


            // This parse is outside the try, so a malformed pCurrentVersion throws to the caller.
            Version lCurrentLocalVersion = new Version(pCurrentVersion);

            // Components compare numerically: current 1.2 against latest 1.10 compares 2 with 10
            // and gives true. An unspecified component counts as lower, so 1.2 against 1.2.0 also
            // gives true.
            if (lCurrentLocalVersion.CompareTo(lLatestVersion) < 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}

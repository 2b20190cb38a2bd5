/*
 * Fetches an appcast RSS feed from a fixed URL and extracts the newest release details from it.
 * getRelease calls load on every call, which stores the feed's channel element. getRelease then
 * copies the first item's title, description and version attributes into fields. getTitle and
 * getVersionInfo only return those fields, so they give null until getRelease has found an item.
 */
#region

using System;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;


#endregion

namespace mp4muxer
{
    public class RssReader
    {
        /// <summary>
        /// Set by load and read by getRelease.
        /// </summary>
        private XmlNode channel;
        private string title;
        private string release;
        private string version;
        private string versionInfo;

        public bool load()
        {
            //Load the XML file

            var reader = new XmlTextReader("http://updates.example/projects/mp4muxer/appcast.xml");
            // Stops the reader from resolving any external DTD or entity that the feed references.
            reader.XmlResolver = null;

            //Create an XmlDocument for the RSS XML file
            var doc = new XmlDocument();

            XmlNode RSSNode = null;

            // Only a WebException is caught here, so other errors such as malformed XML reach the
            // caller. The reader is closed in both cases.
            try
            {
                doc.Load(reader);
            }
            catch (WebException exc)
            {
                MessageBox.Show(exc.Message, "Please check you Internet connection", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return false;
            }
            finally
            {
                reader.Close();
            }

            //Advance to the RSS node
            for (int i = 0; i < doc.ChildNodes.Count; i ++)
            {
                if (doc.ChildNodes[i].Name == "rss")
                {
                    RSSNode = doc.ChildNodes[i];
                }
            }

            if (RSSNode == null)
            {
                return false;
            }
            // channel keeps its old value if no channel child exists.
            for (int i = 0; i < RSSNode.ChildNodes.Count; i ++)
            {
                if (RSSNode.ChildNodes[i].Name == "channel")
                {
                    channel = RSSNode.ChildNodes[i];
                }
            }
            return true;
        }

        public string getRelease()
        {
            if (!load())
            {
                return null;
            }
            // The release item is the first item child of channel.
            XmlNode item = channel["item"];
            if (item != null)
            {
                versionInfo = item["description"].InnerText;
                title = item["title"].InnerText;

                string xmlText = item.InnerXml;
                // The regex matches the whole attribute, and the name and quotes are then
                // stripped: shortVersionString="1.2.3" leaves version as 1.2.3. With no match the
                // result is an empty string.
                var m = Regex.Match(xmlText,
                                    "shortVersionString=\"([0-9]+.[0-9]+.[0-9]*)\\\"");
                version = m.ToString().Replace("shortVersionString=", "").Replace("\"", "");

                m = Regex.Match(xmlText,
                                "version=\"([0-9]*)\\\"");
                // The stripping works the same way here: version="42" yields 42, and a missing
                // attribute yields an empty string.
                release = m.ToString().Replace("version=", "").Replace("\"", "");
            }
            // Stays null if the load fails or channel has no item.
            return release;
        }

        public string getVersionInfo()
        {
            return versionInfo;
        }

        public string getTitle()
        {
            return title;
        }
    }
}

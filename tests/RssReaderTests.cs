/*
 * Tests RssReader.getRelease by standing up a loopback TCP listener as the default HTTP proxy,
 * which answers one request with the feed from appcast.xml. One test checks the release, title and
 * version info read from the feed; the other renames the item elements and expects null.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace mp4muxer.Tests
{
    public class RssReaderTests
    {
        /// <summary>
        /// The feed file is read from the directory of the test assembly.
        /// </summary>
        private static readonly string feed =
            File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "appcast.xml"));

        /// Answers the reader's one request, made through the default proxy, with the given feed.
        private static RssReader getRelease(string body, out string release)
        {
            // Port 0 lets the system pick a free port, which is read back from LocalEndpoint to
            // build the proxy address.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var server = new Thread(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                {
                    var request = new StreamReader(stream);
                    // Reads request lines up to the blank line that ends the headers, ignoring
                    // which URL was asked for, so any request gets the feed.
                    while (!string.IsNullOrEmpty(request.ReadLine()))
                    {
                    }
                    byte[] data = Encoding.UTF8.GetBytes(body);
                    // Content-Length counts the UTF-8 bytes, not the characters; with Connection
                    // close, disposing the client ends the response.
                    byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + data.Length +
                                                          "\r\nConnection: close\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                    stream.Write(data, 0, data.Length);
                }
            });
            server.Start();
            // This changes process-wide state, sending the reader's request to the listener.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint) listener.LocalEndpoint).Port);

            var reader = new RssReader();
            release = reader.getRelease();
            // Join waits until the server thread has written its response before the listener is
            // stopped.
            server.Join();
            listener.Stop();
            return reader;
        }

        [Fact]
        public void getReleaseReadsTheFeedsItem()
        {
            string release;
            RssReader reader = getRelease(feed, out release);

            Assert.Equal("210", release);
            Assert.Equal("mp4muxer 2.1.0", reader.getTitle());
            Assert.Equal("Chapters can be imported and exported.", reader.getVersionInfo());
        }

        [Fact]
        public void getReleaseIsNullWhenChannelHasNoItem()
        {
            string release;
            // Replacing "item>" renames both the opening and the closing tag, so the channel keeps
            // no item element.
            RssReader reader = getRelease(feed.Replace("item>", "entry>"), out release);

            Assert.Null(release);
            Assert.Null(reader.getTitle());
        }
    }
}

/*
 * Checks that AtomTree.fill builds a nested box tree from a reader's read log. The test assembles
 * a log in which ReadChildAtoms lines open and close levels, adds two tracks made by a helper, and
 * asserts the node texts, the nesting, the properties kept in a node's Tag and the image index
 * chosen for each kind of track.
 */
using System.Collections;
using System.Windows.Forms;
using Xunit;

namespace mp4muxer.Tests
{
    public class AtomTreeTests
    {
        /// <summary>
        /// Builds the log lines of one trak box that holds mdia and then hdlr. Only the trak
        /// position and the handler type vary, so the two calls give one video track and one audio
        /// track.
        /// </summary>
        private static string[] track(string pos, string handler)
        {
            return new[]
            {
                "ReadAtom: pos = " + pos, "ReadAtom: type = trak data-size = 400", "ReadChildAtoms: of trak",
                "ReadAtom: pos = 0x9c", "ReadAtom: type = mdia data-size = 390", "ReadChildAtoms: of mdia",
                "ReadAtom: pos = 0xa4", "ReadAtom: type = hdlr data-size = 33", "Read:  handlerType = " + handler,
                "ReadChildAtoms: finished mdia", "ReadChildAtoms: finished trak"
            };
        }

        [Fact]
        public void fillNestsBoxesMarksTracksAndKeepsProperties()
        {
            var log = new ArrayList
            {
                "ReadChildAtoms: of root", "ReadAtom: pos = 0x0", "ReadAtom: type = ftyp data-size = 24",
                "ReadAtom: pos = 0x20", "ReadAtom: type = moov data-size = 900", "ReadChildAtoms: of moov",
                "ReadAtom: pos = 0x28", "ReadAtom: type = mvhd data-size = 100", "Read:  timeScale = 1000",
                "Read:  duration = 5000"
            };
            log.AddRange(track("0x94", "vide"));
            log.AddRange(track("0x224", "soun"));
            log.AddRange(new[] {"ReadChildAtoms: finished moov", "ReadAtom: pos = 0x3a4", "ReadAtom: type = mdat data-size = 5000"});
            var tree = new TreeView();

            // The log is an ArrayList so the track lines can be appended; ToArray with
            // typeof(string) gives the string[] that fill takes.
            new AtomTree().fill(tree, (string[]) log.ToArray(typeof(string)));

            Assert.Equal(new[] {"ftyp 24", "moov 900", "mdat 5000"},
                         new[] {tree.Nodes[0].Text, tree.Nodes[1].Text, tree.Nodes[2].Text});
            // Three roots: the boxes read inside moov hang under it, and the root ReadChildAtoms
            // line makes no node of its own.
            Assert.Equal(3, tree.Nodes.Count);
            TreeNode moov = tree.Nodes[1];
            Assert.Equal(3, moov.Nodes.Count);
            // A box's Tag starts with its position and then holds each Read value of that box,
            // with the Read prefix removed.
            Assert.Equal(new object[] {"Pos = 0x28", "timeScale = 1000", "duration = 5000"},
                         ((ArrayList) moov.Nodes[0].Tag).ToArray());
            Assert.Equal("hdlr 33", moov.Nodes[1].Nodes[0].Nodes[0].Text);
            // Handler vide gives the trak image 1 and soun gives it 2, matching the order of the
            // form's image list.
            Assert.Equal(1, moov.Nodes[1].ImageIndex);
            Assert.Equal(2, moov.Nodes[2].ImageIndex);
            Assert.Equal(2, moov.Nodes[2].SelectedImageIndex);
        }
    }
}

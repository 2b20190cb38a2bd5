/*
 * Tests Chapter.read and Chapter.write on a BindingSource of Chapter rows, using in-memory streams
 * instead of files. The read helper seeds a stale row and requires read to report success. The
 * pairs helper flattens rows to "time name" strings. The write helper returns the written text
 * with carriage returns removed.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace mp4muxer.Tests
{
    public class ChapterTests
    {
        private static BindingSource read(string text)
        {
            var source = new BindingSource {DataSource = typeof(Chapter)};
            // Because this row is added before reading, the expected lists show that read replaces
            // existing rows rather than appending to them.
            source.Add(new Chapter("stale", "stale"));
            Assert.True(Chapter.read(source, new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(text)))));
            return source;
        }

        private static string[] pairs(BindingSource source)
        {
            return source.Cast<Chapter>().Select(c => c.timeCode + " " + c.chapterName).ToArray();
        }

        private static bool write(BindingSource source, out string text)
        {
            var stream = new MemoryStream();
            var writer = new StreamWriter(stream);
            bool written = Chapter.write(source, writer);
            writer.Flush();
            // The flush empties the writer's buffer into the stream first; removing carriage
            // returns lets the expected text use bare newlines whatever line ending write emits.
            text = Encoding.UTF8.GetString(stream.ToArray()).Replace("\r", "");
            return written;
        }

        [Fact]
        public void readSkipsBrokenPairsAndStopsMatchingAfterAMissingNameLine()
        {
            var source = read("CHAPTER01=\nCHAPTER01NAME=NoTime\nCHAPTER01=00:01\nCHAPTER01NAME=A\n" +
                              "CHAPTER02=00:02\nCHAPTER02NAME=\nCHAPTER02=00:03\nCHAPTER02NAME=B\n" +
                              "junk CHAPTER03=00:04\nnote CHAPTER03NAME=C\n" +
                              "CHAPTER04=00:05\nCHAPTER05=00:06\nCHAPTER05NAME=E\n");

            // An empty time code drops its pair, an empty name is kept, the second CHAPTER02 pair
            // is not read, text before a key is allowed, and nothing is read once CHAPTER04 has no
            // name line.
            Assert.Equal(new[] {"00:01 A", "00:02 ", "00:04 C"}, pairs(source));
        }

        [Fact]
        public void writeNumbersByPositionWithTwoDigitsAndReadGivesAllBack()
        {
            var source = new BindingSource {DataSource = typeof(Chapter)};
            source.Add(new Chapter("00:00:00.000", "Intro"));
            // A null name is written as an empty NAME line and is read back as an empty name.
            source.Add(new Chapter("00:01:00.000", null));
            source.Add(new Chapter("00:02:00.000", "Outro"));
            string text;

            Assert.True(write(source, out text));
            // Numbers come from position, starting at 01 with two digits.
            Assert.Equal("CHAPTER01=00:00:00.000\nCHAPTER01NAME=Intro\nCHAPTER02=00:01:00.000\nCHAPTER02NAME=\n" +
                         "CHAPTER03=00:02:00.000\nCHAPTER03NAME=Outro\n", text);
            Assert.Equal(new[] {"00:00:00.000 Intro", "00:01:00.000 ", "00:02:00.000 Outro"}, pairs(read(text)));
        }

        [Fact]
        public void writeFailsOnAChapterWithNoTimeCode()
        {
            var source = new BindingSource {DataSource = typeof(Chapter)};
            source.Add(new Chapter("00:00:00.000", "Intro"));
            source.Add(new Chapter(null, "Nameless"));
            string text;

            Assert.False(write(source, out text));
            // Write stops at the chapter with no time code and returns false, leaving only the
            // chapters before it in the output.
            Assert.Equal("CHAPTER01=00:00:00.000\nCHAPTER01NAME=Intro\n", text);
        }
    }
}

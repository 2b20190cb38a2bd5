/*
 * Converts between a BindingSource of Chapter objects and text where each chapter is a pair of
 * lines, CHAPTERnn= with the time code and then CHAPTERnnNAME= with the name, numbered from 01.
 * read clears the source and refills it by scanning for these pairs in numeric order. write walks
 * the source from its first item and emits pairs with the same numbering, so a list it writes
 * reads back in the same order.
 */
#region

using System;
using System.IO;
using System.Windows.Forms;

#endregion

namespace mp4muxer
{
    public class Chapter
    {
        public Chapter()
        {
        }

        public Chapter(string timeCode,
                       string chapterName)
        {
            timeCodeValue = timeCode;
            chapterNameValue = chapterName;
        }

        private string timeCodeValue = null;

        public string timeCode
        {
            set { timeCodeValue = value; }
            get { return timeCodeValue; }
        }

        private string chapterNameValue = null;

        public string chapterName
        {
            set { chapterNameValue = value; }
            get { return chapterNameValue; }
        }

        /// <summary>
        /// Looks only for the current chapter number, skipping any line without that tag, and
        /// advances the number only after a full pair is added. A pair that is out of order is
        /// therefore never picked up later. The tag may sit anywhere in a line, and the rest of the
        /// line is taken verbatim. The method always returns true.
        /// </summary>
        public static bool read(BindingSource source, StreamReader reader)
        {
            source.Clear();
            string line = reader.ReadLine();
            int chapterNo = 1;
            int indexOf;
            while (line != null)
            {
                // D2 pads to at least two digits: chapter 1 gives CHAPTER01= and chapter 100 gives
                // CHAPTER100=.
                string format = string.Format("CHAPTER{0:D2}=", chapterNo);
                if ((indexOf = line.IndexOf(format)) == -1)
                {
                    line = reader.ReadLine();
                }
                else
                {
                    string timeCode = line.Substring(indexOf + format.Length);
                    line = reader.ReadLine();
                    if (timeCode.Length == 0 || line == null)
                    {
                        // The line just read is not consumed, so the next pass checks it again for
                        // the same chapter number.
                        continue;
                    }
                    format = string.Format("CHAPTER{0:D2}NAME=", chapterNo);
                    if ((indexOf = line.IndexOf(format)) == -1)
                    {
                        continue;
                    }

                    string chapterName = line.Substring(indexOf + format.Length);
                    if (chapterName.Length == 0)
                    {
                        // write saves a null name as an empty value, so it is read back as null.
                        chapterName = null;
                    }
                    source.Add(new Chapter(timeCode, chapterName));
                    line = reader.ReadLine();
                    chapterNo ++;
                }
            }
            return true;
        }

        /// <summary>
        /// Moves the source position as it goes, leaving it past the last item. Returns false at
        /// the first chapter with no time code, after the earlier pairs have already been written.
        /// </summary>
        public static bool write(BindingSource source,
                                 StreamWriter writer)
        {
            source.MoveFirst();
            for (int i = 1; i <= source.Count; i ++)
            {
                var chapterElement = (Chapter) source.Current;
                if (chapterElement.timeCode == null)
                {
                    return false;
                }
                string line = string.Format("CHAPTER{0:D2}={1}", i, chapterElement.timeCode);
                writer.WriteLine(line);
                // A null name is written as an empty value, and read gives it back as null.
                line = string.Format("CHAPTER{0:D2}NAME={1}", i, chapterElement.chapterName);
                writer.WriteLine(line);
                source.MoveNext();
            }
            return true;
        }
    }
}

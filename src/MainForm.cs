#region

using System.Collections;
using System.IO;
using System.Windows.Forms;
using mp4muxer.Properties;

#endregion

namespace mp4muxer
{
    /// <summary>
    /// The main window: the box tree of an MP4 reader's read log, with the selected box's
    /// position and properties beside it, the chapter list and the update check.
    /// </summary>
    public class MainForm : Form
    {
        private readonly TreeView tree = new TreeView();
        private readonly ListBox properties = new ListBox();
        private readonly BindingSource chapters = new BindingSource();
        private readonly DataGridView chapterGrid = new DataGridView();

        public MainForm()
        {
            Text = "mp4muxer";
            Width = 900;
            Height = 500;

            // Index 0 is a plain box, 1 a video track and 2 an audio track, as AtomTree sets them.
            tree.ImageList = new ImageList();
            tree.ImageList.Images.Add(Resources.ok);
            tree.ImageList.Images.Add(Resources.video);
            tree.ImageList.Images.Add(Resources.audio);
            tree.Dock = DockStyle.Left;
            tree.Width = 300;
            tree.AfterSelect += (sender, e) => showProperties(e.Node);
            properties.Dock = DockStyle.Fill;

            // The grid makes its timeCode and chapterName columns from Chapter, and new rows come
            // from Add chapter: Mono's grid fails on rows added from its own new row.
            chapters.DataSource = typeof(Chapter);
            chapterGrid.DataSource = chapters;
            chapterGrid.AllowUserToAddRows = false;
            chapterGrid.Dock = DockStyle.Right;
            chapterGrid.Width = 300;

            var tools = new ToolStrip();
            tools.Items.Add("Open", null, (sender, e) => openLog());
            tools.Items.Add("Import chapters", null, (sender, e) => importChapters());
            tools.Items.Add("Add chapter", null, (sender, e) => chapters.AddNew());
            tools.Items.Add("Export chapters", null, (sender, e) => exportChapters());
            tools.Items.Add("Check for updates", null, (sender, e) => checkForUpdates());

            Controls.AddRange(new Control[] {properties, tree, chapterGrid, tools});
        }

        private void openLog()
        {
            using (var dialog = new OpenFileDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    new AtomTree().fill(tree, File.ReadAllLines(dialog.FileName));
                }
            }
        }

        private void importChapters()
        {
            using (var dialog = new OpenFileDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    using (var reader = new StreamReader(dialog.FileName))
                    {
                        Chapter.read(chapters, reader);
                    }
                }
            }
        }

        private void exportChapters()
        {
            // Takes in what was just typed, so that it is written too.
            chapterGrid.EndEdit();
            chapters.EndEdit();
            using (var dialog = new SaveFileDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    using (var writer = new StreamWriter(dialog.FileName))
                    {
                        if (!Chapter.write(chapters, writer))
                        {
                            MessageBox.Show(this, "A chapter has no time code.", Text);
                        }
                    }
                }
            }
        }

        private void checkForUpdates()
        {
            var reader = new RssReader();
            string release = reader.getRelease();
            if (release != null)
            {
                MessageBox.Show(this, reader.getTitle() + ", release " + release + "\n\n" + reader.getVersionInfo(), Text);
            }
        }

        private void showProperties(TreeNode node)
        {
            properties.Items.Clear();
            properties.Items.AddRange(((ArrayList) node.Tag).ToArray());
        }
    }
}

#region

using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using mp4muxer.Properties;

#endregion

namespace mp4muxer
{
    /// <summary>
    /// The main window: the box tree of an MP4 reader's read log, with the selected box's
    /// position and properties beside it.
    /// </summary>
    public class MainForm : Form
    {
        private readonly TreeView tree = new TreeView();
        private readonly ListBox properties = new ListBox();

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

            var tools = new ToolStrip();
            tools.Items.Add("Open", null, (sender, e) => openLog());

            Controls.AddRange(new Control[] {properties, tree, tools});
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

        private void showProperties(TreeNode node)
        {
            properties.Items.Clear();
            properties.Items.AddRange(((ArrayList) node.Tag).ToArray());
        }
    }
}

/*
 * Turns a flat array of prefixed trace lines into a TreeView hierarchy of atoms. The public fill
 * reads the first line as a temporary root, and the private recursive fill consumes the rest
 * through the shared data array and index cursor. A position line starts a new child and a type
 * line names it. Property lines go into the child's Tag list, and a nesting line recurses into the
 * latest child until its finished line. The temporary root's children are then cloned into the
 * TreeView.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace mp4muxer
{
    /// Contains the string to filling the <see cref="AtomTree">AtomTree's</see> <see cref="TreeView">TreeView</see>
	class AtomTree
	{
		private static string nodeString        = "ReadChildAtoms: of ";
        private static string nodeStringFinish  = "ReadChildAtoms: finished ";
        private static string childStringPos    = "ReadAtom: pos = ";
        private static string childStringType = "ReadAtom: type = ";
        private static string propertyString    = "Read:  ";
        
        /// <summary>
        /// Order must match the constants NODE through PROPERTY, because getValue indexes this
        /// array by type to find the prefix length.
        /// </summary>
        private string[] types = {
            nodeString,
            AtomTree.nodeStringFinish,
            AtomTree.childStringPos,
            AtomTree.childStringType,
            AtomTree.propertyString
        };

        public AtomTree()
        {
        }
		
		public const int NODE         = 0;
        public const int NODE_FINISH  = 1;
        public const int CHILD_POS    = 2;
        public const int CHILD_TYPE   = 3;
        public const int PROPERTY     = 4;
        private TreeView tree;
        
        private string[] data;
        private int index;

        private string getNextItem()
        {
			// Returns null once the cursor reaches the end, which is what ends the loop in the
			// recursive fill.
			return index == data.Length ? null : data[index++];
        }

        private int getType(string item)
        {
            if(item.StartsWith(AtomTree.nodeString)) return NODE;
            if(item.StartsWith(AtomTree.nodeStringFinish)) return NODE_FINISH;
            if(item.StartsWith(AtomTree.childStringPos)) return CHILD_POS;
            if(item.StartsWith(AtomTree.childStringType)) return CHILD_TYPE;
            if(item.StartsWith(AtomTree.propertyString)) return PROPERTY;

            // Unrecognised lines fall through every case in the recursive fill's switch and are
            // skipped.
            return -1;
        }

        private string getValue(string item, int type)
        {
            // Strips the prefix, so "ReadAtom: pos = 32" with CHILD_POS yields "32".
            int len = types[type].Length;
            return item.Substring(len);
        }

        public void fill(TreeView tree, string[] data)
        {
	        this.tree = tree;
            this.data = data;
            // Resets the cursor so each call parses its array from the start.
            this.index = 0;

            string item = this.getNextItem();
            int type = this.getType(item);

            TreeNode node = new TreeNode(this.getValue(item, type));
            this.fill(node);

            tree.Nodes.Clear();

            // Only the temporary root's children reach the view, cloned so they stay separate from
            // that root.
            foreach(TreeNode nd in node.Nodes)
            {
                tree.Nodes.Add((TreeNode)nd.Clone());
            }

        }

        private void fill(TreeNode root)
        {
            TreeNode node   = null;
            string item     = this.getNextItem();

            while(item != null)
            {
                int type = this.getType(item);

                switch(type)
                {
                    case CHILD_POS:
	                    node    = new TreeNode();
	                    // The Tag list collects the position and every property line for this
	                    // atom.
	                    node.Tag= new ArrayList();

	                    ((ArrayList)node.Tag).Add("Pos = " + this.getValue(item, type));

	                    root.Nodes.Add(node);
                        break;
                    case CHILD_TYPE:
                        // Relies on a CHILD_POS line earlier in the same level having set node.
                        node.Text = this.getValue(item, AtomTree.CHILD_TYPE).Replace("data-size = ", "");
                        break;
                    case PROPERTY:
                    	string property = this.getValue(item, type);
                        ((ArrayList)node.Tag).Add(property);

                        // A handler property sits two levels below the node whose icon it sets, so
                        // video gets image 1 and audio gets image 2.
                        if(property.StartsWith("handlerType"))
                        {
	                        if(property.IndexOf("vide") != -1)
	                        {
		                        // track info video
		                        node.Parent.Parent.ImageIndex = 1;
		                        node.Parent.Parent.SelectedImageIndex = 1;
	                        }
	
	                        if(property.IndexOf("soun") != -1)
	                        {
	                            // track info audio
	                            node.Parent.Parent.ImageIndex = 2;
		                        node.Parent.Parent.SelectedImageIndex = 2;		                        
	                        }
                        }
		                break;	
                    case NODE:
                        // Lines after a NODE marker become children of the most recent atom; the
                        // nested call consumes its NODE_FINISH line.
                        this.fill(node);
                        break;
                    case NODE_FINISH:
                        return;
                }
                item = this.getNextItem();
            }
        }
       
    }
}

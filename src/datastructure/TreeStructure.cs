/*
 * Models a navigable menu as a tree. Each TreeNode keeps its children, a visibility flag and an
 * index among its visible siblings. Hidden nodes get index -1 and cannot be reached by sibling
 * moves. TreeStructure tracks a current node and moves it down into children, up to the parent, or
 * left and right with wrap-around. Unless a move is silent, it raises onAnySelect and then the
 * node's own onSelect. Down on a leaf raises the validate callbacks instead. Hide and Show change
 * visibility and renumber the whole tree.
 */
using System;
using System.Collections.Generic;

namespace datastructure
{   
    public class TreeNode
    {

        public string name;
        public TreeNode parent;
        List<TreeNode> children;

        /// <summary>
        /// Marks a node that moving down or up passes through to the next level.
        /// </summary>
        public bool skip = false;

        public object[] data;
        
        public Action<TreeNode> onSelect;
        public Action<TreeNode> onValidate;

        internal bool visible = true;

        /// <summary>
        /// When this is -1, Down enters the child at index 0; otherwise it enters this visible
        /// index.
        /// </summary>
        public int defaultChildIndex = -1;

        public TreeNode()
        {
            children = new List<TreeNode>();
        }

        public int index = -1;

        public bool isRoot
        {
            get { return parent == null; }
        }

        public bool isLeaf
        {
            get { return NumChildren() == 0; }
        }


        /// <summary>
        /// The index set here is then renumbered by ResetIndices. For example, with visible A and B
        /// and a hidden C, a new D ends up as A=0, B=1, C=-1, D=2.
        /// </summary>
        public void AddChild(TreeNode node)
        {

            node.parent = this;
            node.index = NumChildren();
            children.Add(node);
           
            ResetIndices();
        }

        /// <summary>
        /// Searches only direct children and returns the first one whose name matches; returns null
        /// when none does.
        /// </summary>
        public TreeNode GetChildByName(string nodeName) {

            foreach (TreeNode node in children)
            {
                if (node.name == nodeName)
                { 
                    return node;
                }

            }
            return null;
        }

 

        /// <summary>
        /// Depth-first search: each child is checked before its own subtree, so a match nearer the
        /// top of an earlier branch wins. The node it is called on is not checked.
        /// </summary>
        public TreeNode GetAnyChildByName(string nodeName)
        {

            foreach (TreeNode node in children)
            {
                if (node.name == nodeName)
                {
                    return node;
                }

                TreeNode deepNode = node.GetAnyChildByName(nodeName);
                if (deepNode != null && deepNode.name == nodeName)
                {
                    return deepNode;
                }

            }
            return null;
        }

        /// <summary>
        /// Counts only visible children, so sibling wrap limits and "only one option" checks ignore
        /// hidden nodes.
        /// </summary>
        public int NumChildren() {
            int visibles = 0;
            foreach (TreeNode n in children) {
                if (n.visible)
                {
                    visibles++;
                }
            }


            return visibles;
        }

        /// <summary>
        /// Looks up a child by its index field, not by list position, so hidden children are never
        /// returned for a non-negative index; returns null when nothing matches.
        /// </summary>
        public TreeNode GetChildAt(int childIndex) {

            foreach (TreeNode node in children) {
                if (node.index == childIndex) {
                    return node;
                }
            }
            return null;
        }

        /// <summary>
        /// Renumbers visible children as 0, 1, 2… and sets hidden ones to -1. It recurses only into
        /// visible children.
        /// </summary>
        public void ResetIndices() {
            int counter = -1;
            foreach (TreeNode node in children)
            {
                if (node.visible)
                {
                    counter++;
                    node.index = counter;
                    node.ResetIndices();
                }
                else
                {
                    node.index = -1;
                }
            }
        }

        /// <summary>
        /// Clears callbacks, data and links through the whole subtree and nulls the child list, so
        /// the node must not be used after this call.
        /// </summary>
        public void Destroy(){

            parent = null;
            onSelect = null;
            onValidate = null;
            data = null;
            foreach (TreeNode child in children)
            {
                if(child != null){
                    child.Destroy();
                }
            }
            children.Clear();
            children = null;
        }
    }

    public class TreeStructure
    {
        /// <summary>
        /// The root is named "root" and is the starting current node.
        /// </summary>
        public TreeNode root;
        public Action<TreeNode> onAnyValidate;
        public Action<TreeNode> onAnySelect;
        public TreeNode currentNode;
        public TreeStructure()
        {
            root = new TreeNode();
            root.name = "root";
            currentNode = root;
        }
        /// <summary>
        /// Raises only the root's own onSelect; onAnySelect is not called.
        /// </summary>
        public void init()
        {
            if (root.onSelect != null)
            {
                root.onSelect(root);
            }
        }

        /// <summary>
        /// Searches below the root by name and renumbers the whole tree. currentNode is left where
        /// it is, even if it is the node being hidden.
        /// </summary>
        public void Hide(string nodeName) {
            TreeNode node = root.GetAnyChildByName(nodeName);
            if(node != null){
                node.visible = false;
                root.ResetIndices();               
            }
        }

        public void Show(string nodeName)
        {
            TreeNode node = root.GetAnyChildByName(nodeName);
            if (node != null)
            {
                node.visible = true;
                root.ResetIndices();                
            }
        }

        /// <summary>
        /// Sets the current node directly, with no check on visibility or skip.
        /// </summary>
        public void Goto(TreeNode node, bool silent = false) {
            currentNode = node;
            if (silent) return;

            if (onAnySelect != null)
            {
                onAnySelect(currentNode);
            }
            if (currentNode.onSelect != null)
            {
                currentNode.onSelect(currentNode);
            }
        }

        /// <summary>
        /// The chosen index must name a visible child, because GetChildAt returns null when none
        /// has that index.
        /// </summary>
        public void Down(bool silent = false)
        {
            if (!currentNode.isLeaf)
            {
                int childIndex = 0;
                if (currentNode.defaultChildIndex > -1)
                {
                    childIndex = currentNode.defaultChildIndex;
                }
                currentNode = currentNode.GetChildAt(childIndex);

                // A silent move returns before the skip check, so it can stop on a skip node.
                if (silent) return;

                if (onAnySelect != null)
                {
                    onAnySelect(currentNode);
                }
                if (currentNode.onSelect != null)
                {
                    currentNode.onSelect(currentNode);
                }
                // The skipped node's select callbacks still fire before Down moves on,
                // non-silently, to its own child.
                if (currentNode.skip)
                {
                    Down();
                }

            }
            else
            {
                
                // At a leaf, Down validates instead; the node's onValidate runs before
                // onAnyValidate, the reverse of the select order.
                if (silent) return;

                if (currentNode.onValidate != null)
                {
                    currentNode.onValidate(currentNode);
                }

                if (onAnyValidate != null)
                {
                    onAnyValidate(currentNode);
                }
            }


        }


        public void Up(bool silent = false)
        {

            if (currentNode.parent == null) return;
            currentNode = currentNode.parent;

            if (silent) return;

            // Skip nodes raise no callbacks; Up keeps climbing and stops at the root without
            // firing anything.
            if (currentNode.skip)
            {
                Up();
            }
            else
            {
                if (onAnySelect != null)
                {
                    onAnySelect(currentNode);
                }
                if (currentNode.onSelect != null)
                {
                    currentNode.onSelect(currentNode);
                }
            }

        }


        public void Left(bool silent=false)
        {

            if (currentNode.parent == null) return;
            // With one visible sibling there is nowhere to move; a hidden current node (index -1)
            // is a case Left does not handle.
            if (currentNode.parent.NumChildren() == 1) return;

            int newIndex = currentNode.index - 1;
            int maxIndex = currentNode.parent.NumChildren() - 1;
            // Wraps around: with three visible siblings, index 0 moves to 2.
            if (newIndex < 0)
            { 
                newIndex = maxIndex;
            }

            currentNode = currentNode.parent.GetChildAt(newIndex);

            if (silent == true) { return; }

            if (onAnySelect != null)
            {
                onAnySelect(currentNode);
            }
            if (currentNode.onSelect != null)
            {
                currentNode.onSelect(currentNode);
            }
        }

        public void Right(bool silent=false)
        {
            if (currentNode.parent == null) return;
            if (currentNode.parent.NumChildren() == 1) return;

            int newIndex = currentNode.index + 1;
            int maxIndex = currentNode.parent.NumChildren() - 1;
            // Wraps around: with three visible siblings, index 2 moves back to 0.
            if (newIndex > maxIndex) newIndex = 0;

            currentNode = currentNode.parent.GetChildAt(newIndex);

            if (silent == true) { return; }

            if (onAnySelect != null)
            {
                onAnySelect(currentNode);
            }
            if (currentNode.onSelect != null)
            {
                currentNode.onSelect(currentNode);
            }
        }

        /// <summary>
        /// HasRight and HasLeft give the same answer: true whenever the parent has more than one
        /// visible child, because moves wrap around.
        /// </summary>
        public bool HasRight()
        {
            if (currentNode.parent == null)
            {
                return false;
            }
            if (currentNode.parent.NumChildren() == 1)
            {
                return false;
            }
            return true;
        }

        public bool HasLeft()
        {
            if (currentNode.parent == null)
            {
                return false;
            }
            if (currentNode.parent.NumChildren() == 1)
            {
                return false;
            }

            return true;
        }

        public void Destroy() {
            if (root != null)
                root.Destroy();
        }
    }
}

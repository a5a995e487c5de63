/*
 * Holds a named dialog as a list of nodes whose items carry text, a scenario and an optional named
 * transition, and tracks which node is current. Callers read the current node, which falls back to
 * the first node until TransitionNode sets one, and move between nodes by name. RemoveEmptyItem
 * disables items whose target node has no items. Both classes are serializable with parameterless
 * constructors, so the default DialogItem constructor leaves DialogNodes unset until
 * deserialization fills it.
 */
using System;
using System.Collections.Generic;

namespace Assets.Project.Scripts.Base.Scene.Dialog
{
    [Serializable]
    public class DialogNodeItem
    {
		/// <summary>
		/// Empty means the item leads to no other node, and RemoveEmptyItem skips such items.
		/// </summary>
		public string TransitionToNode = string.Empty;
        public string Text;
        public string Scenario;
        public bool RemoveSelfAfterPlay;
        /// <summary>
        /// Starts true; RemoveEmptyItem sets it false when the target node is empty.
        /// </summary>
        public bool Enable = true;
        public string nameItem;
        public bool Exit;
        public DialogNodeItem() { }
        public DialogNodeItem(string text, string scenario, bool removeSelfAfterPlay, string transitionToNode, bool enable, bool exit)
        {
            Text = text;
            this.Scenario = scenario;
            RemoveSelfAfterPlay = removeSelfAfterPlay;
            TransitionToNode = transitionToNode;
            Enable = enable;
            Exit = exit;
        }
    }

    [Serializable]
    public class DialogItem
    {
        /// <summary>
        /// Null until the first successful TransitionNode, and GetCurrentNode then treats the first
        /// node as current.
        /// </summary>
        private DialogNode currentNode;
        public string NameDialog;
        public List<DialogNode> DialogNodes;

        public DialogItem()
        {
        }
        public DialogItem(string nameDialog)
        {
            NameDialog = nameDialog;
            DialogNodes = new List<DialogNode>();
        }

        public DialogNode GetCurrentNode()
        {
            // An empty list falls through to the loop and returns null, as does a current node no
            // longer in the list.
            if (currentNode == null && DialogNodes.Count != 0)
            {
                return DialogNodes[0];
            }
            else
            {
                foreach (DialogNode t in DialogNodes)
                {
                    if (t == currentNode)
                    {
                        return t;
                    }
                }
            }
            return null;
        }
        public bool TransitionNode(string nameNode)
        {
            for (int i = 0; i < DialogNodes.Count; i++) 
            {
                // The current node is skipped, so asking for the node already current returns
                // false unless a later node shares its name.
                if (DialogNodes[i].NameNode == nameNode && currentNode != DialogNodes[i])
                {
                    currentNode = DialogNodes[i];
                    return true;
                }
            }
            return false;
        }
        public DialogNode GetNode(string nameNode)
        {
            foreach (var t in DialogNodes)
            {
                if (t.NameNode == nameNode)
                {
                    return t;
                }
            }
            return null;
        }
        public DialogNode GetNode(int nameNode)
        {
            foreach (DialogNode t in DialogNodes)
            {
                // Compares against the hash of each node name, so the argument must come from
                // NameNode.GetHashCode().
                if (t.NameNode.GetHashCode() == nameNode)
                {
                    return t;
                }
            }
            return null;
        }

        public DialogNode GetNodeRoot()
        {
            // Indexes directly, so the list must hold at least one node.
            return DialogNodes[0];
        }

        public void RemoveEmptyItem()
        {
            foreach (DialogNode t in DialogNodes)
            {
                foreach (DialogNodeItem t1 in t.DialogNodeItems)
                {
                    if (t1.TransitionToNode == string.Empty)
                    {
                        continue;
                    }
                    // The target is found by name; an item whose target node has zero items is
                    // disabled.
                    if (GetNode(t1.TransitionToNode).GetCountItems() == 0)
                    {
                        t1.Enable = false;
                    }
                }
            }
        }
    }
}

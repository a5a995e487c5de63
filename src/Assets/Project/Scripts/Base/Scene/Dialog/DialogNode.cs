/*
 * Serializable dialog node that holds a name and its choices, and counts the choices still
 * enabled.
 */
using System;
using System.Collections.Generic;

namespace Assets.Project.Scripts.Base.Scene.Dialog
{
    [Serializable]
    public class DialogNode
    {
        public string NameNode;
        public List<DialogNodeItem> DialogNodeItems;
        public DialogNode() { }

        /// <summary>
        /// Number of the choices still offered (enabled)
        /// </summary>
        public int GetCountItems()
        {
            int count = 0;
            // DialogNodeItems must be set, since a null list throws here; an empty list gives 0.
            foreach (DialogNodeItem item in DialogNodeItems)
            {
                if (item.Enable)
                {
                    count++;
                }
            }
            return count;
        }
    }
}

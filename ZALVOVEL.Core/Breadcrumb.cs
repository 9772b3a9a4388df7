/*
 * Keeps an ordered trail of nodes in a linked list and prints them joined by a delimiter taken
 * from the BreadcrumbDelimiter app setting. Nodes are appended at the end and can be trimmed back
 * from the end. Null nodes are ignored when adding or removing.
 */
using System;
using System.Collections.Generic;

namespace ZALVOVEL.Core
{
    public class Breadcrumb<T> where T : class
    {
        private readonly string nodeDelimiter;
        private LinkedList<T> trail;        

        public string NodeDelimiter
        {
            get { return nodeDelimiter; }
        }

        public LinkedList<T> Trail
        {
            get { return trail; }
        }

        public Breadcrumb()
        {
            nodeDelimiter = System.Web.Configuration.WebConfigurationManager.AppSettings["BreadcrumbDelimiter"];
            trail = new LinkedList<T>();
        }

        /// <summary>
        /// Each node is written using its own ToString, followed by the delimiter, and the final
        /// delimiter is then cut off. With nodes A and B and " &gt; ", the text "A &gt; B &gt; "
        /// becomes "A &gt; B". An empty trail returns an empty string.
        /// </summary>
        public override string ToString()
        {
            string tail = string.Empty;
            foreach (var node in trail)
            {
                tail += node + nodeDelimiter;
            }
            int index = tail.LastIndexOf(nodeDelimiter);
            tail = index > 0 ? tail.Remove(index) : tail;

            return tail;
        }     

        public T GetLastNode()
        {
            return trail.Count > 0 ? trail.Last.Value : null;
        }

        public void AddNode(T node)
        {
            if (node != null) trail.AddLast(node);
        }

        /// <summary>
        /// LinkedList.Remove removes only the first occurrence of an equal node.
        /// </summary>
        public void RemoveNode(T node)
        {
            if (node != null) trail.Remove(node);
        }

        public void RemoveLastNode()
        {
            if (trail.Count > 0) trail.RemoveLast();
        }

        /// <summary>
        /// Pops nodes from the end until the last node Equals the given one, which stays in the
        /// trail. If no node matches, the whole trail is emptied.
        /// </summary>
        public void RemoveTailNodes(T node)
        {
            if (node != null)
            {
                while (trail.Count > 0 && !trail.Last.Value.Equals(node)) trail.RemoveLast();
            }
        }
    }
}

namespace Melmeto.ManagementConsole
{
    using ManagementConsole.Internal;

    /// <summary>
    /// Represents a collection of <see cref="ScopeNode"/> instances
    /// </summary>
    public class ScopeNodeCollection : BaseCollection<ScopeNode>
    {
        ScopeNode m_ContainerNode;

        /// <summary>
        /// Returns or sets the container node to which this collection belongs
        /// </summary>
        internal ScopeNode ContainerNode
        {
            get { return m_ContainerNode; }
            set
            {
                if (m_ContainerNode != value)
                {
                    m_ContainerNode = value;
                    // Moving the collection to another container re-parents every child it already
                    // holds.
                    this.ForEach(delegate(ScopeNode childNode)
                    {
                        childNode.Parent = value;
                    });
                }
            }
        }

        /// <summary>
        /// Inserts the <see cref="ScopeNode"/> at the specified index. Also sets the parent for
        /// the node
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        protected override void InsertItem(int index, ScopeNode item)
        {
            // The parent is assigned before the item is stored, so handlers of the Parent change
            // run while the node is not yet in the list.
            item.Parent = m_ContainerNode;
            base.InsertItem(index, item);
        }

        /// <summary>
        /// Sets the <see cref="ScopeNode"/> at the specified index. Also sets the parent for
        /// the node
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        protected override void SetItem(int index, ScopeNode item)
        {
            // The replaced node keeps its old Parent; only the incoming node is re-parented.
            item.Parent = m_ContainerNode;
            base.SetItem(index, item);
        }
    }
}

#region Using Directives

using System;
using System.Collections.Generic;

#endregion Using Directives

namespace Melmeto.Messaging.Mime
{
  /// <summary>
  /// Represents a node in a mime document.
  /// </summary>
  public class MimeNode
  {
    #region Events

    /// <summary>
    /// Occurs when [content changed].
    /// </summary>
    public EventHandler ContentChanged;

    /// <summary>
    /// Raises the <see cref="ContentChanged" /> event.
    /// </summary>
    /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
    protected virtual void OnContentChanged(EventArgs e)
    {
      if (this.ContentChanged != null)
      {
        this.ContentChanged(this, e);
      }
    }

    #endregion Events

    #region Private Fields

    /// <summary>
    /// Stores the child nodes.
    /// </summary>
    private List<MimeNode> childNodes = new List<MimeNode>();

    #endregion Private Fields

    #region Properties

    /// <summary>
    /// Gets the first child.
    /// </summary>
    /// <value>The first child.</value>
    public MimeNode FirstChild
    {
      get
      {
        if (this.HasChildren)
        {
          // Null rather than an exception when there are no children.
          return this.childNodes[0];
        }

        return null;
      }
    }

    /// <summary>
    /// Gets a value indicating whether this instance has children.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this instance has children; otherwise, <c>false</c>.
    /// </value>
    public bool HasChildren
    {
      get
      {
        return this.childNodes.Count > 0;
      }
    }

    /// <summary>
    /// Gets the last child.
    /// </summary>
    /// <value>The last child.</value>
    public MimeNode LastChild
    {
      get
      {
        if (this.HasChildren)
        {
          return this.childNodes[this.childNodes.Count - 1];
        }

        return null;
      }
    }

    /// <summary>
    /// Gets the next sibling.
    /// </summary>
    /// <value>The next sibling.</value>
    public MimeNode NextSibling
    {
      get
      {
        if (this.Parent == null)
        {
          return null;
        }

        int index = this.Parent.childNodes.IndexOf(this);

        if (index < 0 || index + 1 >= this.Parent.childNodes.Count)
        {
          return null;
        }

        return this.Parent.childNodes[index + 1];
      }
    }

    /// <summary>
    /// Gets the previous sibling.
    /// </summary>
    /// <value>The previous sibling.</value>
    public MimeNode PreviousSibling
    {
      get
      {
        if (this.Parent == null)
        {
          return null;
        }

        int index = this.Parent.childNodes.IndexOf(this);

        if (index <= 0)
        {
          return null;
        }

        return this.Parent.childNodes[index - 1];
      }
    }

    /// <summary>
    /// Gets the parent.
    /// </summary>
    /// <value>The parent.</value>
    public MimeNode Parent { get; private set; }


    /// <summary>
    /// Gets or sets the content.
    /// </summary>
    /// <value>The content.</value>
    public ContentStream Content { get; private set; }
    #endregion Properties

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="MimeNode" /> class for derivation.
    /// </summary>
    internal MimeNode()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MimeNode" /> class with the associated parent.
    /// </summary>
    /// <param name="parent">The parent.</param>
    internal MimeNode(MimeNode parent)
    {
      this.Parent = parent;
    }

    #endregion Constructors

    #region Methods

    /// <summary>
    /// Appends the child.
    /// </summary>
    /// <param name="childNode">The child node.</param>
    public MimeNode AppendChild(MimeNode childNode)
    {
      this.childNodes.Add(childNode);
      // Parent is set after insertion. NextSibling and PreviousSibling are derived from the
      // parent's child list.
      childNode.Parent = this;

      return childNode;
    }

    /// <summary>
    /// Inserts the after.
    /// </summary>
    /// <param name="afterNode">The after node.</param>
    /// <param name="nodeToAdd">The node to add.</param>
    public MimeNode InsertAfter(MimeNode afterNode, MimeNode nodeToAdd)
    {
      // Membership is checked by reference-or-Equals before indexing, so an unknown anchor throws
      // instead of inserting at -1.
      if (this.childNodes.Contains(afterNode) == false)
      {
        throw new ArgumentException("Specified node was not located in the collection", "afterNode");
      }

      int index = this.childNodes.IndexOf(afterNode);

      if (index == this.childNodes.Count)
      {
        this.childNodes.Add(nodeToAdd);
      }
      else
      {
        // Places the node directly after the anchor; with the anchor last, Insert at Count
        // appends.
        this.childNodes.Insert(index + 1, nodeToAdd);
      }

      nodeToAdd.Parent = this;

      return nodeToAdd;
    }

    /// <summary>
    /// Inserts the before.
    /// </summary>
    /// <param name="beforeNode">The before node.</param>
    /// <param name="nodeToAdd">The node to add.</param>
    public MimeNode InsertBefore(MimeNode beforeNode, MimeNode nodeToAdd)
    {
      if (this.childNodes.Contains(beforeNode) == false)
      {
        throw new ArgumentException("Specified node was not located in the collection", "beforeNode");
      }

      int index = this.childNodes.IndexOf(beforeNode);

      // The node goes at the anchor's index, pushing the anchor one place right.
      this.childNodes.Insert(index, nodeToAdd);
      nodeToAdd.Parent = this;

      return nodeToAdd;
    }

    /// <summary>
    /// Prepends the child.
    /// </summary>
    /// <param name="nodeToAdd">The node to add.</param>
    public MimeNode PrependChild(MimeNode nodeToAdd)
    {
      // Insert at 0 and Add behave the same on an empty list; either way the node ends up first.
      if (this.HasChildren)
      {
        this.childNodes.Insert(0, nodeToAdd);
      }
      else
      {
        this.childNodes.Add(nodeToAdd);
      }

      nodeToAdd.Parent = this;

      return nodeToAdd;
    }

    /// <summary>
    /// Removes all.
    /// </summary>
    public void RemoveAll()
    {
      // Cleared children keep their Parent reference.
      this.childNodes.Clear();
    }

    /// <summary>
    /// Removes the child.
    /// </summary>
    /// <param name="childToRemove">The child to remove.</param>
    public void RemoveChild(MimeNode childToRemove)
    {
      if (this.childNodes.Contains(childToRemove) == false)
      {
        throw new ArgumentException("Specified node was not located in the collection", "childToRemove");
      }

      // Parent is cleared before removal. RemoveFromParent relies on this to detach in one step.
      childToRemove.Parent = null;

      this.childNodes.Remove(childToRemove);
    }

    /// <summary>
    /// Removes from parent.
    /// </summary>
    public void RemoveFromParent()
    {
      if (this.Parent != null)
      {
        this.Parent.RemoveChild(this);
        // Already cleared by RemoveChild; repeating it keeps the node detached whichever path is
        // taken.
        this.Parent = null;
      }
    }

    /// <summary>
    /// Replaces the child.
    /// </summary>
    /// <param name="oldNode">The old node.</param>
    /// <param name="newNode">The new node.</param>
    public void ReplaceChild(MimeNode oldNode, MimeNode newNode)
    {
      if (this.childNodes.Contains(oldNode) == false)
      {
        throw new ArgumentException("Specified node was not located in the collection", "oldNode");
      }

      int index = this.childNodes.IndexOf(oldNode);

      // Removing first shifts later siblings left, so the saved index is now the slot where the
      // old node was.
      oldNode.RemoveFromParent();

      // The new node fills the old node's position. It is not detached from any previous parent.
      this.childNodes.Insert(index, newNode);
      newNode.Parent = this;
    }

    #endregion Methods
  }
}

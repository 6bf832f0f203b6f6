/*
 * A small generic tree. The non-generic Node holds the parent link and an untyped value, and
 * Node<T> adds a child list and a typed view of that value; Tree<T> adds nothing to Node<T>.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Cydaria.Packaging.Viewer
{
    public class Tree<T> : Node<T>
    {
     
    }

    public class Node
    {
        public Node Parent;
        public object  Value { get; protected set; }
    }

    public class Node<T> : Node
    {
        public List<Node> Children;

        public Node()
        {
            Value = default(T);
        }
        public Node(T value)
        {
            this.Value = value;
        }

        public new T Value 
        {
            get
            {
                try
                {
                    // A stored value that is not a T reads as default(T) instead of throwing.
                    return (T)base.Value;
                }
                catch
                {
                    return default(T);
                }
            }

            set
            {
                base.Value = value;
            }
        }
    }
}

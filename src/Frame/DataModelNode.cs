/*
 * Stores a tree of named child nodes and values in two dictionaries keyed by name, so names are
 * unique per node and their order is not kept. AddNode and TryGetNode walk a backslash path one
 * name at a time. TryGetValue splits off the last part as the value name and resolves the rest as
 * a node path. Clone and Equals both recurse through the child nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    /// <summary>
    /// A node of the "DataModel" storage: a name, child nodes and values, reached by backslash paths
    /// relative to the node. Equal to a node of the same content; clones deep.
    /// </summary>
    [Serializable]
    internal class DataModelNode : INode, ICloneable
    {
        private const char Separator = '\\';

        private readonly string name;
        private readonly Dictionary<string, DataModelNode> nodes = new Dictionary<string, DataModelNode>();
        private readonly Dictionary<string, DataModelValue> values = new Dictionary<string, DataModelValue>();

        internal DataModelNode(string name)
        {
            this.name = name;
        }

        public string Name => name;

        /// <summary>
        /// Returns the node at <paramref name="path"/>, creating each node missing on the way.
        /// </summary>
        public INode AddNode(string path)
        {
            // AddNode("General\Name") on an empty node creates General, then Name under it, and
            // returns Name; names that already exist are reused.
            var node = this;
            foreach (var part in path.Split(Separator))
            {
                if (!node.nodes.TryGetValue(part, out var child))
                {
                    child = new DataModelNode(part);
                    node.nodes.Add(part, child);
                }
                node = child;
            }
            return node;
        }

        public IValue AddValue(string name, object value)
        {
            var added = new DataModelValue(name, value);
            // Replaces an existing value of the same name.
            values[name] = added;
            return added;
        }

        public void Add(INode node)
        {
            // Replaces a child of the same name; any INode other than a DataModelNode throws
            // InvalidCastException.
            nodes[node.Name] = (DataModelNode)node;
        }

        public bool TryGetNode(string path, out INode node)
        {
            var found = this;
            foreach (var part in path.Split(Separator))
            {
                if (!found.nodes.TryGetValue(part, out found))
                {
                    node = null;
                    return false;
                }
            }
            node = found;
            return true;
        }

        public bool TryGetValue(string path, out IValue node)
        {
            node = null;
            // For "General\Name" the node path is "General" and the value name is "Name"; a path
            // with no backslash names a value of this node.
            var split = path.LastIndexOf(Separator);
            INode parent = this;
            if (split >= 0 && !TryGetNode(path.Substring(0, split), out parent))
            {
                return false;
            }
            var found = ((DataModelNode)parent).values.TryGetValue(path.Substring(split + 1), out var value);
            node = value;
            return found;
        }

        public bool Contains(string path)
        {
            return TryGetNode(path, out _) || TryGetValue(path, out _);
        }

        public object Clone()
        {
            var copy = new DataModelNode(name);
            foreach (var child in nodes.Values)
            {
                copy.nodes.Add(child.Name, (DataModelNode)child.Clone());
            }
            foreach (var value in values.Values)
            {
                // Each value is re-added with the same Value reference, so a mutable value object
                // ends up shared by original and copy.
                copy.AddValue(value.Name, value.Value);
            }
            return copy;
        }

        public override bool Equals(object obj)
        {
            var other = obj as DataModelNode;
            // The comparison ignores order: values match by name and object.Equals, children by
            // name and recursive Equals.
            return other != null && name == other.name
                   && values.Count == other.values.Count
                   && values.All(v => other.values.TryGetValue(v.Key, out var o) && Equals(v.Value.Value, o.Value))
                   && nodes.Count == other.nodes.Count
                   && nodes.All(n => other.nodes.TryGetValue(n.Key, out var o) && n.Value.Equals(o));
        }

        public override int GetHashCode()
        {
            // Uses only the name and the counts, which equal nodes always share.
            return HashCode.Combine(name, nodes.Count, values.Count);
        }
    }
}

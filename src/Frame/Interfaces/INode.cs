using System.Collections.Generic;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    /// <summary>A node of the data model: named, with child nodes and values reached by backslash paths.</summary>
    public interface INode
    {
        string Name { get; }

        INode AddNode(string name);

        IValue AddValue(string name, object value);

        void Add(INode node);

        bool TryGetNode(string path, out INode node);

        bool TryGetValue(string path, out IValue node);

        bool Contains(string path);
    }

    /// <summary>A named value of the data model.</summary>
    public interface IValue
    {
        string Name { get; }

        object Value { get; }

        void SetValue(object o);
    }
}

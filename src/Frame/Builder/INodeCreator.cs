namespace torneTec.HostCoreServer.HWSystem.Frame.Builder
{
    /// <summary>Creates the data model nodes of a storage.</summary>
    public interface INodeCreator
    {
        INode CreateNode(string name);
    }
}

namespace torneTec.HostCoreServer.HWSystem.Frame.Builder
{
    /// <summary>The node creator of the "DataModel" storage.</summary>
    [DataStorage("DataModel")]
    internal class DataModelNodeCreator : INodeCreator
    {
        public INode CreateNode(string name)
        {
            return new DataModelNode(name);
        }
    }
}

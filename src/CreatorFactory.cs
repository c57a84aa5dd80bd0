/*
 * Supplies the hardware frame with plugin loaders, node creators, serializers, deserializers and
 * diagnosis handlers for a given system name. Each factory looks for an implementation through
 * AssemblyLoader.CreateObjectHavingAttribute, keyed by an attribute built from that name. When
 * nothing is found it falls back to a singleton default whose members do nothing or return empty
 * results. Plugin loaders and node creators are cached per system name. Diagnosis handlers and
 * deserializers are looked up again on every call.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
  internal static class CreatorFactory
  {
    private static IPluginLoaderCreator pluginCreator;
    private static INodeCreatorFactory nodeCreator;
    private static ISerializerFactory serializerCreator;
    private static CreatorFactory.DiagnosisHandlerFactory diagnosisCreator;

    /// <summary>
    /// The static constructor runs before any getter is first read, so the four getters never
    /// return null.
    /// </summary>
    static CreatorFactory()
    {
      CreatorFactory.pluginCreator = new CreatorFactory.PluginLoaderCreator();
      CreatorFactory.nodeCreator = new CreatorFactory.NodeCreatorFactory();
      CreatorFactory.serializerCreator = new CreatorFactory.SerializerFactory();
      CreatorFactory.diagnosisCreator = new CreatorFactory.DiagnosisHandlerFactory();
    }

    internal static IPluginLoaderCreator GetPluginCreator => CreatorFactory.pluginCreator;

    internal static INodeCreatorFactory GetNodeCreator => CreatorFactory.nodeCreator;

    internal static ISerializerFactory GetSerializer => CreatorFactory.serializerCreator;

    internal static CreatorFactory.DiagnosisHandlerFactory GetDiagnosisHandler
    {
      get => CreatorFactory.diagnosisCreator;
    }

    private class PluginLoaderCreator : IPluginLoaderCreator
    {
      private Dictionary<string, IPluginLoader> loaders = new Dictionary<string, IPluginLoader>();

      /// <summary>
      /// Null or empty names return the default at once, which also keeps a null key away from the
      /// dictionary. For "X", the first call runs the attribute lookup; a found loader is cached
      /// and returned on later calls. If none is found, the default is returned but not cached, so
      /// the next call for "X" searches again.
      /// </summary>
      public IPluginLoader GetPluginLoader(string system)
      {
        if (string.IsNullOrEmpty(system))
          return DefaultPluginLoader.Instance;
        IPluginLoader pluginLoader;
        if (!this.loaders.TryGetValue(system, out pluginLoader))
        {
          // Any exception from the lookup is swallowed. A failed TryGetValue leaves pluginLoader
          // null, so the code falls through to the default.
          try
          {
            pluginLoader = AssemblyLoader.CreateObjectHavingAttribute<IPluginLoader>(new PluginLoaderAttribute(system));
          }
          catch
          {
          }
          if (pluginLoader != null)
            this.loaders.Add(system, pluginLoader);
        }
        if (pluginLoader == null)
          pluginLoader = DefaultPluginLoader.Instance;
        return pluginLoader;
      }
    }

    private class NodeCreatorFactory : INodeCreatorFactory
    {
      private Dictionary<string, torneTec.HostCoreServer.HWSystem.Frame.Builder.INodeCreator> loaders = new Dictionary<string, torneTec.HostCoreServer.HWSystem.Frame.Builder.INodeCreator>();

      /// <summary>
      /// Unlike the plugin loader, there is no empty-name guard here: a null name makes
      /// Dictionary.TryGetValue throw ArgumentNullException. Exceptions from the attribute lookup
      /// propagate to the caller.
      /// </summary>
      public torneTec.HostCoreServer.HWSystem.Frame.Builder.INodeCreator GetNodeCreator(string system)
      {
        torneTec.HostCoreServer.HWSystem.Frame.Builder.INodeCreator nodeCreator;
        if (!this.loaders.TryGetValue(system, out nodeCreator))
        {
          nodeCreator = AssemblyLoader.CreateObjectHavingAttribute<torneTec.HostCoreServer.HWSystem.Frame.Builder.INodeCreator>(new DataStorageAttribute(system));
          if (nodeCreator != null)
            this.loaders.Add(system, nodeCreator);
        }
        if (nodeCreator == null)
          nodeCreator = DefaultNodeCreator.Instance;
        return nodeCreator;
      }
    }

    internal class DiagnosisHandlerFactory
    {
      /// <summary>
      /// Passes the topology as the single constructor argument of the found handler. A new handler
      /// is created on every call and nothing is cached.
      /// </summary>
      public IDiagnosisHandler GetDiagnosisHandler(string system, ITopology topology)
      {
        IDiagnosisHandler diagnosisHandler = AssemblyLoader.CreateObjectHavingAttribute<IDiagnosisHandler>(new DiagnoseHandlerAttribute(system), new object[1]
        {
          topology
        });
        if (diagnosisHandler == null)
          diagnosisHandler = DefaultDiagnosisHandler.Instance;
        return diagnosisHandler;
      }
    }

    private class SerializerFactory : ISerializerFactory
    {
      private Dictionary<string, ISerializer> loaders = new Dictionary<string, ISerializer>();

      /// <summary>
      /// The dictionary is checked first, then the attribute lookup, and the default is used when
      /// neither yields a serializer.
      /// </summary>
      public ISerializer GetSerializer(string system)
      {
        ISerializer serializer;
        if (!this.loaders.TryGetValue(system, out serializer))
          serializer = AssemblyLoader.CreateObjectHavingAttribute<ISerializer>(new SerializerAttribute(system));
        if (serializer == null)
          serializer = DefaultSerializer.Instance;
        return serializer;
      }

      public IDeserializer GetDeserializer(string system)
      {
        // Uses the same SerializerAttribute key as GetSerializer, so one system name selects both
        // directions.
        IDeserializer deserializer = AssemblyLoader.CreateObjectHavingAttribute<IDeserializer>(new SerializerAttribute(system));
        if (deserializer == null)
          deserializer = DefaultDeserializer.Instance;
        return deserializer;
      }
    }
  }

  /// <summary>
  /// Returned when no plugin loader exists. It reports no plugin as installed.
  /// </summary>
  internal class DefaultPluginLoader : IPluginLoader
  {
    private static readonly DefaultPluginLoader instance = new DefaultPluginLoader();

    private DefaultPluginLoader()
    {
    }

    internal static IPluginLoader Instance => DefaultPluginLoader.instance;

    public ICollection<torneTec.HostCoreServer.HWSystem.Frame.Plugins.ITask> GetPlugin(
      ModulePosition position)
    {
      // A new, writable list is returned on each call. HardwareObject.CreateTasks keeps such a
      // list as the object's own task list and adds a ConfigCreationTask to it, so sharing one
      // list would mix tasks between objects.
      return new List<torneTec.HostCoreServer.HWSystem.Frame.Plugins.ITask>(0);
    }

    public bool IsPluginInstalled(ModulePosition position) => false;
  }

  internal class DefaultNodeCreator : torneTec.HostCoreServer.HWSystem.Frame.Builder.INodeCreator
  {
    private static readonly DefaultNodeCreator instance = new DefaultNodeCreator();

    private DefaultNodeCreator()
    {
    }

    internal static torneTec.HostCoreServer.HWSystem.Frame.Builder.INodeCreator Instance
    {
      get => DefaultNodeCreator.instance;
    }

    /// <summary>
    /// Ignores the name and returns a new empty node each time.
    /// </summary>
    public INode CreateNode(string name) => new DefaultNode();
  }

  internal class DefaultDiagnosisHandler : IDiagnosisHandler
  {
    private static readonly DefaultDiagnosisHandler instance = new DefaultDiagnosisHandler();

    private DefaultDiagnosisHandler()
    {
    }

    internal static DefaultDiagnosisHandler Instance => DefaultDiagnosisHandler.instance;

    /// <summary>
    /// Every module, whatever its type, gets the same helper instance.
    /// </summary>
    public IDiagnosisHelper GetModuleHandler(IHardwareObject module)
    {
      return DefaultDiagnosisHandler.DefaultDiagnosisHelper.Instance;
    }

    public void Init()
    {
    }

    /// <summary>
    /// Reports a module on which no diagnosis can run: both priority levels are unavailable and
    /// priority 2 is marked disabled.
    /// </summary>
    private class DefaultDiagnosisInfo : IDiagnosisInfo
    {
      public bool DiagnosePossible => false;

      public bool Prio1Possible => false;

      public bool Prio2Disabled => true;

      public bool Prio2Possible => false;
    }

    private class DefaultDiagnosisHelper : IDiagnosisHelper
    {
      private static readonly DefaultDiagnosisHandler.DefaultDiagnosisHelper instance = new DefaultDiagnosisHandler.DefaultDiagnosisHelper();
      /// <summary>
      /// One shared info object answers for every channel number.
      /// </summary>
      private static IDiagnosisInfo diagnosisInfo = new DefaultDiagnosisHandler.DefaultDiagnosisInfo();

      private DefaultDiagnosisHelper()
      {
      }

      internal static DefaultDiagnosisHandler.DefaultDiagnosisHelper Instance
      {
        get => DefaultDiagnosisHandler.DefaultDiagnosisHelper.instance;
      }

      public void ResetModule()
      {
      }

      public ICollection<IDiagnosticEntry> GetDiagnosticEntries(uint channelNo)
      {
        // A new empty array on each call, never null.
        return new IDiagnosticEntry[0];
      }

      public void ClearDiagnosisEntries()
      {
      }

      public void ClearDiagnosisEntry(IDiagnosticEntry entry)
      {
      }

      public IDiagnosisInfo GetDiagInfo(uint channel) => DefaultDiagnosisHandler.DefaultDiagnosisHelper.diagnosisInfo;

      public void NewDiagnosis(object args)
      {
      }

      public event EventHandler<DiagnosisEventArgs> HWDiagnosis;
    }
  }

  /// <summary>
  /// Stands in when no hardware can be reached. HardwareAccessDenied is true, and reads and writes
  /// leave the passed objects unchanged.
  /// </summary>
  internal class DefaultHardwareAccess : IHardwareAccess
  {
    private static readonly DefaultHardwareAccess instance = new DefaultHardwareAccess();

    private DefaultHardwareAccess()
    {
    }

    internal static DefaultHardwareAccess Instance
    {
      get => DefaultHardwareAccess.instance;
    }

    public void ReadFromHardware(IHWObjectConfiguration b, IHardwareDescription memory)
    {
    }

    public void WriteToHardware(IHWObjectConfiguration b, IHardwareDescription memory)
    {
    }

    public void ReadFromHardware(IHardwareObject position, IHardwareDescription memory)
    {
    }

    public void WriteToHardware(IHardwareObject position, IHardwareDescription memory)
    {
    }

    public bool HardwareAccessDenied => true;

    /// <summary>
    /// The accessors store nothing, so subscribing keeps no reference to the handler and it is
    /// never called. The same holds for the three events below.
    /// </summary>
    public event EventHandler Disconnected
    {
      add
      {
      }
      remove
      {
      }
    }

    public event EventHandler<ModulePositionsEventArgs> ConfigurationChanged
    {
      add
      {
      }
      remove
      {
      }
    }

    public event EventHandler<HardwareBusyEventArgs> HardwareBusy
    {
      add
      {
      }
      remove
      {
      }
    }

    public event EventHandler TopologyChanged
    {
      add
      {
      }
      remove
      {
      }
    }

    public void BeginUpdate()
    {
    }

    public void EndUpdate()
    {
    }
  }

  /// <summary>
  /// Stores nothing. Every add returns a fresh empty node or value, so a lookup right after an add
  /// fails: for example, AddValue("a", 1) followed by TryGetValue("a", out v) returns false with v
  /// null. Because of this, HardwareObject.Name falls back to its constructor name when its
  /// properties come from this node.
  /// </summary>
  internal class DefaultNode : INode
  {
    public INode AddNode(string name) => new DefaultNode();

    public IValue AddValue(string name, object value) => new DefaultValue();

    /// <summary>
    /// Unlike GetValue, which returns null, GetNode never returns null.
    /// </summary>
    public INode GetNode(string name) => new DefaultNode();

    public bool TryGetNode(string path, out INode node)
    {
      node = null;
      return false;
    }

    public bool Contains(string path) => false;

    public IValue GetValue(string name) => null;

    public bool TryGetValue(string path, out IValue node)
    {
      node = null;
      return false;
    }

    public void Add(INode node)
    {
    }

    public void Add(IValue value)
    {
    }

    /// <summary>
    /// ToString is not overridden, so this gives the type's full name.
    /// </summary>
    public string Name => this.ToString();

    public INode AddVersionNode(string name, int version, string migrater) => new DefaultNode();

    public IValue AddValue(string name, object value, string unit) => new DefaultValue();

    public IValue AddValue(string name, object value, string unit, bool readOnly)
    {
      return new DefaultValue();
    }

    public IValue AddValue(string name, object value, bool readOnly) => new DefaultValue();

    public IList<IValue> GetValues(string path) => new IValue[0];

    public IValue AddOrUpdateValue(string name, object value, bool readOnly)
    {
      return new DefaultValue();
    }

    public IValue AddOrUpdateValue(string name, object value, string unit, bool readOnly)
    {
      return new DefaultValue();
    }

    public IValue AddOrUpdateValue(string name, object value, string unit)
    {
      return new DefaultValue();
    }

    public IValue AddOrUpdateValue(string name, object value) => new DefaultValue();

    /// <summary>
    /// Each access returns a new empty array.
    /// </summary>
    public ICollection<INode> Nodes => new INode[0];

    public ICollection<IValue> Values => new IValue[0];
  }

  /// <summary>
  /// A value that holds nothing: SetValue and the HardwareDescription setter discard their input,
  /// and Value stays null.
  /// </summary>
  internal class DefaultValue : IValue
  {
    public object Value => null;

    public string Name => this.ToString();

    public void SetValue(object o)
    {
    }

    public string Unit => "";

    public IHardwareDescription HardwareDescription
    {
      get => null;
      set
      {
      }
    }

    public string Path => "";
  }

  internal class DefaultSerializer : ISerializer
  {
    private static readonly DefaultSerializer instance = new DefaultSerializer();

    private DefaultSerializer()
    {
    }

    internal static DefaultSerializer Instance => DefaultSerializer.instance;

    /// <summary>
    /// These are explicit interface implementations, so they can only be called through an
    /// ISerializer reference. Both overloads write nothing.
    /// </summary>
    void ISerializer.Serialize(ITopology topology, string filename)
    {
    }

    void ISerializer.Serialize(ITopology topology, Stream filename)
    {
    }
  }

  internal class DefaultDeserializer : IDeserializer
  {
    private static readonly DefaultDeserializer instance = new DefaultDeserializer();

    private DefaultDeserializer()
    {
    }

    internal static DefaultDeserializer Instance => DefaultDeserializer.instance;

    /// <summary>
    /// Returns null instead of an empty topology, so callers must handle a null result.
    /// </summary>
    ITopology IDeserializer.Deserialize(Stream stream) => null;

    ITopology IDeserializer.Deserialize(string filename) => null;
  }
}

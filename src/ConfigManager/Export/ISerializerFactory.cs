namespace torneTec.HostCoreServer.HWSystem.Frame
{
    /// <summary>
    /// This is a factory class and used to get actual classes 
    /// e.g. get class that should perform database operations(xml read, write)
    /// Hardware core needs this class which is exposed to core so that it can get database serializer based on system type.
    /// </summary>
    internal interface ISerializerFactory
    {
        ISerializer GetSerializer(string system);

        IDeserializer GetDeserializer(string system);
    }
}

/*
 * Supplies a serializer plug-in that writes only a topology's name and reads a name back into a
 * new topology, and checks that saving and reading go through it. Saving to a stream and
 * deserializing is expected to round-trip the name. HWHelper reads a file into its current
 * Topology and saves that topology. A topology's own HWSystem saves that topology instead.
 */
using System.IO;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.HWSystem.Frame.Builder;
using Xunit;

namespace torneTec.HostCoreServer.HWSystem.Tests
{
    /// <summary>The test's own serializer plug-in: it saves and reads a topology's name.</summary>
    [Serializer("RapidPro")]
    public class NameSerializer : ISerializer, IDeserializer
    {
        public void Serialize(ITopology topology, string filename)
        {
            File.WriteAllText(filename, ((Topology)topology).Name);
        }

        public void Serialize(ITopology topology, Stream filename)
        {
            // The writer is flushed but not disposed, so the caller's stream stays open for the
            // test to rewind and read.
            var writer = new StreamWriter(filename);
            writer.Write(((Topology)topology).Name);
            writer.Flush();
        }

        public ITopology Deserialize(Stream stream)
        {
            // The whole stream content becomes the new topology's name.
            return new TopologyBuilder().CreateTopology(new StreamReader(stream).ReadToEnd());
        }

        public ITopology Deserialize(string filename)
        {
            return new TopologyBuilder().CreateTopology(File.ReadAllText(filename));
        }
    }

    public class SaveTests
    {
        [Fact]
        public void SavesAndReadsThroughTheSystemSerializer()
        {
            var topology = (Topology)new TopologyBuilder().CreateTopology("Bench 7");
            var stream = new MemoryStream();
            topology.Save(stream);
            // Rewinds the stream, since writing the name left its position at the end.
            stream.Position = 0;
            Assert.Equal("Bench 7", ((Topology)new TopologyBuilder().GetDeserializer("RapidPro").Deserialize(stream)).Name);

            // Files go into a fresh temporary folder, which is removed with its contents at the
            // end.
            var folder = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllText(Path.Combine(folder, "read.htf"), "Bench 8");
            var helper = new HWHelper();
            var read = helper.ReadTopology(Path.Combine(folder, "read.htf"));
            Assert.Same(read, helper.Topology);
            Assert.Equal("Bench 8", ((Topology)read).Name);
            helper.SaveTopology(Path.Combine(folder, "saved.htf"));
            Assert.Equal("Bench 8", File.ReadAllText(Path.Combine(folder, "saved.htf")));
            // Saving through the first topology's HWSystem writes Bench 7, not the Bench 8 the
            // helper just read.
            topology.HWSystem.SaveTopology(Path.Combine(folder, "own.htf"));
            Assert.Equal("Bench 7", File.ReadAllText(Path.Combine(folder, "own.htf")));
            Directory.Delete(folder, true);
        }
    }
}

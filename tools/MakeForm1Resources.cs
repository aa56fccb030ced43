// Builds src/Form1.resources, the resources that Form1's ComponentResourceManager loads.
// Every image key may be missing (GetObject gives null and leaves the image blank); the one
// entry the form needs is the tree's image list under "#5246": two blank 16x16 images.
// Mono cannot serialize an ImageListStreamer taken from a live ImageList, so the streamer's
// "Data" blob is written here: "MSFt", then (count, byte) run-length pairs of the image list
// header and a bitmap that holds the images side by side.
// Run: mcs -r:System.Drawing -r:System.Windows.Forms tools/MakeForm1Resources.cs -out:/tmp/make.exe && mono /tmp/make.exe src/Form1.resources
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Resources;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

[Serializable]
class ImageListData : ISerializable
{
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        const int count = 2, size = 16;
        MemoryStream header = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(header);
        foreach (ushort value in new ushort[] { 0x4C49, 0x0101, count, count, 4, size, size })
        {
            writer.Write(value);
        }
        writer.Write(0xFFFFFFFF);
        writer.Write((ushort)0x00FE);
        for (int i = 0; i < 4; i++)
        {
            writer.Write((short)-1);
        }
        using (Bitmap strip = new Bitmap(size * count, size))
        {
            using (Graphics g = Graphics.FromImage(strip))
            {
                g.Clear(Color.White);
            }
            strip.Save(header, ImageFormat.Bmp);
        }
        byte[] raw = header.ToArray();
        MemoryStream data = new MemoryStream();
        data.Write(new byte[] { 0x4D, 0x53, 0x46, 0x74 }, 0, 4);
        for (int i = 0; i < raw.Length;)
        {
            int run = 1;
            while (i + run < raw.Length && run < 255 && raw[i + run] == raw[i])
            {
                run++;
            }
            data.WriteByte((byte)run);
            data.WriteByte(raw[i]);
            i += run;
        }
        info.SetType(typeof(ImageListStreamer));
        info.AddValue("Data", data.ToArray());
    }
}

static class MakeForm1Resources
{
    static void Main(string[] args)
    {
        MemoryStream serialized = new MemoryStream();
        new BinaryFormatter().Serialize(serialized, new ImageListData());
        using (ResourceWriter resources = new ResourceWriter(args[0]))
        {
            resources.AddResourceData("#5246", typeof(ImageListStreamer).AssemblyQualifiedName, serialized.ToArray());
        }
    }
}

/*
 * Packs a JSON save and a database file into one byte array and unpacks it again. The layout is a
 * version int followed by each file as a length-prefixed block.
 */
using System.IO;


public static class CloudSaveHelper
{
    public class FilesData
    {
        public byte[] JsonFile, Database;
    }

    public static byte[] CompressFiles(byte[] json, byte[] db)
    {
        // The buffer is sized exactly: three 4-byte ints plus both payloads. For example, 100 and
        // 50 bytes give 162.
        byte[] data = new byte[json.Length + db.Length + 3 * sizeof(int)];
        using (var writer = new BinaryWriter(new MemoryStream(data)))
        {
            int version = 0;
            writer.Write(version);
            writer.Write(json.Length);
            writer.Write(json);
            writer.Write(db.Length);
            writer.Write(db);
        }
        return data;
    }

    public static FilesData DecompressFiles(byte[] data)
    {
        FilesData result = new FilesData();
        using (var reader = new BinaryReader(new MemoryStream(data)))
        {
            int version = reader.ReadInt32();
            // Each inner ReadInt32 supplies the length for the ReadBytes around it, so the blocks
            // must be read in the order they were written.
            result.JsonFile = reader.ReadBytes(reader.ReadInt32());
            result.Database = reader.ReadBytes(reader.ReadInt32());
        }
        return result;
    }
}

using System.IO;
using Mono.Data.Sqlite;

/// <summary>
/// Unity's build part for the item database: makes &lt;dataPath&gt;/assets/Data.db (the asset that
/// ItemDatabase copies from jar:file://&lt;dataPath&gt;!/assets/Data.db) from the SQL text shipped in
/// the game assembly (src/Data.sql), when it is not there yet.
/// </summary>
public static class ItemDatabaseFile
{
    public static string Make(string dataPath)
    {
        string path = Path.Combine(Path.Combine(dataPath, "assets"), "Data.db");
        if (File.Exists(path))
            return path;

        Directory.CreateDirectory(Path.GetDirectoryName(path));
        string sql;
        using (var stream = typeof(SaveInfo).Assembly.GetManifestResourceStream("Data.sql"))
        using (var reader = new StreamReader(stream))
        {
            sql = reader.ReadToEnd();
        }

        using (var connection = new SqliteConnection("URI=file:" + path))
        {
            connection.Open();
            using (var command = connection.CreateCommand())
            {
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }
        return path;
    }
}

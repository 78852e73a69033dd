using System.IO;
using System.Linq;

/// <summary>
/// Reads files below one root folder; every path given is relative to that root.
/// </summary>
public class FileIO
{
    private string root;

    public FileIO(string root)
    {
        this.root = root;
    }

    /// <summary>
    /// The names, without folders, of the files in dir, in name order.
    /// </summary>
    public string[] ReadDirectoryFileNames(string dir)
    {
        return Directory.GetFiles(Path.Combine(root, dir)).Select(Path.GetFileName).OrderBy(n => n).ToArray();
    }

    public string ReadFileContent(string path)
    {
        return File.ReadAllText(Path.Combine(root, path));
    }

    public bool FileExists(string path)
    {
        return File.Exists(Path.Combine(root, path));
    }

    public byte[] ReadFileBytes(string path)
    {
        return File.ReadAllBytes(Path.Combine(root, path));
    }
}

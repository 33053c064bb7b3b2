// Stand-in for XRay.Net's FileUtility, from the outside library that drives the Xray core; no
// registry here serves it (see README).
namespace XRay.Net.Utilities;

public static class FileUtility
{
    /// <summary>
    /// The name with every character that a file name can't hold replaced by '_'.
    /// </summary>
    public static string GetValidFileName(string name)
    {
        var invalid = Path.GetInvalidFileNameChars();
        return new string(name.Select(c => invalid.Contains(c) ? '_' : c).ToArray());
    }
}

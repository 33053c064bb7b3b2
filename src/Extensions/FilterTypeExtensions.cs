using Avalonia.Platform.Storage;

namespace Cross_Platform.FenviFen.VPN.Extensions;

public static class FilterTypeExtensions
{
    /// <summary>
    /// Xray profile files for the import picker.
    /// </summary>
    public static FilePickerFileType FileXray { get; } = new("Xray profile")
    {
        Patterns = new[] { "*.xray" }
    };
}

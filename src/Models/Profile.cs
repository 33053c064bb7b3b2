/*
 * Holds a saved connection profile: a display name, "None" until set, and its configuration URI.
 */
using System;
using Avalonia.Data;

namespace Cross_Platform.FenviFen.VPN.Models
{
    public class Profile
    {
        public string Name { get; set; } = "None";
        public Uri Url { get; set; }
    }
}

/*
 * Keeps a single profile as JSON in Configs/config.json, relative to the working directory.
 * SaveProfile writes the serialized profile and raises ProfileLoaded with it. GetProfile reads the
 * profile back, or returns a default profile named "None" when no file exists.
 */
using System;
using System.IO;
using Cross_Platform.FenviFen.VPN.Models;
using Newtonsoft.Json;

namespace Cross_Platform.FenviFen.VPN.Services
{
    public class ProfileService
    {
        public event Action<Profile> ProfileLoaded;
        
        public void SaveProfile(Profile profile)
        {
            // The Configs folder must already exist, because StreamWriter does not create it; an
            // existing file is overwritten.
            using var file = new StreamWriter("Configs/config.json");
            file.Write(JsonConvert.SerializeObject(profile));
            
            ProfileLoaded?.Invoke(profile);
        }

        public Profile GetProfile()
        {
            if (File.Exists("Configs/config.json"))
            {
                using var file = new StreamReader("Configs/config.json");
                
                return JsonConvert.DeserializeObject<Profile>(file.ReadToEnd());
            }

            return new Profile();
        }
    }
}

using System.Collections.Generic;

namespace XtuCLI.Model
{
    using Intel.Overclocking.SDK.Profile;

    public class ProfileInfo
    {
        private readonly IProfileLibrary profile; 

        public ProfileInfo()
        {
            profile = ProfileLibrary.Instance;
            profile.Initialize();
        }

        public List<XtuTuningProfile> GetAvailableProfiles()
        {
            if (profile != null)
            {
                return profile.GetProfiles();
            }
            return null;
        }

        public ImportState AddProfile(string fullFilePath)
        {
            var Status = string.Empty;
            return profile.ImportProfile(fullFilePath, out Status);
        }

        public bool ProposeProfile(string profilename)
        {
            if ((bool)profile.ProposeProfile(System.IO.Path.GetFileName(profilename)))
            {
                return true;
            }
            return false;
        }

        public bool ExportProfile(string profilename, string filepath)
        {
            if((profile.ExportProfile(profilename, filepath)) == ExportState.Completed)
            {
                return true;
            }
            return false;
        }
    }
}

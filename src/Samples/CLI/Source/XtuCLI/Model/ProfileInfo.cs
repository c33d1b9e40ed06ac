/*
 * Wraps the singleton profile library, initialized once in the constructor, and reduces its
 * import, propose and export results for callers: import returns the raw ImportState, while
 * propose and export become true or false.
 */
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
            // The out value from ImportProfile is discarded; only the state is returned.
            return profile.ImportProfile(fullFilePath, out _);
        }

        public bool ProposeProfile(string profilename)
        {
            // Only the file name is passed on, e.g. C:\Profiles\oc.xtu becomes oc.xtu.
            if (profile.ProposeProfile(System.IO.Path.GetFileName(profilename)))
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

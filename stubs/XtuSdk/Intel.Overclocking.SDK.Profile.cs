// Stand-in for the Intel XTU SDK (Intel.Overclocking.SDK.Profile) and the service and hardware behind it:
// a profile file is plain XML, <Profile><Control Id="29" Value="44" /></Profile>.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Intel.Overclocking.SDK.Tuning;

namespace Intel.Overclocking.SDK.Profile
{
    /// <summary>
    /// An imported tuning profile: its name and the value of each control it sets.
    /// </summary>
    public class XtuTuningProfile
    {
        internal XtuTuningProfile(string profileName, Dictionary<uint, decimal> controlValues)
        {
            ProfileName = profileName;
            ControlValues = controlValues;
        }

        public string ProfileName { get; }
        public Dictionary<uint, decimal> ControlValues { get; }
    }

    public enum ImportState
    {
        Completed,
        Failed
    }

    public enum ExportState
    {
        Completed,
        Failed
    }

    public interface IProfileLibrary
    {
        void Initialize();
        List<XtuTuningProfile> GetProfiles();
        ImportState ImportProfile(string path, out string status);
        bool ProposeProfile(string profileName);
        ExportState ExportProfile(string profileName, string path);
    }

    public class ProfileLibrary : IProfileLibrary
    {
        private readonly List<XtuTuningProfile> profiles = new List<XtuTuningProfile>();

        public static ProfileLibrary Instance { get; } = new ProfileLibrary();

        public void Initialize()
        {
            TuningControlLibrary.Instance.Initialize();
        }

        public List<XtuTuningProfile> GetProfiles()
        {
            return profiles.ToList();
        }

        /// <summary>
        /// Reads a profile file and lists it under its file name, in place of one imported before under that name.
        /// </summary>
        public ImportState ImportProfile(string path, out string status)
        {
            Dictionary<uint, decimal> values;
            try
            {
                values = XDocument.Load(path).Root.Elements("Control")
                    .ToDictionary(control => (uint)control.Attribute("Id"), control => (decimal)control.Attribute("Value"));
            }
            catch (Exception e)
            {
                status = "Could not read the profile: " + e.Message;
                return ImportState.Failed;
            }
            List<uint> unknownIds = values.Keys.Where(id => TuningControlLibrary.Instance.Find(id) == null).ToList();
            if (unknownIds.Any())
            {
                status = "Unknown control id: " + string.Join(", ", unknownIds);
                return ImportState.Failed;
            }
            string profileName = Path.GetFileName(path);
            profiles.RemoveAll(profile => profile.ProfileName == profileName);
            profiles.Add(new XtuTuningProfile(profileName, values));
            status = string.Empty;
            return ImportState.Completed;
        }

        /// <summary>
        /// Hands the profile's values to the tuning library, for its ApplyProposedChanges.
        /// </summary>
        public bool ProposeProfile(string profileName)
        {
            XtuTuningProfile profile = Find(profileName);
            if (profile == null)
            {
                return false;
            }
            TuningControlLibrary.Instance.Propose(profile.ControlValues);
            return true;
        }

        public ExportState ExportProfile(string profileName, string path)
        {
            XtuTuningProfile profile = Find(profileName);
            if (profile == null)
            {
                return ExportState.Failed;
            }
            new XDocument(new XElement("Profile", profile.ControlValues.Select(value =>
                new XElement("Control", new XAttribute("Id", value.Key), new XAttribute("Value", value.Value))))).Save(path);
            return ExportState.Completed;
        }

        private XtuTuningProfile Find(string profileName)
        {
            return profiles.FirstOrDefault(profile => profile.ProfileName == profileName);
        }
    }
}

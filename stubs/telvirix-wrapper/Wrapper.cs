// Stand-in for a per-game settings wrapper, which the game-data server delivers as
// wrappers/<titleId>.zip and 009 TELVIRIXManager loads from Wrappers/<titleId>.dll as type
// TELVIRIX.Wrapper. It applies, checks and restores a profile over one settings file, Settings.ini
// in the folder of the game's detected executable, by 009's replace strategy; the title id is the
// name it is loaded under.
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Igloo.Core.Common;
using Igloo.Core.TELVIRIX;
using Igloo.Core.TELVIRIX.Config;

namespace TELVIRIX
{
    public class Wrapper : TelvirixReplaceConfig
    {
        public Wrapper(TelvirixConfiguration telvirixConfiguration) : base(telvirixConfiguration) { }

        protected override int TitleId => int.Parse(Path.GetFileNameWithoutExtension(GetType().Assembly.Location));

        protected override List<SettingsFile> GameSettingFiles => new List<SettingsFile>
        {
            new SettingsFile
            {
                FileName = "Settings.ini",
                FileSections = new List<FileSection>
                {
                    new FileSection
                    {
                        SectionName = "Graphics",
                        Regex = new Regex(@"\[Graphics\][^\[]*"),
                        Parameters = { new Regex(@"Quality=.*"), new Regex(@"Shadows=.*") }
                    }
                }
            }
        };

        protected override ReturnCode SetUserSettingsDirectory()
        {
            UserSettingsDirectory = Path.GetDirectoryName(ExecutableLocation);
            return ReturnCode.OK;
        }

        // Settings.ini holds no resolution (ContainsResolution is false), so nothing is changed.
        protected override bool ReplaceResolution(string input, string profileContent, out string modified)
        {
            modified = input;
            return false;
        }
    }
}

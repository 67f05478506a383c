/*
 * Turns a string into a SettingsProfileType, returning ProgramUnknown for null, empty or
 * unparseable input.
 */
using ML.CommonLibrary.Model.Game;
using System;

namespace MIVOVEX.DataAccessLibrary.Util
{
    public static class SettingProfileTypeToString
    {
        public static SettingsProfileType GetSettingType(string strValue)
        {
            if (string.IsNullOrEmpty(strValue))
            {
                return SettingsProfileType.ProgramUnknown;
            }

            // Enum.TryParse also accepts numeric text, so a number with no defined member still
            // succeeds.
            if (Enum.TryParse(strValue, out SettingsProfileType profileType))
            {
                return profileType;
            }

            return SettingsProfileType.ProgramUnknown;
        }
    }
}

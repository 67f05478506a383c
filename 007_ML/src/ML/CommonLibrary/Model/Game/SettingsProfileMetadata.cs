/*
 * Profile descriptor whose identifier and type are fixed at construction and read-only, while the
 * name stays settable.
 */
namespace ML.CommonLibrary.Model.Game
{
    public class SettingsProfileMetadata
    {
        public SettingsProfileMetadata(int id, SettingsProfileType type, string name)
        {
            Identifier = id;
            ProfileType = type;
            Name = name;
        }

        public int Identifier { get; }

        public string Name { get; set; }

        public SettingsProfileType ProfileType { get; }
    }
}

/*
 * Declares one update with its type, name, release date, version and descriptions; UpdateType
 * separates application updates from driver updates.
 */
using System;

namespace MIVOVEX.Core.Service.Update
{
    public interface IUpdateItem
    {
        UpdateType Type { get; }
        string Name { get; }
        DateTime ReleaseDate { get; }
        string Version { get; }
        string ShortDescription { get; }
        string FullDescription { get; }
    }

    public enum UpdateType
    {
        MIVOVEXApplication,
        Driver
    }
}

/*
 * Base for launcher-specific starters; StarterOptions values come from the StarterID of stored
 * startup arguments, and StartGame treats a zero StartApp result as success.
 */
using System;

namespace Detection
{
    abstract class GameStarter
    {
        public enum StarterOptions
        {
            DefaultGameStarter = 0,
            SteamGameStarter = 1,
            OriginGameStarter = 2,
            UplayGameStarter = 3,
            BattleNetGameStarter = 4,
            EpicLauncher = 5,
            Discord = 6
        }

        public abstract IntPtr StartApp(int titleID, TitleStartupArguments args, Database.TelvirixGameDetection info);

    }
}

/*
 * Uses the existence of a lock file as the state marker for Apply, Restore and Cleanup.
 * ChceckStatus reads that marker and returns a ReturnCode: Apply is refused when the file exists,
 * while Restore and Cleanup are refused when it is missing. SetStatus changes the marker: Apply
 * creates the file, and Restore and Cleanup delete it. A caller that gets OK and then calls
 * SetStatus with the same action leaves the marker in the state the other actions check for.
 */
using System;
using System.IO;
using Igloo.Core.Common;

namespace Igloo.Core.TELVIRIX
{
    public static class StatusValidator
    {
        public enum Action
        {
            Apply,
            Restore,
            Cleanup
        }

        public static ReturnCode ChceckStatus
            (Action action, string lockFilePath)
        {
            var s = new FileInfo(lockFilePath).Exists;
            var rc = ReturnCode.OK;
            // There is no default branch here, so an undefined Action value falls through and
            // returns OK.
            switch (action)
            {
                case Action.Apply:
                    if (s) rc = ReturnCode.SETTINGS_IDENTICAL;
                    break;
                case Action.Restore:
                    if (!s) rc = ReturnCode.NO_SETTINGS_TO_RESTORE;
                    break;
                case Action.Cleanup:
                    if (!s) rc = ReturnCode.NO_SETTINGS_TO_CLEAN;
                    break;
            }
            Logger.Info($"Validation Status: {rc}");
            return rc;
        }

        public static void SetStatus
            (Action action, string lockFilePath)
        {
            switch (action)
            {
                case Action.Apply:
                    // Any existing lock file is replaced, so Apply always leaves a fresh, empty
                    // file.
                    if (File.Exists(lockFilePath))
                    {
                        Logger.Info("Old lock file removed");
                        File.Delete(lockFilePath);
                    }

                    // Close releases the stream that File.Create returns, so the lock file is not
                    // left open.
                    File.Create(lockFilePath).Close();
                    Logger.Info("Log file Created");
                    break;
                case Action.Restore:
                    File.Delete(lockFilePath);
                    Logger.Info("Log file deleted");
                    break;
                case Action.Cleanup:
                    File.Delete(lockFilePath);
                    Logger.Info("Log file deleted");
                    break;
                default:
                    // Unlike ChceckStatus, which returns OK for an undefined Action value, this
                    // method throws for one.
                    throw new ArgumentOutOfRangeException(nameof(action),
                        action,
                        null);
            }
        }
    }
}

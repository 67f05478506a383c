using System;
using System.Reflection;
using Igloo.Core.Common;
using Igloo.Core.Extensions;
using Igloo.Core.Protection;

namespace Igloo.Core.TELVIRIX
{
    /// <summary>
    /// Loads the detector or a per-game wrapper library by path and creates its entry type. The
    /// detector is handed the connection string after a handshake; a wrapper takes the
    /// configuration in its constructor and shakes hands itself.
    /// </summary>
    public class LibLoader
    {
        private object Instance { get; }

        public bool Loaded { get; }

        public LibLoader(string libraryPath, string typeName, TelvirixConfiguration telvirixConfiguration)
        {
            try
            {
                Logger.Info($"Loading {typeName} from {libraryPath}");
                Type type = Assembly.LoadFrom(libraryPath).GetType(typeName, true);

                if (typeof(TelvirixBaseConfig).IsAssignableFrom(type))
                {
                    Instance = Activator.CreateInstance(type, telvirixConfiguration);
                    Loaded = true;
                    return;
                }

                Instance = Activator.CreateInstance(type);
                CredentialManager credentialManager = telvirixConfiguration.CredentialManager;
                var reply = ((string) type.GetMethod("Handshake").Invoke(Instance, new object[] { credentialManager.HandshakeToken })).Decrypt();
                if (!reply.StartsWith($"{TelvirixBaseConfig.ReturnTokenValue}_"))
                {
                    Logger.Error("Handshake with library failed");
                    return;
                }

                IntPtr result = InvokeMethod(this, "SetConfigurationParameters",
                    $"TELVIRIX_DB_Loc={credentialManager.DbLocation};TELVIRIX_DB_Key={credentialManager.DbPassword}");
                if (result.IsError())
                {
                    Logger.Error($"Library rejected the connection parameters: {result}");
                    return;
                }

                Loaded = true;
            }
            catch (Exception e)
            {
                Logger.Error($"Unable to load {typeName} from {libraryPath}");
                Logger.Error(e.GetBaseException().Message);
            }
        }

        /// <summary>
        /// Calls a public method of the loaded type; a failure in the call gives UNKNOWN_ERROR.
        /// </summary>
        public static IntPtr InvokeMethod(LibLoader libLoader, string methodName, params object[] args)
        {
            try
            {
                Logger.Verbose($"Invoking {methodName}");
                return (IntPtr) libLoader.Instance.GetType().GetMethod(methodName).Invoke(libLoader.Instance, args);
            }
            catch (Exception e)
            {
                Logger.Error($"Unable to invoke {methodName}");
                Logger.Error(e.GetBaseException().Message);
                return (IntPtr) (int) ReturnCode.UNKNOWN_ERROR;
            }
        }
    }
}

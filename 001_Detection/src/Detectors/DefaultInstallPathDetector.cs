/*
 * Confirms one application by checking a single configured executable path. The constructor
 * expands environment variables in the argument and throws InvalidArgsException when the argument
 * is blank or rejected by Common.HasInvalidPathCharacters. Detect then adds the path to
 * ExecutableLocations if the file exists, and ConfirmDetection reruns Detect.
 */
using Detection.Exceptions;
using Detection.Loggers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Detection.Detectors
{
    class DefaultInstallPathDetector : IDetector
    {
        #region Public Properties
        public List<string> ExecutableLocations { get; set; }
        /// <summary>
        /// Holds the argument after environment-variable expansion, so '%ProgramFiles%\App\app.exe'
        /// becomes a full path under the Program Files folder.
        /// </summary>
        public string ExePath { get; set; }
        public string SpecialFolder { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        ///    Arguments:
        ///         ExePath
        /// </summary>
        /// <param name="args"></param>
        public DefaultInstallPathDetector(string args)
        {
            Logger.Info($"DefaultInstallPath detector initialized with args: {args}");
            ParseArgs(args);
            ExecutableLocations = new List<string>();
        } // DefaultInstallPath()
        #endregion Constructor

        #region IDetector Methods
        /// <summary>
        ///     Detects all possible installations of the application in current system
        /// </summary>
        public bool Detect()
        {
            Logger.Info("Detection started");
            Logger.Info("Checking executable (" + ExePath + ")");
            // Only existence is checked and no other location is tried; a relative ExePath
            // resolves against the current working directory.
            if (File.Exists(ExePath))
            {
                ExecutableLocations.Add(ExePath);
            }

            // True if any path has been added, including one added by an earlier call.
            return ExecutableLocations.Any();
        }

        /// <summary>
        ///    Wrapper method for Detect()    
        /// </summary>
        /// <returns></returns>
        public bool ConfirmDetection()
        {
            Logger.Info("Confirming detection");
			return this.Detect();
        }
        #endregion

        #region Private Methods
        /// <summary>
        ///     Parses the arguments and sets the values/flags for the class attributes
        /// </summary>
        /// <param name="args"></param>
        private void ParseArgs(string args)
        {
            Logger.Info("Parsing arguments");
            // The invalid-character check runs on the raw argument before expansion, so characters
            // that come from an environment variable's value are not checked here.
            if (!string.IsNullOrWhiteSpace(args) && !Common.HasInvalidPathCharacters(args))
            {
                ExePath = Environment.ExpandEnvironmentVariables(args);
            }

            // A null, blank or rejected argument leaves ExePath unset and ends construction with
            // this exception.
            if (string.IsNullOrWhiteSpace(ExePath))
            {
                throw new Exceptions.InvalidArgsException("Invalid ExePath Value");
            }
            Logger.Info("Arguments parsed");
        }
        #endregion
    }
}

/*
 * Loads an assembly from a file's bytes and calls one public method on a type found in it by
 * reflection. Each call creates an instance of that type and sends an encrypted timestamp token
 * through its Handshake method, checking the reply. It then passes the database location and key
 * to SetConfigurationParameters, and only then invokes the requested method, with its string
 * arguments converted to the declared parameter types. The returned IntPtr decides the outcome:
 * zero is success and any other value becomes the error code.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Igloo.Core.Protection;
using ML.CommonLibrary.Model.Bridge;
using ML.CommonLibrary.Model.Bridge.Game;
using ML.CommonLibrary.Util;

namespace MIVOVEX.ML.TELVIRIXLoader.Service
{
    public class DynamicLoaderService : IDisposable
    {
        /// <summary>
        /// True only when the file exists and Assembly.Load succeeded; while it is false
        /// _loadedAssembly is null, so InvokeTELVIRIXMethod must not be called.
        /// </summary>
        public readonly bool Loaded;
        public string ErrorMessage;

        private Assembly _loadedAssembly;

        public DynamicLoaderService(string path)
        {
            Loaded = false;

            if (!File.Exists(path))
            {
                ErrorMessage = "DynamicLoaderService: Unable to find file: " + path;
                Logger.Error(ErrorMessage);
                return;
            }
            
            try
            {
                // Loading from the bytes rather than the path means the file itself is not held
                // open by the loaded assembly.
                var assemblyArray = File.ReadAllBytes(path);

                _loadedAssembly = Assembly.Load(assemblyArray);
            }
            catch (Exception e)
            {
                ErrorMessage = "DynamicLoaderService: Failed to load library. Exception: " + e.Message + e.InnerException;
                Logger.Error(ErrorMessage);
                return;
            }
            Loaded = true;
        }

        public TELVIRIXBridgeReturnPayload InvokeTELVIRIXMethod(string dBFullPath, string methodName, string token, List<string> inputArgs, bool SimulationEnabled = false)
        {
            var returnPayload = new TELVIRIXBridgeReturnPayload();
            // Detection.Detector is looked up first, and TELVIRIX.Wrapper only when it is absent.
            var telvirixType = _loadedAssembly.GetType("Detection.Detector");

            if (telvirixType == null)
            {
                telvirixType = _loadedAssembly.GetType("TELVIRIX.Wrapper");

                if (telvirixType == null)
                {
                    returnPayload.ErrorMessage = "InvokeMethod: DLL does not contain TELVIRIX.Wrapper type";
                    Logger.Error(returnPayload.ErrorMessage);
                    returnPayload.Success = false;
                    return returnPayload;
                }
            }

            // This lookup finds public methods only.
            var method = telvirixType.GetMethod(methodName);
            if (method == null)
            {
                returnPayload.ErrorMessage = "DLL does not support " + methodName + " function";
                Logger.Error(returnPayload.ErrorMessage);
                returnPayload.Success = false;
                return returnPayload;
            }

            // Stays null unless a DLL call returned an IntPtr; the final checks treat null as a
            // failed invoke.
            IntPtr? result = null;
            
            try
            {

                // A new instance is created on every call, so the handshake and configuration are
                // repeated each time.
                var classInstance = Activator.CreateInstance(telvirixType);

                try
                {
                    var now = System.DateTime.Now;
                    // The token sent is the prefix AGSVALUE_ followed by the local time to the
                    // second, encrypted with DataProtection.
                    var value = DataProtection.Encrypt("AGSVALUE_" + now.ToString("yyyy-MM-dd HH-mm-ss", CultureInfo.InvariantCulture));
                    var handshakeMethod = telvirixType.GetMethod("Handshake");
                    if (handshakeMethod == null)
                    {
                        returnPayload.ErrorMessage = "DLL does not support HandshakeMethod function";
                        Logger.Error(returnPayload.ErrorMessage);
                        returnPayload.Success = false;
                        return returnPayload;
                    }

                    var payload = handshakeMethod.Invoke(classInstance, new[] { value }) as string;

                    // The reply must decrypt to the GCPVALUE_ prefix plus a time in the same
                    // format; an empty decryption fails at once.
                    var decryptedValue = DataProtection.Decrypt(payload);
                    if (string.IsNullOrEmpty(decryptedValue))
                    {
                        returnPayload.Success = false;
                        returnPayload.ErrorMessage = "DLL Handshake failed";
                        Logger.Error(returnPayload.ErrorMessage);
                        return returnPayload;
                    }

                    // The time format contains no underscore, so a well-formed reply splits into
                    // exactly two parts.
                    var values = decryptedValue.Split('_');
                    if (values.Length == 2)
                    {
                        // With a null provider the current culture is used; a malformed time
                        // throws and ends in the handshake catch below.
                        var receivedTime = DateTime.ParseExact(values[1], "yyyy-MM-dd HH-mm-ss", null);

                        var timeDiff = receivedTime - now;
                        var timeDiffInSeconds = timeDiff.TotalSeconds;

                        // Accepted when the prefix matches exactly and the reply time is less than
                        // 90 seconds after the sent one. Example: sent at 10:00:00, a reply
                        // stamped 10:01:15 gives 75 and passes, while 10:01:30 gives 90 and fails.
                        if ((values[0] == "GCPVALUE") && (timeDiffInSeconds < 90))
                        {
                            //Positive scenario
                        }
                        else
                        {
                            returnPayload.Success = false;
                            returnPayload.ErrorMessage = "DLL Handshake failed due to token";
                            Logger.Error(returnPayload.ErrorMessage);
                            return returnPayload;
                        }
                    }
                    else
                    {
                        returnPayload.Success = false;
                        returnPayload.ErrorMessage = "DLL Handshake failed due to mismatch params";
                        Logger.Error(returnPayload.ErrorMessage);
                        return returnPayload;
                    }
                }
                catch (Exception e)
                {
                    returnPayload.Success = false;
                    returnPayload.ErrorMessage = "Handshake exception: " + e.Message + e.InnerException;
                    Logger.Error(returnPayload.ErrorMessage);
                    return returnPayload;
                }

                // Configuration must succeed before the requested method is called; a missing
                // SetConfigurationParameters ends the call here.
                var configMethod = telvirixType.GetMethod("SetConfigurationParameters");
                if (configMethod == null)
                {
                    returnPayload.Success = false;
                    returnPayload.ErrorMessage = "DLL does not support SetConfigurationParameters function";
                    Logger.Error(returnPayload.ErrorMessage);
                    return returnPayload;
                }

                var result2 = false;
                try
                {
                    // The simulation flag is added to the configuration string only when it is
                    // true; otherwise the string holds just the database location and key.
                    // The key is the password Igloo.Core gives igloo.igdb.
                    var dbKey = new CredentialManager(string.Empty).DbPassword;
                    // A true flag formats as True, so the string ends in ;SIMULATION=True.
                    if (SimulationEnabled)
                        result = configMethod.Invoke(classInstance, new[] {$"TELVIRIX_DB_Loc={dBFullPath};TELVIRIX_DB_Key={dbKey};SIMULATION={SimulationEnabled}"}) as IntPtr?;
                    else
                        result = configMethod.Invoke(classInstance, new[] { $"TELVIRIX_DB_Loc={dBFullPath};TELVIRIX_DB_Key={dbKey}" }) as IntPtr?;
                    result2 = true;
                }
                catch (Exception e)
                {
                    result2 = false;
                    Logger.Error("InvokeMethod: Dll raised exception. " + e.InnerException + e.Message);
                    returnPayload.Success = false;
                    // -1 marks a configuration exception; result is still null then, so the final
                    // checks keep this code and report failure.
                    returnPayload.ErrorCode = -1;
                    returnPayload.ErrorMessage = "InvokeMethod: Dll raised exception. " + e.InnerException + e.Message;
                }

                if (result2)
                {
                    // Without arguments the method is invoked with null, which fits only a
                    // parameterless method; a null from PrepareListOfArgsuments on a mismatch also
                    // makes Invoke throw, and the catch below reports it with -2.
                    if (inputArgs != null && inputArgs.Count > 0)
                    {
                        result = method.Invoke(classInstance, PrepareListOfArgsuments(method, inputArgs)) as IntPtr?;
                    }
                    else
                    {
                        result = method.Invoke(classInstance, null) as IntPtr?;
                    }
                    // Value throws InvalidOperationException when the method returned no IntPtr,
                    // sending control to the catch with code -2.
                    var returnCode = result.Value.ToInt64();
                    Logger.Info(methodName + " function invoked");
                }
            }
            catch (Exception e)
            {
                Logger.Error("InvokeMethod: Dll raised exception. " + e.InnerException + e.Message);
                returnPayload.Success = false;
                // -2 covers any exception outside the handshake and configuration blocks,
                // including one thrown by the requested method.
                returnPayload.ErrorCode = -2;
                returnPayload.ErrorMessage = "InvokeMethod: Dll raised exception. " + e.InnerException + e.Message;
            }

            Logger.Info(result.HasValue ? $"Function exited with code {result}" : "Invoke failed");

            // This compares a nullable value, and null does not equal IntPtr.Zero, so a missing
            // result takes the failure path and keeps any error code set earlier.
            if (result == IntPtr.Zero)
            {
                returnPayload.Success = true;
                return returnPayload;
            }

            returnPayload.Success = false;
            if (result.HasValue)
            {
                // The nonzero return becomes the error code; for example a return of 5 gives
                // Success false and ErrorCode 5.
                returnPayload.ErrorCode = result.Value.ToInt32();

            }
            
            return returnPayload;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Dispose of managed resources
                _loadedAssembly = null;
                // Only the reference to the assembly is released; collecting, waiting for
                // finalizers and collecting again lets objects freed by finalizers be reclaimed as
                // well.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
        }

        /// <summary>
        /// Converts each string to the parameter at the same position: int and int? parameters are
        /// parsed with int.TryParse, and every other type receives the string as is. A count
        /// mismatch or an unparsable number returns null. Example: parameters (int, string) with
        /// "7" and "a" give [7, "a"], while "x" and "a" give null.
        /// </summary>
        private object[] PrepareListOfArgsuments(MethodInfo methodCall, List<string> args)
        {
            var parsedArgs = new List<object>();

            var methodParameters = methodCall.GetParameters();
            if (methodParameters.Length != args.Count)
            {
                Logger.Error("PrepareListOfArgsuments: Function input parameters number issue");
                return null;
            }

            for (var i = 0; i < methodParameters.Length; i++)
            {
                var parameter = methodParameters[i];

                if (parameter.ParameterType == typeof(int) || parameter.ParameterType == typeof(int?))
                {
                    //Get Number
                    if (!int.TryParse(args[i], out var y))
                    {
                        Logger.Error("PrepareListOfArgsuments: Wrong function parameter (" + (i + 1) + ") type");
                        return null;
                    }

                    parsedArgs.Add(y);
                }
                else
                {
                    parsedArgs.Add(args[i]);
                }

            }
            return parsedArgs.ToArray();
        }
    }
}

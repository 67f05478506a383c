/*
 * Loads a native streaming library on request, starts a capture or stream through its exported
 * StartStreaming function, and later stops it through StopStreaming and frees the library.
 * InvokeAsync is the entry point: it sets the preferences database path and routes to LoadTitan or
 * UnLoadTitan by command. The shared state is the static module handle, which LoadTitan sets and
 * UnLoadTitan and Exit clear, so at most one library is held at a time. A successful start or a
 * stop is also saved as an EnableScreenRecording preference, and failures come back as a status
 * code and a readable message.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

using Windows.Storage;

using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Bridge;
using ML.CommonLibrary.Model.DataAccess;
using ML.CommonLibrary.Util;

namespace MIVOVEX.ML.BackgroundSysTray.RequestHandlers
{
    public static class TitanSDK
    {
        /// <summary>
        /// Codes returned by the native functions; the same values mark local load and export
        /// failures, and InterpretateErrorCode turns them into text.
        /// </summary>
        private enum TitanReturnStatus : int
        {
            ErrorSuccess = 0,
            ErrorLoadLibrary = 1,
            ErrorExportFunction = 2,
            ErrorNotInitialized = 3,
            ErrorInvalidParams = 4,
            ErrorUndefinedBehavior = 5,
            ErrorGameNotFound = 6,
            ErrorUnableToHookGame = 7,
            ErrorInvalidVideoParam = 8,
            ErrorUnsupportedParams = 9,
            ErrorAudioDeviceNotFound = 10,
            ErrorUnknown = 11
        }

        /// <summary>
        /// Set on every InvokeAsync call and read by the preference saves in LoadTitan and
        /// UnLoadTitan, so calling those directly before any InvokeAsync leaves it null.
        /// </summary>
        static string _appDBPath;
        /// <summary>
        /// Compared with the payload's CaptureType; only Desktop triggers the output-file renaming
        /// in LoadTitan.
        /// </summary>
        private enum CaptureType : int
        {
            RenderTarget = 0,
            Desktop = 1
        }

        /// <summary>
        /// Passed by reference to StartStreaming, laid out in declaration order with one-byte
        /// packing and strings marshalled as wide-character pointers, so field order and types must
        /// match what the native side reads.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1)]
        public struct SharedStartStreamingParams
        {
            public uint PID;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string StrProcessName;
            public uint FPS;
            public uint Bitrate;
            public ushort PresetId;
            public uint OutWidth;
            public uint OutHeight;
            public uint EnableMouse;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string StrStreamingURL;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string StrAudioDeviceName;
            public uint CaptureType;
            public uint DisplayId;
            public uint EnableAudio;
            public uint AudioBitrate;
        }

        /// <summary>
        /// Used to turn the exported addresses into callable delegates; both return a
        /// TitanReturnStatus value as an int.
        /// </summary>
        private delegate int StartStreamingFunctionType(ref SharedStartStreamingParams customParams);
        private delegate int StopStreamingFunctionType();

        /// <summary>
        /// Zero means no library is loaded; it is non-zero only between a successful LoadLibrary
        /// and the next UnLoadTitan or failing Exit.
        /// </summary>
        static IntPtr _hModule = IntPtr.Zero;
        public static async Task<TitanSDKPayload> InvokeAsync(TitanSDKRequestPayload payload)
        {
            string logMsg = string.Empty;
            TitanSDKPayload outData = new TitanSDKPayload();
            // A null request returns a default payload without setting the path or touching the
            // library.
            if(payload == null)
            {
                return outData;
            }

            _appDBPath = Path.Combine(ApplicationData.Current.LocalFolder.Path, "MIVOVEXApp.db");

            // Every command other than LoadTitan is treated as unload.
            if (payload.Command == CaptureSDKCommand.LoadTitan)
            {
                outData = LoadTitan(payload);
            }
            else
            {
                outData = UnLoadTitan();
            }

            return outData;


        }

        public static TitanSDKPayload LoadTitan(TitanSDKRequestPayload payload = null)
        {
            TitanSDKPayload retData = new TitanSDKPayload();
            int retval = 0;
            
            IntPtr pFunctionAddress = IntPtr.Zero;
            // Loading again first stops and frees the current library, which also saves the
            // disabled preference, so only one module is ever held.
            if (_hModule != IntPtr.Zero)
            {
                UnLoadTitan();
            }
            // With no request there is nothing to load, but any previous module has already been
            // released by this point.
            if (payload == null)
            {
                return retData;
            }

            
            // A failed load goes straight to Exit with ErrorLoadLibrary; the handle stays zero, so
            // nothing is freed.
            _hModule = NativeMethods.LoadLibrary(payload.DllPath);
            if (_hModule == IntPtr.Zero)
            {
                retval = (int)TitanReturnStatus.ErrorLoadLibrary;
                return Exit(retval, retData);
            }

            //  Get the SDK's StartStreaming function pointer
            pFunctionAddress = NativeMethods.GetProcAddress(_hModule, "StartStreaming");
            if (pFunctionAddress == IntPtr.Zero)
            {
                retval = (int)TitanReturnStatus.ErrorExportFunction;
                return Exit(retval, retData);
            }

            //  Define the SDK StartStreaming function
            try
            {
                // An ArgumentException here or in the native call setup is caught below and
                // reported as ErrorUndefinedBehavior.
                StartStreamingFunctionType startTitan = Marshal.GetDelegateForFunctionPointer<StartStreamingFunctionType>(pFunctionAddress);

                //  Set up the LSB settings based on what they would select in the UI

                SharedStartStreamingParams LSBSettings = new SharedStartStreamingParams();

                // For desktop capture an existing output file is kept, and a numbered name is
                // searched for instead. Example: if clip.mp4 exists, clip(1).mp4 is tried, then
                // clip(2).mp4, until a free name is found and written back into the payload.
                if (payload.CaptureType == (uint)CaptureType.Desktop)
                {
                    if (File.Exists(payload.LocalFilePath))
                    {
                        DirectoryInfo rootPath = new DirectoryInfo(payload.LocalFilePath);
                        var name = Path.GetFileNameWithoutExtension(rootPath.Name);
                        var tmp = 1;

                        var exists = true;
                        while (exists)
                        {
                            // tmp is post-incremented, so the first candidate carries 1 and each
                            // later pass the next number.
                            var fileName = Path.Combine(rootPath.Parent.FullName, name + "(" + tmp++ + ")" + rootPath.Extension);
                            if (!File.Exists(fileName))
                            {
                                payload.LocalFilePath = fileName;
                                exists = false;
                            }
                        }
                    }
                }

                LSBSettings.EnableMouse = payload.EnableMouse;
                LSBSettings.OutHeight = payload.OutHeight;
                LSBSettings.OutWidth = payload.OutWidth;
                LSBSettings.DisplayId = payload.DisplayId;
                // StreamingType 1 sends to the streaming URL; any other value records to
                // LocalFilePath, which may have been renamed above.
                if (payload.StreamingType == 1)
                {
                    LSBSettings.StrStreamingURL = payload.StreamingURL;
                }
                else
                {
                    LSBSettings.StrStreamingURL = payload.LocalFilePath;
                }
                //Limit FPS to 60
                LSBSettings.FPS = payload.FPS;
                // The frame rate is capped at 60, and any height over 1080 then forces 30.
                // Example: 120 fps at 1920x1080 becomes 60; 60 fps at 2560x1440 becomes 30.
                if (payload.FPS > 60)
                    LSBSettings.FPS = 60;
                //Set 30Fps for resolutions greater than 1080
                if (payload.OutHeight > 1080)
                    LSBSettings.FPS = 30;
                // A zero bitrate falls back to the CaptureBitrate default for the requested size,
                // computed with the payload's FPS rather than the capped value.
                if (payload.Bitrate != 0)
                {
                    LSBSettings.Bitrate = payload.Bitrate;
                }
                else
                {
                    LSBSettings.Bitrate = CaptureBitrate.GetBitrateValues(payload.OutWidth, payload.OutHeight, payload.FPS).defaultBitrate;
                }

                // The chosen bitrate is multiplied by 1000 before the call, so 8000 becomes
                // 8000000.
                LSBSettings.Bitrate *= 1000;
                LSBSettings.CaptureType = payload.CaptureType;
                LSBSettings.EnableAudio = payload.EnableAudio;
                // With audio on, the device name is empty and a zero audio bitrate defaults to 128
                // × 1000 = 128000; with audio off these fields keep their defaults.
                if (LSBSettings.EnableAudio == 1)
                {
                    LSBSettings.StrAudioDeviceName = string.Empty;
                    LSBSettings.AudioBitrate = payload.AudioBitrate != 0 ? payload.AudioBitrate * 1000 : 128 * 1000;
                }

                LSBSettings.PresetId = 0;


                // Only a zero result counts as success and saves the preference; any other code
                // passes to Exit, which frees the library and fills in the error.
                retval = startTitan(ref LSBSettings);
                if (retval == (int)TitanReturnStatus.ErrorSuccess)
                {
                    var enableScreenRecording = new PreferencesTable
                    {
                        Name = "EnableScreenRecording",
                        Value = true.ToString(CultureInfo.InvariantCulture)
                    };

                     // The save is awaited synchronously, so the method returns only after the
                     // preference is stored.
                     SystrayAppContext.Database.SavePreferencesAsync(enableScreenRecording, _appDBPath).GetAwaiter().GetResult();
                    retData.Status = true;
                    retData.ErrorDescription = "Success";
                }




            }
            catch (ArgumentException)
            {
                // The module is still loaded here; Exit frees it because this code is non-zero.
                retval = (int)TitanReturnStatus.ErrorUndefinedBehavior;
            }

            // On success Exit returns retData as filled above and leaves the module loaded.
            return Exit(retval, retData);
        }



        /// <summary>
        /// Normalises a result: a null payload yields a bare failure, while a non-zero code frees
        /// the library, clears the handle, and sets Status false with a message and the code. A
        /// success code leaves both the payload and the module unchanged.
        /// </summary>
        public static TitanSDKPayload Exit(int retValue, TitanSDKPayload sdkPayload)
        {
            if (sdkPayload == null)
            {
                sdkPayload = new TitanSDKPayload();
                sdkPayload.Status = false;
                return sdkPayload;
            }
            if (retValue != (int)TitanReturnStatus.ErrorSuccess)
            {
                if (_hModule != IntPtr.Zero)
                {
                    NativeMethods.FreeLibrary(_hModule);
                    _hModule = IntPtr.Zero;
                }
            }
            if (retValue != (int)TitanReturnStatus.ErrorSuccess)
            {
                sdkPayload.Status = false;
                var errorDescription = string.Empty;
                InterpretateErrorCode(ref errorDescription, retValue);
                sdkPayload.ErrorDescription = errorDescription;
                sdkPayload.ErrorCode = retValue;
            }
            return sdkPayload;
        }

        /// <summary>
        /// The payload is not used. Even when StopStreaming is missing or fails, the library is
        /// freed and the disabled preference saved. Unlike Exit, failures set ErrorDescription to
        /// the numeric code as text, such as "3" when nothing was loaded, and ErrorCode is not set.
        /// </summary>
        public static TitanSDKPayload UnLoadTitan(TitanSDKRequestPayload payload = null)
        {
            TitanSDKPayload retData = new TitanSDKPayload();
            int retval = 0;
            IntPtr pFunctionAddress = IntPtr.Zero;

            if (_hModule != IntPtr.Zero)
            {
                //  Get the SDK's StopStreaming function pointer
                pFunctionAddress = NativeMethods.GetProcAddress(_hModule, "StopStreaming");

                //  Define the SDK StopStreaming function
                if (pFunctionAddress != IntPtr.Zero)
                {
                    try
                    {
                        StopStreamingFunctionType stopTitan = Marshal.GetDelegateForFunctionPointer<StopStreamingFunctionType>(pFunctionAddress);
                        retval = stopTitan();
                    }
                    catch (ArgumentException)
                    {
                        retval = (int)TitanReturnStatus.ErrorUndefinedBehavior;
                    }
                }
                else
                {
                    retval = (int)TitanReturnStatus.ErrorExportFunction;
                }


                //  Free memory associated with the SDK
                NativeMethods.FreeLibrary(_hModule);
                _hModule = IntPtr.Zero;
                pFunctionAddress = IntPtr.Zero;
                var disableScreenRecording = new PreferencesTable
                {
                    Name = "EnableScreenRecording",
                    Value = false.ToString(CultureInfo.InvariantCulture)
                };
                SystrayAppContext.Database.SavePreferencesAsync(disableScreenRecording, _appDBPath).GetAwaiter().GetResult();

            }
            else
            {
                retval = (int)TitanReturnStatus.ErrorNotInitialized;
            }


            
            if (retval == (int)TitanReturnStatus.ErrorSuccess)
            {
                retData.Status = true;
                retData.ErrorDescription = "Success";
            }
            else
            {
                retData.Status = false;
                retData.ErrorDescription = retval.ToString(CultureInfo.InvariantCulture);
            }

            return retData;
        }

        /// <summary>
        /// Writes a message only for known failure codes; ErrorSuccess, ErrorUnknown and any other
        /// value leave outStr as passed in, which is why Exit passes an empty string.
        /// </summary>
        public static void InterpretateErrorCode(ref string outStr, int errorCode)
        {
            switch (errorCode)
            {
                case (int)TitanReturnStatus.ErrorExportFunction:
                    outStr = "Export of TitanSDK function failed";
                    break;
                case (int)TitanReturnStatus.ErrorLoadLibrary:
                    outStr = "Loading of modules related to TitanSDK failed";
                    break;
                case (int)TitanReturnStatus.ErrorNotInitialized:
                    outStr = "Used modules are not properly initialized";
                    break;
                case (int)TitanReturnStatus.ErrorUndefinedBehavior:
                    outStr = "Unexpected error";
                    break;
                case (int)TitanReturnStatus.ErrorInvalidParams:
                    outStr = "Specified initialization params are invalid";
                    break;
                case (int)TitanReturnStatus.ErrorGameNotFound:
                    outStr = "Game to stream is not found";
                    break;
                case (int)TitanReturnStatus.ErrorUnableToHookGame:
                    outStr = "Unable to capture game";
                    break;
                case (int)TitanReturnStatus.ErrorInvalidVideoParam:
                    outStr = "Provided video params are invalid";
                    break;
                case (int)TitanReturnStatus.ErrorUnsupportedParams:
                    outStr = "Unsupported features are requested";
                    break;
                case (int)TitanReturnStatus.ErrorAudioDeviceNotFound:
                    outStr = "Not able to enumerate a proper audio device";
                    break;
                default:
                    break;
            }
        }
    }
}

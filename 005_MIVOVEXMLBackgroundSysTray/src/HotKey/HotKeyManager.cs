/*
 * Keeps one HotKeyEvent per action ID from zero up to MaxActionID, tied to the tray window handle,
 * a default key and one of three events. Key presses are dispatched to display rotation, opening
 * the app, or starting and stopping capture. Initialize subscribes the handler methods to those
 * events before CreateHotKeys runs, because each HotKeyEvent receives the event's delegate value
 * when it is built. ProcessHotKey checks the ID against the array, re-reads the EnableHotKeys
 * preference, runs the HotKeyEvent, then reports to the app or shows a notification. When the
 * manager is disabled, the array is cleared and each action's native registration is released.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Bridge;
using ML.CommonLibrary.Model.HotKey;
using MIVOVEX.ML.BackgroundSysTray.Display;
using ML.CommonLibrary.Model.DataAccess;
using ML.CommonLibrary.Model.Capture;
using MIVOVEX.ML.BackgroundSysTray.RequestHandlers;
using System.IO;
using Windows.Storage;

namespace MIVOVEX.ML.BackgroundSysTray.HotKey
{
    public class HotKeyManager
    {
        /// <summary>
        /// The delegate values of these events are handed to each HotKeyEvent when it is created.
        /// OpenMIVOVEXEvent serves one action, RotateEvent serves the four rotate actions, and
        /// CaptureEvent serves both Capture and Stream.
        /// </summary>
        public event HotKeyEventHandler OpenMIVOVEXEvent;
        public event HotKeyEventHandler RotateEvent;
        public event HotKeyEventHandler CaptureEvent;

        /// <summary>
        /// Static, so the array indexed by action ID is shared by every HotKeyManager instance. A
        /// manager built with bEnable false sets it to null for all of them, after which
        /// isActionIDValid rejects every ID.
        /// </summary>
        private static HotKeyEvent[] _hotKeyEvents;

        /// <summary>
        /// Passed through to each HotKeyEvent; the manager does not read it otherwise.
        /// </summary>
        private readonly bool _bRegisterOnInitialize;
        /// <summary>
        /// Fixed at construction from bEnable; decides whether Initialize creates hot keys or tears
        /// them down.
        /// </summary>
        private readonly bool _btoggle;
        private readonly string _appDataDBPath;
        private readonly IntPtr _trayWindowHandle;

        /// <summary>
        /// Holds the outcome of the last creation or SetHotKey call, as reported by
        /// IsRegisterSuccess.
        /// </summary>
        private bool _success;

        public HotKeyManager(IntPtr handle, string appDataDBPath, bool bRegisterOnInitialize = true, bool bEnable = true)
        {
            _bRegisterOnInitialize = bRegisterOnInitialize;
            _btoggle = bEnable;
            _trayWindowHandle = handle;
            _appDataDBPath = appDataDBPath;
            // Initialize runs inside the constructor, so events and hot keys already exist, or are
            // cleared, when the constructor returns.
            Initialize();
        }

        #region Public Methods
        public bool IsRegisterSuccess()
        {
            return _success;
        }

        public void Initialize()
        {
            bool isCreateSuccess = true;

            // Start HotKeys if enabled
            if (_btoggle == true)
            {
                // Must come before CreateHotKeys. Delegates are immutable, so a HotKeyEvent built
                // before the handlers were added would keep a null handler, and later
                // subscriptions would not reach it.
                RegisterEvents();
                isCreateSuccess = CreateHotKeys();
            }
            else
            {
                // On this path the reported success stays true whatever the unregister calls
                // return.
                UnregisterEvents();
                UnregisterAllHotKeys();

                _hotKeyEvents = null;
            }

            _success = isCreateSuccess;
        }

        /// <summary>
        /// Forwards the enum as its integer, which is also the index into _hotKeyEvents.
        /// </summary>
        public async Task ProcessHotKey(HotKeyActionID actionID) => await ProcessHotKey((int)actionID);

        public async Task ProcessHotKey(int actionId)
        {
            // Cast back for the range check, which keeps actionId within 0..MaxActionID-1 and
            // within the array before the indexing below; -1 or MaxActionID fails here.
            bool isValidAction = isActionIDValid((HotKeyActionID)actionId);

            // Check to see if hotkeys are globally enabled
            if (isValidAction)
            {
                // The global switch is read from the database on each press, so changing
                // EnableHotKeys takes effect without re-registering. When it is off, the press
                // ends with the same "Invalid hotkey action" notification as a bad ID.
                isValidAction = await GetHotKeysEnabledFromDB();
            }                       

            if (isValidAction)
            {
                bool processResult = await _hotKeyEvents[actionId].ProcessHotKeyAsync();
                if (processResult)
                {
                    LoggingServices.Instance.WriteLine<HotKeyManager>("HotKeyManager. ProcessHotKey - HotKey pressed:" + ((HotKeyActionID)actionId).ToString(), LogLevel.Info);

                    // Inform MIVOVEX client that Hotkey has been pressed     
                    var sysTrayappContext = SystrayAppContext.Instance;
                    // Sends "HotKeyDown" with the action's enum name, for example "RotateUp". With
                    // ConfigureAwait(false) the method does not resume on the caller's context,
                    // and nothing follows in this branch.
                    await sysTrayappContext.SendDataToMIVOVEXApp("HotKeyDown", ((HotKeyActionID)actionId).ToString()).ConfigureAwait(false);

                }
                else
                {
                    LoggingServices.Instance.WriteLine<HotKeyManager>("HotKeyManager. ProcessHotKey - action failed:" + ((HotKeyActionID)actionId).ToString(), LogLevel.Error);

                    // Print Notification
                    await SystrayAppContext.Instance.PopupMIVOVEXNotification("HotKey: action failed.", false);
                }
            }
            else
            {
                // Print Notification
                await SystrayAppContext.Instance.PopupMIVOVEXNotification("HotKey: Invalid hotkey action.", false);
            }
        }

        /// <summary>
        /// Returns KeyboardModifier.None for an invalid ID; otherwise returns the modifier held by
        /// the HotKeyEvent at that index.
        /// </summary>
        public KeyboardModifier GetModKey(HotKeyActionID keyID)
        {
            KeyboardModifier keyMod = 0;

            if (!isActionIDValid(keyID))
                return KeyboardModifier.None;

            int newKeyId = (int)keyID;

            if (_hotKeyEvents != null)
            {
                keyMod = _hotKeyEvents[newKeyId].GetModKey();
            }
            else
            {
                LoggingServices.Instance.WriteLine<HotKeyManager>("HotKeyManager. GetModKey. Error: HotKey events is null", LogLevel.Error);
            }

            return keyMod;
        }

        /// <summary>
        /// Keys.Modifiers is the result for an invalid ID, which keeps it distinct from Keys.None.
        /// </summary>
        public Keys GetKeyValue(HotKeyActionID keyID)
        {
            if (!isActionIDValid(keyID))
                return Keys.Modifiers;

            int newKeyId = (int)keyID;

            return _hotKeyEvents[newKeyId].GetKeyValue();
        }

        public bool SetHotKey(HotKeyActionID keyID, KeyboardModifier keyMod, Keys keyVal)
        {
            if (isActionIDValid(keyID))
            {
                int newKeyId = (int)keyID;

                // Blocks the calling thread until the async SetHotKey finishes. Its result also
                // replaces the value that IsRegisterSuccess returns.
                _success = _hotKeyEvents[newKeyId].SetHotKey(keyMod, keyVal).GetAwaiter().GetResult();
                return _success;
            }
            else
            {
                return false;
            }            
        }

        /// <summary>
        /// Opens the app and returns true once that call completes; an exception thrown by the call
        /// reaches the caller instead.
        /// </summary>
        public async Task<bool> ProcessOpenMIVOVEXEvent(int actionID)
        {
            bool success = false;

            await SystrayAppContext.Instance.OpenMIVOVEXApp();
            success = await Task.FromResult(true);
                      
            return success;
        }

        /// <summary>
        /// Runs the synchronous ProcessRotate on the calling thread and wraps its result in an
        /// already completed task.
        /// </summary>
        public async Task<bool> ProcessRotateEvent(int actionID)
        {
            bool status = await Task.FromResult(ProcessRotate(actionID));
            return status;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Builds one payload per action in a fixed order: OpenMIVOVEX, the four rotations,
        /// Capture, then Stream. If any of them throws, HotKeyPayloads stays unset and ErrorMessage
        /// carries the exception text. No asynchronous work is done here.
        /// </summary>
        public async Task<HotKeyCollectionPayload> GetHotKeyCollection()
        {
            HotKeyCollectionPayload resultPayload = new HotKeyCollectionPayload();
            List<HotKeyPayload> hotKeyPayloads = new List<HotKeyPayload>();

            try
            {
                hotKeyPayloads.Add(GetHotKeyPayload(HotKeyActionID.OpenMIVOVEX));
                hotKeyPayloads.Add(GetHotKeyPayload(HotKeyActionID.RotateUp));
                hotKeyPayloads.Add(GetHotKeyPayload(HotKeyActionID.RotateRight));
                hotKeyPayloads.Add(GetHotKeyPayload(HotKeyActionID.RotateDown));
                hotKeyPayloads.Add(GetHotKeyPayload(HotKeyActionID.RotateLeft));
                hotKeyPayloads.Add(GetHotKeyPayload(HotKeyActionID.Capture));
                hotKeyPayloads.Add(GetHotKeyPayload(HotKeyActionID.Stream));                

                resultPayload.HotKeyPayloads = hotKeyPayloads;
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("HotKeyManager. GetHotKeyCollection. Exception:" + ex.Message + ex.InnerException, LogLevel.Error);
                resultPayload.ErrorMessage = "Exception:" + ex.Message + ex.InnerException;
            }

            return await Task.FromResult(resultPayload);
        }

        /// <summary>
        /// Counts as enabled only when a row with a positive Id exists and its Value parses to
        /// true. TryParse leaves enabled false for text such as "yes" or an empty value.
        /// </summary>
        private async Task<bool> GetHotKeysEnabledFromDB()
        {
            bool enabled = false;

            PreferencesTable hotkeyEnabledPreference = await SystrayAppContext.Database.GetPreferencesSettingAsync("EnableHotKeys");
            if (hotkeyEnabledPreference != null && hotkeyEnabledPreference.Id > 0)
            {
                bool.TryParse(hotkeyEnabledPreference.Value, out enabled);
            }

            return await Task.FromResult(enabled);
        }

        /// <summary>
        /// Combines the action's modifier and key into one payload. GetHotKeyDownValues expands the
        /// modifier, and the key is stored both as its number and as its name.
        /// </summary>
        private HotKeyPayload GetHotKeyPayload(HotKeyActionID action)
        {
            try
            {
                //get payload for hotkey save

                KeyboardModifier mod = GetModKey(action);
                Keys val = GetKeyValue(action);

                HotKeyPayload result = HotKeyModifiers.GetHotKeyDownValues(mod);

                // GetHashCode on a Keys value yields its integer code, for example Keys.F1 gives
                // 112.
                result.HotKeyIntValue = val.GetHashCode();
                result.HotKeyStrValue = val.ToString();
                result.HotKeyAction = action;

                return result;
            }
            catch (Exception ex)
            {
                // Rethrows as a plain Exception whose message joins the original message and the
                // inner exception text; GetHotKeyCollection catches it.
                throw new Exception(ex.Message + ex.InnerException);
            }
        }

        /// <summary>
        /// Tries every ID from 0 to MaxActionID-1 on the tray handle, with the action ID serving as
        /// the native hot key ID. Results are combined with AND, so one failure makes the result
        /// false while later IDs are still attempted.
        /// </summary>
        private bool UnregisterAllHotKeys()
        {
            bool success = true;

            try
            {
                // Un-register all HotKeys            
                int maxEvents = (int)HotKeyActionID.MaxActionID;
                for (int i = 0; i < maxEvents; ++i)
                {
                    var actionID = (HotKeyActionID)i;
                    success &= NativeMethodManager.UnregisterHotKey(_trayWindowHandle, (int)actionID);
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<HotKeyManager>("HotKeyManager. RegisterHotKeyEvent. Error: " + ex.Message + ex.InnerException, LogLevel.Error);
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Allocates a new array of MaxActionID entries, replacing any earlier one. Each slot gets
        /// a HotKeyEvent carrying its default key and handler, and the slot index equals the action
        /// ID.
        /// </summary>
        private bool CreateHotKeys()
        {
            bool success = true;

            try
            {
                Keys? keyValue = null;

                // Create HotKeys
                int hkCount = (int)HotKeyActionID.MaxActionID;
                _hotKeyEvents = new HotKeyEvent[hkCount];

                for (int i = 0; i < hkCount; ++i)
                {
                    var actionID = (HotKeyActionID)i;
                    var eventHandler = GetDefaultHotKeyEventAndKey(actionID, out keyValue);
                    _hotKeyEvents[i] = new HotKeyEvent(_trayWindowHandle, _appDataDBPath, actionID, eventHandler, keyValue, _bRegisterOnInitialize);

                    success = _hotKeyEvents[i].IsHotKeyRegisterSuccess;
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<HotKeyManager>("HotKeyManager. CreateHotKeys. Error: " + ex.Message + ex.InnerException, LogLevel.Error);
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Default bindings are F1 to open the app, the arrow keys to rotate, F5 for Capture and F6
        /// for Stream. Capture and Stream share CaptureEvent, and ProcessRecordingEvent tells them
        /// apart by action ID. MaxActionID and unknown IDs get Keys.None and a null handler.
        /// </summary>
        private HotKeyEventHandler GetDefaultHotKeyEventAndKey(HotKeyActionID actionID, out Keys? hotKeyValue)
        {
            HotKeyEventHandler hotKeyEventHandler;

            switch (actionID)
            {
                case HotKeyActionID.OpenMIVOVEX:
                    {
                        hotKeyValue = Keys.F1;
                        // Reads the event's current delegate value, which is null unless
                        // RegisterEvents has already run.
                        hotKeyEventHandler = OpenMIVOVEXEvent;
                        break;
                    }
                case HotKeyActionID.RotateUp:
                    hotKeyValue = Keys.Up;
                    hotKeyEventHandler = RotateEvent;
                    break;
                case HotKeyActionID.RotateRight:
                    hotKeyValue = Keys.Right;
                    hotKeyEventHandler = RotateEvent;
                    break;
                case HotKeyActionID.RotateDown:
                    hotKeyValue = Keys.Down;
                    hotKeyEventHandler = RotateEvent;
                    break;
                case HotKeyActionID.RotateLeft:
                    hotKeyValue = Keys.Left;
                    hotKeyEventHandler = RotateEvent;
                    break;
                case HotKeyActionID.Capture:
                    hotKeyValue = Keys.F5;
                    hotKeyEventHandler = CaptureEvent;
                    break;
                case HotKeyActionID.Stream:
                    hotKeyValue = Keys.F6;
                    hotKeyEventHandler = CaptureEvent;
                    break;
                case HotKeyActionID.MaxActionID:
                default:
                    hotKeyValue = Keys.None;
                    hotKeyEventHandler = null;
                    break;
            }

            return hotKeyEventHandler;
        }

        private void RegisterEvents()
        {
            try
            {
                OpenMIVOVEXEvent += ProcessOpenMIVOVEXEvent;
                RotateEvent += ProcessRotateEvent;
                CaptureEvent += ProcessRecordingEvent;
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<HotKeyManager>("HotKeyManager. RegisterHotKeyEvent. Error: " + ex.Message + ex.InnerException, LogLevel.Error);
            }
        }

        /// <summary>
        /// Removing a handler that was never added leaves an event unchanged, so this is harmless
        /// on a manager that never registered.
        /// </summary>
        private void UnregisterEvents()
        {
            try
            {
                OpenMIVOVEXEvent -= ProcessOpenMIVOVEXEvent;
                RotateEvent -= ProcessRotateEvent;
                CaptureEvent -= ProcessRecordingEvent;
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<HotKeyManager>("HotKeyManager. UnregisterEvents. Error: " + ex.Message + ex.InnerException, LogLevel.Error);
            }
        }

        /// <summary>
        /// An ID is valid only when it is at least 0, below MaxActionID and below the array length.
        /// A null array, meaning hot keys are disabled, makes every ID invalid. Each public
        /// accessor here uses this check before indexing.
        /// </summary>
        private bool isActionIDValid(HotKeyActionID keyID)
        {
            bool isValid = false;

            int final_keyID = keyID.GetHashCode();
            int max_keyID = HotKeyActionID.MaxActionID.GetHashCode();
            
            if((final_keyID >=0) && (final_keyID < max_keyID) && (_hotKeyEvents != null) && (final_keyID < _hotKeyEvents.Length))
            {
                isValid = true;
            }

            return isValid;
        }

        /// <summary>
        /// Maps the four rotate actions to orientation codes for the primary display: Up 1, Right
        /// 2, Down 3, Left 4. Any other action logs a warning and returns false.
        /// </summary>
        private bool ProcessRotate(int actionID)
        {
            HotKeyActionID rotateAction = (HotKeyActionID)actionID;

            // initialize display and let's see if we get adapters
            var AllDisplayAdapters = DisplayManager.DisplayAdaptersList;
            // Display devices are enumerated when the adapter list is null or empty.
            if (AllDisplayAdapters == null || AllDisplayAdapters.Count <= 0)
                DisplayManager.EnumDisplayDevicesAsync(true);

            //get the primary monitor
            string pMonitorTargetID = DisplayManager.GetPrimaryDisplayID().ToString(System.Globalization.CultureInfo.InvariantCulture);

            //end of intialization

            switch (rotateAction)
            {
                case HotKeyActionID.RotateUp:

                    return DisplayManager.SetDisplayOrientation(pMonitorTargetID, 1);

                case HotKeyActionID.RotateRight:

                    return DisplayManager.SetDisplayOrientation(pMonitorTargetID, 2);

                case HotKeyActionID.RotateDown:

                    return DisplayManager.SetDisplayOrientation(pMonitorTargetID, 3);

                case HotKeyActionID.RotateLeft:

                    return DisplayManager.SetDisplayOrientation(pMonitorTargetID, 4);

                default:

                    LoggingServices.Instance.WriteLine<HotKeyManager>("HotKeyManager. ProcessRotate. Invalid Rotation Angle", LogLevel.Warn);
                    return false;
            }
        }

        /// <summary>
        /// Capture starts a session for each active capture-settings row. Every other action routed
        /// here, which under the default bindings is Stream, stops the current session through
        /// UnLoadTitan. The result is the status of the last active row's load, or false when no
        /// row is active.
        /// </summary>
        private async Task<bool> ProcessRecordingEvent(int actionID)
        {
            // Same function will be used to start and stop screen recording/streaming.

            // Get user defined capture parameters

            HotKeyActionID action = (HotKeyActionID)actionID;
            bool success = false;

            if (action == HotKeyActionID.Capture)
            {
                List<CaptureSettingsTable> captureSettingsCollection = await SystrayAppContext.Database.GetAllCaptureSettingsAsync(_appDataDBPath);
                foreach (var captureConfig in captureSettingsCollection)
                {
                    if (captureConfig.IsActive == 1)
                    {

                        StorageFolder installLocation = Windows.ApplicationModel.Package.Current.InstalledLocation;

                        string strDLLPath = Path.Combine(installLocation.Path, @"Libs\TitanSDK\" + "RTGrab.dll");
                        // Streaming rows send to StreamURL. Other rows write to
                        // FolderPath\FileName with ".flv" for Format 0 and ".mp4" otherwise;
                        // folder "D:\Rec", file "game" and Format 1 give "D:\Rec\game.mp4".
                        string strFilePath = captureConfig.EnableStreaming == 1 ? captureConfig.StreamURL : Path.Combine((captureConfig.FolderPath), captureConfig.FileName + (captureConfig.Format == 0 ? ".flv" : ".mp4"));

                        //Map user setting enums to uints
                        uint CaptureFPS = CaptureSettingsInterpreter.GetFPSFromEnum((FPSEnum)captureConfig.FPS);
                        // Stored integers are cast to the enums, so out-of-range numbers map to 30
                        // fps and 128000.
                        uint AudioBitrate = CaptureSettingsInterpreter.GetAudioBitrateFromEnum((AudioBitrateEnum)captureConfig.AudioBitrate);

                        var handleTitanPayload = new TitanSDKRequestPayload()
                        {
                            DllPath = strDLLPath,
                            EnableMouse = (uint)captureConfig.EnableMouse,
                            OutHeight = (uint)captureConfig.Height,
                            OutWidth = (uint)captureConfig.Width,
                            DisplayId = 1,
                            LocalFilePath = strFilePath,
                            FPS = CaptureFPS,
                            Bitrate = (uint)captureConfig.Bitrate,
                            CaptureType = (uint)captureConfig.EnableScreenCapture,
                            EnableAudio = (uint)captureConfig.EnableAudioCapture,
                            AudioBitrate = AudioBitrate,
                            PresetId = 1,
                            Command = CaptureSDKCommand.TITAN_CMDID_INVALID
                        };


                        // Starts the capture with this payload; the Status of the reply becomes
                        // the result for this row.
                        success = RequestHandlers.TitanSDK.LoadTitan(handleTitanPayload).Status;
                    }

                }
            }
            else
            {
                // Stop the current capture session
                success = RequestHandlers.TitanSDK.UnLoadTitan(null).Status;
            }

            return await Task.FromResult(success);
        }
        #endregion
    }
}

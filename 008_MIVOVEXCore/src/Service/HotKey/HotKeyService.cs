/*
 * Keeps a cached list of hot key rows that is rebuilt from the tray's reply to GetHotKeys, with
 * each row's name and category taken from Describe. SetHotKey and RestoreToOriginalSettings pass
 * their outcome through Changed, which reloads the rows and sends HotKeyChangedMessage only on
 * success. ToggleHotKey writes the EnableHotKeys preference and then tells the tray, and
 * GetHotKeyEnabled reads that preference back. ProcessHotKeyHotplug handles a pushed request: for
 * the Capture and Stream actions it updates the recording state first, and it sends
 * HotKeyActivatedMessage for every request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using MIVOVEX.Core.Model;
using MIVOVEX.Core.Service.Database;
using MIVOVEX.Core.Service.DesktopBridge;
using MIVOVEX.Core.Service.Home;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.ViewModel.System;
using ML.CommonLibrary.Constants;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Bridge;
using ML.CommonLibrary.Model.DataAccess;
using ML.CommonLibrary.Model.HotKey;
using Windows.ApplicationModel.AppService;

namespace MIVOVEX.Core.Service.HotKey
{
    /// <summary>
    /// The hot keys the tray keeps (GetHotKeys, SetHotKey, ToggleHotKeys, RestoreDefaultHotKeys) as
    /// the hot key screen's rows; whether they are on is the store's EnableHotKeys preference, which
    /// the tray reads at a press. The tray's pushes (a press, the keys toggled) become a
    /// HotKeyActivatedMessage; after a capture key's press the capture service reads the recording
    /// state again and a CaptureRecordingChangedMessage is sent.
    /// </summary>
    public class HotKeyService : IHotKeyService, IProcessHotKeys
    {
        /// <summary>
        /// Replaced as a whole by each successful refresh and never edited in place;
        /// GetHotKeyItemViewModels hands out this same list instance.
        /// </summary>
        private List<HotKeyItemViewModel> _items = new List<HotKeyItemViewModel>();
        /// <summary>
        /// Becomes true after the first successful refresh and is never set back to false here.
        /// </summary>
        private bool _initialized;

        public Task<bool> Initialized() => Task.FromResult(_initialized);

        public Task<List<HotKeyItemViewModel>> GetHotKeyItemViewModels() => Task.FromResult(_items);

        public Task PopulateSettingsFromDB() => RefreshHotKeysAsync();

        public async Task RefreshHotKeysAsync()
        {
            var reply = await DesktopBridgeUtil.Call<HotKeyCollectionPayload>(BridgeCommand.GetHotKeys);
            // On failure the previous rows and the initialized flag are left as they were; Payload
            // may be null then, hence the null-conditional in the log line.
            if (!reply.IsSuccess || reply.Payload.HotKeyPayloads == null)
            {
                LoggingServices.Instance.WriteLine<HotKeyService>("RefreshHotKeysAsync. " + reply.Payload?.ErrorMessage, LogLevel.Error);
                return;
            }
            // Rows keep the order in which the tray listed the keys.
            _items = reply.Payload.HotKeyPayloads.Select(ToItem).ToList();
            _initialized = true;
        }

        /// <summary>
        /// A combination another action already holds is refused without asking the tray.
        /// </summary>
        public async Task<bool> SetHotKey(HotKeyItemViewModel hotKeyItem)
        {
            // The check runs against the rows from the last refresh and compares only HotKeyDown
            // and HotKeyIntValue. Example: if action A holds a combination, setting action B to it
            // returns false, while saving A's own combination again still goes to the tray.
            if (_items.Any(i => i.ActionId != hotKeyItem.ActionId && i.HotKeyDown == hotKeyItem.HotKeyDown && i.HotKeyIntValue == hotKeyItem.HotKeyIntValue))
            {
                LoggingServices.Instance.WriteLine<HotKeyService>("SetHotKey. already taken: " + hotKeyItem.HotKeyStrValue, LogLevel.Error);
                return false;
            }
            var payload = new HotKeyPayload(hotKeyItem.ActionId, hotKeyItem.HotKeyDown, hotKeyItem.HotKeyDown1, hotKeyItem.HotKeyDown2, hotKeyItem.HotKeyIntValue) { HotKeyStrValue = hotKeyItem.HotKeyStrValue };
            var reply = await DesktopBridgeUtil.Call<HotKeyResult>(BridgeCommand.SetHotKey, payload);
            // Both the bridge call and the payload's Success must be true before Changed reloads
            // the rows and notifies.
            return await Changed(reply.IsSuccess && reply.Payload.Success);
        }

        public async Task<bool> ToggleHotKey(bool bEnable)
        {
            // The preference is saved before the tray is asked, so the store holds the new value
            // even when the tray call fails; only the tray's answer is returned.
            await Database.SavePreferencesAsync(new PreferencesTable { Name = DBConstants.PreferencesHotKeyEnable, Value = bEnable.ToString() });
            var reply = await DesktopBridgeUtil.Call<HotKeyResult>(BridgeCommand.ToggleHotKeys, new HotKeyTogglePayload { Enable = bEnable });
            return reply.IsSuccess && reply.Payload.Success;
        }

        public async Task<bool> GetHotKeyEnabled()
        {
            var preference = await Database.GetPreferencesSettingAsync(DBConstants.PreferencesHotKeyEnable);
            // A missing row or a value that isn't a boolean gives false; bool.ToString writes
            // "True" or "False", which TryParse accepts.
            return preference != null && bool.TryParse(preference.Value, out bool enabled) && enabled;
        }

        public async Task<bool> RestoreToOriginalSettings()
        {
            var reply = await DesktopBridgeUtil.Call<HotKeyCollectionPayload>(BridgeCommand.RestoreDefaultHotKeys);
            // Success only needs a non-null key collection; that collection itself is unused,
            // because Changed reads the keys again through GetHotKeys.
            return await Changed(reply.IsSuccess && reply.Payload.HotKeyPayloads != null);
        }

        public Task<SettingHelp> GetHelpAsync(HotKeyItemViewModel hotkey)
        {
            // Describe also supplies the help text; any action it doesn't list gets the open-app
            // texts.
            Describe(hotkey.ActionId, out TranslationId name, out TranslationId help);
            return Task.FromResult(new SettingHelp(name, help));
        }

        public async Task ProcessHotKeyHotplug(AppServiceRequestReceivedEventArgs args)
        {
            // Only a "Result" string that parses to Capture or Stream triggers the recording
            // re-read, which finishes before the message so receivers see the new state.
            if (args.Request.Message.TryGetValue("Result", out object action) && Enum.TryParse(action as string, out HotKeyActionID id)
                && (id == HotKeyActionID.Capture || id == HotKeyActionID.Stream))
            {
                await ServiceLocator.GetService<ICaptureService>().SetCurrentRecordingState();
                ServiceLocator.GetService<IMessenger>().Send(new CaptureRecordingChangedMessage());
            }
            await SendHotKeyActivatedMessage();
        }

        public Task SendHotKeyActivatedMessage()
        {
            ServiceLocator.GetService<IMessenger>().Send(new HotKeyActivatedMessage());
            return Task.CompletedTask;
        }

        /// <summary>
        /// These interface members throw NotSupportedException on every call.
        /// </summary>
        public Task<IEnumerable<IHotKeySetting>> GetHotKeySettingsAsync() => throw new NotSupportedException();

        public Task InitiateHotKeyItems() => throw new NotSupportedException();

        public Task<string> GetCaptureOutputLocation() => throw new NotSupportedException();

        public Task<SettingHelp> GetToggleHelpAsync() => throw new NotSupportedException();

        /// <summary>
        /// Resolved again from the service locator on each access.
        /// </summary>
        private static ML.CommonLibrary.Model.DataAccess.Interface.IDataAccess Database => ServiceLocator.GetService<IDatabaseService>().Database;

        /// <summary>A change the tray took is read back and told to the screen.</summary>
        private async Task<bool> Changed(bool success)
        {
            if (success)
            {
                // Reloading comes before the message so that handlers reading the rows see the new
                // list; if the reload fails, the message is still sent with the old rows and true
                // is returned.
                await RefreshHotKeysAsync();
                ServiceLocator.GetService<IMessenger>().Send(new HotKeyChangedMessage());
            }
            return success;
        }

        private static HotKeyItemViewModel ToItem(HotKeyPayload payload)
        {
            // The help text is dropped here, and the category enters the row as its ToString name.
            var category = Describe(payload.HotKeyAction, out TranslationId name, out _);
            return new HotKeyItemViewModel(TranslatedText.FromId(name).Text, string.Empty, payload.HotKeyAction, payload.HotKeyEnum, payload.HotKeyEnum1, payload.HotKeyEnum2,
                payload.HotKeyIntValue, payload.HotKeyStrValue, category.ToString());
        }

        /// <summary>An action's row name, help text and category.</summary>
        private static HotKeyCategories Describe(HotKeyActionID action, out TranslationId name, out TranslationId help)
        {
            // The rotation help is the default, so the four rotation cases keep it and the other
            // branches overwrite it.
            help = TranslationId.SettingInfo_HotKey_ScreenRotation_Popup_Description;
            switch (action)
            {
                case HotKeyActionID.Rotate0: name = TranslationId.SettingInfo_HotKey_Rotate_Display_Landscape; return HotKeyCategories.ROTATION;
                case HotKeyActionID.Rotate90: name = TranslationId.SettingInfo_HotKey_Rotate_Display_Portrait; return HotKeyCategories.ROTATION;
                case HotKeyActionID.Rotate180: name = TranslationId.SettingInfo_HotKey_Rotate_Display_Landscape_Flipped; return HotKeyCategories.ROTATION;
                case HotKeyActionID.Rotate270: name = TranslationId.SettingInfo_HotKey_Rotate_Display_Portrait_Flipped; return HotKeyCategories.ROTATION;
            }
            if (action == HotKeyActionID.StartRecording || action == HotKeyActionID.StopRecording)
            {
                name = action == HotKeyActionID.StartRecording ? TranslationId.SettingInfo_HotKey_Capture_StartRecording : TranslationId.SettingInfo_HotKey_Capture_StopRecording;
                help = TranslationId.SettingInfo_HotKey_Capture_Popup_Description;
                return HotKeyCategories.CAPTURE;
            }
            // Every action that isn't a rotation or start/stop recording, Capture and Stream
            // included, falls into GENERAL with the open-app name and help.
            name = TranslationId.SettingInfo_HotKey_Open_App;
            help = TranslationId.SettingInfo_HotKey_Open_App_Popup_Description;
            return HotKeyCategories.GENERAL;
        }
    }
}

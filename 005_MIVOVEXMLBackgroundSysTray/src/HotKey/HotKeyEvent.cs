/*
 * Binds one action to a global key combination. On construction it reads the stored setting for
 * the action's name from the app database, or stores Ctrl+Alt plus the supplied default key when
 * no setting exists. It then optionally registers that combination against the tray window handle,
 * using the action's numeric id as the hotkey id. SetHotKey writes a new combination to the same
 * row and re-registers it, and ProcessHotKeyAsync forwards a press to the supplied handler.
 * IsHotKeyRegisterSuccess reports how the startup load and registration went.
 */
using MIVOVEX.ML.BackgroundSysTray;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.DataAccess;
using ML.CommonLibrary.Model.HotKey;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace MIVOVEX.ML.BackgroundSysTray.HotKey
{
    public class HotKeyEvent : IDisposable
    {
        /// <summary>
        /// When false, the combination is still loaded and saved, but RegisterHotKey is not called,
        /// either at startup or in SetHotKey.
        /// </summary>
        public bool _bRegisterOnInitialize;
        private readonly IntPtr _trayWindowHandle = IntPtr.Zero;
        private readonly Keys _defaultHotKey;
        private readonly string _appDataDBPath;
        private readonly HotKeyEventHandler _keyPressEvent;
        private readonly HotKeyActionID _actionID;
        private Keys _keyValue;
        private KeyboardModifier _keyModifier;
        private bool _success;

        public HotKeyEvent(IntPtr handle, string appDataDBPath, HotKeyActionID id, HotKeyEventHandler hotKeyPressed, Keys? defHotKey, bool bRegisterOnInitialize = true)
        {
            _appDataDBPath = appDataDBPath;
            // With no default key, only the database path is set: handle, handler and action id
            // keep their defaults and nothing is loaded or registered.
            if (defHotKey != null)
            {
                _trayWindowHandle = handle;
                _keyPressEvent = hotKeyPressed;
                _actionID = id;
                _defaultHotKey = defHotKey.Value;
                _bRegisterOnInitialize = bRegisterOnInitialize;
                // Not awaited: the constructor returns while the lookup runs, so the key fields
                // and IsHotKeyRegisterSuccess hold their defaults until it completes.
                RegisterHotKeyEvent(_actionID);
            }
        }

        public bool IsHotKeyRegisterSuccess
        {
            get { return _success; }
        }

        public KeyboardModifier GetModKey()
        {
            return _keyModifier;
        }

        public Keys GetKeyValue()
        {
            return _keyValue;
        }

        /// <summary>
        /// Returns false when no stored row exists for this action. An event that registered its key
        /// replaces that registration with the new combination.
        /// </summary>
        public async Task<bool> SetHotKey(KeyboardModifier keyMod, Keys keyVal)
        {
            var existingHotKeyResult = await SystrayAppContext.Database.GetHotKeySettingAsync(_appDataDBPath, _actionID.ToString());
            // An Id of zero or less means no stored row; nothing is saved or registered in that
            // case.
            if (existingHotKeyResult.Id <= 0)
            {
                return false;
            }

            // Keeps the stored Id and Name so the save targets the same row; StrValue is the key
            // code in decimal, e.g. Keys.F5 (0x74) gives "116".
            var hotKey = new HotKeyTable
            {
                Id = existingHotKeyResult.Id,
                Name = existingHotKeyResult.Name,
                KeyboardModifier = (int)keyMod,
                IntValue = (int)keyVal,
                StrValue = ((int)keyVal).ToString()
            };

            await SystrayAppContext.Database.SaveHotKeyAsync(_appDataDBPath, hotKey);

            _keyModifier = keyMod;
            _keyValue = keyVal;
            if (_bRegisterOnInitialize)
            {
                // The same id is reused, so the old binding is removed before the new one is
                // registered; the caller receives RegisterHotKey's result.
                NativeMethodManager.UnregisterHotKey(_trayWindowHandle, (int)_actionID);
                return NativeMethodManager.RegisterHotKey(_trayWindowHandle, (int)_actionID, (int)_keyModifier, _keyValue);
            }
            return true;
        }

        public async Task<bool> ProcessHotKeyAsync()
        {
            // Passes the action id as an int to the handler and returns the handler's bool.
            return await Task.FromResult(await _keyPressEvent((int)_actionID));
        }

        #region IDisposable Members
        public void Dispose()
        {
            this.Dispose(true);
            // This object will be cleaned up by the Dispose method.
            // Therefore, you should call GC.SupressFinalize to
            // take this object off the finalization queue
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
        #endregion

        private KeyboardModifier GetModKey(object modObj)
        {
            // The argument must be a boxed int for the unboxing cast; the mask keeps the low 16
            // bits, so 0x10003 becomes 0x0003.
            KeyboardModifier mod = (KeyboardModifier)((int)modObj & 0xFFFF);
            return mod;
        }

        private Keys GetKeyValue(object keyObj)
        {
            // Masking drops modifier flags in the upper bits: (int)(Keys.Control | Keys.A) is
            // 0x20041, which becomes 0x41, Keys.A.
            Keys _key = (Keys)((int)keyObj & 0xFFFF);
            return _key;
        }

        private async Task RegisterHotKeyEvent(HotKeyActionID keyID)
        {
            try
            {
                var keyResult = await SystrayAppContext.Database.GetHotKeySettingAsync(_appDataDBPath, keyID.ToString());
                // No stored row: falls back to Ctrl+Alt with the default key and stores that as a
                // row named after the action.
                if (keyResult.Id <= 0)
                {
                    _keyModifier = KeyboardModifier.MOD_CONTROL | KeyboardModifier.MOD_ALT;
                    _keyValue = _defaultHotKey;
                    await SystrayAppContext.Database.SaveHotKeyAsync(_appDataDBPath, new HotKeyTable { Name = keyID.ToString(), KeyboardModifier = (int)_keyModifier, IntValue = (int)_keyValue, StrValue = _keyValue.ToString() });
                    _success = true;
                }
                else
                {
                    _keyModifier = GetModKey(keyResult.KeyboardModifier);
                    _keyValue = GetKeyValue(keyResult.IntValue);
                    _success = true;
                }

                if (_bRegisterOnInitialize)
                {
                    LoggingServices.Instance.WriteLine<HotKeyEvent>("HotKeyEvent. RegisterHotKeyEvent. Registering " + keyID.ToString() + " hotkey ...");
                    // The action id doubles as the hotkey id, matching the unregister and register
                    // calls in SetHotKey.
                    var ret = NativeMethodManager.RegisterHotKey(_trayWindowHandle, (int)keyID, (int)_keyModifier, _keyValue);
                    if (ret == false)
                    {
                        LoggingServices.Instance.WriteLine<HotKeyEvent>("RegisterHotKeyEvent. Exception: Couldn’t register the hot key - ." + keyID.ToString(), LogLevel.Error);
                        _success = false;
                    }
                }
            }
            catch (Exception se)
            {
                // Database or registration failures are logged and reported through _success
                // rather than thrown.
                LoggingServices.Instance.WriteLine<HotKeyEvent>("HotKeyEvent. RegisterHotKeyEvent. Error: " + se.Message + se.InnerException, LogLevel.Error);
                _success = false;
            }
        }

    }
}

/*
 * Builds the display context menu for a display on the non-Yangra path, with _yangraDisplay
 * cleared. InitFlyoutItems assembles a fresh list in a fixed order: the primary or collage entry,
 * mirror, extend only while collage is off, then disable. It assigns the list to MenuOptionItems
 * and then asks the container to refresh its current profile. Any exception in that sequence is
 * logged rather than propagated.
 */
using System;
using System.Collections.Generic;
using MIVOVEX.Core.Service;
using MIVOVEX.Core.Service.Display;
using Windows.UI.Xaml.Controls;
using MIVOVEX.Core.Service.Initializer;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Service.Setting;
using Windows.UI.Xaml;
using ML.CommonLibrary.Logging;
using MIVOVEX.Core.Util;
using ML.CommonLibrary.Model.System;

namespace MIVOVEX.Core.ViewModel.Display.Profiles
{
    public class LegacyDisplayProfileViewModel : DisplayProfileViewModel
    {
        public LegacyDisplayProfileViewModel(DisplayViewModel container, DisplayInformation model) : base(container, model)
        {
            _yangraDisplay = false; 
        }
        
        public override void InitFlyoutItems()
        {
            try
            {
                var init = ServiceLocator.GetService<IAllInitializationService>();
                CoreFamily core = init.GetCoreFamily();
                list = new List<MenuFlyoutItemBase>();
                InitPrimaryFlyoutOption();

                _counter = list.Count;
                InitMirrorFlyoutOption();
                if (!Model.CollageEnabled)
                {
                    InitExtendFlyoutOption();
                }

                InitDisableFlyoutOption();

                MenuOptionItems = list;

                Container.UpdateCurrentProfile();
                // An empty list is still assigned to MenuOptionItems, but the change is announced
                // only when the list has entries.
                if (MenuOptionItems != null && MenuOptionItems.Count > 0)
                {
                    SafeRaisePropertyChanged("MenuOptionItems");
                }

            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<DisplayProfileViewModel>($"InitFlyoutItems. Exception:{e.Message + e.InnerException}", LogLevel.Critical);
            }
        }
        
        /// <summary>
        /// When collage is on, the entry shows the collage button text even on a primary display.
        /// Otherwise a primary display gets no entry at all. The item is built inside InvokeOnUi
        /// and added only while the display is active, although _primaryItem is still created for
        /// an inactive display.
        /// </summary>
        protected override void InitPrimaryFlyoutOption()
        {

            string PrimaryText;
            if (Model.CollageEnabled)
            {
                PrimaryText = TranslatedText.FromId(TranslationId.Display_Monitor_Collage_Button).Text;
            }
            else if ((_settings as IDisplayGeneralSettings).Primary)
            {
                /// Display is already primary. Showing Make primary option does not make sense.
                return;
            }
            else
            {
                PrimaryText = TranslatedText.FromId(TranslationId.Display_Monitor_Make_Primary_Button).Text;
            }
            var dispatcher = ServiceLocator.GetService<IDispatcherHelper>();
            dispatcher.InvokeOnUi(() =>
            {
                _primaryItem = new MenuFlyoutItem()
                {
                    Text = PrimaryText
                };
                _primaryItem.Click += MakePrimary;

                if ((_settings as IDisplayGeneralSettings).Active)
                {
                    list.Add(_primaryItem);
                }
            });
        }
    }
}

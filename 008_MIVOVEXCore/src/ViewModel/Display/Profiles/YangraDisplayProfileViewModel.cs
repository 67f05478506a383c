/*
 * Builds the display context menu for displays flagged with _yangraDisplay. It adds collage
 * options to the shared primary, mirror, extend and disable entries. InitFlyoutItems fills a fresh
 * list in order, publishes it, and asks the container to refresh its current profile. The collage
 * submenu has one child per candidate display, each with Horizontal and Vertical items. Their
 * handlers find the target display by stripping the translated monitor label from the child's text
 * and looking up the remainder in _possibleCollageDisplays. The handlers are async void, so they
 * catch and log their own failures.
 */
using System;
using System.Collections.Generic;
using MIVOVEX.Core.Service;
using MIVOVEX.Core.Service.Display;
using MIVOVEX.Core.Service.Localization;
using Windows.UI.Xaml.Controls;
using MIVOVEX.Core.Service.Initializer;
using Windows.UI.Xaml;
using ML.CommonLibrary.Model.System;
using ML.CommonLibrary.Logging;
using MIVOVEX.Core.Util;

namespace MIVOVEX.Core.ViewModel.Display.Profiles
{
    public class YangraDisplayProfileViewModel : DisplayProfileViewModel
    {
        public YangraDisplayProfileViewModel(DisplayViewModel container, Service.Display.DisplayInformation model) : base(container, model)
        {
            _yangraDisplay = true;
        }

        /// <summary>
        /// Unlike the legacy path, extend is always offered, and the collage and uncollage-all
        /// entries follow it. An exception anywhere in the sequence is logged and leaves
        /// MenuOptionItems unchanged.
        /// </summary>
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
                InitExtendFlyoutOption();
                InitCollageFlyoutOption();
                InitUnCollageAllFlyoutOption();

                InitDisableFlyoutOption();

                MenuOptionItems = list;

                Container.UpdateCurrentProfile();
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
        /// Collage state does not change the label here. A primary display gets no entry, and any
        /// other display gets the make-primary item, added only when it is active.
        /// </summary>
        protected override void InitPrimaryFlyoutOption()
        {
            string PrimaryText;
            if ((_settings as IDisplayGeneralSettings).Primary)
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

        private void InitCollageFlyoutOption()
        {
            // Candidates come from the container, keyed by the string appended to the monitor
            // label. The submenu appears only when there is at least one candidate, collage is
            // available, and this display is active.
            _possibleCollageDisplays = Container.GetDisplaysToCollageWith(this);
            if (_possibleCollageDisplays != null && _possibleCollageDisplays.Count > 0 && Model.CollageAvailable && (_settings as IDisplayGeneralSettings).Active)
            {
                var dispatcher = ServiceLocator.GetService<IDispatcherHelper>();
                dispatcher.InvokeOnUi(() =>
                {
                    // The parent submenu is appended here, and children are added through
                    // list[_counter]. _counter must therefore index this entry when the loop runs,
                    // or the cast to MenuFlyoutSubItem fails. It is advanced after the loop.
                    list.Add(new MenuFlyoutSubItem()
                    {
                        Text = TranslatedText.FromId(TranslationId.Display_Monitor_Collage_Flyout_Button).Text
                    });

                    foreach (var display in _possibleCollageDisplays)
                    {
                        //Dictionary is keyed off the text, so we need to split out the new text
                        MenuFlyoutItem horizontalItem = new MenuFlyoutItem()
                        {
                            Text = "Horizontal"
                        };

                        MenuFlyoutItem verticalItem = new MenuFlyoutItem()
                        {
                            Text = "Vertical"
                        };

                        // The click handlers parse this exact label-space-key format back into the
                        // key, so any change to the format here must be matched in both handlers.
                        MenuFlyoutSubItem item = new MenuFlyoutSubItem()
                        {
                            Text = TranslatedText.FromId(TranslationId.Display_Monitor_Label).Text + " " + display.Key
                        };
                        // Each lambda captures this iteration's item, so a click resolves the
                        // display named by its own parent submenu.
                        horizontalItem.Click += (object sender, RoutedEventArgs e) => { CollageDisplaysHorizontal(sender, e, item); };
                        verticalItem.Click += (object sender, RoutedEventArgs e) => { CollageDisplaysVertical(sender, e, item); };
                        item.Items.Add(horizontalItem);
                        item.Items.Add(verticalItem);

                        ((MenuFlyoutSubItem)list[_counter]).Items.Add(item);
                    }
                    // Moves _counter past the collage submenu once every candidate has been added.
                    _counter++;
                });
            }
        }

        private void InitUnCollageAllFlyoutOption()
        {
            // Uncollage-all is offered only while collage is already enabled and this display is
            // active. The service call takes no display argument, so it acts on all displays.
            if (Model.CollageEnabled && (_settings as IDisplayGeneralSettings).Active)
            {
                var dispatcher = ServiceLocator.GetService<IDispatcherHelper>();
                dispatcher.InvokeOnUi(() =>
                {
                    MenuFlyoutItem item = new MenuFlyoutItem()
                    {
                        Text = TranslatedText.FromId(TranslationId.Display_Monitor_UnCollageAll_Flyout_Button).Text
                    };
                    item.Click += UnCollageAll;

                    list.Add(item);
                });
            }
        }

        /// <summary>
        /// Prefix matching is ordinal, so a label that no longer starts with the current
        /// translation does nothing. A key missing from the dictionary leaves DispVM null, and the
        /// resulting exception is caught and logged. The chosen display's UniqueDisplayID and
        /// OSName go to the horizontal collage call.
        /// </summary>
        private async void CollageDisplaysHorizontal(object sender, RoutedEventArgs e, MenuFlyoutSubItem item)
        {
            try
            {
                // The key is the label text after the monitor label and one space. For example
                // "Monitor 2" gives key "2".
                var labelPrefix = TranslatedText.FromId(TranslationId.Display_Monitor_Label).Text + " ";
                // Field should be Monitor displayname
                if (item.Text.StartsWith(labelPrefix, StringComparison.Ordinal))
                {
                    bool result = _possibleCollageDisplays.TryGetValue(item.Text.Substring(labelPrefix.Length), out DisplayProfileViewModel DispVM);
                    var displayService = GetService<Service.Display.IDisplayService>();
                    await displayService.CollageDisplayHorizontal(DispVM.Model.UniqueDisplayID, OSName);
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<DisplayProfileViewModel>($"CloneDisplays. Exception:{ex.Message + ex.InnerException}", LogLevel.Critical);
            }
        }

        /// <summary>
        /// Follows CollageDisplaysHorizontal step for step but calls the vertical collage
        /// operation.
        /// </summary>
        private async void CollageDisplaysVertical(object sender, RoutedEventArgs e, MenuFlyoutSubItem item)
        {
            try
            {
                var labelPrefix = TranslatedText.FromId(TranslationId.Display_Monitor_Label).Text + " ";
                // Field should be Monitor displayname
                if (item.Text.StartsWith(labelPrefix, StringComparison.Ordinal))
                {
                    bool result = _possibleCollageDisplays.TryGetValue(item.Text.Substring(labelPrefix.Length), out DisplayProfileViewModel DispVM);
                    var displayService = GetService<Service.Display.IDisplayService>();
                    await displayService.CollageDisplayVertical(DispVM.Model.UniqueDisplayID, OSName);
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<DisplayProfileViewModel>($"CloneDisplays. Exception:{ex.Message + ex.InnerException}", LogLevel.Critical);
            }
        }

        /// <summary>
        /// Requests uncollage for all displays. As in the collage handlers, failures are logged
        /// under the CloneDisplays label rather than rethrown.
        /// </summary>
        private async void UnCollageAll(object sender, RoutedEventArgs e)
        {
            try
            {
                await GetService<Service.Display.IDisplayService>().UnCollageAllDisplays();
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<DisplayProfileViewModel>($"CloneDisplays. Exception:{ex.Message + ex.InnerException}", LogLevel.Critical);
            }
        }
    }
}

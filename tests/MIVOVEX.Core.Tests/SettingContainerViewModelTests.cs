/*
 * Tests SettingContainerViewModel over a small three-setting container whose owner records every
 * apply request and can accept or refuse it. A change to an item's Value reaches the GameSettings
 * property. Depending on the mode, the owner is then asked at once, after a throttle delay, or
 * only on ApplySettingsAsync for the whole container. An inline dispatcher registered in SimpleIoc
 * runs UI work on the calling thread, so most effects can be checked right after the call that
 * caused them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Concurrency;
using System.Threading;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using MIVOVEX.Core.Model;
using MIVOVEX.Core.Util;
using MIVOVEX.Core.ViewModel.Common;
using Xunit;

namespace MIVOVEX.Core.Tests
{
    /// <summary>
    /// The settings engine every settings screen rests on: a container built with SettingBuilder
    /// as a service builds one, shown through SettingContainerViewModel, applied by its owner.
    /// </summary>
    public class SettingContainerViewModelTests
    {
        private readonly Owner _owner = new Owner();
        private readonly GameSettings _settings;
        private readonly SettingContainerViewModel _vm;

        public SettingContainerViewModelTests()
        {
            // Each test class instance points XDG_DATA_HOME at its own temp folder, so stored data
            // cannot carry over between tests.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "mivovex-core-" + Guid.NewGuid().ToString("N")));
            // SimpleIoc is process-wide, so the dispatcher is registered only the first time and
            // reused afterwards.
            if (!SimpleIoc.Default.IsRegistered<IDispatcherHelper>())
            {
                SimpleIoc.Default.Register<IDispatcherHelper>(() => new InlineDispatcher());
            }
            _settings = new GameSettings(_owner);
            _vm = new SettingContainerViewModel(_settings);
        }

        /// <summary>
        /// Items are keyed by the SettingType's name, for example "Global_frame_pacing".
        /// </summary>
        private SettingItemViewModel Item(SettingType type) => _vm.ItemsMap[type.ToString()];

        [Fact]
        public void ChangeIsAppliedAtOnce()
        {
            var framePacing = Item(SettingType.Global_frame_pacing);
            framePacing.Value = true;

            Assert.True(_settings.FramePacing);
            // Immediate mode makes one apply call carrying only the changed setting, and the
            // accepted change clears IsModified.
            var applied = Assert.Single(_owner.Applied);
            Assert.Same(framePacing.Model, Assert.Single(applied));
            Assert.False(framePacing.IsModified);
        }

        [Fact]
        public void ThrottledChangesAreAppliedOnceWithEverySettingChanged()
        {
            // Both changes fall inside the 500 ms window, so nothing is applied yet. After the
            // first apply, the extra 600 ms wait shows that no second call follows and both
            // settings went together in the order they were changed.
            _vm.SetThrottledSettingsUpdateDelay(TimeSpan.FromMilliseconds(500));
            Item(SettingType.Global_frame_pacing).Value = true;
            Item(SettingType.Global_anti_aliasing).Value = false;
            Assert.Empty(_owner.Applied);

            Assert.True(SpinWait.SpinUntil(() => _owner.Applied.Count > 0, 5000));
            Thread.Sleep(600);
            var applied = Assert.Single(_owner.Applied);
            Assert.Equal(new[] { Item(SettingType.Global_frame_pacing).Model, Item(SettingType.Global_anti_aliasing).Model }, applied);
        }

        [Fact]
        public async Task PendingChangeWaitsForApplyOfTheWholeContainer()
        {
            _vm.IsApplyChangesImmediately = false;
            Item(SettingType.Global_frame_pacing).Value = true;

            Assert.Empty(_owner.Applied);
            Assert.True(_vm.IsModified);

            // Applying the whole container sends an empty target list, which the owner records as
            // an empty array.
            Assert.True(await _vm.ApplySettingsAsync());
            Assert.Empty(Assert.Single(_owner.Applied));
            Assert.False(_vm.IsModified);
            Assert.DoesNotContain(_settings.Properties, x => x.IsModified);
        }

        [Fact]
        public void RevertRestoresTheValueBeforeTheFirstChange()
        {
            _vm.IsApplyChangesImmediately = false;
            var level = Item(SettingType.Global_anti_aliasing_type);
            level.Value = 4;
            level.Value = 8;

            // The value goes from 2 to 4 to 8. Revert brings back 2, the value before the first
            // change, and not 4.
            _vm.RevertChanges();

            Assert.Equal(2, _settings.AntiAliasingLevel);
            Assert.Equal(2, level.Value);
            Assert.False(level.IsModified);
            Assert.False(_vm.IsModified);
            Assert.Empty(_owner.Applied);
        }

        [Fact]
        public void DependentSettingIsReevaluatedAndThenRefusesChanges()
        {
            var level = Item(SettingType.Global_anti_aliasing_type);
            var raised = new List<string>();
            level.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            Assert.True(level.IsEnabled);

            // Switching anti-aliasing off raises IsEnabled on the level item. The single apply
            // recorded afterwards comes from this change, because the disabled level refuses 8.
            Item(SettingType.Global_anti_aliasing).Value = false;

            Assert.Contains(nameof(SettingItemViewModel.IsEnabled), raised);
            Assert.False(level.IsEnabled);
            level.Value = 8;
            Assert.Equal(2, _settings.AntiAliasingLevel);
            Assert.Single(_owner.Applied);
        }

        [Fact]
        public void RejectedChangeStaysModifiedAndItemsReadTheirValuesAgain()
        {
            _owner.Accept = false;
            var framePacing = Item(SettingType.Global_frame_pacing);
            var raised = new List<string>();
            framePacing.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

            framePacing.Value = true;

            Assert.Single(_owner.Applied);
            Assert.True(framePacing.IsModified);
            // A refused apply leaves the item modified. Value is raised twice, once for the change
            // and once when the items read their values back from the model.
            Assert.Equal(2, raised.Count(x => x == nameof(SettingItemViewModel.Value)));
        }

        [Fact]
        public void ContainerWithoutAModelIsRefused_AndAnEmptyItemListSaysWhenItGainsItsFirstItem()
        {
            // HasItems is raised by the first Add on an empty collection.
            Assert.Throws<ArgumentNullException>(() => new SettingContainerViewModel(null));

            var items = new CustomObservableCollection<SettingItemViewModel>();
            var raised = new List<string>();
            ((System.ComponentModel.INotifyPropertyChanged)items).PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            items.Add(Item(SettingType.Global_frame_pacing));
            Assert.Contains(nameof(items.HasItems), raised);
        }

        /// <summary>Global game settings, built as a settings service builds its container.</summary>
        private class GameSettings : SettingContainer
        {
            /// <summary>
            /// Each Setting call names its property with nameof, and the builder ties the setting
            /// to that property. The level steps from 2 to 16 by 2 and is enabled only while
            /// anti-aliasing is on.
            /// </summary>
            public GameSettings(ISettingsOwner owner) : base(owner, 1, "Global")
            {
                var antiAliasing = Setting<bool>(nameof(AntiAliasing), SettingType.Global_anti_aliasing).Create();
                Setting<int>(nameof(AntiAliasingLevel), SettingType.Global_anti_aliasing_type).Range(2, 16, 2).DependsOn(antiAliasing).Create();
                Setting<bool>(nameof(FramePacing), SettingType.Global_frame_pacing).Create();
            }

            /// <summary>
            /// Anti-aliasing starts on so the level item is enabled at first. The level starts at
            /// 2, the value the revert and dependency tests expect.
            /// </summary>
            public bool AntiAliasing { get; set; } = true;

            public int AntiAliasingLevel { get; set; } = 2;

            public bool FramePacing { get; set; }
        }

        /// <summary>The device side: records what it was asked to apply and answers Accept.</summary>
        private class Owner : ISettingsOwner
        {
            /// <summary>
            /// Accept is the answer every apply returns. Setting it to false makes the owner refuse
            /// changes.
            /// </summary>
            public bool Accept = true;

            public List<ISetting[]> Applied { get; } = new List<ISetting[]>();

            public Task<bool> ApplySettingsAsync(ISettingContainer container, IEnumerable<ISetting> targetSettings = null)
            {
                // Adds are locked because a throttled apply can arrive from a thread other than
                // the test's.
                lock (Applied)
                {
                    Applied.Add(targetSettings.ToArray());
                }
                return Task.FromResult(Accept);
            }

            /// <summary>
            /// Throws, so any call to it fails the test loudly.
            /// </summary>
            public Task<IEnumerable<IOptionValue>> GetSettingOptionsAsync(ISetting setting) => throw new NotSupportedException();

            public Task<int> CalculateSettingGPUUsageAsync(ISetting setting) => throw new NotSupportedException();

            public void InitializeComponent()
            {
            }
        }

        /// <summary>The test thread stands for the UI thread.</summary>
        private class InlineDispatcher : IDispatcherHelper
        {
            public DateTimeOffset Now => ImmediateScheduler.Instance.Now;

            /// <summary>
            /// UI work runs inline on the caller, and the schedule methods hand off to
            /// ImmediateScheduler.
            /// </summary>
            public void InvokeOnUi(Action action) => action();

            public void InvokeLowPriorityOnUi(Action action) => action();

            public IDisposable Schedule<TState>(TState state, Func<IScheduler, TState, IDisposable> action) => ImmediateScheduler.Instance.Schedule(state, action);

            public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action) => ImmediateScheduler.Instance.Schedule(state, dueTime, action);

            public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<IScheduler, TState, IDisposable> action) => ImmediateScheduler.Instance.Schedule(state, dueTime, action);
        }
    }
}

/*
 * Checks two rules of the tray's classes in this process, without starting the tray: a duplicate
 * subscriber report reaches each observer only once, and a colour setting with no registry value
 * reads its default.
 */
using System;
using System.Collections.Generic;
using MIVOVEX.ML.BackgroundSysTray.Observer;
using Xunit;

namespace MIVOVEX.ML.BackgroundSysTray.Tests
{
    /// <summary>Rules of the tray's own classes, run in the test's process.</summary>
    public class TrayRulesTests
    {
        /// <summary>
        /// Records each subscriber it is sent, so its Count shows how many arrived.
        /// </summary>
        private sealed class Seen : List<SubscriberInfo>, IObserver<SubscriberInfo>
        {
            public void OnNext(SubscriberInfo value) => Add(value);
            public void OnError(Exception error) { }
            public void OnCompleted() { }
        }

        [Fact]
        public void ASubscriberReportedTwiceIsStoredAndPassedOnOnce()
        {
            var handler = new SubscriberHandler();
            var early = new Seen();
            handler.Subscribe(early);
            handler.Status(1, "app", default(SubscriberType), default(SubscriberSubType), OperationType.Add);
            // Repeats the same id, name, types and operation, making this a duplicate report.
            handler.Status(1, "app", default(SubscriberType), default(SubscriberSubType), OperationType.Add);
            var late = new Seen();
            // This observer subscribes after both reports, so anything it receives must come from
            // what the handler kept.
            handler.Subscribe(late);

            Assert.Equal((1, 1), (early.Count, late.Count));
        }

        [Fact]
        public void AColourSettingWithoutARegistryValueStartsAtItsDefault()
        {
            Assert.Equal(1f, new ColorData(1f, 1f, 0f, 10f, 0.01f, "NoSuchColourKey", true).Get());
        }
    }
}

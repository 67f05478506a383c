/*
 * Checks the detector's handshake, on which every other call depends. A token from Machine.Token
 * with the expected value and a recent time gets back, through DataProtection, the other value
 * with the detector's own current time. A refused token gets a number instead, and every later
 * call returns the failure code.
 */
using System;
using Detection.Database;
using Xunit;

namespace Detector.Tests
{
    public class HandshakeTests
    {
        /// <summary>
        /// The code each refused call returns, read through ToInt32 of its result.
        /// </summary>
        private const int HandshakeFailed = 3999;

        [Fact]
        public void ATokenFromTheLast90SecondsIsAnsweredWithGcpValue()
        {
            var detector = new Detection.Detector();

            var reply = DataProtection.Decrypt(detector.Handshake(Machine.Token("AGSVALUE", DateTime.Now.AddSeconds(-30))));

            Assert.StartsWith("GCPVALUE_", reply);
            // The time must fall in the last five seconds, not 30 seconds back, so the reply
            // carries the moment of answering rather than the token's own time.
            var time = DateTime.ParseExact(reply.Substring("GCPVALUE_".Length), "yyyy-MM-dd HH-mm-ss", null);
            Assert.InRange(time, DateTime.Now.AddSeconds(-5), DateTime.Now);
            Assert.True(detector.HandshakeSuccessful);
        }

        /// <summary>
        /// The cases, in order, are a token 120 seconds old, one 30 seconds ahead, one with the
        /// reply's value instead of the expected one, and a plain string that is not a token at
        /// all.
        /// </summary>
        [Theory]
        [InlineData("AGSVALUE", -120)]
        [InlineData("AGSVALUE", 30)]
        [InlineData("GCPVALUE", -1)]
        [InlineData(null, 0)]
        public void AWrongTokenIsRefusedAndEveryLaterCallAnswersHandshakeFailed(string value, int ageSeconds)
        {
            var store = Machine.NewStore(Machine.Game(201, "", (11, "/none/game.exe", 1)));
            var detector = new Detection.Detector();
            var token = value == null ? "not a token" : Machine.Token(value, DateTime.Now.AddSeconds(ageSeconds));

            var reply = DataProtection.Decrypt(detector.Handshake(token));

            // A refused handshake is answered with a bare number rather than a value and a time.
            Assert.True(int.TryParse(reply, out _));
            Assert.False(detector.HandshakeSuccessful);
            Assert.Equal(HandshakeFailed, detector.SetConfigurationParameters($"TELVIRIX_DB_Loc={store};TELVIRIX_DB_Key={Machine.DbPassword}").ToInt32());
            Assert.Equal(HandshakeFailed, detector.EnableLogger().ToInt32());
            Assert.Equal(HandshakeFailed, detector.DetectGame(201).ToInt32());
            Assert.Equal(HandshakeFailed, detector.ConfirmGameDetection(201).ToInt32());
            Assert.Equal(HandshakeFailed, detector.StartGame(201).ToInt32());
            Assert.Equal(HandshakeFailed, detector.RunExternalExecutable("/bin/true", null).ToInt32());
            Assert.Equal(HandshakeFailed, detector.CreateGameCacheLocation(201, store).ToInt32());
        }
    }
}

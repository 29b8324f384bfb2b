/*
 * Drives WPF_Wii through StandInRemote. Each test installs a fresh WiimoteState, calls
 * startWiiReading, sets readings on that state, sends a report and then checks two things:
 * WPF_Wii's properties and the property names that PropertyChanged collected. Values that flow
 * back to the remote, such as Rumble and the LEDs, are read from the same WiimoteState. The tests
 * expect those values to land there only when a later report is handled.
 */
using System.Collections.Generic;
using WiimoteLib;
using WPF_Wii_Binding_Library;
using Xunit;

namespace WPFWiiBindingLibrary.Tests
{
    // One class, so the tests take turns at the one stand-in remote.
    public class WPF_WiiTests
    {
        /// <summary>
        /// xUnit builds a new instance of this class for each test, so every test gets its own wii,
        /// its own list of names and its own remote state.
        /// </summary>
        private readonly WPF_Wii wii = new WPF_Wii();
        private readonly List<string> changed = new List<string>();
        private readonly WiimoteState remote = new WiimoteState();

        public WPF_WiiTests()
        {
            // StandInRemote.State is static, so swapping in this test's own state keeps readings
            // left by an earlier test out of this one.
            StandInRemote.State = remote;
            wii.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
        }

        private void Report()
        {
            // Clearing first leaves in changed only the names raised while this one report is
            // handled, not those from startWiiReading or an earlier report.
            changed.Clear();
            StandInRemote.SendReport();
        }

        [Fact]
        public void StartingConnectsAndPushesThePlayerOneLEDs()
        {
            wii.startWiiReading();
            Assert.True(wii.ReadWiimote);
            Assert.Contains("ReadWiimote", changed);
            // Starting alone does not touch the remote's LEDs; the test expects player one's LED1
            // to appear only once a report has been handled.
            Assert.False(remote.LEDState.LED1);

            Report();

            Assert.True(remote.LEDState.LED1);
            Assert.False(remote.LEDState.LED2 || remote.LEDState.LED3 || remote.LEDState.LED4);
        }

        [Fact]
        public void AReportsReadingsReachThePropertiesWithNotifications()
        {
            wii.startWiiReading();
            IRSensor[] ir = remote.IRState.IRSensors;
            ir[0].Found = true;
            ir[0].Size = 3;
            ir[0].RawPosition = new Point { X = 200, Y = 100 };
            ir[1].Found = true;
            ir[1].RawPosition = new Point { X = 400, Y = 300 };
            ir[1].Position = new PointF { X = 0.4f, Y = 0.26f };
            remote.IRState.RawMidpoint = new Point { X = 300, Y = 200 };
            remote.IRState.Midpoint = new PointF { X = 0.3f, Y = 0.25f };
            remote.ButtonState.A = true;
            remote.ButtonState.Minus = true;
            remote.AccelState.Values = new Point3F { X = 0.1f, Y = -0.2f, Z = 1f };
            remote.Battery = 87.6f;

            Report();

            Assert.True(wii.IR1Found && wii.IR2Found && wii.MidPointFound);
            Assert.Equal(3, wii.IR1Size);
            Assert.Equal(200, wii.IR1RawPosition.X);
            Assert.Equal(300, wii.IR2RawPosition.Y);
            Assert.Equal(0.26f, wii.IR2Position.Y);
            Assert.Equal(300, wii.MidPointRawPosition.X);
            Assert.Equal(0.25f, wii.MidPointPosition.Y);
            // The expected targets are the midpoint flipped on X: 1023 - 300 = 723 and 1 - 0.3 =
            // 0.7, while multi-point mode is off.
            Assert.Equal(723, wii.TargetRawPosition.X);
            Assert.Equal(0.7, wii.TargetPosition.X, 5);
            Assert.True(wii.IsA_BtnPressed && wii.IsMinus_BtnPressed);
            Assert.False(wii.IsB_BtnPressed);
            Assert.Equal(-0.2f, wii.AccelY);
            // A battery reading of 87.6 is expected to come out as the whole number 88.
            Assert.Equal(88, wii.BatteryLevel);
            foreach (string name in new[] { "IR1Found", "IR1Size", "IR1RawPosition", "IR2Found", "IR2RawPosition",
                "IR2Position", "MidPointRawPosition", "MidPointPosition", "MidPointFound", "TargetPossible",
                "TargetRawPosition", "TargetPosition", "IsA_BtnPressed", "IsMinus_BtnPressed", "AccelX", "AccelY",
                "AccelZ", "BatteryLevel" })
                Assert.Contains(name, changed);
        }

        [Fact]
        public void NewIRPositionsRaiseAllFourAndKeepTheirFractions()
        {
            wii.startWiiReading();
            // This sets positions X = 0.1, 0.2, 0.3 and 0.4 for sensors one to four, which makes
            // IR4Position.X equal to 0.4f.
            for (int i = 0; i < 4; i++)
                remote.IRState.IRSensors[i].Position = new PointF { X = 0.1f * (i + 1), Y = 0.26f };

            Report();

            Assert.Equal(0.26f, wii.IR1Position.Y);
            Assert.Equal(0.4f, wii.IR4Position.X);
            foreach (string name in new[] { "IR1Position", "IR2Position", "IR3Position", "IR4Position" })
                Assert.Contains(name, changed);
        }

        [Fact]
        public void RumbleAndLEDsReachTheRemoteWithTheNextReport()
        {
            wii.startWiiReading();
            Report();
            wii.Rumble = true;
            wii.LED1 = false;
            wii.LED4 = true;
            // Rumble was set after the last report, so the remote must not see it until the next
            // one.
            Assert.False(remote.Rumble);

            Report();

            Assert.True(remote.Rumble);
            Assert.False(remote.LEDState.LED1);
            Assert.True(remote.LEDState.LED4);
        }

        [Fact]
        public void StoppingDisconnectsSoLaterReportsChangeNothing()
        {
            wii.startWiiReading();
            Report();
            wii.stopWiiReading();
            Assert.False(wii.ReadWiimote);
            remote.ButtonState.B = true;

            Report();

            // After stopWiiReading the report finds no attached Wiimote, so neither notifications
            // nor property values change.
            Assert.Empty(changed);
            Assert.False(wii.IsB_BtnPressed);
        }

        [Fact]
        public void MidPointAndTargetNeedTheFirstTwoIRPoints()
        {
            wii.startWiiReading();
            remote.IRState.IRSensors[0].Found = true;
            Report();
            // With only the first point found, neither MidPointFound nor TargetPossible holds;
            // both need sensors one and two.
            Assert.False(wii.MidPointFound || wii.TargetPossible);

            remote.IRState.IRSensors[1].Found = true;
            Report();
            Assert.True(wii.MidPointFound && wii.TargetPossible);

            remote.IRState.IRSensors[0].Found = false;
            Report();
            Assert.False(wii.MidPointFound || wii.TargetPossible);
        }

        [Fact]
        public void MultiPointModeFlipsBothAxesAndIsOffByDefault()
        {
            PointF raw = new PointF { X = 100, Y = 200 };
            PointF normalized = new PointF { X = 0.2f, Y = 0.9f };
            // With multi-point mode off, both converters return their input unchanged.
            Assert.Equal(100, wii.MultiPointRawConverter(raw).X);
            Assert.Equal(0.9f, wii.MultiPointConverter(normalized).Y);

            wii.IsMultiPointMode = true;

            // In multi-point mode the raw converter gives 1023 - 100 = 923 and 767 - 200 = 567.
            // The normalized one gives 1 - 0.2 = 0.8 and 1 - 0.9 = 0.1.
            Assert.Equal(923, wii.MultiPointRawConverter(raw).X);
            Assert.Equal(567, wii.MultiPointRawConverter(raw).Y);
            Assert.Equal(0.8, wii.MultiPointConverter(normalized).X, 5);
            Assert.Equal(0.1, wii.MultiPointConverter(normalized).Y, 5);

            wii.startWiiReading();
            remote.IRState.RawMidpoint = new Point { X = 300, Y = 200 };
            remote.IRState.Midpoint = new PointF { X = 0.3f, Y = 0.25f };
            Report();
            // The expected target now flips back on X to 300 and 0.3, while Y becomes 1 - 0.25 =
            // 0.75.
            Assert.Equal(300, wii.TargetRawPosition.X);
            Assert.Equal(0.3, wii.TargetPosition.X, 5);
            Assert.Equal(0.75, wii.TargetPosition.Y, 5);
        }

        [Fact]
        public void ExtensionsAreReadOnlyWhileConnected()
        {
            wii.startWiiReading();
            remote.NunchukState.C = true;
            remote.NunchukState.Joystick = new PointF { X = 0.5f, Y = -0.5f };
            remote.NunchukState.AccelState.Values = new Point3F { X = 0.3f, Y = 0.6f, Z = 0.9f };
            remote.BalanceBoardState.SensorValuesLb.TopLeft = 40;
            remote.BalanceBoardState.WeightLb = 150;
            Report();
            Assert.False(wii.IsNunchukConnected || wii.IsC_BtnPressed);
            // With ExtensionType still None, neither the Nunchuk readings nor the Balance Board
            // readings are taken in.
            Assert.Equal(0, wii.FitWeight);

            remote.ExtensionType = ExtensionType.Nunchuk;
            Report();
            Assert.True(wii.IsNunchukConnected && wii.IsC_BtnPressed);
            Assert.Equal(-0.5f, wii.JoystickY);
            Assert.Equal(0.9f, wii.NunchukAccelZ);
            Assert.Equal(0, wii.FitWeight);

            remote.ExtensionType = ExtensionType.BalanceBoard;
            remote.NunchukState.C = false;
            Report();
            Assert.False(wii.IsNunchukConnected);
            // Once the extension is a Balance Board, Nunchuk readings stop being read, so
            // IsC_BtnPressed keeps its last value even though the remote's C is now false.
            Assert.True(wii.IsC_BtnPressed);
            Assert.Equal(40, wii.FitTopLeft);
            Assert.Equal(150, wii.FitWeight);
        }

        [Fact]
        public void AnUnchangedReadingRaisesNoNotification()
        {
            wii.startWiiReading();
            remote.IRState.IRSensors[1].Position = new PointF { X = 0.4f, Y = 0.26f };
            remote.ButtonState.Home = true;
            remote.AccelState.Values = new Point3F { X = 0.5f };
            Report();
            Assert.Contains("IsHome_BtnPressed", changed);

            // The same readings sent a second time must raise no notifications at all, since every
            // value is unchanged.
            Report();

            Assert.Empty(changed);
        }
    }
}

// Stand-in for WiimoteLib and for the Wii Remote that it reaches over Bluetooth, neither of which
// can be had here. It holds only the members that WPF_Wii calls. StandInRemote is the one remote:
// whoever drives it sets its State and calls SendReport, which raises WiimoteChanged on the
// Wiimote that Connect() attached to it.
using System;

namespace WiimoteLib
{
    public struct Point
    {
        public int X, Y;
    }

    public struct PointF
    {
        public float X, Y;
    }

    public struct Point3F
    {
        public float X, Y, Z;
    }

    public enum InputReport { IRAccel }

    public enum ExtensionType { None, Nunchuk, BalanceBoard }

    public struct IRSensor
    {
        public bool Found;
        public int Size;
        public Point RawPosition;
        public PointF Position;
    }

    public class IRState
    {
        public IRSensor[] IRSensors = new IRSensor[4];
        public Point RawMidpoint;
        public PointF Midpoint;
    }

    public class ButtonState
    {
        public bool A, B, Up, Down, Left, Right, Home, One, Two, Minus, Plus;
    }

    public class AccelState
    {
        public Point3F Values;
    }

    public class LEDState
    {
        public bool LED1, LED2, LED3, LED4;
    }

    public class NunchukState
    {
        public AccelState AccelState = new AccelState();
        public bool C, Z;
        public PointF Joystick;
    }

    public class BalanceBoardSensors
    {
        public float TopLeft, TopRight, BottomLeft, BottomRight;
    }

    public class BalanceBoardState
    {
        public BalanceBoardSensors SensorValuesLb = new BalanceBoardSensors();
        public float WeightLb;
    }

    public class WiimoteState
    {
        public IRState IRState = new IRState();
        public ButtonState ButtonState = new ButtonState();
        public AccelState AccelState = new AccelState();
        public float Battery;
        public LEDState LEDState = new LEDState();
        public bool Rumble;
        public ExtensionType ExtensionType;
        public NunchukState NunchukState = new NunchukState();
        public BalanceBoardState BalanceBoardState = new BalanceBoardState();
    }

    public class WiimoteChangedEventArgs : EventArgs
    {
        public WiimoteState WiimoteState;

        public WiimoteChangedEventArgs(WiimoteState state)
        {
            WiimoteState = state;
        }
    }

    /// <summary>
    /// The one stand-in remote: its State is what the next report carries.
    /// </summary>
    public static class StandInRemote
    {
        public static WiimoteState State = new WiimoteState();
        internal static Wiimote Attached;

        /// <summary>
        /// Sends State as one report to the connected Wiimote, if any.
        /// </summary>
        public static void SendReport()
        {
            Attached?.Report(State);
        }
    }

    public class Wiimote
    {
        public event EventHandler<WiimoteChangedEventArgs> WiimoteChanged;

        public void Connect()
        {
            StandInRemote.Attached = this;
        }

        public void Disconnect()
        {
            if (StandInRemote.Attached == this)
                StandInRemote.Attached = null;
        }

        // The stand-in remote always reports every reading, so the report type changes nothing.
        public void SetReportType(InputReport type, bool continuous)
        {
        }

        public void SetLEDs(bool led1, bool led2, bool led3, bool led4)
        {
            LEDState leds = StandInRemote.State.LEDState;
            leds.LED1 = led1;
            leds.LED2 = led2;
            leds.LED3 = led3;
            leds.LED4 = led4;
        }

        public void SetRumble(bool on)
        {
            StandInRemote.State.Rumble = on;
        }

        internal void Report(WiimoteState state)
        {
            WiimoteChanged?.Invoke(this, new WiimoteChangedEventArgs(state));
        }
    }
}

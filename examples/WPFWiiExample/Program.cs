using System;
using WiimoteLib;
using WPF_Wii_Binding_Library;

namespace WPFWiiExample
{
    /// <summary>
    /// Joins a WPF_Wii to the stand-in remote of stubs/WiimoteLib, prints every change it raises,
    /// and sends Rumble back to the remote.
    /// </summary>
    class Program
    {
        static void Main()
        {
            WPF_Wii wii = new WPF_Wii();
            wii.PropertyChanged += (sender, e) =>
            {
                object value = typeof(WPF_Wii).GetProperty(e.PropertyName).GetValue(wii);
                if (value is PointF f)
                    value = $"({f.X}, {f.Y})";
                else if (value is Point p)
                    value = $"({p.X}, {p.Y})";
                Console.WriteLine($"  {e.PropertyName} = {value}");
            };

            Console.WriteLine("startWiiReading()");
            wii.startWiiReading();

            // First report: two IR points found, the A button held.
            WiimoteState remote = StandInRemote.State;
            remote.IRState.IRSensors[0].Found = true;
            remote.IRState.IRSensors[0].Position = new PointF { X = 0.25f, Y = 0.5f };
            remote.IRState.IRSensors[1].Found = true;
            remote.IRState.IRSensors[1].Position = new PointF { X = 0.35f, Y = 0.5f };
            remote.IRState.RawMidpoint = new Point { X = 307, Y = 384 };
            remote.IRState.Midpoint = new PointF { X = 0.3f, Y = 0.5f };
            remote.ButtonState.A = true;
            remote.Battery = 80;
            Console.WriteLine("report 1");
            StandInRemote.SendReport();

            // Second report: a Nunchuk connected, its C button held; A let go.
            wii.Rumble = true;
            Console.WriteLine("the remote's rumble before report 2: " + remote.Rumble);
            remote.ButtonState.A = false;
            remote.ExtensionType = ExtensionType.Nunchuk;
            remote.NunchukState.C = true;
            remote.NunchukState.Joystick = new PointF { X = 0.5f, Y = -0.25f };
            Console.WriteLine("report 2");
            StandInRemote.SendReport();
            Console.WriteLine("the remote's rumble after report 2: " + remote.Rumble);

            Console.WriteLine("stopWiiReading()");
            wii.stopWiiReading();
        }
    }
}

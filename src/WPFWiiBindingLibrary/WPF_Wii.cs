/*
 * Keeps a bindable snapshot of one Wiimote. startWiiReading creates and connects the device and
 * hooks WiiControl_WiimoteChanged. On each report that handler copies the four IR sensors,
 * buttons, accelerometer, battery and any Nunchuk or balance board values into properties that
 * raise PropertyChanged only when a value changes, and it derives midpoint flags and an X-mirrored
 * target point, optionally inverted by the multi-point converters. LED1 to LED4 and Rumble flow
 * the other way: the handler pushes them to the device when the reported state differs. The
 * constructor's mutex serializes reports, and stopWiiReading disconnects the device that
 * startWiiReading created.
 */
using System;
using System.ComponentModel;
using System.Threading;
using WiimoteLib;


// Abilities of this dll:
// Reads every part of the Wiimote and save it in the properies like IR1Position or BatteryLevel 

namespace WPF_Wii_Binding_Library
{
    /// <summary>
    /// Every public property follows one pattern: the setter returns at once when the new value
    /// equals the stored one, otherwise it stores the value and calls Notify with the property's
    /// own name, so bindings see one event per actual change and none when a report repeats a
    /// value.
    /// </summary>
    public class WPF_Wii : INotifyPropertyChanged
    {
        /// <summary>
        /// Raises PropertyChanged synchronously on the calling thread; for values set in
        /// WiiControl_WiimoteChanged that is whichever thread delivers the Wiimote report, not
        /// necessarily the UI thread.
        /// </summary>
        protected void Notify(string propName)
        {
            // Reading the event into a local first means a handler removed by another thread
            // between the null check and the call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            // With no subscribers the new value is still stored, just without any event.
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;


        #region AspectRatioCalibrationAttributes
        /// <summary>
        /// Stored only for binding; the target and midpoint points in this class stay in raw
        /// 0..1023 by 0..767 units or normalized 0..1 units, with no scaling to this width or
        /// height.
        /// </summary>
        private double _myCanvasTotalWidth;
        public double CanvasWidth
        {
            get
            {
                return _myCanvasTotalWidth;
            }
            set
            {
                // Exact double comparison: 0.0 and -0.0 count as equal and raise nothing, while
                // NaN never equals itself, so assigning NaN notifies every time; the same holds
                // for every double and float property here.
                if (_myCanvasTotalWidth == value)
                    return;

                _myCanvasTotalWidth = value;
                Notify("CanvasWidth");
            }
        }

        private double _myCanvasTotalHeight;
        public double CanvasHeight
        {
            get
            {
                return _myCanvasTotalHeight;
            }
            set
            {
                if (_myCanvasTotalHeight == value)
                    return;

                _myCanvasTotalHeight = value;
                Notify("CanvasHeight");
            }
        }

        #endregion


        #region SingleTargetAttributes

        /// <summary>
        /// Created in the constructor and held across the whole of WiiControl_WiimoteChanged, so a
        /// second report waits until the first has updated every property; a Mutex has to be
        /// released by the thread that acquired it, which the handler does at its end.
        /// </summary>
        private Mutex mu;

        // Wiimote:
        private Wiimote WiiControl;

        // is the program reading the wiimote
        private bool readWiimote = false;
        /// <summary>
        /// Set to true by startWiiReading once connecting and configuring return, and to false by
        /// stopWiiReading; the constructor checks it to decide whether to start reading.
        /// </summary>
        public bool ReadWiimote
        {
            get
            {
                return readWiimote;
            }
            set
            {
                if (readWiimote == value)
                    return;

                readWiimote = value;
                Notify("ReadWiimote");
            }
        }


        // Attributes of the Target:

        // TargetRawPosition contains the raw values of the target
        // Good for calibration
        private WiimoteLib.Point _myTargetRawPosition; /// ist im Einpunktmodus das Midpoint
        /// <summary>
        /// Written by WiiControl_WiimoteChanged with the raw midpoint mirrored on X (1023 − X),
        /// then passed through MultiPointRawConverter and converted to whole numbers.
        /// </summary>
        public Point TargetRawPosition
        {
            get
            {
                return _myTargetRawPosition;
            }
            set
            {
                // Points are compared coordinate by coordinate, so a report yielding the same X
                // and Y raises nothing even though a new point value was built.
                if (_myTargetRawPosition.X == value.X && _myTargetRawPosition.Y == value.Y)
                    return;

                _myTargetRawPosition = value;
                Notify("TargetRawPosition");
            }
        }

        // TargetPosition contains the values of the target converted to screen size 1023x768
        private PointF _myTargetPosition;

        /// <summary>
        /// Holds the normalized midpoint mirrored on X (1 − X) and passed through
        /// MultiPointConverter, as computed at the end of the IR section of the handler.
        /// </summary>
        public PointF TargetPosition
        {
            get
            {
                return _myTargetPosition;
            }
            set
            {
                if (_myTargetPosition.X == value.X && _myTargetPosition.Y == value.Y)
                    return;

                _myTargetPosition = value;
                Notify("TargetPosition");
            }
        }

        /// <summary>
        /// This property shows wether the target is possible, which is the case when the 1st and the 2nd IR signal are found.
        /// </summary>
        private bool _targetPossible;

        /// <summary>
        /// A boolean property, which shows, wether its possible to detect a target point. It is true when the 1st and the 2nd IR signal are found.
        /// </summary>
        public bool TargetPossible
        {
            // The handler sets this to IR1Found && IR2Found on every report, in step with
            // MidPointFound.
            get
            {
                return _targetPossible;
            }
            set
            {
                if (_targetPossible == value)
                    return;

                _targetPossible = value;
                Notify("TargetPossible");
            }
        }


        /// <summary>
        /// Nothing in this class writes this flag; only outside code changes it, unlike the Found
        /// flags, which follow the sensor.
        /// </summary>
        private bool _isTargetVisible = false;

        /// <summary>
        /// Visibility property vor target
        /// </summary>
        public bool IsTargetVisible
        {
            get
            {
                return _isTargetVisible;
            }
            set
            {
                if (_isTargetVisible == value)
                    return;

                _isTargetVisible = value;
                Notify("IsTargetVisible");
            }
        }

        /// <summary>
        /// Read by MultiPointConverter and MultiPointRawConverter on every report, so a change
        /// takes effect from the next WiimoteChanged event; positions already stored are not
        /// recomputed when it flips.
        /// </summary>
        private bool _isMultiPointMode = false;
        /// <summary>
        /// This property will say, wether the multi point mode is activated. If yes, it will compute the Midpoint additional inverted (turned upside down).
        /// </summary>
        public bool IsMultiPointMode
        {
            get
            {
                return _isMultiPointMode;
            }
            set
            {
                if (_isMultiPointMode == value)
                    return;

                _isMultiPointMode = value;
                Notify("IsMultiPointMode");
            }
        }


        #endregion

        #region IR_Attributes

        // IRSensor Iterator
        #region IR1_Attributes

        private WiimoteLib.Point _myIR1RawPosition;
        /// <summary>
        /// Copied from IRSensors[0].RawPosition on every report, whether or not the sensor found a
        /// source.
        /// </summary>
        public Point IR1RawPosition
        {
            get
            {
                return _myIR1RawPosition;
            }
            set
            {
                if (_myIR1RawPosition.X == value.X && _myIR1RawPosition.Y == value.Y)
                    return;

                _myIR1RawPosition = value;
                Notify("IR1RawPosition");
            }
        }

        /// <summary>
        /// Normalized position of sensor slot 0, stored as reported: unlike MidPointPosition it
        /// never passes through the multi-point inversion.
        /// </summary>
        private PointF _myIR1Position;
        public PointF IR1Position
        {
            get
            {
                return _myIR1Position;
            }
            set
            {
                if (_myIR1Position.X == value.X && _myIR1Position.Y == value.Y)
                    return;

                _myIR1Position = value;
                Notify("IR1Position");
            }
        }

        private bool _myIR1found;

        /// <summary>
        /// Together with IR2Found it decides MidPointFound and TargetPossible in the handler;
        /// IR3Found and IR4Found play no part there.
        /// </summary>
        public bool IR1Found
        {
            get
            {
                return _myIR1found;
            }
            set
            {
                if (_myIR1found == value)
                    return;

                _myIR1found = value;
                Notify("IR1Found");
            }
        }

        private double _myIR1Size;

        /// <summary>
        /// Size value reported for sensor slot 0, copied each report with an exact comparison, so
        /// any change in it raises a notification.
        /// </summary>
        public double IR1Size
        {
            get
            {
                return _myIR1Size;
            }
            set
            {
                if (_myIR1Size == value)
                    return;

                _myIR1Size = value;
                Notify("IR1Size");
            }
        }

        private bool _isIR1Visible = false;

        /// <summary>
        /// Like the other visibility flags, this is never assigned inside the class and stays false
        /// until outside code sets it.
        /// </summary>
        public bool IsIR1Visible
        {
            get
            {
                return _isIR1Visible;
            }
            set
            {
                if (_isIR1Visible == value)
                    return;

                _isIR1Visible = value;
                Notify("IsIR1Visible");
            }
        }

        #endregion

        #region IR2_Attributes
        private WiimoteLib.Point _myIR2RawPosition;
        /// <summary>
        /// Slot 1 of IRSensors; the handler fills the IR2 group in the same order as IR1: Found,
        /// Size, RawPosition, Position.
        /// </summary>
        public WiimoteLib.Point IR2RawPosition
        {
            get
            {
                return _myIR2RawPosition;
            }
            set
            {
                if (_myIR2RawPosition.X == value.X && _myIR2RawPosition.Y == value.Y)
                    return;

                _myIR2RawPosition = value;
                Notify("IR2RawPosition");
            }
        }

        /// <summary>
        /// Normalized position of slot 1, stored without the multi-point inversion, like
        /// IR1Position.
        /// </summary>
        private PointF _myIR2Position;
        public PointF IR2Position
        {
            get
            {
                return _myIR2Position;
            }
            set
            {
                if (_myIR2Position.X == value.X && _myIR2Position.Y == value.Y)
                    return;

                _myIR2Position = value;
                Notify("IR2Position");
            }
        }

        /// <summary>
        /// Second half of the condition IR1Found &amp;&amp; IR2Found behind MidPointFound and
        /// TargetPossible.
        /// </summary>
        private bool _myIR2found;

        /// <summary>
        /// True, if the IR Sensor found the second IR source
        /// </summary>
        public bool IR2Found
        {
            get
            {
                return _myIR2found;
            }
            set
            {
                if (_myIR2found == value)
                    return;

                _myIR2found = value;
                Notify("IR2Found");
            }
        }


        // IR Size (Indicates how far the IR sensor is away)
        private double _myIR2Size;

        public double IR2Size
        {
            get
            {
                return _myIR2Size;
            }
            set
            {
                if (_myIR2Size == value)
                    return;

                _myIR2Size = value;
                Notify("IR2Size");
            }
        }

        //visibility
        private bool _isIR2Visible = false;

        public bool IsIR2Visible
        {
            get
            {
                return _isIR2Visible;
            }
            set
            {
                if (_isIR2Visible == value)
                    return;

                _isIR2Visible = value;
                Notify("IsIR2Visible");
            }
        }

        #endregion

        #region IR_MidPoint_Attributes

        private WiimoteLib.Point _myMidPointRawPosition;
        /// <summary>
        /// Taken unchanged from IRState.RawMidpoint; the handler assigns it before deriving the
        /// target, because TargetRawPosition is computed from this property rather than from the
        /// report.
        /// </summary>
        public WiimoteLib.Point MidPointRawPosition
        {
            get
            {
                return _myMidPointRawPosition;
            }
            set
            {
                if (_myMidPointRawPosition.X == value.X && _myMidPointRawPosition.Y == value.Y)
                    return;

                _myMidPointRawPosition = value;
                Notify("MidPointRawPosition");
            }
        }

        private PointF _myMidPointPosition;
        /// <summary>
        /// In multi-point mode both axes are inverted before storing, e.g. a reported midpoint
        /// (0.2, 0.7) is stored as (0.8, 0.3); otherwise it is stored as reported.
        /// </summary>
        public PointF MidPointPosition
        {
            get
            {
                return _myMidPointPosition;
            }
            set
            {
                if (_myMidPointPosition.X == value.X && _myMidPointPosition.Y == value.Y)
                    return;

                _myMidPointPosition = value;
                Notify("MidPointPosition");
            }
        }

        /// <summary>
        /// Computed by the handler from IR1Found &amp;&amp; IR2Found rather than read from the
        /// report, so it changes only when those two flags do.
        /// </summary>
        private bool _myMidPointFound;

        /// <summary>
        /// True, if the IR Sensor found the MidPoint. 
        /// Only possible to get when both the 1st and the 2nd IR source are found.
        /// </summary>
        public bool MidPointFound
        {
            get
            {
                return _myMidPointFound;
            }
            set
            {
                if (_myMidPointFound == value)
                    return;

                _myMidPointFound = value;
                Notify("MidPointFound");
            }
        }

        /// <summary>
        /// Visibility flags are state for the view; the handler neither reads nor writes any of
        /// them.
        /// </summary>
        private bool _isMidPointVisible = false;

        public bool IsMidPointVisible
        {
            get
            {
                return _isMidPointVisible;
            }
            set
            {
                if (_isMidPointVisible == value)
                    return;

                _isMidPointVisible = value;
                Notify("IsMidPointVisible");
            }
        }

        #endregion


        #region IR3_Attributes

        private WiimoteLib.Point _myIR3RawPosition;
        /// <summary>
        /// Slots 2 and 3 (IR3 and IR4) are copied every report but take no part in the midpoint,
        /// target or Found-flag logic.
        /// </summary>
        public WiimoteLib.Point IR3RawPosition
        {
            get
            {
                return _myIR3RawPosition;
            }
            set
            {
                if (_myIR3RawPosition.X == value.X && _myIR3RawPosition.Y == value.Y)
                    return;

                _myIR3RawPosition = value;
                Notify("IR3RawPosition");
            }
        }

        private PointF _myIR3Position;
        public PointF IR3Position
        {
            get
            {
                return _myIR3Position;
            }
            set
            {
                if (_myIR3Position.X == value.X && _myIR3Position.Y == value.Y)
                    return;

                _myIR3Position = value;
                Notify("IR3Position");
            }
        }

        private bool _myIR3found;

        public bool IR3Found
        {
            get
            {
                return _myIR3found;
            }
            set
            {
                if (_myIR3found == value)
                    return;

                _myIR3found = value;
                Notify("IR3Found");
            }
        }

        private double _myIR3Size;

        public double IR3Size
        {
            get
            {
                return _myIR3Size;
            }
            set
            {
                if (_myIR3Size == value)
                    return;

                _myIR3Size = value;
                Notify("IR3Size");
            }
        }

        private bool _isIR3Visible = false;

        public bool IsIR3Visible
        {
            get
            {
                return _isIR3Visible;
            }
            set
            {
                if (_isIR3Visible == value)
                    return;

                _isIR3Visible = value;
                Notify("IsIR3Visible");
            }
        }

        #endregion

        #region IR4_Attributes

        private WiimoteLib.Point _myIR4RawPosition;
        /// <summary>
        /// Slot 3 of IRSensors, filled last in the IR section of the handler.
        /// </summary>
        public WiimoteLib.Point IR4RawPosition
        {
            get
            {
                return _myIR4RawPosition;
            }
            set
            {
                if (_myIR4RawPosition.X == value.X && _myIR4RawPosition.Y == value.Y)
                    return;

                _myIR4RawPosition = value;
                Notify("IR4RawPosition");
            }
        }

        private PointF _myIR4Position;
        public PointF IR4Position
        {
            get
            {
                return _myIR4Position;
            }
            set
            {
                if (_myIR4Position.X == value.X && _myIR4Position.Y == value.Y)
                    return;

                _myIR4Position = value;
                Notify("IR4Position");
            }
        }

        private bool _myIR4found;

        public bool IR4Found
        {
            get
            {
                return _myIR4found;
            }
            set
            {
                if (_myIR4found == value)
                    return;
                
                _myIR4found = value;
                Notify("IR4Found");
            }
        }

        private double _myIR4Size;

        public double IR4Size
        {
            get
            {
                return _myIR4Size;
            }
            set
            {
                if (_myIR4Size == value)
                    return;

                _myIR4Size = value;
                Notify("IR4Size");
            }
        }

        private bool _isIR4Visible = false;

        public bool IsIR4Visible
        {
            get
            {
                return _isIR4Visible;
            }
            set
            {
                if (_isIR4Visible == value)
                    return;

                _isIR4Visible = value;
                Notify("IsIR4Visible");
            }
        }

        #endregion

        #endregion

        #region ButtonAttributes

        // IsButtonPressed Iterator

        #region A_Button
        // A_Button Pressed Attributes
        private bool _isA_BtnPressed;
        /// <summary>
        /// Each button flag mirrors the matching ws.ButtonState field on every report; because of
        /// the change check, PropertyChanged fires only on the press and on the release, not while
        /// a button is held.
        /// </summary>
        public bool IsA_BtnPressed
        {
            get
            {
                return _isA_BtnPressed;
            }
            set
            {
                if (_isA_BtnPressed == value)
                    return;

                _isA_BtnPressed = value;
                Notify("IsA_BtnPressed");
            }
        }
        #endregion

        #region B_Button
        // B_Button Pressed Attributes
        private bool _isB_BtnPressed;
        public bool IsB_BtnPressed
        {
            get
            {
                return _isB_BtnPressed;
            }
            set
            {
                if (_isB_BtnPressed == value)
                    return;

                _isB_BtnPressed = value;
                Notify("IsB_BtnPressed");
            }
        }
        #endregion

        #region Down_Btn
        // Down_Button Pressed Attributes
        private bool _isDown_BtnPressed;
        public bool IsDown_BtnPressed
        {
            get
            {
                return _isDown_BtnPressed;
            }
            set
            {
                if (_isDown_BtnPressed == value)
                    return;

                _isDown_BtnPressed = value;
                Notify("IsDown_BtnPressed");
            }
        }

        #endregion

        #region Up_Btn
        // Up_Button Pressed Attributes
        private bool _isUp_BtnPressed;
        public bool IsUp_BtnPressed
        {
            get
            {
                return _isUp_BtnPressed;
            }
            set
            {
                if (_isUp_BtnPressed == value)
                    return;

                _isUp_BtnPressed = value;
                Notify("IsUp_BtnPressed");
            }
        }
        #endregion

        #region Left_Btn
        // Left_Button Pressed Attributes
        private bool _isLeft_BtnPressed;
        public bool IsLeft_BtnPressed
        {
            get
            {
                return _isLeft_BtnPressed;
            }
            set
            {
                if (_isLeft_BtnPressed == value)
                    return;

                _isLeft_BtnPressed = value;
                Notify("IsLeft_BtnPressed");
            }
        }
        #endregion

        #region Right_Btn
        // Right_Button Pressed Attributes
        private bool _isRight_BtnPressed;
        public bool IsRight_BtnPressed
        {
            get
            {
                return _isRight_BtnPressed;
            }
            set
            {
                if (_isRight_BtnPressed == value)
                    return;

                _isRight_BtnPressed = value;
                Notify("IsRight_BtnPressed");
            }
        }
        #endregion

        #region Home_Btn
        // Home_Button Pressed Attributes
        private bool _isHome_BtnPressed;
        /// <summary>
        /// Like every button flag it changes only inside the handler, so between reports, and once
        /// reports stop coming, it keeps the last reported state.
        /// </summary>
        public bool IsHome_BtnPressed
        {
            get
            {
                return _isHome_BtnPressed;
            }
            set
            {
                if (_isHome_BtnPressed == value)
                    return;

                _isHome_BtnPressed = value;
                Notify("IsHome_BtnPressed");
            }
        }
        #endregion

        #region One_Btn
        // One_Button Pressed Attributes
        private bool _isOne_BtnPressed;
        public bool IsOne_BtnPressed
        {
            get
            {
                return _isOne_BtnPressed;
            }
            set
            {
                if (_isOne_BtnPressed == value)
                    return;

                _isOne_BtnPressed = value;
                Notify("IsOne_BtnPressed");
            }
        }
        #endregion

        #region Two_Btn
        // Two_Button Pressed Attributes
        private bool _isTwo_BtnPressed;
        public bool IsTwo_BtnPressed
        {
            get
            {
                return _isTwo_BtnPressed;
            }
            set
            {
                if (_isTwo_BtnPressed == value)
                    return;

                _isTwo_BtnPressed = value;
                Notify("IsTwo_BtnPressed");
            }
        }
        #endregion

        #region Minus_Btn
        // Minus_Button Pressed Attributes
        private bool _isMinus_BtnPressed;
        public bool IsMinus_BtnPressed
        {
            get
            {
                return _isMinus_BtnPressed;
            }
            set
            {
                if (_isMinus_BtnPressed == value)
                    return;

                _isMinus_BtnPressed = value;
                Notify("IsMinus_BtnPressed");
            }
        }
        #endregion

        #region Plus_Btn
        // Plus_Button Pressed Attributes
        private bool _isPlus_BtnPressed;
        public bool IsPlus_BtnPressed
        {
            get
            {
                return _isPlus_BtnPressed;
            }
            set
            {
                if (_isPlus_BtnPressed == value)
                    return;

                _isPlus_BtnPressed = value;
                Notify("IsPlus_BtnPressed");
            }
        }
        #endregion

        #endregion

        #region MiscellaneousAttributes
        // Accelerometer:
        private float _myAccelX;
        /// <summary>
        /// Accelerometer values are copied each report with an exact float comparison, so even the
        /// smallest change in the reading raises a notification.
        /// </summary>
        public float AccelX
        {
            get
            {
                return _myAccelX;
            }
            set
            {
                if (_myAccelX == value)
                    return;

                _myAccelX = value;
                Notify("AccelX");
            }
        }

        private float _myAccelY;
        public float AccelY
        {
            get
            {
                return _myAccelY;
            }
            set
            {
                if (_myAccelY == value)
                    return;

                _myAccelY = value;
                Notify("AccelY");
            }
        }

        private float _myAccelZ;
        public float AccelZ
        {
            get
            {
                return _myAccelZ;
            }
            set
            {
                if (_myAccelZ == value)
                    return;

                _myAccelZ = value;
                Notify("AccelZ");
            }
        }

        // LED1
        private bool _LED1;
        /// <summary>
        /// Unlike the sensor properties, LED1 to LED4 are the wanted state: the handler compares
        /// them with ws.LEDState and calls SetLEDs with these four values when any differs, so
        /// setting one reaches the device on the next report.
        /// </summary>
        public bool LED1
        {
            get
            {
                return _LED1;
            }
            set
            {
                if (_LED1 == value)
                    return;

                _LED1 = value;
                Notify("LED1");
            }
        }

        // LED2
        private bool _LED2;
        public bool LED2
        {
            get
            {
                return _LED2;
            }
            set
            {
                if (_LED2 == value)
                    return;

                _LED2 = value;
                Notify("LED2");
            }
        }

        // LED3
        private bool _LED3;
        public bool LED3
        {
            get
            {
                return _LED3;
            }
            set
            {
                if (_LED3 == value)
                    return;

                _LED3 = value;
                Notify("LED3");
            }
        }

        // LED4
        private bool _LED4;
        public bool LED4
        {
            get
            {
                return _LED4;
            }
            set
            {
                if (_LED4 == value)
                    return;

                _LED4 = value;
                Notify("LED4");
            }
        }

        // Rumble
        private bool _Rumble;
        /// <summary>
        /// Also wanted state: when the report's Rumble differs from this value the handler calls
        /// SetRumble with it, so setting true starts rumbling on the next report and false stops
        /// it.
        /// </summary>
        public bool Rumble
        {
            get
            {
                return _Rumble;
            }
            set
            {
                if (_Rumble == value)
                    return;

                _Rumble = value;
                Notify("Rumble");
            }
        }
        #endregion

        // Battery:
        private int _myBatteryLevel;

        /// <summary>
        /// The handler fills this with Convert.ToInt16 of ws.Battery, which rounds a fractional
        /// reading to the nearest whole number with halves going to the even neighbour, e.g. 42.5
        /// gives 42.
        /// </summary>
        public int BatteryLevel
        {
            get
            {
                return _myBatteryLevel;
            }
            set
            {
                if (_myBatteryLevel == value)
                    return;

                _myBatteryLevel = value;
                Notify("BatteryLevel");
            }
        }


        #region NunchukAttributes


        //****NUNCHUK***

        // is Nunchuk connected:
        private bool _isNunchukConnected = false;
        /// <summary>
        /// The handler sets this by comparing the text form of ws.ExtensionType with "Nunchuk", so
        /// it is false for a balance board or for no extension.
        /// </summary>
        public bool IsNunchukConnected
        {
            get
            {
                return _isNunchukConnected;
            }
            set
            {
                if (_isNunchukConnected == value)
                    return;

                _isNunchukConnected = value;
                Notify("IsNunchukConnected");
            }
        }


        //Nunchuk Buttons


        // C_Button Pressed Attributes
        private bool _isC_BtnPressed;
        /// <summary>
        /// Nunchuk buttons are updated only while the report's ExtensionType is Nunchuk; once
        /// another or no extension is reported they keep their last values even though
        /// IsNunchukConnected turns false.
        /// </summary>
        public bool IsC_BtnPressed
        {
            get
            {
                return _isC_BtnPressed;
            }
            set
            {
                if (_isC_BtnPressed == value)
                    return;

                _isC_BtnPressed = value;
                Notify("IsC_BtnPressed");
            }
        }

        // Z_Button Pressed Attributes
        private bool _isZ_BtnPressed;
        public bool IsZ_BtnPressed
        {
            get
            {
                return _isZ_BtnPressed;
            }
            set
            {
                if (_isZ_BtnPressed == value)
                    return;

                _isZ_BtnPressed = value;
                Notify("IsZ_BtnPressed");
            }
        }


        // Nunchuk other indicators

        // joystick X and Y position
        private float _myJoystickX;
        /// <summary>
        /// Joystick position copied from NunchukState.Joystick, again only while a Nunchuk is the
        /// reported extension.
        /// </summary>
        public float JoystickX
        {
            get
            {
                return _myJoystickX;
            }
            set
            {
                if (_myJoystickX == value)
                    return;

                _myJoystickX = value;
                Notify("JoystickX");
            }
        }

        private float _myJoystickY;
        public float JoystickY
        {
            get
            {
                return _myJoystickY;
            }
            set
            {
                if (_myJoystickY == value)
                    return;

                _myJoystickY = value;
                Notify("JoystickY");
            }
        }

        // Nunchuk Accelerometer:
        private float _myNunchukAccelX;
        /// <summary>
        /// Nunchuk accelerometer values, held like the other Nunchuk fields when no Nunchuk is
        /// reported.
        /// </summary>
        public float NunchukAccelX
        {
            get
            {
                return _myNunchukAccelX;
            }
            set
            {
                if (_myNunchukAccelX == value)
                    return;

                _myNunchukAccelX = value;
                Notify("NunchukAccelX");
            }
        }

        private float _myNunchukAccelY;
        public float NunchukAccelY
        {
            get
            {
                return _myNunchukAccelY;
            }
            set
            {
                if (_myNunchukAccelY == value)
                    return;

                _myNunchukAccelY = value;
                Notify("NunchukAccelY");
            }
        }

        private float _myNunchukAccelZ;
        public float NunchukAccelZ
        {
            get
            {
                return _myNunchukAccelZ;
            }
            set
            {
                if (_myNunchukAccelZ == value)
                    return;

                _myNunchukAccelZ = value;
                Notify("NunchukAccelZ");
            }
        }

        #endregion


        #region BalanceBoardAttributes
        // FitTopLeft Attribute
        private float _fitTopLeft;
        /// <summary>
        /// Balance board values from SensorValuesLb are written only when the report's
        /// ExtensionType is BalanceBoard; otherwise they keep their last values.
        /// </summary>
        public float FitTopLeft
        {
            get
            {
                return _fitTopLeft;
            }
            set
            {
                if (_fitTopLeft == value)
                    return;

                _fitTopLeft = value;
                Notify("FitTopLeft");
            }
        }

        // FitTopRight Attribute
        private float _fitTopRight;
        public float FitTopRight
        {
            get
            {
                return _fitTopRight;
            }
            set
            {
                if (_fitTopRight == value)
                    return;

                _fitTopRight = value;
                Notify("FitTopRight");
            }
        }

        // FitBottomLeft Attribute
        private float _fitBottomLeft;
        public float FitBottomLeft
        {
            get
            {
                return _fitBottomLeft;
            }
            set
            {
                if (_fitBottomLeft == value)
                    return;

                _fitBottomLeft = value;
                Notify("FitBottomLeft");
            }
        }

        // FitBottomRight Attribute
        private float _fitBottomRight;
        public float FitBottomRight
        {
            get
            {
                return _fitBottomRight;
            }
            set
            {
                if (_fitBottomRight == value)
                    return;

                _fitBottomRight = value;
                Notify("FitBottomRight");
            }
        }

        // FitWeight Attribute
        private float _fitWeight;
        /// <summary>
        /// Total weight from WeightLb, updated in the same branch as the four corner readings.
        /// </summary>
        public float FitWeight
        {
            get
            {
                return _fitWeight;
            }
            set
            {
                if (_fitWeight == value)
                    return;

                _fitWeight = value;
                Notify("FitWeight");
            }
        }
        #endregion

        #region public_Functions

        /// <summary>
        /// Runs for each WiimoteChanged report: under the mutex it copies IR data, derives the
        /// midpoint flags and target points, copies buttons, accelerometer and battery, pushes the
        /// LED and Rumble properties to the device when they differ, and copies extension values.
        /// Every assignment goes through a property setter, so each changed value raises its own
        /// PropertyChanged before the mutex is released.
        /// </summary>
        void WiiControl_WiimoteChanged(object sender, WiimoteChangedEventArgs e)
        {
            // Lock of code:
            mu.WaitOne();
            // Read out the new wiimote state:
            WiimoteState ws = e.WiimoteState;

            #region IRReadIns

            // IR Sensor Readings:
            this.IR1Found = ws.IRState.IRSensors[0].Found;
            this.IR1Size = ws.IRState.IRSensors[0].Size;
            this.IR1RawPosition = ws.IRState.IRSensors[0].RawPosition;
            this.IR1Position = ws.IRState.IRSensors[0].Position;
    
            // Slot 1 follows the same order, so a binding on IR2Found is notified before the
            // positions of the same report.
            this.IR2Found = ws.IRState.IRSensors[1].Found;
            this.IR2Size = ws.IRState.IRSensors[1].Size;
            this.IR2RawPosition = ws.IRState.IRSensors[1].RawPosition;
            this.IR2Position = ws.IRState.IRSensors[1].Position;

            // Slots 2 and 3 are stored the same way but feed nothing else in this handler.
            this.IR3Found = ws.IRState.IRSensors[2].Found;
            this.IR3Size = ws.IRState.IRSensors[2].Size;
            this.IR3RawPosition = ws.IRState.IRSensors[2].RawPosition;
            this.IR3Position = ws.IRState.IRSensors[2].Position;

            this.IR4Found = ws.IRState.IRSensors[3].Found;
            this.IR4Size = ws.IRState.IRSensors[3].Size;
            this.IR4RawPosition = ws.IRState.IRSensors[3].RawPosition;
            this.IR4Position = ws.IRState.IRSensors[3].Position;

            // MidPoint:
            MidPointRawPosition = ws.IRState.RawMidpoint;
            // The normalized midpoint goes through MultiPointConverter while the raw midpoint
            // above is stored untouched, so in multi-point mode the two describe opposite sides of
            // the range.
            MidPointPosition = MultiPointConverter(ws.IRState.Midpoint);
            
            // Both flags are derived rather than reported and need the first two sensor slots,
            // e.g. IR1Found true with IR2Found false gives false for both.
            if (IR1Found && IR2Found)
            {
                MidPointFound = true;
                TargetPossible = true;
            }
            else
            {
                MidPointFound = false;
                TargetPossible = false;
            }

            // Target Position:
            WiimoteLib.PointF mirroredRawMidpoint = new WiimoteLib.PointF();

            // Mirrors the raw midpoint on X inside 0..1023, e.g. X 300 becomes 723, while Y is
            // kept; the property read here was set from this same report just above.
            mirroredRawMidpoint.X = 1023 - MidPointRawPosition.X;
            mirroredRawMidpoint.Y = MidPointRawPosition.Y;

            // convert it:
            mirroredRawMidpoint = MultiPointRawConverter(mirroredRawMidpoint);

            // save it:
            WiimoteLib.Point targetRawPosition = new WiimoteLib.Point();
            // The converter call above flips X back and Y within 0..767 in multi-point mode, so
            // raw midpoint (300, 200) ends as (300, 567), and without the mode as (723, 200). All
            // values come from integer arithmetic, so the Int32 conversion loses nothing.
            targetRawPosition.X = Convert.ToInt32(mirroredRawMidpoint.X);
            targetRawPosition.Y = Convert.ToInt32(mirroredRawMidpoint.Y);
            // Assigned as a whole point so the setter compares both coordinates and notifies at
            // most once.
            TargetRawPosition = targetRawPosition;

            /// with canvas size 1023x768
            WiimoteLib.PointF mirroredMidpoint = new WiimoteLib.PointF();

            // Same X mirroring in the normalized 0..1 range, e.g. 0.3 becomes 0.7, from the
            // unconverted midpoint like the raw target.
            mirroredMidpoint.X = 1 - ws.IRState.Midpoint.X;
            mirroredMidpoint.Y = ws.IRState.Midpoint.Y;

            // Normalized counterpart of the raw target: midpoint (0.3, 0.4) gives (0.7, 0.4), or
            // (0.3, 0.6) in multi-point mode since MultiPointConverter inverts both axes again.
            TargetPosition = MultiPointConverter(mirroredMidpoint);
            #endregion

            #region ButtonReadIns

            // Button Readins:
            // A-Button:
            this.IsA_BtnPressed = ws.ButtonState.A;
            // B-Button:
            this.IsB_BtnPressed = ws.ButtonState.B;
            // Down-Button:
            this.IsDown_BtnPressed = ws.ButtonState.Down;
            // Left-Button:
            this.IsLeft_BtnPressed = ws.ButtonState.Left;
            // Home-Button:
            this.IsHome_BtnPressed = ws.ButtonState.Home;
            // One-Button:
            this.IsOne_BtnPressed = ws.ButtonState.One;
            // Right-Button:
            this.IsRight_BtnPressed = ws.ButtonState.Right;
            // Two-Button:
            this.IsTwo_BtnPressed = ws.ButtonState.Two;
            // Up-Button:
            this.IsUp_BtnPressed = ws.ButtonState.Up;
            // Minus-Button:
            this.IsMinus_BtnPressed = ws.ButtonState.Minus;
            // Plus-Button:
            this.IsPlus_BtnPressed = ws.ButtonState.Plus;

            #endregion

            #region IndicatorReadIns


            // Accelerator Read-outs
            this.AccelX = ws.AccelState.Values.X;
            this.AccelY = ws.AccelState.Values.Y;
            this.AccelZ = ws.AccelState.Values.Z;

            // Battery Read-Out:
            BatteryLevel = Convert.ToInt16(ws.Battery);

            // LED Read-Outs:
            if (LED1 != ws.LEDState.LED1 || LED2 != ws.LEDState.LED2 || LED3 != ws.LEDState.LED3 || LED4 != ws.LEDState.LED4)
            {
                // Any difference between the LED properties and the reported LEDs is pushed to the
                // device, so an LED change made on the device by other means is overwritten on the
                // next report; the call runs while the mutex is held.
                WiiControl.SetLEDs(LED1, LED2, LED3, LED4);
            }

            // Same pattern for rumble: the property value wins over the reported state.
            if (ws.Rumble != Rumble)
            {
                WiiControl.SetRumble(Rumble);
            }

            // ExtensionType is compared through its string form, so only the Nunchuk value sets
            // the flag; any other extension, or none, clears it.
            if (Convert.ToString(ws.ExtensionType) == "Nunchuk")
            {
                IsNunchukConnected = true;
            }
            else
            {
                IsNunchukConnected = false;
            }
            #endregion

            #region ExtIndReadIns
            // Extension values are copied only for the extension the report names; the other group
            // keeps its previous values.
            switch (ws.ExtensionType)
            {
                case ExtensionType.Nunchuk:
                    // Nunchuk accelerometer, buttons and joystick are copied only in this branch.
                    this.NunchukAccelX = ws.NunchukState.AccelState.Values.X;
                    this.NunchukAccelY = ws.NunchukState.AccelState.Values.Y;
                    this.NunchukAccelZ = ws.NunchukState.AccelState.Values.Z;

                    this.IsC_BtnPressed = ws.NunchukState.C;
                    this.IsZ_BtnPressed = ws.NunchukState.Z;

                    this.JoystickX = ws.NunchukState.Joystick.X;
                    this.JoystickY = ws.NunchukState.Joystick.Y;
                    break;
                case ExtensionType.BalanceBoard:

                    // Balance board corner readings and total weight, all from the ...Lb members
                    // of BalanceBoardState.
                    this.FitTopLeft = ws.BalanceBoardState.SensorValuesLb.TopLeft;
                    this.FitTopRight = ws.BalanceBoardState.SensorValuesLb.TopRight;
                    this.FitBottomLeft = ws.BalanceBoardState.SensorValuesLb.BottomLeft;
                    this.FitBottomRight = ws.BalanceBoardState.SensorValuesLb.BottomRight;
                    this.FitWeight = ws.BalanceBoardState.WeightLb;

                    break;
                
                // Any other extension type, or none, leaves all extension properties unchanged.
                default:

                    break;
            }
            #endregion

            // Releases the mutex taken at the start of the handler, letting the next report in.
            mu.ReleaseMutex();
        }

        /// <summary>
        /// Sets the Variables in this class, so the LEDs will be aligned the right way
        /// </summary>
        public void AlignLEDs()
        {
            // Only the first LED is wanted on; nothing is sent here, the handler's LED comparison
            // pushes this pattern to the device on the next report.
            LED1 = true;
            LED2 = false;
            LED3 = false;
            LED4 = false;
        }

        #endregion

        /// <summary>
        /// In multi-point mode reflects a raw point through both axes inside 0..1023 by 0..767,
        /// e.g. (200, 100) becomes (823, 667); otherwise it returns the point as given. Applying it
        /// twice gives back the original point.
        /// </summary>
        public PointF MultiPointRawConverter(PointF InitialPos)
        {
            if (IsMultiPointMode)
            {
                // Convert the point
                InitialPos.X = 1023 - InitialPos.X;
                InitialPos.Y = 767 - InitialPos.Y;
            }
            return InitialPos;
        }


        /// <summary>
        /// Normalized version of the same flip: in multi-point mode (0.2, 0.9) becomes (0.8, 0.1);
        /// with the mode off the point passes through unchanged.
        /// </summary>
        public PointF MultiPointConverter(PointF InitialPos)
        {
            if (IsMultiPointMode)
            {
                // Convert the point
                InitialPos.X = 1 - InitialPos.X;
                InitialPos.Y = 1 - InitialPos.Y;
            }
            return InitialPos;
        }


        /// <summary>
        /// Builds a new Wiimote, hooks the report handler, connects and asks for IR plus
        /// accelerometer reports, then sets the LED pattern and ReadWiimote. If Connect or
        /// SetReportType throws, the later steps do not run and ReadWiimote keeps its old value.
        /// </summary>
        public void startWiiReading()
        {
            // reset Wiimote:
            WiiControl = new Wiimote();
            WiiControl = new Wiimote();
            // The handler is attached before Connect and SetReportType so it is in place before
            // any report can arrive; it relies on mu, which the constructor creates.
            WiiControl.WiimoteChanged += new EventHandler<WiimoteChangedEventArgs>(WiiControl_WiimoteChanged);

            // Connect to the Wii Bluetooth unit (built-in Windows Dialog):
            WiiControl.Connect();

            // Attempt to set the report type to read out all sensors:
            WiiControl.SetReportType(InputReport.IRAccel, true);

            // Only changes the LED properties; the device LEDs follow once the first report shows
            // a difference.
            this.AlignLEDs();

            // Set last, so it turns true only after connecting and configuring have returned.
            this.ReadWiimote = true;
        }

        /// <summary>
        /// Stops the ability to read out the wiimote and disconnects the device
        /// </summary>
        public void stopWiiReading()
        {
            // Uses the Wiimote created by startWiiReading, so start must have run first.
            WiiControl.Disconnect();
            // ReadWiimote turns false only after Disconnect returns.
            this.ReadWiimote = false;
        }

        public WPF_Wii()
        {
            // Created before anything else, since WiiControl_WiimoteChanged waits on it for every
            // report.
            mu = new Mutex();

            // Reading starts here only if ReadWiimote is already true; otherwise a caller starts
            // it with startWiiReading.
            if (ReadWiimote)
            {
                this.startWiiReading();

            }

        }
    }
}

/*
 * Reads one ignition timing from the device's ROM: its start-vacuum RPM, its maximum RPM and two
 * curves of points. It sends one read command at a time and parses each hex answer. ReadCurve
 * resets the chosen definition and sends the first command. OnCharacterReceivedEvent then works as
 * a state machine driven by mReadingStartVacuumRPM, mReadingMaxRPM and mReadingPoints. For each
 * command it waits for the echo and a space-terminated answer, stores the value and sends the next
 * command. The advance curve is read first, then the vacuum curve; after that the timing is
 * validated and IgnitionTimingReadEvent is raised. The two definitions are built once and refilled
 * on every read.
 */
using System;
using System.Collections.Generic;
using _123Connection;

namespace _pelmeRio.Tune
{
    public class CurveReaderWriter
    {
        //the OFFSET_ROM_CURVEx locations are relative to the beginning of the ignition timing block in the ROM;
        public static int OFFSET_ROM_CURVE1 = 0;
        /// <summary>
        /// Timing 2 starts 16 ROM locations after timing 1. Each timing uses its base for the
        /// advance curve, base + 1 for the two RPM fields and base + 2 for the vacuum curve.
        /// </summary>
        public static int OFFSET_ROM_CURVE2 = 16;

        #region Fields

        DeviceConnection mDeviceConnection;
        /// <summary>
        /// Built once in the constructor and reused. ReadCurve clears their points instead of
        /// creating new objects, so a caller holding a definition sees it refilled.
        /// </summary>
        List<IgnitionTiming> mIgnitionTimingDefinitions = new List<IgnitionTiming>();
        /// <summary>
        /// Holds only the timing being read; cleared at every ReadCurve.
        /// </summary>
        List<IgnitionTiming> mIgnitionTimings = new List<IgnitionTiming>();

        int mRequestCurveID;
        String mReceivedData = "";
        IgnitionTiming mReadIgnitionTiming;
        /// <summary>
        /// Command last sent, used to find its echo in the incoming text.
        /// </summary>
        String mCurrentCommand = "";
        /// <summary>
        /// Incoming text with the echo removed; the answer is the text before its first space.
        /// </summary>
        String mCurrentData = "";
        bool mReadingMaxRPM;
        bool mReadingStartVacuumRPM;
        bool mReadingPoints;
        Curve mReadCurve;
        /// <summary>
        /// Counts finished curves: 1 after the advance curve and 2 after the vacuum curve, which
        /// ends the read.
        /// </summary>
        int mNrCurvesRead = 0;
        CurvePoint mReadPoint;
        /// <summary>
        /// ROM field index of the next value. Even indices hold RPM or vacuum, odd ones hold
        /// degrees.
        /// </summary>
        int mReadPointIndex;
        bool mReceivedCommandEcho;
        #endregion
        #region Events
        public delegate void IgnitionTimingRead(IgnitionTiming pIgnitionTiming);
        public event IgnitionTimingRead IgnitionTimingReadEvent;

        public delegate void IgnitionTimingReadingFailed();
        public event IgnitionTimingReadingFailed IgnitionTimingReadingFailedEvent;
        #endregion
        #region Constructors
        public CurveReaderWriter(DeviceConnection pDeviceConnection)
        {
            mDeviceConnection = pDeviceConnection;
            InitCurves();
        }
        #endregion
        #region Properties
        public List<IgnitionTiming> IgnitionTimingDefinitions
        {
            get { return mIgnitionTimingDefinitions; }
        }
        #endregion
        #region Instance Methods
        private void InitCurves()
        {
            this.IgnitionTimingDefinitions.Clear();

            Curve lIgnitionAdvanceCurve1 = new Curve(CurveType.ADVANCE, OFFSET_ROM_CURVE1, 2);
            Curve lIgnitionVacuumCurve1 = new Curve(CurveType.VACUUM, OFFSET_ROM_CURVE1 +
                2, 2);

            Curve lIgnitionAdvanceCurve2 = new Curve(CurveType.ADVANCE, OFFSET_ROM_CURVE2, 2);
            Curve lIgnitionVacuumCurve2 = new Curve(CurveType.VACUUM, OFFSET_ROM_CURVE2 +
                2, 2);

            // Id 1 is stored at list index 0 and id 2 at index 1, which ReadCurve relies on.
            IgnitionTiming lIgnitionTiming1 = new IgnitionTiming(1, OFFSET_ROM_CURVE1, lIgnitionAdvanceCurve1, lIgnitionVacuumCurve1);
            IgnitionTiming lIgnitionTiming2 = new IgnitionTiming(2, OFFSET_ROM_CURVE2, lIgnitionAdvanceCurve2, lIgnitionVacuumCurve2);

            this.IgnitionTimingDefinitions.Add(lIgnitionTiming1);
            this.IgnitionTimingDefinitions.Add(lIgnitionTiming2);
        }

        /// <summary>
        /// If read fails, event IgnitionTimingReadingFailed will trigger.
        /// </summary>
        /// <param name="pId"></param>
        public void ReadCurve(int pId)
        {
            // empty list - only messes up stuff if we read multiple times
            this.mIgnitionTimings.Clear();

            mRequestCurveID = pId;

            // The handler stays subscribed until the read finishes, the point stage fails, or
            // CancelReading is called.
            this.mDeviceConnection.CharacterReceivedEvent += new _123Connection.DeviceConnection.CharacterReceived(OnCharacterReceivedEvent);

            IgnitionTiming lIgnitionTiming = null;
            // Only ids 1 and 2 select a timing. With any other id mReadIgnitionTiming stays null,
            // and building the first command throws.
            if (mRequestCurveID == 1)
            {
                lIgnitionTiming = this.mIgnitionTimingDefinitions[0];
                lIgnitionTiming.AdvanceCurve.Points.Clear();
                lIgnitionTiming.VacuumCurve.Points.Clear();
                this.mIgnitionTimings.Add(lIgnitionTiming);
            }

            if (mRequestCurveID == 2)
            {
                lIgnitionTiming = this.mIgnitionTimingDefinitions[1];
                lIgnitionTiming.AdvanceCurve.Points.Clear();
                lIgnitionTiming.VacuumCurve.Points.Clear();
                this.mIgnitionTimings.Add(lIgnitionTiming);
            }
            mReadIgnitionTiming = lIgnitionTiming;

            // Resetting the echo flag and the buffers discards text left over from an earlier,
            // unfinished read.
            mReceivedCommandEcho = false;
            this.mReceivedData = "";
            this.mCurrentCommand = "";
            this.mCurrentData = "";

            this.mNrCurvesRead = 0;
            this.mReadingStartVacuumRPM = true;
            // The first request is field 14 at base + 1, the start-vacuum RPM; for timing 1 this
            // sends "01E@" followed by a newline.
            this.mCurrentCommand = GetReadCommand(this.mReadIgnitionTiming.OffsetROM + 1, 14);
            this.mDeviceConnection.Write(this.mCurrentCommand + "\n");
        }

        public void CancelReading()
        {
            // Only unhooks the handler; values already stored in the timing are left in place.
            mDeviceConnection.CharacterReceivedEvent -= new _123Connection.DeviceConnection.CharacterReceived(OnCharacterReceivedEvent);
        }
        #endregion
        #region Event Handlers
        void OnCharacterReceivedEvent(string pChar)
        {
            mReceivedData += pChar;

            // Checked on every character. Once the echo is in the buffer, mCurrentData is rebuilt
            // from the whole buffer each time, so it grows as the answer arrives.
            if (this.mReceivedData.Contains(this.mCurrentCommand))
            {
                this.mReceivedCommandEcho = true;
                // Removing the echoed command leaves only the answer, e.g. "123@" echoed with
                // "1A " gives "1A ".
                mCurrentData = this.mReceivedData.Replace(this.mCurrentCommand, "");
            }

            if (this.mReceivedCommandEcho)
            {
                if (this.mReadingStartVacuumRPM)
                {
                    // The answer is complete at the first space.
                    if (mCurrentData.Contains(" "))
                    {
                        mReceivedCommandEcho = false;
                        String lAnswer = this.mCurrentData.Substring(0, this.mCurrentData.IndexOf(' '));
                        int lNrValue = 0;
                        try
                        {
                            // Answers are hex, and an unparsable answer leaves 0 instead of
                            // failing. E.g. "A0" is 160, giving 160 × 50 = 8000 rpm.
                            lNrValue = Convert.ToInt32(lAnswer, 16);
                        }
                        catch (FormatException)
                        {
                        }
                        mReadIgnitionTiming.StartVacuumRPM = lNrValue * 50;
                        mReadingStartVacuumRPM = false;
                        // Clearing the buffers before the next command makes the next echo search
                        // start from an empty buffer.
                        mReceivedData = "";
                        mCurrentCommand = "";
                        mCurrentData = "";
                        mReadingMaxRPM = true;
                        // Field 15 at base + 1 holds the maximum RPM, read with the same ×50
                        // scale.
                        this.mCurrentCommand = GetReadCommand(mReadIgnitionTiming.OffsetROM + 1, 15);
                        this.mDeviceConnection.Write(this.mCurrentCommand + "\n");
                    }

                }
                else if (mReadingMaxRPM)
                {
                    if (mCurrentData.Contains(" "))
                    {
                        mReceivedCommandEcho = false;
                        String lAnswer = this.mCurrentData.Substring(0, this.mCurrentData.IndexOf(' '));
                        int lNrValue = 0;
                        try
                        {
                            lNrValue = Convert.ToInt32(lAnswer, 16);
                        }
                        catch (FormatException)
                        {
                        }
                        mReadIgnitionTiming.MaxRPM = lNrValue * 50;
                        mReadingMaxRPM = false;
                        this.mReceivedData = "";
                        this.mCurrentCommand = "";
                        this.mCurrentData = "";
                        mReadingPoints = true;

                        // Points start on the advance curve at its first index, and the first
                        // point is created with the advance flag set.
                        this.mReadCurve = this.mReadIgnitionTiming.AdvanceCurve;
                        this.mReadPoint = new CurvePoint(0, true);
                        this.mReadPointIndex = this.mReadCurve.FirstPointIndex;
                        this.mCurrentCommand = GetReadCommand(this.mReadCurve.OffsetRom, this.mReadPointIndex);
                        this.mDeviceConnection.Write(this.mCurrentCommand + "\n");
                    }
                }
                else if (this.mReadingPoints)
                {
                    bool lFinishCurve = false;
                    if (mCurrentData.Contains(" "))
                    {
                        mReceivedCommandEcho = false;
                        String lAnswer = this.mCurrentData.Substring(0, this.mCurrentData.IndexOf(' '));
                        // In this stage any exception, including a bad hex answer, unhooks the
                        // handler and raises IgnitionTimingReadingFailedEvent.
                        try
                        {
                            int lNrValue = Convert.ToInt32(lAnswer, 16);

                            // Even fields fill the first half of a point: an advance curve stores
                            // the value × 50 as RPM, a vacuum curve stores the raw value.
                            if (this.mReadPointIndex % 2 == 0)
                            {
                                if (this.mReadCurve.Type == CurveType.ADVANCE)
                                {
                                    mReadPoint.RPM = lNrValue * 50;
                                }
                                else if (this.mReadCurve.Type == CurveType.VACUUM)
                                {
                                    mReadPoint.Vacuum = lNrValue;
                                }
                            }
                            else if (this.mReadPointIndex % 2 == 1)
                            {
                                // Odd fields give degrees in 0.2 steps, e.g. 25 gives 5.0. A
                                // vacuum above 100 flips the sign. The point is added to the curve
                                // only after both of its fields are known.
                                this.mReadPoint.Degrees = lNrValue * 0.2;
                                if (mReadPoint.Vacuum > 100)
                                {
                                    mReadPoint.Degrees = -mReadPoint.Degrees;
                                }

                                if (this.mReadPoint.IsRPM)
                                {
                                    mReadCurve.InsertRPMPoint(mReadPoint.RPM, mReadPoint.Degrees);
                                }
                                else
                                {
                                    mReadCurve.InsertVacuumPoint(mReadPoint.Vacuum, mReadPoint.Degrees);
                                }

                                // A curve ends at its first point at or beyond the curve maximum,
                                // or when it holds Curve.MAX_NR_POINTS points. Otherwise a new
                                // point is started with the next index.
                                if ((mReadCurve.Type == CurveType.ADVANCE && mReadPoint.RPM >= Curve.MAX_RPM) ||
                                    (mReadCurve.Type == CurveType.VACUUM && mReadPoint.Vacuum >= Curve.MAX_VACUUM) ||
                                    (mReadCurve.Points.Count == Curve.MAX_NR_POINTS))
                                {
                                    lFinishCurve = true;
                                }
                                else
                                {
                                    int lPointIndex = this.mReadPoint.Index + 1;
                                    this.mReadPoint = new CurvePoint(lPointIndex, mReadCurve.Type == CurveType.ADVANCE);
                                }
                            }
                            
                            if (!lFinishCurve)
                            {
                                // Moves on to the next field; GetReadCommand carries indices above
                                // 15 into the next ROM location.
                                this.mReadPointIndex++;
                                this.mCurrentCommand = GetReadCommand(this.mReadCurve.OffsetRom, this.mReadPointIndex);
                                this.mReceivedData = "";
                                this.mCurrentData = "";
                                this.mDeviceConnection.Write(this.mCurrentCommand + "\n");
                            }
                            else
                            {
                                this.mNrCurvesRead++;

                                // The first finished curve is the advance curve, so the vacuum
                                // curve follows; the second finish ends the read.
                                if (this.mNrCurvesRead < 2)
                                {
                                    this.mReadCurve = this.mReadIgnitionTiming.VacuumCurve;
                                    this.mReadPoint = new CurvePoint(0, false);

                                    this.mReceivedData = "";
                                    this.mCurrentData = "";
                                    this.mReadPointIndex = this.mReadCurve.FirstPointIndex;
                                    this.mCurrentCommand = GetReadCommand(this.mReadCurve.OffsetRom, this.mReadPointIndex);
                                    this.mDeviceConnection.Write(this.mCurrentCommand + "\n");
                                }
                                else
                                {
                                    // Validate clamps the RPM fields and the curves before the
                                    // result is printed and handed to subscribers.
                                    this.mReadIgnitionTiming.Validate();
                                    this.mReadIgnitionTiming.Print();
                                    mDeviceConnection.CharacterReceivedEvent -= new _123Connection.DeviceConnection.CharacterReceived(OnCharacterReceivedEvent);
                                    InvokeIgnitionTimingReadEvent(this.mReadIgnitionTiming);
                                }
                            }
                        }
                        catch (Exception)
                        {
                            mDeviceConnection.CharacterReceivedEvent -= new _123Connection.DeviceConnection.CharacterReceived(OnCharacterReceivedEvent);
                            InvokeIgnitionTimingReadingFailedEvent();
                        }
                    }
                }
            }
        }

        private static string GetReadCommand(int pOffsetROM, int pFieldIndex)
        {
            int lFieldIndex = pFieldIndex;
            int lOffsetROM = pOffsetROM;

            // One location holds 16 fields, addressed by one hex digit, so index 17 at offset 2
            // becomes field 1 at offset 3 and sends "031@".
            if (pFieldIndex > 15)
            {
                lFieldIndex = lFieldIndex - 16;
                lOffsetROM = lOffsetROM + 1;
            }

            // The offset is padded to two uppercase hex digits and the field is one digit, e.g.
            // offset 17 with field 14 gives "11E@".
            String lOffsetROMString = lOffsetROM.ToString("X").PadLeft(2, '0');
            String lFieldIndexString = lFieldIndex.ToString("X");
            return (lOffsetROMString + lFieldIndexString + "@");
        }
        #endregion

        #region Events
        private void InvokeIgnitionTimingReadEvent(IgnitionTiming pIgnitionTiming)
        {
            // The event is raised only when it has subscribers; the failure helper uses the same
            // check.
            if (this.IgnitionTimingReadEvent != null)
            {
                this.IgnitionTimingReadEvent(pIgnitionTiming);
            }
        }

        private void InvokeIgnitionTimingReadingFailedEvent()
        {
            if (this.IgnitionTimingReadingFailedEvent != null)
            {
                this.IgnitionTimingReadingFailedEvent();
            }
        }
        #endregion
    }
}

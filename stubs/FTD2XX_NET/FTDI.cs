// Stand-in for FTDI's driver wrapper and the ignition unit on the other end of the cable: the
// driver is there when FTDI_STANDIN names unit files, and each unit is one such file.
using System;
using System.Threading;

namespace FTD2XX_NET
{
    /// <summary>
    /// One driver handle: lists the units, opens at most one of them by location id and carries
    /// its bytes. Line settings are accepted and have no effect.
    /// </summary>
    public class FTDI
    {
        #region Types

        public enum FT_STATUS
        {
            FT_OK,
            FT_DEVICE_NOT_OPENED,
            FT_DEVICE_NOT_FOUND,
            FT_IO_ERROR,
            FT_OTHER_ERROR
        }

        public enum FT_DEVICE
        {
            FT_DEVICE_BM,
            FT_DEVICE_232R,
            FT_DEVICE_2232,
            FT_DEVICE_2232H,
            FT_DEVICE_4232H,
            FT_DEVICE_4222H_0,
            FT_DEVICE_4222H_1_2,
            FT_DEVICE_UNKNOWN
        }

        /// <summary>
        /// One entry of the device list.
        /// </summary>
        public class FT_DEVICE_INFO_NODE
        {
            public FT_DEVICE Type { get; set; }
            public uint LocId { get; set; }
            public string SerialNumber { get; set; }
            public string Description { get; set; }
        }

        public class FT_EVENTS
        {
            /// <summary>
            /// Bytes have arrived for the program.
            /// </summary>
            public const uint FT_EVENT_RXCHAR = 1;
        }

        public class FT_EXCEPTION : Exception
        {
        }

        #endregion

        #region Fields

        private const int mVersion = 1;
        private Unit mUnit;

        #endregion

        #region Driver and device list

        /// <summary>
        /// -1 (no driver) while FTDI_STANDIN is unset.
        /// </summary>
        public static int GetDriverVersion()
        {
            return string.IsNullOrEmpty(Environment.GetEnvironmentVariable("FTDI_STANDIN")) ? -1 : mVersion;
        }

        public FT_STATUS GetNumberOfDevices(ref uint pDeviceCount)
        {
            pDeviceCount = (uint)Unit.List().Count;
            return FT_STATUS.FT_OK;
        }

        /// <summary>
        /// Fills as many entries of pDeviceList as there are units and room.
        /// </summary>
        public FT_STATUS GetDeviceList(FT_DEVICE_INFO_NODE[] pDeviceList)
        {
            var lUnits = Unit.List();
            for (int i = 0; i < lUnits.Count && i < pDeviceList.Length; i++)
                pDeviceList[i] = lUnits[i].Info();
            return FT_STATUS.FT_OK;
        }

        #endregion

        #region Handle

        public bool IsOpen
        {
            get { return mUnit != null; }
        }

        /// <summary>
        /// Closes this object's handle first; fails when no unit has that location id or another
        /// handle has it open.
        /// </summary>
        public FT_STATUS OpenByLocation(uint pLocationId)
        {
            Close();
            foreach (Unit lUnit in Unit.List())
            {
                if (lUnit.Location != pLocationId)
                    continue;
                if (!lUnit.Open())
                    return FT_STATUS.FT_DEVICE_NOT_OPENED;
                mUnit = lUnit;
                return FT_STATUS.FT_OK;
            }
            return FT_STATUS.FT_DEVICE_NOT_FOUND;
        }

        public FT_STATUS Close()
        {
            Unit lUnit = mUnit;
            mUnit = null;
            if (lUnit != null)
                lUnit.Close();
            return FT_STATUS.FT_OK;
        }

        /// <summary>
        /// FT_OK while the handle is open on a unit that is plugged in, FT_IO_ERROR once its unit
        /// file is gone.
        /// </summary>
        private FT_STATUS Check(out Unit pUnit)
        {
            pUnit = mUnit;
            if (pUnit == null)
                return FT_STATUS.FT_DEVICE_NOT_OPENED;
            return pUnit.Plugged ? FT_STATUS.FT_OK : FT_STATUS.FT_IO_ERROR;
        }

        private FT_STATUS Check()
        {
            Unit lUnit;
            return Check(out lUnit);
        }

        /// <summary>
        /// The stand-in has no COM port: the name is empty.
        /// </summary>
        public FT_STATUS GetCOMPort(out string pComPortName)
        {
            pComPortName = "";
            return Check();
        }

        public FT_STATUS SetBaudRate(uint pBaudRate)
        {
            return Check();
        }

        public FT_STATUS SetDataCharacteristics(byte pDataBits, byte pStopBits, byte pParity)
        {
            return Check();
        }

        public FT_STATUS SetTimeouts(uint pReadTimeout, uint pWriteTimeout)
        {
            return Check();
        }

        public FT_STATUS SetResetPipeRetryCount(uint pRetryCount)
        {
            return Check();
        }

        public FT_STATUS SetLatency(byte pLatency)
        {
            return Check();
        }

        public FT_STATUS SetDTR(bool pEnable)
        {
            return Check();
        }

        public FT_STATUS SetRTS(bool pEnable)
        {
            return Check();
        }

        public FT_STATUS ResetPort()
        {
            return Check();
        }

        public FT_STATUS ResetDevice()
        {
            return Check();
        }

        public FT_STATUS CyclePort()
        {
            return Check();
        }

        /// <summary>
        /// pEvent is set whenever bytes arrive (FT_EVENT_RXCHAR, the only event there is).
        /// </summary>
        public FT_STATUS SetEventNotification(uint pEventMask, EventWaitHandle pEvent)
        {
            Unit lUnit;
            FT_STATUS lStatus = Check(out lUnit);
            if (lStatus == FT_STATUS.FT_OK)
                lUnit.SetNotification(pEvent);
            return lStatus;
        }

        /// <summary>
        /// Bit 0 of pPurgeMask drops the bytes queued for the program; nothing waits to be sent.
        /// </summary>
        public FT_STATUS Purge(uint pPurgeMask)
        {
            Unit lUnit;
            FT_STATUS lStatus = Check(out lUnit);
            if (lStatus == FT_STATUS.FT_OK && (pPurgeMask & 1) != 0)
                lUnit.Purge();
            return lStatus;
        }

        #endregion

        #region Read/Write

        public FT_STATUS Write(byte[] pDataBuffer, int pNumBytesToWrite, ref uint pNumBytesWritten)
        {
            Unit lUnit;
            FT_STATUS lStatus = Check(out lUnit);
            if (lStatus == FT_STATUS.FT_OK)
            {
                lUnit.Receive(pDataBuffer, pNumBytesToWrite);
                pNumBytesWritten = (uint)pNumBytesToWrite;
            }
            return lStatus;
        }

        public FT_STATUS GetRxBytesAvailable(ref uint pRxQueue)
        {
            Unit lUnit;
            FT_STATUS lStatus = Check(out lUnit);
            if (lStatus == FT_STATUS.FT_OK)
                pRxQueue = lUnit.Available;
            return lStatus;
        }

        public FT_STATUS Read(byte[] pDataBuffer, uint pNumBytesToRead, ref uint pNumBytesRead)
        {
            Unit lUnit;
            FT_STATUS lStatus = Check(out lUnit);
            if (lStatus == FT_STATUS.FT_OK)
                pNumBytesRead = lUnit.Take(pDataBuffer, pNumBytesToRead);
            return lStatus;
        }

        #endregion

        #region EEPROM

        public FT_STATUS ReadEEPROMLocation(uint pAddress, ref ushort pEEValue)
        {
            Unit lUnit;
            FT_STATUS lStatus = Check(out lUnit);
            if (lStatus == FT_STATUS.FT_OK)
                pEEValue = lUnit.ReadEeprom(pAddress);
            return lStatus;
        }

        public FT_STATUS EraseEEPROM()
        {
            Unit lUnit;
            FT_STATUS lStatus = Check(out lUnit);
            if (lStatus == FT_STATUS.FT_OK)
                lUnit.Erase();
            return lStatus;
        }

        /// <summary>
        /// Programs the strings into the open unit's EEPROM; the device list reports them from
        /// then on.
        /// </summary>
        internal FT_STATUS WriteEEPROM(string pManufacturer, string pDescription, string pSerialNumber)
        {
            Unit lUnit;
            FT_STATUS lStatus = Check(out lUnit);
            if (lStatus == FT_STATUS.FT_OK)
                lUnit.Program(pManufacturer, pDescription, pSerialNumber);
            return lStatus;
        }

        #endregion
    }
}

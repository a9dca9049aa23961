/*
 * Drives FTDI USB-serial adapters through the D2XX driver. A 400 ms timer polls the device list
 * and raises discovered and unplugged events for supported chips. Connect opens one device by
 * location, configures it, and can start a background worker that waits on the driver's receive
 * event and forwards the bytes as strings. One Lock object serialises discovery, connect,
 * disconnect and EEPROM access, and Status holds the last driver result for all of them.
 * StartDiscovering must run first, because it creates Lock and the scanner whose driver handle
 * every other call uses.
 */
using _123Connection;
using FTD2XX_NET;
using FTDIreprogrammer;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Timers;
using Timer = System.Timers.Timer;

namespace _landeVel
{
    public partial class FtdiDeviceConnection : DeviceConnection
    {
        /// <summary>
        /// The driver signals this auto-reset event on received characters; ReadData waits on it,
        /// and Connect replaces it each time it starts reading.
        /// </summary>
        private EventWaitHandle mDataReceivedEvent = new EventWaitHandle(false, EventResetMode.AutoReset);
        /// <summary>
        /// The current reader; ReadData compares its sender with this field to know whether it is
        /// still the worker in charge, and null means none runs.
        /// </summary>
        private BackgroundWorker mDataReceivedHandler;
        private Timer mDeviceInterferenceTimer;

        public override int GetDriverVersion()
        {
            return FTDI.GetDriverVersion();
        }

        /// <summary>
        /// Lock is created anew on each call, while an existing scanner is kept; the timer's ticks
        /// run on thread-pool threads, which is why UpdateDevices takes Lock.
        /// </summary>
        public override void StartDiscovering(bool pUpdateConnectionInfo = false, bool force = false)
        {
            Status = FTDI.FT_STATUS.FT_OK;
            Lock = new object();
            if (FtdiScanner == null)
                FtdiScanner = new ScanDevice();

            DeviceUpdateTimer = new Timer();
            DeviceUpdateTimer.Interval = 400;
            DeviceUpdateTimer.Elapsed += UpdateDevices;
            DeviceUpdateTimer.Start();
            DoUpdateDevices = true;
        }

        private ScanDevice FtdiScanner { get; set; }
        /// <summary>
        /// Resolved through the scanner on every use, so it has no value until StartDiscovering has
        /// created the scanner.
        /// </summary>
        private FTDI Ftdi { get { return FtdiScanner.d2xx; } }
        /// <summary>
        /// Overwritten by each driver call, and error events print whatever value it holds at that
        /// moment.
        /// </summary>
        private FTDI.FT_STATUS Status { get; set; }

        #region Interference

        private bool mSimulateDeviceInterference;
        private int ErrorCounter { get; set; }

        /// <summary>
        /// Setting this in either direction restarts the simulated-failure count from zero.
        /// </summary>
        public override bool SimulateDeviceInterference
        {
            get { return mSimulateDeviceInterference; }
            set
            {
                ErrorCounter = 0;
                mSimulateDeviceInterference = value;
            }
        }

        /// <summary>
        /// ErrorCounter grows once per reader loop pass, at a wake-up or at the 100 ms wait
        /// timeout, so with simulation on the 1001st pass takes the unplug path.
        /// </summary>
        private const int mNrCharsBeforeError = 1000;

        #endregion Interference

        /// <summary>
        /// Set by Disconnect and the reader's unplug path; the next poll does nothing except clear
        /// it.
        /// </summary>
        private bool UpdateDevicesChanged { get; set; }
        /// <summary>
        /// Loop condition of ReadData; Disconnect clears it so the reader stops.
        /// </summary>
        private bool ReadFromDevice { get; set; }
        private Timer DeviceUpdateTimer { get; set; }
        private object Lock { get; set; }

        #region Public functions

        /// <summary>
        /// Raises an unplugged event for every listed device, then empties the list and stops
        /// polling.
        /// </summary>
        public override void Reset()
        {
            if (ConnectedDevice != null)
                Disconnect(ConnectedDevice, true);

            try
            {
                // If the collection changes while it is enumerated, the rest of the events are
                // skipped, but the list is still cleared below.
                foreach (Device device in Devices.Values)
                    InvokeDeviceUnpluggedEvent(device);
            }
            catch (InvalidOperationException)
            {
            }

            Devices.Clear();
            StopDiscovering();
        }

        public override void StopDiscovering()
        {
            DoUpdateDevices = false;
            // Returns early if discovery was never started; after Close, a later StartDiscovering
            // builds a new timer.
            if (DeviceUpdateTimer == null) return;
            DeviceUpdateTimer.Stop();
            DeviceUpdateTimer.Elapsed -= UpdateDevices;
            DeviceUpdateTimer.Close();
        }

        private static int UpdateReadProgress(uint currentVal, uint maxVal)
        {
            return 0;
        }

        #region Find devices

        /// <summary>
        /// Each tick compares the driver's device list with Devices: supported chips whose serial
        /// has gone are removed with an unplugged event, and new supported serials are added with a
        /// discovered event.
        /// </summary>
        private void UpdateDevices(Object pSender, ElapsedEventArgs e)
        {
            if (!DoUpdateDevices)
                return;

            // The first tick after a disconnect or unplug only clears the flag and leaves the list
            // alone.
            if (UpdateDevicesChanged)
            {
                UpdateDevicesChanged = false;
                return;
            }

            lock (Lock)
            {
                uint numOfDevices = 0;
                Status = Ftdi.GetNumberOfDevices(ref numOfDevices);
                if (Status == FTDI.FT_STATUS.FT_OK)
                {
                    // Sized from the count just read; if GetDeviceList throws, this poll ends
                    // without events and the next tick retries.
                    var nodePointerList = new FTDI.FT_DEVICE_INFO_NODE[(int)numOfDevices];
                    try
                    {
                        Status = Ftdi.GetDeviceList(nodePointerList);
                    }

                    catch (FTDI.FT_EXCEPTION)
                    {
                        return;
                    }

                    if (Status == FTDI.FT_STATUS.FT_OK)
                    {
                        // remove unpluged devices
                        List<Device> removeDevices = new List<Device>();
                        foreach (Device device in Devices.Values)
                        {
                            // The cast expects every listed device to be an FtdiDevice, which
                            // holds because only this method adds devices here.
                            if (!((FtdiDevice)device).IsFT232R) continue;

                            if (!DeviceAvailable(device.SerialNumber, nodePointerList))
                                removeDevices.Add(device);
                        }
                        // Removal happens after the loop, since removing inside it would change
                        // the collection being enumerated.
                        foreach (Device device in removeDevices)
                        {
                            RemoveDevice(device);
                            InvokeDeviceUnpluggedEvent(device);
                        }
                        // add new devices
                        foreach (FTDI.FT_DEVICE_INFO_NODE nodePtr in nodePointerList)
                        {
                            if (nodePtr == null) continue;

                            // A wrapper is built for each entry and dropped if the chip is
                            // unsupported or its serial is already listed, so two chips with the
                            // same serial are listed once.
                            var device = new FtdiDevice(this, nodePtr);
                            if (!device.IsFT232R) continue;

                            if (DeviceListed(device.SerialNumber))
                                continue;
                            AddDevice(device);
                            InvokeDeviceDiscoveredEvent(device);
                        }
                    }
                    else
                        InvokeDeviceErrorEvent(ConnectedDevice, "DeviceConnection.UpdateDevices: Failed to get device list: " + Status);
                }

            }
        }

        #endregion Find devices

        #region Read/Write

        /// <summary>
        /// Opens by location id rather than serial; each failed setting below raises an error event
        /// but the connection still goes ahead.
        /// </summary>
        public override void Connect(Device pDevice, int pBaudRate, Byte pLatency, bool pStartReading)
        {
            lock (Lock)
            {
                var device = (FtdiDevice)pDevice;
                Status = Ftdi.OpenByLocation((uint)device.LocationId);

                if (Status == FTDI.FT_STATUS.FT_OK)
                {
                    // Set before Purge, which does nothing while no device is connected.
                    ConnectedDevice = pDevice;

                    string portName;
                    Ftdi.GetCOMPort(out portName);
                    Purge();

                    // Set the baud rate for the device.
                    Status = Ftdi.SetBaudRate((uint)pBaudRate);
                    if (Status != FTDI.FT_STATUS.FT_OK)
                        InvokeDeviceErrorEvent(pDevice, "Failed to set baud rate: " + Status);
                    // 8 data bits with one stop bit and no parity, zero being the wrapper's value
                    // for both FT_STOP_BITS_1 and FT_PARITY_NONE.
                    Status = Ftdi.SetDataCharacteristics(8, 0, 0);
                    if (Status != FTDI.FT_STATUS.FT_OK)
                        InvokeDeviceErrorEvent(pDevice, "Failed to set data characteristics: " + Status);
                    // USB device read and write timeouts.
                    Status = Ftdi.SetTimeouts(0, 0);
                    if (Status != FTDI.FT_STATUS.FT_OK)
                        InvokeDeviceErrorEvent(pDevice, "Failed to set send/receive timeouts: " + Status);
                    // Set the reset pipe retry count.
                    Status = Ftdi.SetResetPipeRetryCount(500);
                    if (Status != FTDI.FT_STATUS.FT_OK)
                        InvokeDeviceErrorEvent(pDevice, "Failed to ResetPipeRetryCount: " + Status);
                    Status = Ftdi.SetLatency(pLatency);
                    if (Status != FTDI.FT_STATUS.FT_OK)
                        InvokeDeviceErrorEvent(pDevice, "Failed to set Latency: " + Status);

                    // HardwareControl comes from the base class; when set, DTR and RTS are both
                    // raised.
                    if (HardwareControl)
                    {
                        Ftdi.SetDTR(true);
                        Ftdi.SetRTS(true);
                    }

                    // Register an event that triggers whenever the device driver sees data.
                    ReadFromDevice = true;
                    // Discovery polling pauses while a device is connected, and Disconnect turns
                    // it back on.
                    DoUpdateDevices = false;
                    if (pStartReading)
                    {
                        // A fresh event is registered with the driver for FT_EVENT_RXCHAR, which
                        // ReadData then waits on.
                        mDataReceivedEvent = new AutoResetEvent(false);
                        uint eventMask = FTDI.FT_EVENTS.FT_EVENT_RXCHAR;
                        Status = Ftdi.SetEventNotification(eventMask, mDataReceivedEvent);
                        if (Status != FTDI.FT_STATUS.FT_OK)
                            InvokeDeviceErrorEvent(pDevice, "Failed to set event notification: " + Status);

                        // Only one reader worker runs: Disconnect drops it, so a reconnect starts a
                        // new one, and a worker that was replaced leaves.
                        if (mDataReceivedHandler == null)
                        {
                            mDataReceivedHandler = new BackgroundWorker();
                            mDataReceivedHandler.DoWork += ReadData;
                            mDataReceivedHandler.RunWorkerAsync();
                        }
                    }

                    // Both events fire even when some of the settings above failed.
                    InvokeDeviceConnectedEvent(pDevice);
                    InvokeReadyToReceiveDataEvent(pDevice);
                }
                else
                    InvokeDeviceErrorEvent(pDevice, "Failed to open device: " + Status);
            }
        }

        private void mLineStatusErrorHandler_DoWork(Object sender, DoWorkEventArgs e)
        {
        }

        /// <summary>
        /// Closes whatever handle is open, whichever device is passed, and does nothing while no
        /// device is connected.
        /// </summary>
        public override void Disconnect(Device pDevice, bool hardDisconnect = false, Action removed = null)
        {
            if (ConnectedDevice != null)
            {
                lock (Lock)
                {
                    ReadFromDevice = false;
                    // Disposing the BackgroundWorker does not stop its thread; the running
                    // ReadData loop leaves within about 100 ms, because ReadFromDevice is false
                    // and the field no longer matches its sender.
                    if (mDataReceivedHandler != null)
                    {
                        mDataReceivedHandler.Dispose();
                        mDataReceivedHandler = null;
                    }

                    Ftdi.Close();

                    InvokeDeviceDisconnectedEvent(pDevice);
                    ConnectedDevice = null;

                    // The next poll is skipped, then polling resumes.
                    UpdateDevicesChanged = true;
                    DoUpdateDevices = true;
                }
            }
        }

        #endregion Read/Write
         
        #region Read

        public override bool WriteMultiChar(String pData)
        {
            return WriteMultiChar(pData, 20);
        }

        /// <summary>
        /// Sends one write per character, sleeping after each one including the last, so "AB" at 20
        /// ms takes about 40 ms. Only the last write's result is returned, and an empty string
        /// gives false.
        /// </summary>
        public override bool WriteMultiChar(String pData, int pWaitMillis)
        {
            bool ret = false;
            foreach (char character in pData)
            {
                ret = Write(character.ToString());
                Thread.Sleep(pWaitMillis);
            }
            return ret;
        }

        public override bool Write(String pData)
        {
            var bytesToSend = new byte[pData.Length];
            for (int i = 0; i < pData.Length; i++)
            {
                // The cast keeps only the low 8 bits of each char: 'é' (U+00E9) is sent as 0xE9,
                // and '€' (U+20AC) as 0xAC.
                bytesToSend[i] = (Byte)pData[i];
            }
            return Write(bytesToSend, bytesToSend.Length);
        }

        public override bool Write(byte[] pBytes, int pLength)
        {
            uint bytesWritten = 0;
            // Only the first pLength bytes of the array are sent.
            Status = Ftdi.Write(pBytes, pLength, ref bytesWritten);
            // On a failed write the port and device are reset, a disconnected event is raised and
            // the port is cycled; ConnectedDevice stays set.
            if (Status != FTDI.FT_STATUS.FT_OK)
            {
                Ftdi.ResetPort();
                Ftdi.ResetDevice();
                InvokeDeviceDisconnectedEvent(ConnectedDevice);

                Ftdi.CyclePort();
                return false;
            }
            // A short write returns false with no recovery steps.
            if (bytesWritten < pLength)
                return false;
             return true;
        }

        protected override void InvalidCommand()
        {
            
        }

        private void ReadData(Object pSender, DoWorkEventArgs pEventArgs)
        {
            uint numBytesAvail = 0;
            while (ReadFromDevice)
            {
                // The 100 ms timeout makes the loop re-check its exit flags even when no data
                // arrives.
                mDataReceivedEvent.WaitOne(100, false);

                //Leave the function if ReadFromDevice is set to false. This is required to stop
                //the function from trying to read from target while it is disconnected. A worker
                //replaced by a reconnect leaves too.
                if (!ReadFromDevice || mDataReceivedHandler != pSender)
                    break;

                if (SimulateDeviceInterference)
                    ErrorCounter++;

                Status = Ftdi.GetRxBytesAvailable(ref numBytesAvail);

                if ((SimulateDeviceInterference && ErrorCounter > mNrCharsBeforeError) 
                    || Status != FTDI.FT_STATUS.FT_OK)
                {
                    // Only an I/O error or the simulated failure counts as an unplug; any other
                    // failing status falls through to the byte-count check.
                    if ((SimulateDeviceInterference && ErrorCounter > mNrCharsBeforeError) 
                        || Status == FTDI.FT_STATUS.FT_IO_ERROR)
                    {
                        ErrorCounter = 0;
                        // The device is captured before Disconnect nulls ConnectedDevice, so the
                        // unplugged event still receives it; since Disconnect clears
                        // ReadFromDevice, the continue ends the loop.
                        var device = ConnectedDevice;
                        RemoveDevice(ConnectedDevice);
                          
                        Disconnect(ConnectedDevice);
                        InvokeDeviceUnpluggedEvent(device);
                        DoUpdateDevices = true;
                        UpdateDevicesChanged = true;
                        continue;
                    }
                }

                // The count is unsigned, so this skips only when nothing is waiting.
                if (numBytesAvail <= 0)
                    continue;

                // Read may return fewer bytes than were reported, so only bytesRead bytes are
                // converted.
                var indataBuffer = new byte[numBytesAvail];
                uint bytesRead = 0;
                // Read the array of bytes from the device.
                Status = Ftdi.Read(indataBuffer, numBytesAvail, ref bytesRead);
				string result = "";
				// Each byte read maps to the char of the same code, the reverse of Write.
				for (int i = 0; i < bytesRead; i++)
				{
					result += ((char)indataBuffer[i]).ToString();
				}
                // The whole batch goes out as one event.
                InvokeCharacterReceivedEvent(result);
            }

            // When this worker is still the current one as the loop ends, it clears itself so that
            // the next Connect starts a new worker.
            if (mDataReceivedHandler == pSender)
            {
                mDataReceivedHandler.Dispose();
                mDataReceivedHandler = null;
                pEventArgs.Cancel = true;
            }
        }

        #endregion Read

        /// <summary>
        /// Masks 1 and 2 are D2XX's FT_PURGE_RX and FT_PURGE_TX, clearing the receive and transmit
        /// buffers in two calls.
        /// </summary>
        public override void Purge()
        {
            if (ConnectedDevice != null)
            {
                const UInt32 maskPurgeRx = 0x0001;
                Ftdi.Purge(maskPurgeRx);
                const UInt32 maskPurgeTx = 0x0002;
                Ftdi.Purge(maskPurgeTx);
            }
        }

        #region Eeprom

        /// <summary>
        /// Disconnects any connected device first, then returns null if the serial is not listed,
        /// if parsing fails, or if anything throws.
        /// </summary>
        public FTDevice ReadEEPROMDevice(Device device)
        {
			try
			{
				lock (Lock)
				{
					if (ConnectedDevice != null)
						Disconnect(ConnectedDevice);
					if (!Devices.ContainsKey(device.SerialNumber))
						return null;

					var ftdiDevice = ((FtdiDevice)device);
					// Built on the shared driver handle and the chip's location;
					// UpdateReadProgress is passed as the progress callback and always returns 0.
					var eepromDevice = new FTDevice(Ftdi, (uint)ftdiDevice.LocationId);
					if (FtdiScanner.ReadandParseDevice(eepromDevice, (uint)ftdiDevice.LocationId, UpdateReadProgress))
						return eepromDevice;
				}
			} 
			catch (Exception)
			{
				return null;
			}
           return null;
        }

        /// <summary>
        /// Only supported chips are written. The current EEPROM is read, manufacturer and
        /// description are replaced, and a new serial number is generated before programming. Once
        /// the driver reports the new serial, polling sees the old one as unplugged and the new one
        /// as discovered.
        /// </summary>
        public bool WriteEEPROMDevice(Device device, string manufacturer, string productDescription)
        {
            lock (Lock)
            {
                var ftdiDevice = ((FtdiDevice)device);
                if (ConnectedDevice != null)
                    Disconnect(ConnectedDevice);

                if (!ftdiDevice.IsFT232R)
                    return false;

                var eeprom = FtdiScanner.ReadFtDevice((uint)ftdiDevice.LocationId, UpdateReadProgress);
                if (eeprom == null)
                {
                    InvokeDeviceErrorEvent(device, "Failed to read EEPROM: " + Status);
                    // On failure the driver handle is closed before returning false.
                    Ftdi.Close();
                    return false;
                }

                eeprom.USB_String_Descriptors.Manufacturer = manufacturer;
                eeprom.USB_String_Descriptors.Product_Description = productDescription;
                eeprom.USB_String_Descriptors.SerialNumber = eeprom.generateSerialNumber();

                // The scanner's integer result is read as a D2XX status code.
                Status = (FTDI.FT_STATUS)FtdiScanner.ProgramDevice(eeprom, (uint)ftdiDevice.LocationId);
                if (Status != FTDI.FT_STATUS.FT_OK)
                {
                    InvokeDeviceErrorEvent(device, "Failed to write EEPROM: " + Status);
                    Ftdi.Close();
                }
                return Status == FTDI.FT_STATUS.FT_OK;

            }
        }

        #endregion

        public override void CyclePort(Device pDevice)
        {
            // Disconnects and forgets the device before power-cycling so it is rediscovered as new
            // when it reappears; the cycle needs a handle, so the device is opened again for it.
            Disconnect(pDevice, true);
            // Removal and the power cycle happen even if no device was connected, since Disconnect
            // then does nothing.
            RemoveDevice(pDevice);
            var ftdiDevice = ((FtdiDevice)pDevice);
            Ftdi.OpenByLocation((uint)ftdiDevice.LocationId);
            Ftdi.CyclePort();
            Ftdi.Close();
        }

        #endregion Public functions

        #region Utility

        /// <summary>
        /// Matches on the USB descriptor serial number, skipping null entries.
        /// </summary>
        private static bool DeviceAvailable(string pSerialNumber, List<FTDevice> pDevices)
        {
            foreach (FTDevice nodePtr in pDevices)
            {
                if (nodePtr == null)
                    continue;
                if (nodePtr.USB_String_Descriptors.SerialNumber == pSerialNumber)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Skips null entries; any entry of unknown type makes every device count as present.
        /// </summary>
        private static bool DeviceAvailable(string pSerialNumber, IEnumerable<FTDI.FT_DEVICE_INFO_NODE> pDevices)
        {
            foreach (FTDI.FT_DEVICE_INFO_NODE nodePtr in pDevices)
            {
                if (nodePtr == null)
                    continue;
                if (nodePtr.SerialNumber == pSerialNumber || nodePtr.Type == FTDI.FT_DEVICE.FT_DEVICE_UNKNOWN)
                    return true;
            }
            return false;
        }
         

        #endregion Utility
    }
}

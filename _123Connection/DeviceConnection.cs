/*
 * Subclasses keep the device map current with AddDevice, RemoveDevice and DeviceListed, and report
 * driver activity through the protected Invoke methods, which raise the public events. Each
 * invoker copies its event into a local before the null check, so the check and the call see the
 * same handler list. The handlers run synchronously on whichever thread calls the invoker. Callers
 * use the abstract members to find, connect and write to units.
 */
using System;
using System.Collections.Generic;

namespace _123Connection
{
    /// <summary>
    /// Base of a connection to the units: it keeps the discovered devices by serial number and
    /// the one connected device, and raises the events; the subclass talks to the driver.
    /// </summary>
    public abstract class DeviceConnection
    {
        #region Events

        /// <summary>
        /// Raised only through InvokeCharacterReceivedEvent, which passes the received text through
        /// unchanged.
        /// </summary>
        public delegate void CharacterReceived(string pChar);
        public event CharacterReceived CharacterReceivedEvent;

        public delegate void DeviceDisconnected(Device pDevice);
        public event DeviceDisconnected DeviceDisconnectedEvent;

        public delegate void DeviceConnected(Device pDevice);
        public event DeviceConnected DeviceConnectedEvent;

        public delegate void DeviceDiscovered(Device pDevice);
        public event DeviceDiscovered DeviceDiscoveredEvent;

        public delegate void DeviceUnplugged(Device pDevice);
        public event DeviceUnplugged DeviceUnpluggedEvent;

        public delegate void DeviceError(Device pDevice, string pMessage);
        public event DeviceError DeviceErrorEvent;

        public delegate void ReadyToReceiveData(Device pDevice);
        public event ReadyToReceiveData ReadyToReceiveDataEvent;

        #endregion Events

        /// <summary>
        /// Keyed by SerialNumber, so two units that report the same serial share one entry, and a
        /// null serial makes the dictionary throw ArgumentNullException.
        /// </summary>
        private readonly Dictionary<string, Device> mDevices = new Dictionary<string, Device>();

        #region Properties

        public Device ConnectedDevice { get; protected set; }

        /// <summary>
        /// The discovered devices, keyed by serial number.
        /// </summary>
        public Dictionary<string, Device> Devices
        {
            // Returns the live dictionary, not a copy, so callers see every later change.
            // Enumerating it while the subclass adds or removes a device throws
            // InvalidOperationException.
            get { return mDevices; }
        }

        public bool DoUpdateDevices { get; protected set; }

        /// <summary>
        /// When set, DTR and RTS are raised on connect.
        /// </summary>
        public bool HardwareControl { get; protected set; }

        public abstract bool SimulateDeviceInterference { get; set; }

        #endregion Properties

        #region Public functions

        /// <summary>
        /// Returns -1 when no driver is installed.
        /// </summary>
        public abstract int GetDriverVersion();

        public abstract void StartDiscovering(bool pUpdateConnectionInfo = false, bool force = false);

        public abstract void StopDiscovering();

        public abstract void Reset();

        public abstract void Connect(Device pDevice, int pBaudRate, byte pLatency, bool pStartReading);

        public abstract void Disconnect(Device pDevice, bool hardDisconnect = false, Action removed = null);

        public abstract bool WriteMultiChar(string pData);

        public abstract bool WriteMultiChar(string pData, int pWaitMillis);

        public abstract bool Write(string pData);

        public abstract bool Write(byte[] pBytes, int pLength);

        public abstract void Purge();

        public abstract void CyclePort(Device pDevice);

        #endregion Public functions

        #region Devices

        protected abstract void InvalidCommand();

        protected void AddDevice(Device pDevice)
        {
            // The indexer adds or overwrites instead of throwing as Add would, so a unit found
            // again under the same serial replaces the earlier Device object.
            mDevices[pDevice.SerialNumber] = pDevice;
        }

        protected void RemoveDevice(Device pDevice)
        {
            // A null device is ignored, and an unlisted serial makes Remove return false with no
            // other effect.
            if (pDevice != null)
                mDevices.Remove(pDevice.SerialNumber);
        }

        protected bool DeviceListed(string pSerialNumber)
        {
            // Matches by serial number only, so this returns true even when the listed entry is a
            // different Device object.
            return mDevices.ContainsKey(pSerialNumber);
        }

        #endregion Devices

        #region Event invokers

        protected void InvokeCharacterReceivedEvent(string pChar)
        {
            // The local copy keeps a handler removed between the null check and the call from
            // turning the call into a null invocation.
            CharacterReceived lHandler = CharacterReceivedEvent;
            if (lHandler != null)
            {
                lHandler(pChar);
            }
        }

        protected void InvokeDeviceDisconnectedEvent(Device pDevice)
        {
            DeviceDisconnected lHandler = DeviceDisconnectedEvent;
            if (lHandler != null)
            {
                lHandler(pDevice);
            }
        }

        protected void InvokeDeviceConnectedEvent(Device pDevice)
        {
            DeviceConnected lHandler = DeviceConnectedEvent;
            if (lHandler != null)
            {
                lHandler(pDevice);
            }
        }

        protected void InvokeDeviceDiscoveredEvent(Device pDevice)
        {
            DeviceDiscovered lHandler = DeviceDiscoveredEvent;
            if (lHandler != null)
            {
                lHandler(pDevice);
            }
        }

        protected void InvokeDeviceUnpluggedEvent(Device pDevice)
        {
            DeviceUnplugged lHandler = DeviceUnpluggedEvent;
            if (lHandler != null)
            {
                lHandler(pDevice);
            }
        }

        /// <summary>
        /// Nothing here checks pDevice or pMessage, so handlers get whatever values the subclass
        /// passes, including null.
        /// </summary>
        protected void InvokeDeviceErrorEvent(Device pDevice, string pMessage)
        {
            DeviceError lHandler = DeviceErrorEvent;
            if (lHandler != null)
            {
                lHandler(pDevice, pMessage);
            }
        }

        protected void InvokeReadyToReceiveDataEvent(Device pDevice)
        {
            ReadyToReceiveData lHandler = ReadyToReceiveDataEvent;
            if (lHandler != null)
            {
                lHandler(pDevice);
            }
        }

        #endregion Event invokers
    }
}

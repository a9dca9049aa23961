/*
 * Reads a character stream from a DeviceConnection, splits it into tokens and sends each token to
 * the EngineParameter picked by its first hex digit. Assigning DeviceConnection hooks up the
 * handlers. A discovered device is connected only if no device is connected yet and the derived
 * IsValidDevice accepts its description. Connect and disconnect events keep ConnectedDevice and
 * Connected up to date and raise ConnectedStateEvent. A 200 ms timer started in the constructor
 * watches for silence: after 2 s with no characters it resets the parameters if data was flowing,
 * and it starts one settings read through Settings. Incoming characters are dropped while that
 * read is running.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using _123Connection;

namespace _pelmeRio
{
    public class Engine
    {
        public delegate void ConnectedState(bool pConnected);

        private DeviceConnection mDeviceConnection;
        private Timer mCheckReadSettingsTimer;
        private const int mNoDataTimeOut = 2000; // In milli seconds
        private DateTime mLastValueUpdate;
        private string mLastLine;

        private readonly AutoResetEvent mAutoEvent = new AutoResetEvent(false);

        public Engine(EngineSettings pSettings)
        {
            Settings = pSettings;
            // The check runs every 200 ms on a thread-pool thread, from construction onward.
            // LastTimeDataReceived starts at its default value, so the first ticks already count
            // as silent.
            mCheckReadSettingsTimer = new Timer(CheckNoDataReceived, mAutoEvent, 200, 200);
            CurrentData = "";
            IsRunning = false;
        }

        public DeviceConnection DeviceConnection
        {
            get { return mDeviceConnection; }
            // Each assignment subscribes to the new connection. Stop and StartDiscovering call
            // through this connection, so it must be set before either is used.
            set
            {
                mDeviceConnection = value;
                mDeviceConnection.CharacterReceivedEvent += OnCharacterReceivedEvent;
                mDeviceConnection.DeviceDiscoveredEvent += OnDeviceDiscoveredEvent;
                mDeviceConnection.DeviceConnectedEvent += OnDeviceConnectedEvent;
                mDeviceConnection.DeviceDisconnectedEvent += OnDeviceDisconnectedEvent;
            }
        }

        public Device ConnectedDevice { get; set; }
        public bool Connected { get; set; }

        public LogWriter LogWriter { get; set; }

        public EngineSettings Settings { get; set; }

        private string CurrentData { get; set; }
        public bool IsRunning { get; set; }

        public int NrCylinders { get; set; }

        public Dictionary<int, EngineParameter> Parameters { get; set; }

        public DateTime LastTimeDataReceived { get; set; }
        private bool SettingsRead { get; set; }
        private bool ReadingSettings { get; set; }
        private bool FailureReadingSettings { get; set; }

        public void Stop()
        {
            mDeviceConnection.StopDiscovering();
            if (Connected && ConnectedDevice != null)
            {
                mDeviceConnection.Disconnect(ConnectedDevice, false);
            }
        }

        public void StartDiscovering()
        {
            mDeviceConnection.StartDiscovering(false);
        }

        /// <summary>
        /// Derived classes override this. The base version throws, so a discovery event on a plain
        /// Engine throws NotImplementedException.
        /// </summary>
        protected virtual bool IsValidDevice(string pDescription)
        {
            throw new NotImplementedException("Must be implemented by derived classes");
        }

        private static void OnDebugMessageEvent(string pMessage)
        {
        }

        private void OnDeviceConnectedEvent(Device pDevice)
        {
            ConnectedDevice = pDevice;
            Connected = true;
            InvokeConnectedEvent(true);
        }

        private void OnDeviceDisconnectedEvent(Device pDevice)
        {
            // Compared by reference, so disconnect events for any other device leave the state
            // unchanged.
            if (pDevice == ConnectedDevice)
            {
                ConnectedDevice = null;
                Connected = false;

                InvokeConnectedEvent(false);
            }
        }

        protected void OnDeviceDiscoveredEvent(Device pDevice)
        {
            // Connects only while no device is held, so later valid devices are ignored until a
            // disconnect clears ConnectedDevice.
            if (ConnectedDevice == null && IsValidDevice(pDevice.Description))
            {
                mDeviceConnection.Connect(pDevice, 19200, 0x10, true);
            }
        }

        private void CheckNoDataReceived(object pStateInfo)
        {
            if (DateTime.Now.Subtract(LastTimeDataReceived).TotalMilliseconds > mNoDataTimeOut)
            {
                // IsRunning is set by the first valid value token, so the parameters are reset
                // once per stretch of silence.
                if (IsRunning)
                {
                    Reset();
                    IsRunning = false;
                }

                // The three flags allow only one read at a time. Success or failure stops any
                // further attempts, because neither flag is cleared elsewhere here.
                if (ConnectedDevice != null && !SettingsRead && !FailureReadingSettings && !ReadingSettings)
                {
                    ReadingSettings = true;

                    // Both handlers are added for each attempt and removed by whichever one fires,
                    // so they do not pile up across reads.
                    Settings.SettingsReadEvent += OnSettingsReadEvent;
                    Settings.SettingsReadFailureEvent += OnSettingsReadFailureEvent;
                    Settings.ReadSettings(DeviceConnection, ConnectedDevice, LogWriter);
                }
            }
        }

        private void OnSettingsReadEvent(Device pDevice, EngineSettings pSettings)
        {
            Settings.SettingsReadEvent -= OnSettingsReadEvent;
            Settings.SettingsReadFailureEvent -= OnSettingsReadFailureEvent;

            SettingsRead = true;
            ReadingSettings = false;
            FailureReadingSettings = false;
        }

        private void OnSettingsReadFailureEvent(Device pDevice, EngineSettings pSettings)
        {
            Settings.SettingsReadEvent -= OnSettingsReadEvent;
            Settings.SettingsReadFailureEvent -= OnSettingsReadFailureEvent;

            SettingsRead = false;
            ReadingSettings = false;
            FailureReadingSettings = true;
        }

        public void Reset()
        {
            // Indexes the dictionary by position, so keys 0..Count-1 must all be present. A gap
            // throws KeyNotFoundException.
            for (var i = 0; i < Parameters.Count; i++)
            {
                Parameters[i].ResetToDefault();
            }
        }

        public event ConnectedState ConnectedStateEvent;

        protected void InvokeConnectedEvent(bool pConnected)
        {
            var handler = ConnectedStateEvent;
            if (handler != null) handler(pConnected);
        }

        /// <summary>
        /// Tokens end at a space or carriage return. A token of three or more characters is
        /// processed; a shorter one keeps the separator appended and keeps growing.
        /// </summary>
        private void OnCharacterReceivedEvent(string pChar)
        {
            LastTimeDataReceived = DateTime.Now;

            // Any data that arrives during a settings read is dropped, but it still counts as
            // activity for the silence check.
            if (ReadingSettings)
            {
                return;
            }

            char c;
            var s = pChar;
            for (var i = 0; i < s.Length; i++)
            {
                c = s[i];
                // Characters 12, 7 and 8 are dropped before the separator test, so none of them
                // can end a token.
                if (c == 12 || c == 7 || c == 8)
                {
                    // Control characters are ignored
                }
                else if ((c == ' ') || (c == '\r') || (c == 12))
                {
                    if (CurrentData.Length >= 3)
                    {
                        ProcessValueUpdate(CurrentData);
                        CurrentData = "";
                    }
                    else
                    {
                        CurrentData += c;
                    }
                }
                else
                {
                    CurrentData += c;
                }
            }
        }

        private void ProcessData(string pData)
        {
        }

        private void ProcessValueUpdate(string pData)
        {
            // Sets the timestamp again, so a processed token also holds off the silence reset.
            LastTimeDataReceived = DateTime.Now;

            var key = -1;
            try
            {
                // The first character is a hex key, so "A3F" gives key 10 and value "3F", which is
                // passed on as parameter data.
                key = Convert.ToInt32(pData.Substring(0, 1), 16);
                // The dictionary indexer throws for a missing key, and the catch below turns that
                // into a dropped token. The null test covers only keys that are stored with a null
                // value.
                var parameter = Parameters[key];
                if (parameter != null)
                {
                    var value = pData.Substring(1, pData.Length - 1);
                    // Only a two-character value is used, so tokens longer than three characters
                    // are ignored.
                    if (value.Length == 2)
                    {
                        parameter.DataUpdate(value);
                        IsRunning = true;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}

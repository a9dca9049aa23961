/*
 * Reads an LPG device's settings over a DeviceConnection and writes single settings back,
 * reporting results through three events. ReadSettings sends the settings request, starts a
 * 3-second timeout and hooks OnCharacterReceived. Incoming characters collect in one buffer until
 * the request's echo and a long enough reply have arrived. The reply is then split on dashes into
 * version, cylinder count and valve positions. The Update methods send a bracketed command and
 * wait for the device to echo it back. Reads and updates share the buffer, the handler
 * subscription and the connected device, and the handler unhooks itself when a read succeeds or
 * fails or an update is echoed.
 */
using System;
using _123Connection;
using System.Timers;

namespace _pelmeRio.LPG
{
    public class LPGSettings
    {
        public delegate void SettingsRead(Device pDevice, LPGSettings pSettings);
        /// <summary>
        /// Raised from OnCharacterReceived once the reply has been parsed and the handler and
        /// timeout have been torn down.
        /// </summary>
        public event SettingsRead SettingsReadEvent;

        public delegate void SettingsReadFailure(Device pDevice, LPGSettings pSettings);
        /// <summary>
        /// Raised by OnFailureReadSettings, either from the timer's Elapsed after 3 seconds, which
        /// System.Timers.Timer raises on a thread pool thread, or directly when the request cannot
        /// be written.
        /// </summary>
        public event SettingsReadFailure SettingsReadFailureEvent;

        public delegate void ValueUpdated(Device pDevice, LPGSettings pSettings);
        /// <summary>
        /// Raised when the echo of the last update command has been seen in the receive buffer.
        /// </summary>
        public event ValueUpdated ValueUpdatedEvent;

        /// <summary>
        /// Receive buffer shared by reads and updates; it is cleared when a read starts, when an
        /// update echo is matched and on failure.
        /// </summary>
        string mReceivedSettings = "";
        string mVersion;
        int mNrCylinders;
        int mMinValvePosition;
        int mMaxValvePosition;
        int mDefaultValvePosition;
        /// <summary>
        /// Set once the request echo has been seen; the reply is parsed only while it is true.
        /// </summary>
        bool mReceivedSettingsCommand;
        /// <summary>
        /// Exact command text the device must send back to finish an update, e.g.
        /// "&lt;MIN=05&gt;\r".
        /// </summary>
        string mExpectedValueUpdateEcho = "";
        bool mWaitingForValueUpdate;

        DeviceConnection mConnection;
        Device mConnectedDevice;
        Timer mReadSettingsTimeoutTimer;

        public void ReadSettings(DeviceConnection pConnection, Device pConnectedDevice)
        {
            this.mConnection = pConnection;
            this.mConnectedDevice = pConnectedDevice;
            this.mReceivedSettingsCommand = false;

            // Dropped first, so a read started while an update or another read is pending does not
            // add the handler twice.
            this.mConnection.CharacterReceivedEvent -= new _123Connection.DeviceConnection.CharacterReceived(OnCharacterReceived);
            this.mConnection.CharacterReceivedEvent += new _123Connection.DeviceConnection.CharacterReceived(OnCharacterReceived);
            this.mReceivedSettings = "";
            // 3000 ms timeout; Elapsed calls OnFailureReadSettings unless a successful parse stops
            // and disposes the timer first.
            this.mReadSettingsTimeoutTimer = new Timer() { Interval = 3000 };
            this.mReadSettingsTimeoutTimer.Elapsed += new ElapsedEventHandler(OnFailureReadSettings);
            this.mReadSettingsTimeoutTimer.Start();
            // If WriteMultiChar returns false, failure is reported at once instead of after the
            // timeout; the failure path also stops and disposes the timer started above.
            if (!this.mConnection.WriteMultiChar("\rv@\r"))
            {
                OnFailureReadSettings(null, null);
            }
        }

        public void OnCharacterReceived(string pChar)
        {
            // Chunks are appended as they arrive, so an echo or a reply split across several calls
            // still matches.
            mReceivedSettings += pChar;

            // While an update is pending, the read echo check below is skipped; the update
            // finishes only when the buffer contains the whole command that was sent.
            if (this.mWaitingForValueUpdate)
            {
                if (this.mReceivedSettings.Contains(this.mExpectedValueUpdateEcho))
                {
                    this.mWaitingForValueUpdate = false;
                    this.mReceivedSettings = "";
                    this.mConnection.CharacterReceivedEvent -= new DeviceConnection.CharacterReceived(OnCharacterReceived);
                    this.InvokeValueUpdatedEvent(this.mConnectedDevice, this);
                }
            }
            else if (this.mReceivedSettings.Contains("\rv@\r"))
            {
                this.mReceivedSettingsCommand = true;
                // Removing the echo leaves the reply starting at the version field.
                mReceivedSettings = mReceivedSettings.Replace("\rv@\r", "");
            }

            if (this.mReceivedSettingsCommand)
            {
                // Only the characters of the latest chunk are scanned. A parse is tried when a
                // space arrives and the buffer then holds at least 14 characters; a shorter buffer
                // waits for a later space.
                foreach (char lChar in pChar)
                {
                    if (lChar == ' ')
                    {
                        if (mReceivedSettings.Length >= 14)
                        {
                            // Splits on dashes into at most 10 parts; parts 0 to 4 are version,
                            // cylinders, minimum, default and maximum valve position. E.g.
                            // "1.2-4-20-50-80 " gives "1.2", 4, 20, 50 and 80, because int.Parse
                            // accepts the trailing space.
                            string[] lValues = mReceivedSettings.Split("-".ToCharArray(), 10);

                            this.mVersion = lValues[0];

                            // Each numeric field falls back to 0 on a FormatException, so one
                            // malformed field does not stop the others from being read.
                            try
                            {
                                this.NrCylinders = int.Parse(lValues[1]);
                            }
                            catch (FormatException)
                            {
                                this.NrCylinders = 0;
                            }

                            try
                            {
                                this.mMinValvePosition = int.Parse(lValues[2]);
                            }
                            catch (FormatException)
                            {
                                this.mMinValvePosition = 0;
                            }

                            try
                            {
                                this.DefaultValvePosition = int.Parse(lValues[3]);
                            }
                            catch (FormatException)
                            {
                                this.mDefaultValvePosition = 0;
                            }

                            try
                            {
                                this.mMaxValvePosition = int.Parse(lValues[4]);
                            }
                            catch (FormatException)
                            {
                                this.mMaxValvePosition = 0;
                            }

                            // On success the handler and the timeout are torn down before
                            // SettingsReadEvent is raised.
                            this.mConnection.CharacterReceivedEvent -= new DeviceConnection.CharacterReceived(OnCharacterReceived);
                            this.mReadSettingsTimeoutTimer.Elapsed -= new ElapsedEventHandler(OnFailureReadSettings);
                            this.mReadSettingsTimeoutTimer.Stop();
                            this.mReadSettingsTimeoutTimer.Dispose();
                            this.mReceivedSettingsCommand = false;
                            this.InvokeSettingsReadEvent(this.mConnectedDevice, this);
                            // Returning ends the scan, so the rest of the chunk is not parsed a
                            // second time.
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shared by the timeout and by a failed write, which calls it with nulls. It clears the
        /// buffer and the echo flag so a later ReadSettings starts fresh.
        /// </summary>
        private void OnFailureReadSettings(object pSource, ElapsedEventArgs pE)
        {
            this.mReadSettingsTimeoutTimer.Elapsed -= new ElapsedEventHandler(OnFailureReadSettings);
            this.mReadSettingsTimeoutTimer.Stop();
            this.mReadSettingsTimeoutTimer.Dispose();
            this.mReceivedSettings = "";
            this.mReceivedSettingsCommand = false;
            this.mConnection.CharacterReceivedEvent -= new _123Connection.DeviceConnection.CharacterReceived(OnCharacterReceived);
            this.InvokeSettingsReadFailureEvent(this.mConnectedDevice, this);
        }

        public void UpdateNrCylinders(int pNrCylinders)
        {
            // There is no range check or padding here: 4 sends "<CYL=4>\r".
            UpdateSetting("<CYL=" + pNrCylinders + ">\r");
        }

        public void UpdateMin(int pMinValue)
        {
            // A value outside 0 to 100 is dropped: nothing is sent and no event follows.
            if (pMinValue >= 0 && pMinValue <= 100)
            {
                // {0:00} pads to at least two digits: 5 sends "<MIN=05>\r" and 100 sends
                // "<MIN=100>\r".
                UpdateSetting("<MIN=" + String.Format("{0:00}", pMinValue) + ">\r");
            }
        }

        public void UpdateDefault(int pDefault)
        {
            if (pDefault >= 0 && pDefault <= 100)
            {
                UpdateSetting("<DEF=" + String.Format("{0:00}", pDefault) + ">\r");
            }
        }

        public void UpdateMax(int pMaxValue)
        {
            if (pMaxValue >= 0 && pMaxValue <= 100)
            {
                UpdateSetting("<MAX=" + String.Format("{0:00}", pMaxValue) + ">\r");
            }
        }

        private void UpdateSetting(string pValue)
        {
            // The text that is sent also serves as the expected echo, so OnCharacterReceived
            // finishes the update when the same text comes back.
            this.mExpectedValueUpdateEcho = pValue;
            this.mWaitingForValueUpdate = true;
            // Dropped first, so a second update, or one sent while a read is pending, does not
            // add the handler twice.
            this.mConnection.CharacterReceivedEvent -= new _123Connection.DeviceConnection.CharacterReceived(OnCharacterReceived);
            this.mConnection.CharacterReceivedEvent += new _123Connection.DeviceConnection.CharacterReceived(OnCharacterReceived);

            this.mConnection.WriteMultiChar(this.mExpectedValueUpdateEcho);
        }

        private void InvokeSettingsReadEvent(Device pDevice, LPGSettings pSettings)
        {
            // The event is raised only when it has subscribers; the other two Invoke helpers use
            // the same check.
            if (this.SettingsReadEvent != null)
            {
                this.SettingsReadEvent(pDevice, pSettings);
            }
        }

        private void InvokeValueUpdatedEvent(Device pDevice, LPGSettings pSettings)
        {
            if (this.ValueUpdatedEvent != null)
            {
                this.ValueUpdatedEvent(pDevice, pSettings);
            }
        }

        private void InvokeSettingsReadFailureEvent(Device pDevice, LPGSettings pSettings)
        {
            if (this.SettingsReadFailureEvent != null)
            {
                this.SettingsReadFailureEvent(pDevice, pSettings);
            }
        }


        public string Version
        {
            set { mVersion = value; }
            get { return mVersion; }
        }

        public int MinValvePosition
        {
            set { mMinValvePosition = value; }
            get { return mMinValvePosition; }
        }

        public int MaxValvePosition
        {
            set { mMaxValvePosition = value; }
            get { return mMaxValvePosition; }
        }

        public int DefaultValvePosition
        {
            get { return this.mDefaultValvePosition; }
            set { this.mDefaultValvePosition = value; }
        }

        public DeviceConnection Connection
        {
            get { return this.mConnection; }
            set { this.mConnection = value; }
        }

        public Device ConnectedDevice
        {
            get { return this.mConnectedDevice; }
            set { this.mConnectedDevice = value; }
        }

        public int NrCylinders
        {
            get { return this.mNrCylinders; }
            set { this.mNrCylinders = value; }
        }
    }
}

/*
 * Reads a tune device's version and cylinder count over a DeviceConnection. It sends the settings
 * request, then waits for the echo and for a terminated reply of at least 14 characters. It then
 * fills Version and NrCylinders and raises the base class's read event. A 3-second timer or a
 * failed write raises the failure event instead. The handler and the timer are torn down on either
 * outcome.
 */
using System;
using System.Threading;
using _123Connection;

namespace _pelmeRio.Tune
{
    public class TuneSettings : EngineSettings
    {
        string mReceivedSettings = "";

        public string NrCylinders
        {
            get;
            set;
        }

        public DeviceConnection Connection
        {
            get;
            set;
        }

        public Device ConnectedDevice
        {
            get;
            set;
        }

        /// <summary>
        /// Passed to the timer as its state object; the callback does not read it.
        /// </summary>
        private AutoResetEvent mAutoEvent = new AutoResetEvent(false);
        private bool mReceivedSettingsCommand;
        private Timer mReadSettingsTimeoutTimer;

        public override void ReadSettings(DeviceConnection pConnection, Device pConnectedDevice, LogWriter pLogWriter = null)
        {
            this.Connection = pConnection;
            this.ConnectedDevice = pConnectedDevice;
            this.mReceivedSettingsCommand = false;
            
            this.InvokeStartReadingSettingsEvent(pConnectedDevice, this);

            this.Connection.CharacterReceivedEvent += new _123Connection.DeviceConnection.CharacterReceived(OnCharacterReceived);
            this.mReceivedSettings = "";
            // Fires first after 3000 ms and then every 100 ms until disposed; the callback
            // disposes it on its first run.
            this.mReadSettingsTimeoutTimer = new Timer(OnFailureReadSettings, mAutoEvent, 3000, 100);
            if (!this.Connection.WriteMultiChar("\rv@\r"))
            {
                OnFailureReadSettings(null);
            }
        }

        public void OnCharacterReceived(string pChar)
        {
            mReceivedSettings += pChar;

            if (this.mReceivedSettings.Contains("\rv@\r"))
            {
                this.mReceivedSettingsCommand = true;
                // Everything up to and including the echo is dropped, leaving the reply at the
                // version field.
                mReceivedSettings = mReceivedSettings.Substring(mReceivedSettings.IndexOf("\rv@\r") + 4);
            }

            if (this.mReceivedSettingsCommand)
            {
                foreach (char lChar in pChar)
                {
                    // A space, carriage return or form feed can end the reply.
                    if (lChar == ' ' || lChar == '\r' || lChar == '\f')
                    {
                        if (mReceivedSettings.Length >= 14)
                        {
                            string[] lValues = mReceivedSettings.Split("-".ToCharArray(), 10);

                            this.Version = lValues[0];
                            if (!this.Version.Contains("."))
                            {
                                // A version without a dot gets one between its first two
                                // characters: "34" becomes "3.4".
                                this.Version = this.Version[0] + "." + this.Version[1];
                            }
                            // Kept as the raw text of the second field, with no number parsing.
                            this.NrCylinders = lValues[1];
                            
                            this.Connection.CharacterReceivedEvent -= new DeviceConnection.CharacterReceived(OnCharacterReceived);
                            this.mReadSettingsTimeoutTimer.Dispose();
                            this.mReceivedSettingsCommand = true;
                            this.InvokeSettingsReadEvent(this.ConnectedDevice, this);
                            return;
                        }
                    }
                }
            }
        }

        private void OnFailureReadSettings(object pStateInfo)
        {
            this.mReadSettingsTimeoutTimer.Dispose();
            this.mReceivedSettings = "";
            this.mReceivedSettingsCommand = false;
            this.Connection.CharacterReceivedEvent -= new _123Connection.DeviceConnection.CharacterReceived(OnCharacterReceived);
            this.InvokeSettingsReadFailureEvent(this.ConnectedDevice, this);
        }
    }
}

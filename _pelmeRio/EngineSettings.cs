/*
 * A base for reading settings from a connected device. ReadSettings does nothing here; subclasses
 * implement it and report progress through the protected Invoke methods, which raise the three
 * events with the device and the settings. Engine subscribes to the read and failure events before
 * calling ReadSettings and unsubscribes in either handler. A subclass must raise one of those two
 * events, or Engine stays in its reading state and keeps dropping incoming data.
 */
using _123Connection;

namespace _pelmeRio
{
    public class EngineSettings
    {
        public delegate void SettingsRead(Device pDevice, EngineSettings pSettings);

        public delegate void SettingsReadFailure(Device pDevice, EngineSettings pSettings);

        public delegate void StartReadingSettings(Device pDevice, EngineSettings pSettings);

        public string Version { get; set; }

        public virtual void ReadSettings(DeviceConnection pConnection, Device pDevice, LogWriter pLogWriter)
        {
            // Implemented by derived classes
        }

        public event StartReadingSettings StartReadingSettingsEvent;
        public event SettingsRead SettingsReadEvent;
        public event SettingsReadFailure SettingsReadFailureEvent;

        protected void InvokeStartReadingSettingsEvent(Device pDevice, EngineSettings pSettings)
        {
            var handler = StartReadingSettingsEvent;
            if (handler != null) handler(pDevice, pSettings);
        }

        protected void InvokeSettingsReadEvent(Device pDevice, EngineSettings pSettings)
        {
            var handler = SettingsReadEvent;
            if (handler != null) handler(pDevice, pSettings);
        }

        protected void InvokeSettingsReadFailureEvent(Device pDevice, EngineSettings pSettings)
        {
            var handler = SettingsReadFailureEvent;
            if (handler != null) handler(pDevice, pSettings);
        }
    }
}

namespace _123Connection
{
    /// <summary>
    /// Where a device was found; FtdiDevice is the only kind.
    /// </summary>
    public enum DeviceSource
    {
        FTDI
    }

    /// <summary>
    /// One unit as a connection lists it; devices are told apart by their serial number.
    /// </summary>
    public class Device
    {
        public Device(DeviceConnection pConnection)
        {
            Connection = pConnection;
        }

        public DeviceConnection Connection { get; private set; }

        public DeviceSource Source { get; protected set; }

        public string Description { get; protected set; }

        public string SerialNumber { get; protected set; }

        public string Type { get; protected set; }
    }
}

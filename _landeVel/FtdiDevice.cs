/*
 * Wraps one FTDI chip as a Device of this connection layer, filled either from a D2XX device-list
 * entry or from a parsed EEPROM device object; both constructors set the same base fields.
 */
using _123Connection;
using FTD2XX_NET;
using FTDIreprogrammer;
using System;
namespace _landeVel
{
    public class FtdiDevice : Device
    {
        public FTDI.FT_DEVICE_INFO_NODE NativeInfo { get; set; }

        public FTDevice NativeDevice { get; set; }

        public bool IsFT232R { get; set; }

        public int LocationId { get; private set; }

        public FtdiDevice(DeviceConnection pConnection, FTDI.FT_DEVICE_INFO_NODE pNativeInfo)
            : base(pConnection)
        {
            this.Source = DeviceSource.FTDI;
            this.NativeInfo = pNativeInfo;
            this.Description = pNativeInfo.Description;
            this.SerialNumber = pNativeInfo.SerialNumber;
            this.Type = pNativeInfo.Type.ToString();
            // Treats 232R, BM and 2232 chips as supported; the connection's discovery skips and
            // never lists any device where this is false.
            this.IsFT232R = pNativeInfo.Type == FTDI.FT_DEVICE.FT_DEVICE_232R || pNativeInfo.Type == FTDI.FT_DEVICE.FT_DEVICE_BM || pNativeInfo.Type == FTDI.FT_DEVICE.FT_DEVICE_2232;
            // LocId is unsigned; the connection casts this back to uint when it opens the chip by
            // location.
            this.LocationId = (int)pNativeInfo.LocId;
        }

        public  FtdiDevice(DeviceConnection pConnection, FTDevice pDevice)
            : base(pConnection)
        {
            this.Source = DeviceSource.FTDI;
            this.NativeDevice = pDevice;
            this.Description = pDevice.USB_String_Descriptors.Product_Description;
            this.SerialNumber = pDevice.USB_String_Descriptors.SerialNumber;
            // Only the exact chip-type string "FT232R" qualifies here, so a BM or 2232 chip can be
            // flagged differently than by the list-entry constructor.
            this.IsFT232R = pDevice.Chip_Details.Type == "FT232R";
            this.Type = this.IsFT232R ? "FT232R" : "Unknown";
            this.LocationId = (int)pDevice.LocationID;
        }
    }
}

/*
 * Finds FT232R devices through the FTDI D2XX wrapper, reads each one's EEPROM word by word into an
 * FTDevice, and lets callers write, erase, re-read or reopen them. Devices are found either by
 * enumerating the driver's list or by a location ID, and all work goes through the single d2xx
 * handle. ProgramDevice does not open a device, so callers must leave the handle open for it, as
 * ProgramAllDevices and ReadFtDevice do. Before each enumeration, FT_RemoveDuplicate nulls extra
 * ports of multi-port chips. EEPROM reads can report progress through an optional callback.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Threading;
using FTD2XX_NET;

namespace FTD2XX_NET
{
    /// <summary>
    /// Enumerates FTDI devices through one shared FTDI handle, so the methods use that handle in
    /// turn and none may run concurrently. ReadFtDevice leaves it open for ProgramDevice, which
    /// closes it.
    /// </summary>
    public class ScanDevice
    {
        /// <summary>
        /// Whichever device was opened last is the one that every later read, program, erase or
        /// close call acts on.
        /// </summary>
        public FTDI d2xx { get; set; } = new FTDI();

        /// <summary>
        /// Only FT232R devices are read and appended to deviceList; returns how many were
        /// appended.
        /// </summary>
        public uint ScanForDevices(ref List<FTDevice> deviceList, FTDIreprogrammer.UpdateReadProgressDelegate updateReadStatus)
        {
            uint numDevs = 0;
            uint deviceCount = 0;

            d2xx.GetNumberOfDevices(ref numDevs);
            // The array is sized from the count fetched just before, and GetDeviceList fills it in
            // place.
            FTDI.FT_DEVICE_INFO_NODE[] devices = new FTDI.FT_DEVICE_INFO_NODE[numDevs];
            d2xx.GetDeviceList(devices);

            // Entries may come back null from here, which is why both loops below test for null
            // before reading Type.
            FT_RemoveDuplicate(numDevs, ref devices);

            for (int i = 0; i < numDevs; i++)
            {
                if (devices[i] != null)
                {
                    switch (devices[i].Type)
                    {
                        // Other device types match no case, so they are skipped and not counted.
                        case FTDI.FT_DEVICE.FT_DEVICE_232R:
                            {
                                ushort data = 0;

                                // The handle stays open until the whole EEPROM has been read.
                                d2xx.OpenByLocation(devices[i].LocId);
                                if (d2xx.IsOpen)
                                {
                                    d2xx.ReadEEPROMLocation(0, ref data);

                                    FTDevice device = new FT232R(d2xx, devices[i].LocId);
                                    // All EEPROMSize words are read through the open handle before
                                    // Close, so ParseEEPROM afterwards only works on the copied
                                    // array.
                                    ushort[] tmp = ReadFTDeviceData(device.EEPROMSize, updateReadStatus);
                                    d2xx.Close();
                                    device.ParseEEPROM(tmp);

                                    // This sets the flag only; ProgramDevice generates a serial
                                    // number only when the serial string is empty.
                                    device.USB_String_Descriptors.SerialNumber_AutoGenerate = true;
                                    device.DeviceData = tmp;

                                    device.isTemplate = false;
                                    deviceList.Add(device);
                                    deviceCount++;
                                }
                                break;
                            }
                   }
                }
            }
            return deviceCount;
        }

        // Read a FT232R device, given its location ID.
        public FTDevice ReadFtDevice(uint locationId, FTDIreprogrammer.UpdateReadProgressDelegate updateReadStatus)
        {
            Stopwatch stopWatch = Stopwatch.StartNew();

            ushort data = 0;

            d2xx.OpenByLocation(locationId);
            stopWatch.Restart();

            // Up to three retries, 500 ms apart, so a device that never opens costs four attempts
            // and about 1.5 s of waiting.
            for (int i = 0; !d2xx.IsOpen && (i < 3); i++)
            {
                System.Threading.Thread.Sleep(500);
                d2xx.OpenByLocation(locationId);
            }

            if (d2xx.IsOpen)
            {
                d2xx.ReadEEPROMLocation(0, ref data);

                // The handle stays open: the EEPROM is read through it, and ProgramDevice needs
                // it open and closes it itself.
                FTDevice device = new FT232R(d2xx, locationId);

                stopWatch.Restart();
                ushort[] tmp = ReadFTDeviceData(device.EEPROMSize, updateReadStatus);

                stopWatch.Restart();
                device.ParseEEPROM(tmp);

                stopWatch.Restart();

                device.USB_String_Descriptors.SerialNumber_AutoGenerate = true;
                device.DeviceData = tmp;

                device.isTemplate = false;
                return device;
            }
            // A null result means none of the four open attempts succeeded.
            return null;
        }

        // Program all FT232R devices
        public uint ProgramAllDevices(string manufacturer, string product, FTDIreprogrammer.UpdateReadProgressDelegate progressUpdate)
        {
            uint maxDevs = 0;
            uint programmedDevs = 0;

            d2xx.GetNumberOfDevices(ref maxDevs);
            FTDI.FT_DEVICE_INFO_NODE[] devices = new FTDI.FT_DEVICE_INFO_NODE[maxDevs];
            d2xx.GetDeviceList(devices);
            FT_RemoveDuplicate(maxDevs, ref devices);

            for (int i = 0; i < maxDevs; i++)
            {
                if (devices[i] != null)
                {
                    switch (devices[i].Type)
                    {
                        case FTDI.FT_DEVICE.FT_DEVICE_232R:
                            {
                                ushort data = 0;
                                d2xx.OpenByLocation(devices[i].LocId);
                                // The handle stays open through the read because
                                // ProgramDevice requires an open handle and closes it itself.
                                if (d2xx.IsOpen)
                                {
                                    d2xx.ReadEEPROMLocation(0, ref data);

                                    FTDevice ft232 = new FT232R(d2xx, devices[i].LocId);
                                    ushort[] tmp = ReadFTDeviceData(ft232.EEPROMSize, progressUpdate);
                                    // DeviceData holds the raw words read from the device, while
                                    // ParseEEPROM fills the descriptor fields that are overwritten
                                    // just below.
                                    ft232.DeviceData = tmp;
                                    ft232.ParseEEPROM(tmp);

                                    // Only these two strings change before the write;
                                    // ProgramDevice checks all string lengths before touching the
                                    // device.
                                    ft232.USB_String_Descriptors.Product_Description = product;
                                    ft232.USB_String_Descriptors.Manufacturer = manufacturer;

                                    // Only a return of 0 counts. A result of 1 or 2, or a non-zero
                                    // code from the device's own ProgramDevice, leaves the device
                                    // uncounted.
                                    if (this.ProgramDevice(ft232, 0) == 0)
                                        programmedDevs++;

                                    // ProgramDevice closes the handle once it has programmed; a
                                    // device it refused, e.g. for too long strings, is closed here.
                                    if (d2xx.IsOpen)
                                        d2xx.Close();
                                }
                                break;
                            }
                    }
                }
            }
            return programmedDevs;
        }

        // Read and parse the current device
        public bool ReadandParseDevice(FTDevice ft, uint locationId, FTDIreprogrammer.UpdateReadProgressDelegate status)
        {
            d2xx.OpenByLocation(locationId);

            if (d2xx.IsOpen)
            {
                ushort[] tmp = ReadFTDeviceData(ft.EEPROMSize, status);
                ft.DeviceData = tmp;
                ft.ParseEEPROM(tmp);
                d2xx.Close();
                // ReadFTDeviceData always allocates exactly EEPROMSize words, so once the open
                // succeeds this comparison yields true.
                return (tmp.Length == ft.EEPROMSize);
            }
            return false;
        }

        // Program the current device
        public byte ProgramDevice(FTDevice ft, uint locationId)
        {
            // Return codes: 1 for no device or a closed handle, 2 for strings that are too long.
            // The checks run in this order, so an over-long device with a closed handle returns 2.
            // These early returns leave the handle as it was.
            if (ft == null)
                return 1;

            if (!ft.CheckStringLengths())
                return 0x02;

            if (!d2xx.IsOpen)
                return 0x01;

            // Only an empty serial is replaced by a generated one; a non-empty serial is written
            // unchanged.
            if (ft.USB_String_Descriptors.SerialNumber == "")
            {
                ft.USB_String_Descriptors.SerialNumber = ft.generateSerialNumber();
            }

            byte retVal = ft.ProgramDevice(d2xx);
            if (retVal == 0)
            {
                ft.EEPROMBlank = false;
            }

            // The handle is closed whether or not the write succeeded, so every call that reaches
            // this point leaves it closed.
            d2xx.Close();
            return retVal;
        }

        /// <summary>
        /// Opens the device at ft's location and closes it again at once, so true only means the
        /// open succeeded.
        /// </summary>
        public bool CycleDevice(FTDevice ft)
        {
            if (ft == null)
                return false;

            d2xx.OpenByLocation(ft.LocationID);
            if (!d2xx.IsOpen)
            {
                return false;
            }

            bool result = true;

            d2xx.Close();

            return result;
        }

        // Read the EEPROM from a FT232R device
        private ushort[] ReadFTDeviceData(uint EEPROMSize, FTDIreprogrammer.UpdateReadProgressDelegate status)
        {
            // Progress is reported as 0, then at every eighth word, then the full size. For
            // EEPROMSize 64 that is 0, 0, 8, 16, …, 56, 64. The callback's return value is
            // ignored.
            if (status != null)
                status(0, EEPROMSize);

            ushort[] buffer = new ushort[EEPROMSize];
            for (uint i = 0; i < EEPROMSize; i++)
            {
                // The word is written directly into the buffer slot through ref, so no separate
                // copy is needed.
                d2xx.ReadEEPROMLocation(i, ref buffer[i]);

                if (((i % 8) == 0) && status != null)
                    status(i, EEPROMSize);
            }

            if (status != null)
                status(EEPROMSize, EEPROMSize);

            return buffer;
        }

        // If the device is erasable, erase its EEPROM.
        public bool EraseDevice(FTDevice ft)
        {
            // A device that is not erasable is refused before any handle is opened.
            if (!ft.isErasable())
                return false;

            // The status starts as an error, so a failed open makes the method return false
            // without erasing.
            FTDI.FT_STATUS ftStatus = FTDI.FT_STATUS.FT_OTHER_ERROR;

            d2xx.OpenByLocation(ft.LocationID);

            if (d2xx.IsOpen)
            {
                ftStatus = d2xx.EraseEEPROM();
                // Marked blank only when the erase succeeded.
                if (ftStatus == FTDI.FT_STATUS.FT_OK)
                    ft.EEPROMBlank = true;
                d2xx.Close();
            }

            return (ftStatus == FTDI.FT_STATUS.FT_OK);
        }
        /// <summary>
        /// For the listed multi-port chip types, every node whose description ends in " B", " C" or
        /// " D" is set to null in place, so later loops visit each such chip through its remaining
        /// node. numDevices is used as the bound and must not exceed the array length.
        /// </summary>
        private void FT_RemoveDuplicate(uint numDevices, ref FTDI.FT_DEVICE_INFO_NODE[] devlist)
        {
            int i = 0;

            while (i < numDevices)
            {
                if (devlist[i] == null)
                {
                    i++;
                    continue;
                }

                switch (devlist[i].Type)
                {
                    case FTDI.FT_DEVICE.FT_DEVICE_2232:
                    case FTDI.FT_DEVICE.FT_DEVICE_2232H:
                    case FTDI.FT_DEVICE.FT_DEVICE_4232H:
                    case FTDI.FT_DEVICE.FT_DEVICE_4222H_0:
                    case FTDI.FT_DEVICE.FT_DEVICE_4222H_1_2:

                        string description = devlist[i].Description;
                        // For example, with nodes "X A" and "X B" of a 2232H, only "X B" is
                        // nulled. Single-port types are never examined.
                        if (description.EndsWith(" B") || description.EndsWith(" C") || description.EndsWith(" D"))
                            devlist[i] = null;
                        break;
                }
                i++;
            }
        }
    }
}

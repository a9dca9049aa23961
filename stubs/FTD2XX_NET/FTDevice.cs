// Stand-in for FTDI's driver wrapper and the ignition unit on the other end of the cable: the
// EEPROM image of a stand-in unit, parsed and programmed through an open FTDI handle.
using System;

namespace FTD2XX_NET
{
    /// <summary>
    /// The string descriptors held in a chip's EEPROM.
    /// </summary>
    public class UsbStringDescriptors
    {
        public string Manufacturer { get; set; }
        public string Product_Description { get; set; }
        public string SerialNumber { get; set; }
        public bool SerialNumber_AutoGenerate { get; set; }
    }

    public class ChipDetails
    {
        /// <summary>
        /// The chip type, e.g. "FT232R".
        /// </summary>
        public string Type { get; set; }
    }

    /// <summary>
    /// A chip's EEPROM contents. The layout: word 0 holds the chip type, then the manufacturer,
    /// description and serial number follow, each as a length word and one word a char.
    /// </summary>
    public class FTDevice
    {
        #region Fields

        private readonly uint mLocationID;

        #endregion

        #region Constructors

        public FTDevice(FTDI pFtdi, uint pLocationID)
        {
            mLocationID = pLocationID;
            USB_String_Descriptors = new UsbStringDescriptors();
            Chip_Details = new ChipDetails();
        }

        #endregion

        #region Properties

        /// <summary>
        /// In words.
        /// </summary>
        public uint EEPROMSize
        {
            get { return Unit.EepromSize; }
        }

        public uint LocationID
        {
            get { return mLocationID; }
        }

        public UsbStringDescriptors USB_String_Descriptors { get; private set; }

        public ChipDetails Chip_Details { get; private set; }

        public ushort[] DeviceData { get; set; }

        public bool isTemplate { get; set; }

        public bool EEPROMBlank { get; set; }

        #endregion

        #region Instance Methods

        /// <summary>
        /// Reads the chip type and the strings from an EEPROM image of EEPROMSize words.
        /// </summary>
        public void ParseEEPROM(ushort[] pData)
        {
            Chip_Details.Type = ((FTDI.FT_DEVICE)pData[0]).ToString().Replace("FT_DEVICE_", "FT");
            string[] lStrings = Unit.Strings(pData);
            USB_String_Descriptors.Manufacturer = lStrings[0];
            USB_String_Descriptors.Product_Description = lStrings[1];
            USB_String_Descriptors.SerialNumber = lStrings[2];
        }

        /// <summary>
        /// True when the chip type word, three length words and the strings fit the EEPROM.
        /// </summary>
        public bool CheckStringLengths()
        {
            int lWords = 4;
            foreach (string lText in Texts())
                lWords += lText.Length;
            return lWords <= EEPROMSize;
        }

        /// <summary>
        /// Eight random hex digits.
        /// </summary>
        public string generateSerialNumber()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
        }

        /// <summary>
        /// Writes the strings, which must fit (CheckStringLengths), into the EEPROM of the unit open
        /// in pFtdi; returns the FT_STATUS as a byte, 0 on success.
        /// </summary>
        public byte ProgramDevice(FTDI pFtdi)
        {
            string[] lTexts = Texts();
            return (byte)pFtdi.WriteEEPROM(lTexts[0], lTexts[1], lTexts[2]);
        }

        public bool isErasable()
        {
            return true;
        }

        private string[] Texts()
        {
            return new string[] { USB_String_Descriptors.Manufacturer ?? "", USB_String_Descriptors.Product_Description ?? "", USB_String_Descriptors.SerialNumber ?? "" };
        }

        #endregion
    }

    /// <summary>
    /// An FT232R chip.
    /// </summary>
    public class FT232R : FTDevice
    {
        public FT232R(FTDI pFtdi, uint pLocationID)
            : base(pFtdi, pLocationID)
        {
        }
    }
}

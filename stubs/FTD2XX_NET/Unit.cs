// Stand-in for FTDI's driver wrapper and the ignition unit on the other end of the cable: each
// unit is a text file named in the FTDI_STANDIN environment variable (see the README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;

namespace FTD2XX_NET
{
    /// <summary>
    /// One ignition unit behind an FTDI chip. Its settings are read again from its unit file each
    /// time the device list is asked for; its state (queued bytes, EEPROM, ROM) is kept per
    /// location id while the process runs. A unit whose file is gone is unplugged.
    /// </summary>
    internal class Unit
    {
        #region Fields

        /// <summary>
        /// EEPROM words: word 0 is the chip type (an FT_DEVICE value), then the manufacturer,
        /// description and serial number follow, each as a length word and one word a char.
        /// </summary>
        internal const uint EepromSize = 128;

        private static readonly Dictionary<uint, Unit> mUnits = new Dictionary<uint, Unit>();
        private static readonly object mLock = new object();

        private string mFile;
        private string mSettings;
        private string mLive;
        private string mReceived;
        /// <summary>
        /// 256 rows of 16 fields; the address "RRF" of a read request, read as hex, is the index.
        /// </summary>
        private readonly byte[] mRom = new byte[256 * 16];
        private readonly ushort[] mEeprom = new ushort[EepromSize];
        /// <summary>
        /// Set once the EEPROM is programmed or erased; until then it follows the unit file.
        /// </summary>
        private bool mEepromWritten;
        private readonly Queue<byte> mRxBytes = new Queue<byte>();
        /// <summary>
        /// The last four characters received, to spot the end of a request.
        /// </summary>
        private string mRecent = "";
        /// <summary>
        /// Set while a handle is open; a new object for each open, so a live stream of an earlier
        /// open stops.
        /// </summary>
        private volatile object mSession;
        private EventWaitHandle mNotify;

        #endregion

        #region Properties

        internal uint Location { get; private set; }

        internal FTDI.FT_DEVICE Type { get; private set; }

        internal bool Plugged
        {
            get { return File.Exists(mFile); }
        }

        #endregion

        #region Unit files

        /// <summary>
        /// Reads FTDI_STANDIN and the unit files it names again; units whose file does not exist
        /// are left out.
        /// </summary>
        internal static List<Unit> List()
        {
            List<Unit> lUnits = new List<Unit>();
            string lFiles = Environment.GetEnvironmentVariable("FTDI_STANDIN");
            if (string.IsNullOrEmpty(lFiles))
                return lUnits;

            lock (mLock)
            {
                foreach (string lFile in lFiles.Split(Path.PathSeparator))
                {
                    Dictionary<string, string> lValues = new Dictionary<string, string>();
                    try
                    {
                        if (lFile.Length == 0 || !File.Exists(lFile))
                            continue;
                        foreach (string lLine in File.ReadAllLines(lFile))
                        {
                            string lText = lLine.Split('#')[0];
                            int lEquals = lText.IndexOf('=');
                            if (lEquals > 0)
                                lValues[lText.Substring(0, lEquals).Trim()] = lText.Substring(lEquals + 1).Trim();
                        }
                    }
                    catch (IOException)
                    {
                        // Deleted while being read: unplugged.
                        continue;
                    }

                    uint lLocation = uint.Parse(Value(lValues, "location") ?? "0");
                    Unit lUnit;
                    if (!mUnits.TryGetValue(lLocation, out lUnit))
                    {
                        lUnit = new Unit();
                        lUnit.Location = lLocation;
                        mUnits[lLocation] = lUnit;
                    }
                    lUnit.Read(lFile, lValues);
                    lUnits.Add(lUnit);
                }
            }
            return lUnits;
        }

        private static string Value(Dictionary<string, string> pValues, string pKey)
        {
            string lValue;
            return pValues.TryGetValue(pKey, out lValue) ? lValue : null;
        }

        private void Read(string pFile, Dictionary<string, string> pValues)
        {
            string lFolder = Path.GetDirectoryName(Path.GetFullPath(pFile));
            mFile = pFile;
            string lType = Value(pValues, "type");
            Type = lType == null ? FTDI.FT_DEVICE.FT_DEVICE_232R : (FTDI.FT_DEVICE)Enum.Parse(typeof(FTDI.FT_DEVICE), lType);
            mSettings = Value(pValues, "settings") ?? "";
            mLive = Value(pValues, "live") == null ? null : Path.Combine(lFolder, Value(pValues, "live"));
            mReceived = Value(pValues, "received") == null ? null : Path.Combine(lFolder, Value(pValues, "received"));

            Array.Clear(mRom, 0, mRom.Length);
            foreach (KeyValuePair<string, string> lPair in pValues)
            {
                if (!lPair.Key.StartsWith("row") || lPair.Key.Length != 5)
                    continue;
                int lRow = Convert.ToInt32(lPair.Key.Substring(3), 16);
                string[] lFields = lPair.Value.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < lFields.Length && i < 16; i++)
                    mRom[lRow * 16 + i] = Convert.ToByte(lFields[i], 16);
            }

            if (!mEepromWritten)
                WriteEeprom("", Value(pValues, "description") ?? "", Value(pValues, "serial") ?? "");
        }

        #endregion

        #region Handle

        /// <summary>
        /// Fails while another handle has the unit open. Starts the live stream when the unit
        /// file names one.
        /// </summary>
        internal bool Open()
        {
            lock (mLock)
            {
                if (mSession != null)
                    return false;
                object lSession = new object();
                mSession = lSession;
                if (mLive != null)
                {
                    Thread lThread = new Thread(delegate () { Stream(lSession); });
                    lThread.IsBackground = true;
                    lThread.Start();
                }
                return true;
            }
        }

        internal void Close()
        {
            lock (mLock)
            {
                mSession = null;
                mNotify = null;
            }
        }

        internal void SetNotification(EventWaitHandle pNotify)
        {
            lock (mLock)
                mNotify = pNotify;
        }

        internal uint Available
        {
            get { lock (mLock) return (uint)mRxBytes.Count; }
        }

        /// <summary>
        /// Hands out up to pCount queued bytes; returns how many.
        /// </summary>
        internal uint Take(byte[] pBuffer, uint pCount)
        {
            lock (mLock)
            {
                uint lRead = 0;
                while (lRead < pCount && mRxBytes.Count > 0)
                    pBuffer[lRead++] = mRxBytes.Dequeue();
                return lRead;
            }
        }

        internal void Purge()
        {
            lock (mLock)
                mRxBytes.Clear();
        }

        #endregion

        #region Unit behaviour

        /// <summary>
        /// Takes the bytes the program writes: appends them to the received file, echoes each one
        /// but a line feed, and answers the settings request "\rv@\r" with the settings text and a
        /// read request "RRF@" with the ROM field's two hex digits, each followed by a space.
        /// </summary>
        internal void Receive(byte[] pBytes, int pCount)
        {
            lock (mLock)
            {
                if (mReceived != null)
                {
                    using (FileStream lStream = new FileStream(mReceived, FileMode.Append))
                        lStream.Write(pBytes, 0, pCount);
                }

                for (int i = 0; i < pCount; i++)
                {
                    char lChar = (char)pBytes[i];
                    if (lChar != '\n')
                        Send(lChar.ToString());

                    mRecent += lChar;
                    if (mRecent.Length > 4)
                        mRecent = mRecent.Substring(mRecent.Length - 4);

                    int lAddress;
                    if (mRecent == "\rv@\r")
                        Send(mSettings + " ");
                    else if (lChar == '@' && mRecent.Length == 4 && int.TryParse(mRecent.Substring(0, 3), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out lAddress))
                        Send(mRom[lAddress].ToString("X2") + " ");
                }
            }
        }

        /// <summary>
        /// Queues text for the open handle and signals its wait handle; without an open handle the
        /// text is lost.
        /// </summary>
        private void Send(string pText)
        {
            lock (mLock)
            {
                if (mSession == null)
                    return;
                foreach (char lChar in pText)
                    mRxBytes.Enqueue((byte)lChar);
                if (mNotify != null)
                    mNotify.Set();
            }
        }

        /// <summary>
        /// While this open lasts, sends the live file's lines one every 100 ms, each followed by
        /// a CR, over and over, as long as the file exists.
        /// </summary>
        private void Stream(object pSession)
        {
            while (mSession == pSession)
            {
                string[] lLines = new string[0];
                try
                {
                    if (File.Exists(mLive))
                        lLines = File.ReadAllLines(mLive);
                }
                catch (IOException)
                {
                }

                foreach (string lLine in lLines)
                {
                    if (mSession != pSession || !File.Exists(mLive))
                        break;
                    Send(lLine + "\r");
                    Thread.Sleep(100);
                }
                if (lLines.Length == 0)
                    Thread.Sleep(100);
            }
        }

        #endregion

        #region EEPROM

        internal FTDI.FT_DEVICE_INFO_NODE Info()
        {
            lock (mLock)
            {
                string[] lStrings = Strings(mEeprom);
                FTDI.FT_DEVICE_INFO_NODE lNode = new FTDI.FT_DEVICE_INFO_NODE();
                lNode.Type = Type;
                lNode.LocId = Location;
                lNode.Description = lStrings[1];
                lNode.SerialNumber = lStrings[2];
                return lNode;
            }
        }

        internal ushort ReadEeprom(uint pAddress)
        {
            lock (mLock)
                return mEeprom[pAddress];
        }

        /// <summary>
        /// Lays out the EEPROM (see EepromSize) with the unit's chip type; the strings must fit.
        /// </summary>
        private void WriteEeprom(string pManufacturer, string pDescription, string pSerialNumber)
        {
            lock (mLock)
            {
                Array.Clear(mEeprom, 0, mEeprom.Length);
                mEeprom[0] = (ushort)Type;
                int lIndex = 1;
                foreach (string lText in new string[] { pManufacturer, pDescription, pSerialNumber })
                {
                    mEeprom[lIndex++] = (ushort)lText.Length;
                    foreach (char lChar in lText)
                        mEeprom[lIndex++] = lChar;
                }
            }
        }

        internal void Program(string pManufacturer, string pDescription, string pSerialNumber)
        {
            lock (mLock)
            {
                WriteEeprom(pManufacturer, pDescription, pSerialNumber);
                mEepromWritten = true;
            }
        }

        /// <summary>
        /// An erased EEPROM reads 0xFFFF everywhere, so it holds no strings.
        /// </summary>
        internal void Erase()
        {
            lock (mLock)
            {
                for (int i = 0; i < mEeprom.Length; i++)
                    mEeprom[i] = 0xFFFF;
                mEepromWritten = true;
            }
        }

        /// <summary>
        /// Decodes the manufacturer, description and serial number of an EEPROM image; a string
        /// whose length runs past the end (as in a blank EEPROM) and those after it read "".
        /// </summary>
        internal static string[] Strings(ushort[] pWords)
        {
            string[] lStrings = { "", "", "" };
            int lIndex = 1;
            for (int i = 0; i < lStrings.Length; i++)
            {
                if (lIndex >= pWords.Length || lIndex + pWords[lIndex] >= pWords.Length)
                    break;
                char[] lChars = new char[pWords[lIndex]];
                for (int j = 0; j < lChars.Length; j++)
                    lChars[j] = (char)pWords[lIndex + 1 + j];
                lStrings[i] = new string(lChars);
                lIndex += lChars.Length + 1;
            }
            return lStrings;
        }

        #endregion
    }
}

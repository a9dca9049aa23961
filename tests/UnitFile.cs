using System;
using System.IO;
using System.Threading;

namespace Tune.Tests
{
    /// <summary>
    /// Unit files for the FTDI stand-in in a temporary folder, named in FTDI_STANDIN until
    /// disposed. Each unit gets a location id of its own, because the stand-in keeps a unit's
    /// state (open handle, EEPROM) by location for the whole test run.
    /// </summary>
    internal sealed class UnitFile : IDisposable
    {
        private static int sLastLocation = 100;
        private readonly string mPreviousValue = Environment.GetEnvironmentVariable("FTDI_STANDIN");
        private readonly string[] mFiles;

        /// <param name="pUnits">Per unit, its "key=value" lines, separated by "\n".</param>
        public UnitFile(params string[] pUnits)
        {
            Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Folder);
            mFiles = new string[pUnits.Length];
            for (int i = 0; i < pUnits.Length; i++)
            {
                mFiles[i] = Path.Combine(Folder, "unit" + i + ".txt");
                File.WriteAllText(mFiles[i], "location=" + Interlocked.Increment(ref sLastLocation) + "\n" + pUnits[i] + "\n");
            }
            Environment.SetEnvironmentVariable("FTDI_STANDIN", string.Join(Path.PathSeparator.ToString(), mFiles));
        }

        public string Folder { get; private set; }

        public string Read(string pName)
        {
            return File.ReadAllText(Path.Combine(Folder, pName));
        }

        /// <summary>
        /// Deletes the unit files: the units are unplugged.
        /// </summary>
        public void Unplug()
        {
            foreach (string lFile in mFiles)
                File.Delete(lFile);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("FTDI_STANDIN", mPreviousValue);
            try
            {
                Directory.Delete(Folder, true);
            }
            catch (IOException)
            {
            }
        }
    }
}

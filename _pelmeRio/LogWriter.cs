using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
namespace _pelmeRio
{
    public class LogWriter
    {
        private object _lock = new object();
        private string mPath;
        private string mDirectory;
        private bool mLogging;
        //-------------------------------------------------------------------------
        /// <param name="pPath"> Directory of output file</param>
        /// <param name="pName"> File name</param>
        /// <param name="pClear">Clear file at start</param>
        public void StartLogging(string pPath, string pName, bool pClear)
        {
            mDirectory = pPath;
            mPath = Path.Combine(pPath, pName);
            if (pClear)
            {
                InitFile();
            }
            // Logging turns on even if InitFile failed. Without pClear, lines append to the
            // existing file with no new header.
            mLogging = true;
        }
        //-------------------------------------------------------------------------
        /// <summary>
        /// Starts a file: empty text file with header
        /// This method will be called by Start Logging, if couple with the Clear parameter
        /// </summary>
        private void InitFile()
        {
            // Every exception, including a missing folder, is swallowed.
            try
            {
                //double try within try:
                // outer is for exeptions during stream save
                // inner try is to insure the lock will be freed
                lock (_lock)
                {
                    FileMode fileMode = File.Exists(mPath) ? FileMode.Truncate : FileMode.Create;
                    using (FileStream fileStream = new FileStream(mPath, fileMode))
                    {                                                        // if exists, open & clear
                        using (StreamWriter sr = new StreamWriter(fileStream))
                        {
                            sr.WriteLine("##;##");
                            sr.WriteLine("@galreLin Data log");
                            // These are eight columns. Log fills TimeStamp, so LogNoStamp callers
                            // must supply that first field themselves.
                            sr.WriteLine("TimeStamp;CurveNr;RPM;Advance;Vacuum;Temperature;CoilCurrent;ShiftLightActive");
                        }
                    }
                }
            }
            catch (Exception)
            {
                //do nothing
            }
        }
        //-------------------------------------------------------------------------
        public void StopLogging()
        {
            mLogging = false;
        }
        //-------------------------------------------------------------------------
        /// <summary>
        /// Saves to the file
        /// </summary>
        /// <param name="pText"></param>
        public void LogNoStamp(string pText)
        {
            if (!mLogging)
            {
                return;
            }
            if (string.IsNullOrEmpty(mPath)|| string.IsNullOrEmpty(mDirectory))
            {
                return;
            }
            if (!Directory.Exists(mDirectory))
            {
                return;
            }
            if (!HasWritePermissionOnDir(mDirectory))
            {
                return;
            }
            // This shares the lock with InitFile so the header and appended lines never
            // interleave.
            lock (_lock)                        
            {
                // Only IOException is swallowed. Other exceptions reach the caller.
                try
                {
                    // This creates the file if it is missing, in which case it gets no header.
                    File.AppendAllText(mPath, pText);
                }
                catch (IOException)
                {
                    //Don't respawn by restartlogging, need to keep thread calling accessible
                }               
            }
        }
        //-------------------------------------------------------------------------
        public void LogNoStampLine(string pText)
        {
            LogNoStamp(pText + Environment.NewLine);
        }
        //-------------------------------------------------------------------------
        public void LogLine(string pText)
        {
            // Log already ends the line.
            Log(pText);
        }
        //-------------------------------------------------------------------------
        public void Log(string pText)
        {
            // The stamp is 24-hour with milliseconds after a colon, e.g. "14:05:09:123;" followed
            // by the text and a line break.
            LogNoStamp(DateTime.Now.ToString("HH:mm:ss:fff") + ";" + pText + Environment.NewLine);
        }
        //-------------------------------------------------------------------------
        static bool HasWritePermissionOnDir(string path)
        {
            bool rejectACLs = false;
            bool acceptACLs = false;

            // Where the platform cannot read the folder's access rules (Mono), the folder counts as
            // writable; a write that then fails with an IOException is caught in LogNoStamp.
            AuthorizationRuleCollection rules;
            try
            {
                rules = Directory.GetAccessControl(path).GetAccessRules(true, true, typeof(SecurityIdentifier));
            }
            catch (PlatformNotSupportedException)
            {
                return true;
            }
            foreach (FileSystemAccessRule rule in rules)
            {
                if ((FileSystemRights.Write & rule.FileSystemRights) == FileSystemRights.Write)
                {
                    if (rule.AccessControlType == AccessControlType.Allow)
                        acceptACLs = true;
                    else if (rule.AccessControlType == AccessControlType.Deny)
                        rejectACLs = true;
                }
            }

            // Only rules granting all Write bits count, inherited ones included and whatever
            // account they name. Any such Deny overrides every Allow.
            return acceptACLs == true && rejectACLs == false;
        }
    }
}

/*
 * Writes console log lines tagged with the constructor's type name; every level and the stack dump
 * share one formatter.
 */
using System.Diagnostics;
using System.Reflection;
using System;

namespace _velleRix
{
  public class Log
  {
    private string mName = "";

    public Log (Type pType)
    {
      mName = pType.Name;
    }

    public void LogStack ()
    {
      StackTrace lST = new StackTrace ();
      foreach (StackFrame lSF in lST.GetFrames ())
      {
        MethodBase lMB = lSF.GetMethod ();

        // Skips frames named LogStack, such as this method's own, so the dump starts at its
        // caller.
        if (!lMB.Name.Equals ("LogStack"))
        {
          Debug (string.Format ("{0}::{1}", lMB.ReflectedType != null ? lMB.ReflectedType.Name : string.Empty, lMB.Name));
        }
      }
    }

    public void Debug (string pText)
    {
      Write (pText);
    }

    public void Trace (string pText)
    {
      Write (pText);
    }

    public void Error (Exception pError)
    {
      Error (pError.Message);
    }

    public void Error (string pText)
    {
      Write (pText);
    }

    private void Write (string pMessage, params object[] pValues)
    {
      string lLog = "[" + mName + "]: ";
      // Pads the prefix to 20 characters so messages line up: type Foo gives "[Foo]: " plus 13
      // spaces, while longer prefixes stay unpadded.
      lLog = lLog.PadRight (20) + pMessage;
      Console.WriteLine (lLog);
    }
  }
}

using System;
using System.Diagnostics;

namespace _pelmeRio.Tune
{
    [DebuggerDisplay("CurvePoint {Degrees} {Vacuum} {RPM}")]
    public class CurvePoint : IComparable
    {
        public CurvePoint(int pIndex, bool pIsRPM)
        {
            Index = pIndex;
            IsRPM = pIsRPM;
        }

        /// <summary>
        /// Clamps the point into its limits; only RPM points report clamping as invalid, vacuum
        /// points always return true.
        /// </summary>
        public bool Validate()
        {
            bool valid = true;
            if (IsRPM)
            {
                if (RPM > 8000) { RPM = 8000; valid = false; }
                if (RPM < 0) { RPM = 0; valid = false; }
                if (Degrees > 50) { Degrees = 50; valid = false; }
                if (Degrees < 0) { Degrees = 0; valid = false; }
            }
            else
            {
                if (Vacuum > 200) { Vacuum = 200; }
                if (Vacuum < 0) { Vacuum = 0; }
                if (Vacuum < 100 && Degrees > 20) { Degrees = 20; }
                if (Vacuum < 100 && Degrees < 0) { Degrees = 0; }
                // Exactly 100 vacuum matches neither branch, so its degrees are not clamped.
                if (Vacuum > 100 && Degrees > 0) { Degrees = 0; }
                if (Vacuum > 100 && Degrees < -20) { Degrees = -20; }
            }

            return valid;
        }

        public bool IsRPM { get; set; }

        public double RPM { get; set; }
        
        public double Vacuum { get; set; }
        
        public double Degrees { get; set; }

        public int Index { get; set; }

        public int CompareTo(Object obj)
        {
            var p = (CurvePoint)obj;

            int retVal = 0;
            if (IsRPM)
            {
                // Truncating the difference makes values under 1 apart compare equal, e.g. 1000.4
                // and 1000.9.
                retVal = (int)(RPM - p.RPM);
            }
            else
            {
                retVal = (int)(Vacuum - p.Vacuum);
            }
            return retVal;
        }
    }
}

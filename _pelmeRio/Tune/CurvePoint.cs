/*
 * One point on a curve: degrees against either RPM or vacuum, chosen by IsRPM. Validate clamps the
 * point to the Curve limits in place. CompareTo orders points by the active axis so that Curve can
 * sort them.
 */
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

        public bool Validate()
        {
            bool valid = true;
            if (IsRPM)
            {
                // In the RPM branch, each clamp also marks the point invalid.
                if (RPM > Curve.MAX_RPM) { RPM = Curve.MAX_RPM; valid = false; }
                if (RPM < 0) { RPM = 0; valid = false; }
                if (Degrees > Curve.MAX_RPM_DEGREES) { Degrees = Curve.MAX_RPM_DEGREES; valid = false; }
                if (Degrees < 0) { Degrees = 0; valid = false; }
            }
            else
            {
                // In the vacuum branch the values are clamped but the point still counts as valid.
                // Vacuum 150 with 5 degrees becomes 0 degrees, and vacuum 50 with 30 degrees
                // becomes 20.
                if (Vacuum > Curve.MAX_VACUUM) { Vacuum = Curve.MAX_VACUUM; }
                if (Vacuum < 0) { Vacuum = 0; }
                if (Vacuum < 100 && Degrees > Curve.MAX_VACUUM_DEGREES_BELOW_100) { Degrees = Curve.MAX_VACUUM_DEGREES_BELOW_100; }
                // Exactly 100 vacuum matches both sides, so its degrees are clamped to 0.
                if (Vacuum <= 100 && Degrees < 0) { Degrees = 0; }
                if (Vacuum >= 100 && Degrees > 0) { Degrees = 0; }
                if (Vacuum > 100 && Degrees < Curve.MIN_VACUUM_DEGREES_ABOVE_100) { Degrees = Curve.MIN_VACUUM_DEGREES_ABOVE_100; }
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
            // A non-CurvePoint argument throws InvalidCastException, and null throws when its
            // fields are read. The axis is chosen by this point's IsRPM, not by the other point's.
            var p = (CurvePoint)obj;

            int retVal = 0;
            if (IsRPM)
            {
                retVal = RPM.CompareTo(p.RPM);
            }
            else
            {
                retVal = Vacuum.CompareTo(p.Vacuum);
            }
            return retVal;
        }
    }
}

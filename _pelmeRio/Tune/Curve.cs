/*
 * Holds a list of CurvePoints for either an RPM curve or a vacuum curve, plus the limit constants
 * that CurvePoint.Validate clamps against. Each insert or removal sorts the list by the points'
 * own axis and renumbers Index to match each point's position. Validate checks every point.
 * OffsetRom and FirstPointIndex are only stored here.
 */
using System;
using System.Collections.Generic;

namespace _pelmeRio.Tune
{
    public class Curve
    {
        public const int MAX_NR_POINTS = 10;
        public const int MAX_RPM = 8000;
        public const int MAX_RPM_DEGREES = 50;
        public const int MIN_RPM_DEGREES = 0;
        public const int MIN_RPM = 0;
        public const int MAX_VACUUM = 200;
        public const int MIN_VACUUM = 0;
        public const int MAX_VACUUM_DEGREES = 20;
        /// <summary>
        /// Vacuum points use these two ranges: below 100 the degrees stay within 0..20, and above
        /// 100 within -20..0.
        /// </summary>
        public const int MIN_VACUUM_DEGREES_ABOVE_100 = -20;
        public const int MAX_VACUUM_DEGREES_BELOW_100 = 20;
        public const int MIN_VACUUM_DEGREES_BELOW_100 = 0;

        public const int MAX_VACUUM_DEGREES_ABOVE_100 = 0;
        private int mOffsetROM;
        private CurveType mCurveType;
        public Curve(CurveType pCurveType, int pOffsetROM, int pFirstPointIndex)
        {
            Points = new List<CurvePoint>();
            Type = pCurveType;
            OffsetRom = pOffsetROM;
            FirstPointIndex = pFirstPointIndex;
        }

        /// <summary>
        /// Does not stop at the first bad point, so every out-of-range point is clamped in place.
        /// Only clamped RPM points make the result false.
        /// </summary>
        public bool Validate()
        {
            bool valid = true;
            for (int i = 0; i < Points.Count; i++)
            {
                if (!Points[i].Validate())
                {
                    valid = false;
                }
            }

            return valid;
        }

        public CurvePoint InsertRPMPoint(double pRPM, double pDegrees)
        {
            // The Index of 0 is only a placeholder; the renumbering after the sort replaces it.
            var p = new CurvePoint(0, true) {Degrees = pDegrees, RPM = pRPM};
            Points.Add(p);
            UpdatePointsRPM();
            return p;
        }

        public CurvePoint InsertVacuumPoint(double pVacuum, double pDegrees)
        {
            var p = new CurvePoint(0, false) {Degrees = pDegrees, Vacuum = pVacuum};
            Points.Add(p);
            UpdatePointsVacuum();
            return p;
        }

        public void RemoveRPMPoint(CurvePoint pPoint)
        {
            Points.Remove(pPoint);
            UpdatePointsRPM();
        }

        public void RemoveVacuumPoint(CurvePoint pPoint)
        {
            Points.Remove(pPoint);
            UpdatePointsVacuum();
        }

        private void UpdatePointsVacuum()
        {
            // Sorts with CurvePoint.CompareTo, which is not stable, so points with equal values
            // may swap places. Inserting 2000 between points at 1000 and 3000 gives indexes 0, 1
            // and 2, with the new point at 1.
            Points.Sort();
            for (int i = 0; i < Points.Count; i++)
            {
                Points[i].Index = i;
            }
        }

        private void UpdatePointsRPM()
        {
            Points.Sort();
            for (int i = 0; i < Points.Count; i++)
            {
                Points[i].Index = i;
            }
        }

        public void ClearPoints()
        {
            Points.Clear();
        }

        public List<CurvePoint> Points { get; set; }

        public int OffsetRom
        {
            get { return mOffsetROM; }
            set { mOffsetROM = value; }
        }

        public int FirstPointIndex { get; set; }

        public CurveType Type
        {
            get { return mCurveType; }
            set { mCurveType = value; }
        }

        public void PrintCurve(int pIndent)
        {
            for (var lLoop = 0; lLoop < Points.Count; lLoop++)
            {
                var lCurvePoint = Points[lLoop];
                switch (mCurveType)
                {
                    case CurveType.RPM:
                        break;
                    case CurveType.Vacuum:
                        break;
                }
            }
        }

        /// <summary>
        /// Returns count spaces, so Indent(3) gives three spaces.
        /// </summary>
        public static string Indent(int count)
        {
            return "".PadLeft(count);
        }
    }
}

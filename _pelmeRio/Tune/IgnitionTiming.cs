/*
 * Holds one ignition timing read from the device: its ROM base offset, an advance curve, a vacuum
 * curve and two RPM values. Validate clamps the RPM values and then hands validation on to each
 * curve. IgnitionTimingList gives typed indexed access over ListBase.
 */
namespace _pelmeRio.Tune
{
    public class IgnitionTimingList : ListBase
    {
        public IgnitionTiming this[int pIndex]
        {
            // The cast throws InvalidCastException if the stored item is not an IgnitionTiming.
            get { return ((IgnitionTiming)Get(pIndex)); }
        }
    }

    public class IgnitionTiming
    {
        //rpm
        public const int MAX_LIMIT_RPM = 8000;
        public const int MIN_LIMIT_RPM = 3000;

        //rpm
        public const int MAX_RPM_START_VACUUM = 8000;
        public const int MIN_RPM_START_VACUUM = 0;

        public IgnitionTiming(int pId, int pOffsetROM, Curve pAdvanceCurve, Curve pVacuumCurve)
        {
            this.Id = pId;
            this.OffsetROM = pOffsetROM;
            this.AdvanceCurve = pAdvanceCurve;
            this.VacuumCurve = pVacuumCurve;
        }

        public void Validate()
        {
            // Only upper bounds are enforced: 9000 becomes 8000, while values below the MIN
            // constants are left as read.
            if (this.MaxRPM > MAX_LIMIT_RPM)
            {
                this.MaxRPM = MAX_LIMIT_RPM;
            }

            if (this.StartVacuumRPM > MAX_RPM_START_VACUUM)
            {
                this.StartVacuumRPM = MAX_RPM_START_VACUUM;
            }

            this.AdvanceCurve.Validate();

            this.VacuumCurve.Validate();
        }

        public void Clear()
        {
            this.AdvanceCurve.ClearPoints();
            this.VacuumCurve.ClearPoints();
        }

        public int Id
        {
            get;
            set;
        }

        public Curve AdvanceCurve
        {
            get;
            // The curves are fixed at construction; readers refill them in place.
            private set;
        }

        public Curve VacuumCurve
        {
            get;
            private set;
        }

        public int MaxRPM
        {
            get;
            set;
        }

        public int StartVacuumRPM
        {
            get;
            set;
        }

        public int OffsetROM
        {
            get;
            private set;
        }

        public void Print()
        {
            this.AdvanceCurve.PrintCurve(2);
            this.VacuumCurve.PrintCurve(2);
        }
    }
}

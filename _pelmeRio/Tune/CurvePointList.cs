/*
 * A typed list of CurvePoints on ListBase that keeps its items in ascending order by RPM or
 * vacuum. Adding through the typed Add sorts the list again each time, while the base Add(object)
 * does not sort.
 */
namespace _pelmeRio.Tune
{
    public class CurvePointList : ListBase
    {
        // Indexer for type-safe access without casting
        public CurvePoint this[int pIndex]
        {
            get { return (CurvePoint)Get(pIndex); }
            set { Set(pIndex, value); }
        }


        public void Add(CurvePoint pPoint)
        {
            base.Add(pPoint);
            BubbleSort();
        }

        public void Sort()
        {
            BubbleSort();
        }

        private void BubbleSort()
        {
            // After pass i the largest of the first Count-i+1 items has moved to the end. The
            // final pass compares nothing.
            for (var i = 1; i <= Count; i++)
            {
                for (var j = 0; j < (Count - i); j++)
                {
                    var lItem1 = this[j];
                    var lItem2 = this[j + 1];

                    // The axis is taken from the left item. The strict comparison leaves equal
                    // values in their order, so this sort is stable.
                    if ((lItem1.IsRPM && lItem1.RPM > lItem2.RPM) || (!lItem1.IsRPM && lItem1.Vacuum > lItem2.Vacuum))
                    {
                        //If lItem1 > lItem2 then interchange them.

                        var lTemp = lItem1;
                        this[j] = this[(j + 1)];
                        this[(j + 1)] = lTemp;
                    }
                }
            }
        }
    }
}

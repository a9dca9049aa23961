/*
 * A list of EngineParameter items built on ListBase. GetKey scans in order and returns the first
 * parameter whose Key matches, or null if none matches.
 */
namespace _pelmeRio
{
    public class EngineParameterList : ListBase
    {
        public EngineParameter GetKey(int pKey)
        {
            for (var loop = 0; loop < Count; loop++)
            {
                var item = this[loop];
                if (item.Key == pKey)
                {
                    return item;
                }
            }
            return null;
        }

        // Indexer for type-safe access without casting
        public EngineParameter this[int pIndex]
        {
            // Throws InvalidCastException if something other than an EngineParameter was added
            // through the base Add(object).
            get { return (EngineParameter) Get(pIndex); }
        }
    }
}

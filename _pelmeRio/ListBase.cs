/*
 * An untyped list kept in an ArrayList. Adding, removing, clearing, searching and counting are
 * public, while reading and writing by position are protected so that subclasses can offer typed
 * indexers. Reading or writing outside 0..Count-1 throws ArgumentOutOfRangeException. Remove takes
 * out only the first equal item and does nothing if there is none.
 */
using System.Collections;

namespace _pelmeRio
{
    public class ListBase
    {
        private readonly ArrayList mItems = new ArrayList();

        public void Clear()
        {
            mItems.Clear();
        }

        public int IndexOf(object pObject)
        {
            return mItems.IndexOf(pObject);
        }

        protected object Get(int pIndex)
        {
            return mItems[pIndex];
        }

        protected void Set(int pIndex, object pValue)
        {
            mItems[pIndex] = pValue;
        }

        public void Add(object pItem)
        {
            mItems.Add(pItem);
        }

        public void Remove(object pItem)
        {
            mItems.Remove(pItem);
        }

        public int Count
        {
            get { return mItems.Count; }
        }
    }
}

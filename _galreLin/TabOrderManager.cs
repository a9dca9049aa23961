using System.Collections.Generic;
using System.Windows.Forms;

namespace _galreLin
{
    /// <summary>
    /// Sets the tab order of a panel's controls by a scheme. In the Curves scheme Tab walks each
    /// container top to bottom and, within a row, left to right: the advance editor before the
    /// vacuum editor, and in each editor the special value, then every point's value and degrees.
    /// </summary>
    public class TabOrderManager
    {
        public enum TabScheme { Curves }

        private readonly Control mPanel;

        public TabOrderManager(Control pPanel)
        {
            this.mPanel = pPanel;
        }

        public void SetTabOrder(TabScheme pScheme)
        {
            if (pScheme == TabScheme.Curves)
            {
                SetTabOrderByPosition(this.mPanel);
            }
        }

        private static void SetTabOrderByPosition(Control pContainer)
        {
            List<Control> lControls = new List<Control>();
            foreach (Control lControl in pContainer.Controls)
            {
                lControls.Add(lControl);
            }
            lControls.Sort((pA, pB) => pA.Top != pB.Top ? pA.Top.CompareTo(pB.Top) : pA.Left.CompareTo(pB.Left));
            for (int lIndex = 0; lIndex < lControls.Count; lIndex++)
            {
                lControls[lIndex].TabIndex = lIndex;
                SetTabOrderByPosition(lControls[lIndex]);
            }
        }
    }
}

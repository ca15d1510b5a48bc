/*
 * Carries the data for a branch selection: the branch id, the selected id, a label and a menu
 * string. The values are set once in the constructor and can only be read by other classes.
 */
using System;

namespace CalbeTia.NovelEngine
{
    public class SelectBranchEventArgs : EventArgs
    {
        public SelectBranchEventArgs(string branchId, int selectId, string label, string menu)
        {
            this.branchId = branchId;
            this.selectId = selectId;
            this.label = label;
            this.menu = menu;
        }

        public string branchId { get; private set; }
        public int selectId { get; private set; }
        public string label { get; private set; }
        public string menu { get; private set; }
    }
}

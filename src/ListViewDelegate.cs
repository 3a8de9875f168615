/*
 * Wraps a ListView so items can be added, cleared and focused from any thread. Each public method
 * checks InvokeRequired and, when needed, calls itself again on the control's thread through a
 * private delegate. AddListViewItem ignores text already present and inserts new text so that a
 * descending list stays descending.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace PelriRia
{
    class ListViewDelegate
    {

        private delegate void ClearCallBack();
        private delegate void SetListViewItemCallBack(string val);
        private delegate void focusCallBack(string datetime);
        ListView listView = null;
        public ListViewDelegate(ListView _listView)
        {
            listView = _listView;


        }
        public void AddListViewItem(string val)
        {

            if (listView.InvokeRequired)
            {

                SetListViewItemCallBack set = new SetListViewItemCallBack(AddListViewItem);
                listView.Invoke(set, new object[] { 
                   val                
                });

            }
            else
            {

                int idx = -1;
                Boolean exists = false;
                // The backward scan leaves idx at the lowest index whose text compares less than
                // val, so val goes just before it. Example: items c, b, a and val bb give idx 1
                // and c, bb, b, a. If no item is smaller, idx stays -1 and val is appended.
                for (int i = listView.Items.Count - 1; i >= 0; i--)
                {
                    string dt = listView.Items[i].Text;
                    if (dt.Equals(val))
                        exists = true;

                    if (dt.CompareTo(val) < 0)
                        idx = i;

                }
                if (!exists)
                {
                    if (listView.Items.Count <= 0)
                        idx = 0;

                    // Every item uses image index 0.
                    ListViewItem item = new ListViewItem(val, 0);


                    if (idx >= 0)
                        listView.Items.Insert(idx, item);
                    else
                        listView.Items.Add(item);
                }

            }
        }
        public void Focus(string datetime)
        {

            if (listView.InvokeRequired)
            {

                focusCallBack set = new focusCallBack(Focus);
                listView.Invoke(set, new object[] { 
                   datetime                
                });

            }
            else
            {

                listView.Focus();
            }
        }

        public void Clear()
        {

            if (listView.InvokeRequired)
            {

                ClearCallBack set = new ClearCallBack(Clear);
                listView.Invoke(set);
            }
            else
            {

                listView.Items.Clear();
            }

        }



    }
}

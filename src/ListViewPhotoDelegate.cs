/*
 * Same thread-marshalling wrapper as ListViewDelegate, but for photo lists. AddListViewItem takes
 * the image index to show and appends at the end, so items keep the order they are added in.
 */
using System;
using System.Windows.Forms;

namespace PelriRia
{
    class ListViewPhotoDelegate
    {

        private delegate void ClearCallBack();
        private delegate void SetListViewItemCallBack(string val,int index);
        private delegate void focusCallBack(string datetime);
        ListView listView = null;
        public ListViewPhotoDelegate(ListView _listView)
        {
            listView = _listView;


        }
        public void AddListViewItem(string val,int index)
        {

            // Invoke blocks until the UI thread has run the call, passing val and index through
            // unchanged.
            if (listView.InvokeRequired)
            {

                SetListViewItemCallBack set = new SetListViewItemCallBack(AddListViewItem);
                listView.Invoke(set, new object[] { 
                   val,index                
                });

            }
            else
            {


                // The whole list is scanned and text already present is skipped; an index of -1
                // shows no image.
                Boolean exists = false;
                for (int i =0; i < listView.Items.Count; i++)
                {
                    string dt = listView.Items[i].Text;
                    if (dt.Equals(val))
                        exists = true;
                }
                if (!exists)
                {


                    ListViewItem item = new ListViewItem(val, index);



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

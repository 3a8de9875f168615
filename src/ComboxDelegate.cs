using System.Windows.Forms;

namespace PelriRia
{
    class ComboxDelegate
    {

        private ComboBox listView = null;

        public ComboxDelegate(ComboBox _listView)
        {
            this.listView = _listView;
        }


        /// <summary>
        /// 向下拉列表添加一項
        /// </summary>
        /// <param name="val"></param>
        public void AddListViewItem(string val)
        {
            //消息因为由创建该控件的线程处理，而从其他线程调用控件，所以造成这个异常。 
            //解决方案： 
            //要解决这个问题，需要创建一个delegate函数，通过调用Invoke来调用该delegate函数。 
            if (listView.InvokeRequired)
            {
                SetListViewItemCallBack __async_d_setCombox = new SetListViewItemCallBack(AddListViewItem);
                listView.Invoke(__async_d_setCombox, new object[] { val });
            }
            else
            {
                listView.Items.Add(val);
            }
        }

        public void Focus(string datetime)
        {
            //消息因为由创建该控件的线程处理，而从其他线程调用控件，所以造成这个异常。 
            //解决方案： 
            //要解决这个问题，需要创建一个delegate函数，通过调用Invoke来调用该delegate函数。 
            if (listView.InvokeRequired)
            {
                focusCallBack __async_d_setCombox = new focusCallBack(Focus);
                listView.Invoke(__async_d_setCombox, new object[] {datetime });
            }
            else
            {
               listView.Focus();
            }
        }

        public void Clear()
        {
            //消息因为由创建该控件的线程处理，而从其他线程调用控件，所以造成这个异常。 
            //解决方案： 
            //要解决这个问题，需要创建一个delegate函数，通过调用Invoke来调用该delegate函数。 
            if (listView.InvokeRequired)
            {
                ClearCallBack __async_d_setCombox = new ClearCallBack(Clear);
                listView.Invoke(__async_d_setCombox, new object[] { });
            }
            else
            {
                listView.Items.Clear();
            }
        }

        private delegate void ClearCallBack();
        private delegate void SetListViewItemCallBack(string val);

        private delegate void focusCallBack(string datetime);
    }
}

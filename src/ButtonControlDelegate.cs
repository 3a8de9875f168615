using System.Windows.Forms;

namespace PelriRia
{
    class ButtonControlDelegate
    {
        private object _syncRoot;
        public ButtonControlDelegate()
        {
            this._syncRoot = new object();
        }

        public void setEnabled(Button cb, bool _Enabled)
        {
            //消息因为由创建该控件的线程处理，而从其他线程调用控件，所以造成这个异常。 
            //解决方案： 
            //要解决这个问题，需要创建一个delegate函数，通过调用Invoke来调用该delegate函数。 
            if (cb.InvokeRequired)
            {
                setcommbdelegate __async_d_setCombox = new setcommbdelegate(setEnabled);
                cb.Invoke(__async_d_setCombox, new object[] { cb, _Enabled });
            }
            else
            {
                cb.Enabled = _Enabled;
            }
        }

        public delegate void setcommbdelegate(Button cb, bool _Enabled);
    }
}

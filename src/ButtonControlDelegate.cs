/*
 * Lets any thread enable or disable a WinForms button by moving the change onto the button's own
 * thread with Invoke.
 */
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

        public void setEnabled(Button button, bool _Enabled)
        {
            //消息因为由创建该控件的线程处理，而从其他线程调用控件，所以造成这个异常。 
            //解决方案： 
            //要解决这个问题，需要创建一个delegate函数，通过调用Invoke来调用该delegate函数。 
            if (button.InvokeRequired)
            {
                // Re-enters setEnabled on the UI thread, where the else branch runs; Invoke blocks
                // the caller until it finishes.
                SetEnabledCallBack set = new SetEnabledCallBack(setEnabled);
                button.Invoke(set, new object[] { button, _Enabled });
            }
            else
            {
                button.Enabled = _Enabled;
            }
        }

        public delegate void SetEnabledCallBack(Button button, bool _Enabled);
    }
}

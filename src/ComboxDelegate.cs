/*
 * Wraps adding, clearing and focusing a combo box so any thread can call them. Each public method
 * checks InvokeRequired and, when called off the UI thread, runs itself again on that thread
 * through a matching private delegate.
 */
using System.Windows.Forms;

namespace PelriRia
{
    class ComboxDelegate
    {

        private ComboBox comboBox = null;

        public ComboxDelegate(ComboBox _comboBox)
        {
            this.comboBox = _comboBox;
        }


        /// <summary>
        /// 向下拉列表添加一項
        /// </summary>
        /// <param name="val"></param>
        public void AddItem(string val)
        {
            //消息因为由创建该控件的线程处理，而从其他线程调用控件，所以造成这个异常。 
            //解决方案： 
            //要解决这个问题，需要创建一个delegate函数，通过调用Invoke来调用该delegate函数。 
            if (comboBox.InvokeRequired)
            {
                AddItemCallBack set = new AddItemCallBack(AddItem);
                comboBox.Invoke(set, new object[] { val });
            }
            else
            {
                comboBox.Items.Add(val);
            }
        }

        /// <summary>
        /// The datetime argument only travels through the delegate; the UI-thread branch ignores it
        /// and just focuses the box.
        /// </summary>
        public void Focus(string datetime)
        {
            //消息因为由创建该控件的线程处理，而从其他线程调用控件，所以造成这个异常。 
            //解决方案： 
            //要解决这个问题，需要创建一个delegate函数，通过调用Invoke来调用该delegate函数。 
            if (comboBox.InvokeRequired)
            {
                focusCallBack set = new focusCallBack(Focus);
                comboBox.Invoke(set, new object[] {datetime });
            }
            else
            {
               comboBox.Focus();
            }
        }

        public void Clear()
        {
            //消息因为由创建该控件的线程处理，而从其他线程调用控件，所以造成这个异常。 
            //解决方案： 
            //要解决这个问题，需要创建一个delegate函数，通过调用Invoke来调用该delegate函数。 
            if (comboBox.InvokeRequired)
            {
                ClearCallBack set = new ClearCallBack(Clear);
                // The empty argument array matches the parameterless ClearCallBack.
                comboBox.Invoke(set, new object[] { });
            }
            else
            {
                comboBox.Items.Clear();
            }
        }

        private delegate void ClearCallBack();
        private delegate void AddItemCallBack(string val);

        private delegate void focusCallBack(string datetime);
    }
}

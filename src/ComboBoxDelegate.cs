/*
 * Refills a combo box of column names from any thread: each public method moves the call onto the
 * control's thread with Invoke, and the Inner methods do the work. Both rebuild the list from
 * scratch with an all-columns first entry that is also set as the displayed text.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace PelriRia
{
    class ComboBoxDelegate
    {
        private ComboBox comboBox = null;
        public ComboBoxDelegate( ComboBox _comboBox)
        {            
            this.comboBox = _comboBox;         
        }

        public void AddItem(List<Article> lists)
        {
            //消息因为由创建该控件的线程处理，而从其他线程调用控件，所以造成这个异常。 
            //解决方案： 
            //要解决这个问题，需要创建一个delegate函数，通过调用Invoke来调用该delegate函数。 
            if ( comboBox.InvokeRequired)
            {
                AddItemDelegate set = new AddItemDelegate(InnerAddItem);               
                comboBox.Invoke( set ,new object[]{ lists} );
            }
            else
            {
                InnerAddItem(lists);
            }
        }

        /// <summary>
        /// Takes distinct non-empty column names in first-seen order; articles with columns A, B, A
        /// and empty give the items all, A, B. The first entry here is a fixed string, not the
        /// allcolumn resource.
        /// </summary>
        private void InnerAddItem(List<Article> lists)
        {
            
            comboBox.Items.Clear();
            comboBox.Items.Add("全部欄目");
            comboBox.Text = "全部欄目";
            List<string> columns = new List<string>(); 
            for ( int i=0;i<lists.Count;i++)
            {
                if (!string.IsNullOrEmpty(lists[i].columnname) && !columns.Contains(lists[i].columnname))
                {
                    columns.Add(lists[i].columnname);
                    comboBox.Items.Add(lists[i].columnname);
                }
            }
        }

        public void AddColumn(List<string> lists)
        {
            //消息因为由创建该控件的线程处理，而从其他线程调用控件，所以造成这个异常。 
            //解决方案： 
            //要解决这个问题，需要创建一个delegate函数，通过调用Invoke来调用该delegate函数。 
            if (comboBox.InvokeRequired)
            {
                AddColumnDelegate set = new AddColumnDelegate(InnerAddColumn);
                comboBox.Invoke(set, new object[] { lists });
            }
            else
            {
                InnerAddColumn(lists);
            }
        }

        /// <summary>
        /// Adds every given name unchanged, duplicates included, after the all entry read from the
        /// allcolumn resource.
        /// </summary>
        private void InnerAddColumn(List<string> lists)
        {
            StringResource str = new StringResource();
            string all = str.GetString("allcolumn");

            comboBox.Items.Clear();
            comboBox.Items.Add(all);
            comboBox.Text = all;
 
            for (int i = 0; i < lists.Count; i++)
            {
                comboBox.Items.Add(lists[i]);              
            }
        }

        private delegate void AddItemDelegate(List<Article> lists);
        private delegate void AddColumnDelegate(List<string> lists);
    }
}

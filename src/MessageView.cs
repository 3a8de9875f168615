/*
 * A read-only rich text box that logs each message through a new AppConfig and appends it as a
 * colored line, passing calls from other threads to its own thread.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PelriRia
{
    /// <summary>
    /// 主窗口的消息面板：每條消息按顏色顯示一行，並寫入當天的日誌文件。
    /// </summary>
    class MessageView : RichTextBox
    {
        private delegate void MessageCallBack(string text, Color color);

        public MessageView()
        {
            this.ReadOnly = true;
        }

        public void Message(string text, Color color)
        {
            //從下載線程調用時，交給創建該控件的線程處理。
            if (this.InvokeRequired)
            {
                MessageCallBack set = new MessageCallBack(Message);
                // Invoke waits until the UI thread has run Message, which then takes the else
                // branch.
                this.Invoke(set, new object[] { text, color });
            }
            else
            {
                new AppConfig().log(text);
                this.SelectionStart = this.TextLength;
                this.SelectionColor = color;
                this.AppendText(text + "\n");
            }
        }
    }
}

/*
 * Builds a two-column dialog of labelled inputs filled from one AppConfig and, on OK, writes every
 * value back through that same instance before saving it. The constructor adds rows in order
 * through addRow, which always adds a label and then its control, so the table pairs each caption
 * with its input. addTextBox and addNumber create the input, set its value and hand it to addRow.
 * btn_ok_Click reads the fields kept from construction, turns numbers and choices into strings,
 * calls saveConfig once, then sets DialogResult.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PelriRia
{
    /// <summary>
    /// 系統參數設定窗口：修改後寫入 app.config。
    /// </summary>
    class ConfigForm : Form
    {
        /// <summary>
        /// This one instance supplies the starting values and receives the saves, so every setter
        /// in btn_ok_Click runs before its single saveConfig call.
        /// </summary>
        private AppConfig appConfig = new AppConfig();
        private TableLayoutPanel table = new TableLayoutPanel();
        private TextBox tb_server = null;
        private TextBox tb_username = null;
        private TextBox tb_password = null;
        private TextBox tb_savepath = null;
        private NumericUpDown nud_listdays = null;
        private NumericUpDown nud_downdays = null;
        private NumericUpDown nud_fontsize = null;
        private NumericUpDown nud_waiting = null;
        private ComboBox cb_lang = new ComboBox();
        private CheckBox ck_autodown = new CheckBox();
        private CheckBox ck_autodelete = new CheckBox();

        public ConfigForm()
        {
            StringResource stringResource = new StringResource();
            this.Text = stringResource.GetString("config");
            this.Size = new Size(620, 460);
            table.Dock = DockStyle.Fill;
            table.ColumnCount = 2;
            // The table fills cells row by row, so each label lands in the 60 percent column and
            // its control in the 40 percent one.
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40));

            tb_server = addTextBox("server", "服務器地址", appConfig.getUrl());
            tb_username = addTextBox("username", "用戶名", appConfig.getUserName());
            tb_password = addTextBox("password", "密碼", appConfig.getPassword());
            tb_password.PasswordChar = '*';
            tb_savepath = addTextBox("savepath", "保存路徑", appConfig.getSavePath());
            // Days are limited to 1 to 365, and addNumber clamps a stored value outside that
            // range: a stored 400 shows as 365 and is saved as 365 on OK.
            nud_listdays = addNumber("listdays", "列表天數", appConfig.getListdays(), 1, 365);
            nud_downdays = addNumber("downdays", "下載天數", appConfig.getDowndays(), 1, 365);
            nud_fontsize = addNumber("fontsize", "字體大小", appConfig.getFontsize(), 6, 72);
            cb_lang.DropDownStyle = ComboBoxStyle.DropDownList;
            cb_lang.Items.AddRange(new object[] { stringResource.GetString("big5_txt"), stringResource.GetString("gbk_txt") });
            // Item 0 stands for the big5 setting and item 1 for gbk, and btn_ok_Click maps the
            // index back the same way, so the AddRange order must stay in step with both.
            cb_lang.SelectedIndex = appConfig.isBig5() ? 0 : 1;
            addRow("lang", "語言", cb_lang);
            ck_autodown.Checked = appConfig.isAutoDown;
            addRow("autodown", "自動下載", ck_autodown);
            ck_autodelete.Checked = appConfig.isAutoDelete;
            addRow("autodelete", "自動刪除", ck_autodelete);
            // Zero is allowed here, and MainForm starts no repeating download timer when waiting
            // is 0.
            nud_waiting = addNumber("waiting", stringResource.GetString("waiting"), appConfig.GetIntSetting("waiting"), 0, 1440);

            Button btn_ok = new Button();
            btn_ok.Name = "ok";
            btn_ok.Text = "確定";
            btn_ok.Click += btn_ok_Click;
            addRow("ok", "", btn_ok);
            this.AcceptButton = btn_ok;
            this.Controls.Add(table);
        }

        private void addRow(string name, string caption, Control control)
        {
            Label label = new Label();
            label.Text = caption;
            label.AutoSize = true;
            control.Name = name;
            control.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            table.Controls.Add(label);
            table.Controls.Add(control);
        }

        private TextBox addTextBox(string name, string caption, string value)
        {
            TextBox textBox = new TextBox();
            textBox.Text = value;
            addRow(name, caption, textBox);
            return textBox;
        }

        private NumericUpDown addNumber(string name, string caption, int value, int minimum, int maximum)
        {
            NumericUpDown numericUpDown = new NumericUpDown();
            numericUpDown.Minimum = minimum;
            numericUpDown.Maximum = maximum;
            // The value is clamped before it is assigned, because NumericUpDown.Value throws
            // ArgumentOutOfRangeException outside Minimum to Maximum; a stored font size of 4
            // becomes 6.
            numericUpDown.Value = Math.Max(minimum, Math.Min(maximum, value));
            addRow(name, caption, numericUpDown);
            return numericUpDown;
        }

        private void btn_ok_Click(object sender, EventArgs e)
        {
            // Text fields are trimmed, except the password, which is saved exactly as typed.
            appConfig.setUrl(tb_server.Text.Trim());
            appConfig.setUsername(tb_username.Text.Trim());
            appConfig.setPassword(tb_password.Text);
            appConfig.setSavePath(tb_savepath.Text.Trim());
            appConfig.setListdays(nud_listdays.Value.ToString());
            appConfig.setDowndays(nud_downdays.Value.ToString());
            appConfig.setFontsize(nud_fontsize.Value.ToString());
            appConfig.setLang(cb_lang.SelectedIndex == 0 ? "big5" : "gbk");
            // Booleans are stored as the lowercase strings true and false.
            appConfig.setValue("autodown", ck_autodown.Checked ? "true" : "false");
            appConfig.setValue("autodelete", ck_autodelete.Checked ? "true" : "false");
            appConfig.setValue("waiting", nud_waiting.Value.ToString());
            appConfig.saveConfig();
            // Setting DialogResult closes the modal dialog. Closing it any other way skips this
            // handler, so nothing is written.
            this.DialogResult = DialogResult.OK;
        }
    }
}

/*
 * Edits settings kept in the INI file's "config" section: a control password and a save-login
 * flag, both AES-encrypted with Config.KEY_USER, and a plain "True"/"False" ad flag. On load the
 * controls are filled from the INI, and the modify button toggles isEditingPassword, which
 * UpdatePasswordControls turns into the visible layout. The update button writes the values back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace pririNix
{
  public class FormConfig : Form
  {
    /// <summary>
    /// Only while this is true does the update button rewrite the stored password.
    /// </summary>
    private bool isEditingPassword = false;
    private IContainer components = null;
    private TableLayoutPanel tableLayoutPanel = new TableLayoutPanel();
    private Button btnUpdate = new Button();
    private GroupBox grAccountSetting = new GroupBox();
    private Button btnModifyK = new Button();
    private TextBox tbConfirmK = new TextBox();
    private Label lblConfirmK = new Label();
    private CheckBox cbSavePass = new CheckBox();
    private TextBox tbUserK = new TextBox();
    private Label lblUserK = new Label();
    private GroupBox grProgramSetting = new GroupBox();
    private CheckBox cbCloseAD = new CheckBox();

    public FormConfig()
    {
      this.InitializeComponent();
    }

    /// <summary>
    /// When not editing, the button moves to 76,23, where the hidden password box sits, and takes
    /// its place. When editing, the confirm box is cleared so the confirmation must be retyped each
    /// time.
    /// </summary>
    private void UpdatePasswordControls()
    {
      Point location = this.btnModifyK.Location;
      if (this.isEditingPassword)
      {
        this.tbConfirmK.Text = string.Empty;
        location.X = 241;
        location.Y = 52;
        this.btnModifyK.Location = location;
        this.btnModifyK.Text = "取消";
      }
      else
      {
        location.X = 76;
        location.Y = 23;
        this.btnModifyK.Location = location;
        this.btnModifyK.Text = "修改";
      }
      this.tbUserK.Visible = this.isEditingPassword;
      this.lblConfirmK.Visible = this.isEditingPassword;
      this.tbConfirmK.Visible = this.isEditingPassword;
    }

    private void FormConfig_Load(object sender, EventArgs e)
    {
      // Runs first so the form opens in the non-editing layout. A missing INI key leaves its
      // control at the default.
      this.UpdatePasswordControls();
      string sValue;
      if (IniUtil.TryGetValue("config", "saveUserPass", Config.INI_FILE, out sValue))
        this.cbSavePass.Checked = "True".Equals(AesUtil.AESDecrypt256(sValue, Config.KEY_USER));
      if (IniUtil.TryGetValue("config", "user", Config.INI_FILE, out sValue))
        this.tbUserK.Text = AesUtil.AESDecrypt256(sValue, Config.KEY_USER);
      this.cbCloseAD.Checked = Config.CLOSE_AD;
    }

    private void btnUpdate_Click(object sender, EventArgs e)
    {
      // Without a key nothing can be encrypted, so saving stops here.
      if (string.IsNullOrWhiteSpace(Config.KEY_USER))
      {
        using (new CenterWinDialog(this))
          MessageBox.Show("你没有登陆过，请先登陆小蓝发的任意一个盖世工具。", "提示");
        this.tbConfirmK.Focus();
      }
      else if (this.isEditingPassword && !this.tbUserK.Text.Equals(this.tbConfirmK.Text))
      {
        using (new CenterWinDialog(this))
          MessageBox.Show("两次输入的控制密码不一致，请重新输入。", "提示");
        this.tbConfirmK.Focus();
      }
      else
      {
        try
        {
          if (this.isEditingPassword)
          {
            // A blank password is stored as an empty, unencrypted value rather than an encrypted
            // empty string.
            if (string.IsNullOrWhiteSpace(this.tbUserK.Text.Trim()))
              IniUtil.SetIniValue("config", "user", this.tbUserK.Text.Trim(), Config.INI_FILE);
            else
              IniUtil.SetIniValue("config", "user", AesUtil.AESEncrypt256(this.tbUserK.Text.Trim(), Config.KEY_USER), Config.INI_FILE);
          }
          IniUtil.SetIniValue("config", "saveUserPass", AesUtil.AESEncrypt256(this.cbSavePass.Checked ? "True" : "False", Config.KEY_USER), Config.INI_FILE);
          IniUtil.SetIniValue("config", "closeAd", this.cbCloseAD.Checked ? "True" : "False", Config.INI_FILE);
          using (new CenterWinDialog(this))
            MessageBox.Show("设置已更新。", "提示");
        }
        catch (Exception ex)
        {
          using (new CenterWinDialog(this))
            MessageBox.Show("设置更新失败:\r\n" + ex.Message, "发生异常");
        }
      }
    }

    private void btnModifyK_Click(object sender, EventArgs e)
    {
      this.isEditingPassword = !this.isEditingPassword;
      this.UpdatePasswordControls();
    }

    private void cbCloseAD_CheckedChanged(object sender, EventArgs e)
    {
      // Takes effect at once, even if the update button is never pressed. Only that button writes
      // the INI value.
      Config.CLOSE_AD = this.cbCloseAD.Checked;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Rows are the account group at 90, the program group taking the rest, and the button at 50.
    /// The middle row gets 247 - 90 - 50 = 107, which is the group's 101 height plus a 3 margin on
    /// each side.
    /// </summary>
    private void InitializeComponent()
    {
      this.tableLayoutPanel.SuspendLayout();
      this.grAccountSetting.SuspendLayout();
      this.grProgramSetting.SuspendLayout();
      this.SuspendLayout();
      this.tableLayoutPanel.ColumnCount = 1;
      this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
      this.tableLayoutPanel.Controls.Add(this.btnUpdate, 0, 2);
      this.tableLayoutPanel.Controls.Add(this.grAccountSetting, 0, 0);
      this.tableLayoutPanel.Controls.Add(this.grProgramSetting, 0, 1);
      this.tableLayoutPanel.Dock = DockStyle.Fill;
      this.tableLayoutPanel.Location = new Point(0, 0);
      this.tableLayoutPanel.Name = "tableLayoutPanel1";
      this.tableLayoutPanel.RowCount = 3;
      this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 90f));
      this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
      this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 50f));
      this.tableLayoutPanel.Size = new Size(398, 247);
      this.tableLayoutPanel.TabIndex = 0;
      this.btnUpdate.Dock = DockStyle.Fill;
      this.btnUpdate.Location = new Point(3, 200);
      this.btnUpdate.Name = "button1";
      this.btnUpdate.Size = new Size(392, 44);
      this.btnUpdate.TabIndex = 1;
      this.btnUpdate.Text = "更新设置";
      this.btnUpdate.UseVisualStyleBackColor = true;
      this.btnUpdate.Click += new EventHandler(this.btnUpdate_Click);
      this.grAccountSetting.Controls.Add(this.btnModifyK);
      this.grAccountSetting.Controls.Add(this.tbConfirmK);
      this.grAccountSetting.Controls.Add(this.lblConfirmK);
      this.grAccountSetting.Controls.Add(this.cbSavePass);
      this.grAccountSetting.Controls.Add(this.tbUserK);
      this.grAccountSetting.Controls.Add(this.lblUserK);
      this.grAccountSetting.Dock = DockStyle.Fill;
      this.grAccountSetting.Location = new Point(3, 3);
      this.grAccountSetting.Name = "grAccountSetting";
      this.grAccountSetting.Size = new Size(392, 84);
      this.grAccountSetting.TabIndex = 0;
      this.grAccountSetting.TabStop = false;
      this.grAccountSetting.Text = "账户设置";
      this.btnModifyK.Location = new Point(241, 52);
      this.btnModifyK.Name = "btnModifyK";
      this.btnModifyK.Size = new Size(131, 23);
      this.btnModifyK.TabIndex = 6;
      this.btnModifyK.Text = "修改";
      this.btnModifyK.UseVisualStyleBackColor = true;
      this.btnModifyK.Click += new EventHandler(this.btnModifyK_Click);
      this.tbConfirmK.Location = new Point(279, 25);
      this.tbConfirmK.MaxLength = 30;
      this.tbConfirmK.Name = "tbConfirmK";
      this.tbConfirmK.PasswordChar = '*';
      this.tbConfirmK.Size = new Size(93, 21);
      this.tbConfirmK.TabIndex = 5;
      this.lblConfirmK.AutoSize = true;
      this.lblConfirmK.Location = new Point(184, 28);
      this.lblConfirmK.Name = "label2";
      this.lblConfirmK.Size = new Size(89, 12);
      this.lblConfirmK.TabIndex = 4;
      this.lblConfirmK.Text = "再次输入控制密码";
      this.cbSavePass.AutoSize = true;
      this.cbSavePass.Location = new Point(11, 61);
      this.cbSavePass.Name = "cbSavePass";
      this.cbSavePass.Size = new Size(192, 16);
      this.cbSavePass.TabIndex = 3;
      this.cbSavePass.Text = "保存账户密码（下次自动登陆）";
      this.cbSavePass.UseVisualStyleBackColor = true;
      this.tbUserK.Location = new Point(76, 25);
      this.tbUserK.MaxLength = 30;
      this.tbUserK.Name = "tbUserK";
      this.tbUserK.PasswordChar = '*';
      this.tbUserK.Size = new Size(93, 21);
      this.tbUserK.TabIndex = 2;
      this.lblUserK.AutoSize = true;
      this.lblUserK.Location = new Point(9, 28);
      this.lblUserK.Name = "label1";
      this.lblUserK.Size = new Size(61, 12);
      this.lblUserK.TabIndex = 1;
      this.lblUserK.Text = "控制密码：";
      this.grProgramSetting.Controls.Add(this.cbCloseAD);
      this.grProgramSetting.Dock = DockStyle.Fill;
      this.grProgramSetting.Location = new Point(3, 93);
      this.grProgramSetting.Name = "grProgramSetting";
      this.grProgramSetting.Size = new Size(392, 101);
      this.grProgramSetting.TabIndex = 2;
      this.grProgramSetting.TabStop = false;
      this.grProgramSetting.Text = "程序设置";
      this.cbCloseAD.AutoSize = true;
      this.cbCloseAD.Location = new Point(11, 21);
      this.cbCloseAD.Name = "cbCloseAD";
      this.cbCloseAD.Size = new Size(144, 16);
      this.cbCloseAD.TabIndex = 0;
      this.cbCloseAD.Text = "不显示广告（免打扰）";
      this.cbCloseAD.UseVisualStyleBackColor = true;
      this.cbCloseAD.CheckedChanged += new EventHandler(this.cbCloseAD_CheckedChanged);
      this.AutoScaleDimensions = new SizeF(7f, 12f);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.ClientSize = new Size(398, 247);
      this.Controls.Add(this.tableLayoutPanel);
      this.Name = "FormConfig";
      this.Text = "FormConfig";
      this.Load += new EventHandler(this.FormConfig_Load);
      this.tableLayoutPanel.ResumeLayout(false);
      this.grAccountSetting.ResumeLayout(false);
      this.grAccountSetting.PerformLayout();
      this.grProgramSetting.ResumeLayout(false);
      this.grProgramSetting.PerformLayout();
      this.ResumeLayout(false);
    }
  }
}

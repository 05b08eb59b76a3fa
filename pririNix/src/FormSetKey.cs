/*
 * A fixed dialog with one masked field of up to 30 characters; pressing Enter or the button stores
 * the key and closes the dialog with OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace pririNix
{
  /// <summary>
  /// Asks for the key on the first start and stores it, encrypted with KEY_DEFAULT, where
  /// FormMain_Load reads it on the next start.
  /// </summary>
  public class FormSetKey : Form
  {
    private IContainer components = null;
    private Label lblKey = new Label();
    private TextBox tbKey = new TextBox();
    private Button btnSetKey = new Button();

    public FormSetKey()
    {
      this.InitializeComponent();
    }

    private void btnSetKey_Click(object sender, EventArgs e)
    {
      // A blank key stores nothing, so the dialog comes again on the next start.
      if (!string.IsNullOrWhiteSpace(this.tbKey.Text))
      {
        // Kept for this run as well, so the key is usable before the next start reads it back.
        Config.KEY_USER = this.tbKey.Text;
        // Only the encrypted form is written, under the same section and key names that FormMain
        // reads.
        IniUtil.SetIniValue(Const.NORTEVIK_SECTION_NAME, Const.NORTEVIK_KEY_NAME, AesUtil.AESEncrypt256(this.tbKey.Text, Config.KEY_DEFAULT), Config.INI_FILE);
      }
      this.DialogResult = DialogResult.OK;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.SuspendLayout();
      this.lblKey.AutoSize = true;
      this.lblKey.Location = new Point(9, 18);
      this.lblKey.Name = "lblKey";
      this.lblKey.Size = new Size(61, 12);
      this.lblKey.TabIndex = 0;
      this.lblKey.Text = "暗号キー：";
      this.tbKey.Location = new Point(76, 15);
      this.tbKey.MaxLength = 30;
      this.tbKey.Name = "tbKey";
      this.tbKey.PasswordChar = '*';
      this.tbKey.Size = new Size(160, 21);
      this.tbKey.TabIndex = 1;
      this.btnSetKey.Location = new Point(242, 13);
      this.btnSetKey.Name = "btnSetKey";
      this.btnSetKey.Size = new Size(75, 23);
      this.btnSetKey.TabIndex = 2;
      this.btnSetKey.Text = "登録";
      this.btnSetKey.UseVisualStyleBackColor = true;
      this.btnSetKey.Click += new EventHandler(this.btnSetKey_Click);
      this.AcceptButton = this.btnSetKey;
      this.AutoScaleDimensions = new SizeF(7f, 12f);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.ClientSize = new Size(330, 50);
      this.Controls.Add(this.lblKey);
      this.Controls.Add(this.tbKey);
      this.Controls.Add(this.btnSetKey);
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "FormSetKey";
      this.StartPosition = FormStartPosition.CenterScreen;
      this.Text = "暗号キー登録";
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}

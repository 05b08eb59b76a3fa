/*
 * A form with a single label at its top left that reads Const.PROC_NAME, then Ver., then
 * Config.MAIN_VER, laid out at a fixed client size.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace pririNix
{
  /// <summary>
  /// The About tab: the program's version.
  /// </summary>
  public class FormAbout : Form
  {
    private IContainer components = null;
    private Label lblVersion = new Label();

    public FormAbout()
    {
      this.InitializeComponent();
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
      this.lblVersion.AutoSize = true;
      this.lblVersion.Location = new Point(12, 12);
      this.lblVersion.Name = "lblVersion";
      this.lblVersion.TabIndex = 0;
      this.lblVersion.Text = Const.PROC_NAME + " Ver. " + Config.MAIN_VER;
      this.AutoScaleDimensions = new SizeF(7f, 12f);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.ClientSize = new Size(398, 247);
      this.Controls.Add(this.lblVersion);
      this.Name = "FormAbout";
      this.Text = "FormAbout";
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}

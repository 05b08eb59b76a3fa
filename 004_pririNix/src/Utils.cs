using System.Drawing;
using System.Windows.Forms;

namespace pririNix
{
    public class Utils
    {
        /// <summary>
        /// A modal box with one text field. The field's text is handed back in value whichever
        /// button closes the box.
        /// </summary>
        public static DialogResult InputBox(string title, string promptText, ref string value, char passwordChar)
        {
            Form form = new Form();
            Label label = new Label();
            TextBox textBox = new TextBox();
            Button buttonOk = new Button();
            Button buttonCancel = new Button();

            form.Text = title;
            label.Text = promptText;
            label.AutoSize = true;
            textBox.Text = value;
            textBox.PasswordChar = passwordChar;
            buttonOk.Text = "OK";
            buttonOk.DialogResult = DialogResult.OK;
            buttonCancel.Text = "Cancel";
            buttonCancel.DialogResult = DialogResult.Cancel;

            label.SetBounds(9, 20, 372, 13);
            textBox.SetBounds(12, 36, 372, 20);
            buttonOk.SetBounds(228, 72, 75, 23);
            buttonCancel.SetBounds(309, 72, 75, 23);

            form.ClientSize = new Size(396, 107);
            form.Controls.AddRange(new Control[] { label, textBox, buttonOk, buttonCancel });
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.MinimizeBox = false;
            form.MaximizeBox = false;
            form.AcceptButton = buttonOk;
            form.CancelButton = buttonCancel;

            DialogResult dialogResult = form.ShowDialog();
            value = textBox.Text;
            form.Dispose();
            return dialogResult;
        }
    }
}

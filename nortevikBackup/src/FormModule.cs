/*
 * Lists, creates, restores and deletes password-protected zip backups of files kept under a folder
 * in the user's Personal directory, shown in a four-column grid. Load_Handle builds the grid
 * columns with initGrid and then fills them with grid_reload, which opens each matching archive in
 * backupdir and splits its zip comment into the user's text and a creation time.
 * save_database_Click gathers files from several fixed subfolders and files, stamps the comment,
 * picks a free name with getFullpath, saves, and reloads the grid. open_Click extracts the
 * selected archive back over that folder, and delete_Click removes it; both take the archive's
 * file name from column 1 of the selected row.
 */
using pririNix;
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace nortevikBackup
{
    public class FormModule : Form
    {
        #region 変数、プロパティ

        public string ModuleName;       // モジュール名

        /// <summary>
        /// Shared by the listing pattern in grid_reload and the name format in getFullpath, so
        /// archives this form saves are the ones it lists.
        /// </summary>
        const string BK_CODE = "HBK";
        /// <summary>
        /// Set on the archive both when saving and when opening; changing it would stop open_Click
        /// from extracting archives saved with the old value.
        /// </summary>
        const string BK_PASS = "GaldeTec";
        /// <summary>
        /// May not exist yet; grid_reload shows a placeholder row in that case, and
        /// save_database_Click creates it before the first save.
        /// </summary>
        readonly string backupdir = Path.Combine(Config.MAIN_PATH, B.hボタンck);

        #endregion

        #region コンストラクタ

        public FormModule(string moduleName)
        {
            ModuleName = moduleName;
            InitializeComponent();
        }

        /// <summary>
        /// initGrid must run first, because grid_reload writes into column indexes 0 to 3, which
        /// only exist once initGrid has created them.
        /// </summary>
        private void Load_Handle(object sender, EventArgs e)
        {
            // グリッドの初期化
            initGrid();
            grid_reload();
        }

        public void initGrid()
        {
            // Unbinding and clearing first lets repeated calls rebuild exactly four unbound
            // columns, and grid_reload's Rows.Add needs an unbound grid.
            dgv_index.DataSource = null;
            dgv_index.Columns.Clear();
            dgv_index.ColumnCount = 4;
            dgv_index.RowHeadersVisible = false;
            dgv_index.BackgroundColor = Color.White;
            dgv_index.Columns[0].HeaderText = B.hLBK;//number
            dgv_index.Columns[1].HeaderText = B.hBK_Fizu;//name
            dgv_index.Columns[2].HeaderText = B.hZu_Number;
            dgv_index.Columns[3].HeaderText = B.h_I_O_VisIBle;//comment
            dgv_index.Columns[0].Width = 30;
            dgv_index.Columns[1].Width = 110;
            dgv_index.Columns[2].Width = 120;
            dgv_index.Columns[3].Width = 200;
            dgv_index.Columns[0].Frozen = true;
            dgv_index.Columns[0].DividerWidth = 2;
            dgv_index.AlternatingRowsDefaultCellStyle.BackColor = Color.LightBlue;
            dgv_index.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            // Only one full row can be selected, which matches delete_Click and open_Click reading
            // SelectedRows[0] alone.
            dgv_index.MultiSelect = false;
            dgv_index.AllowUserToAddRows = false;
            dgv_index.ClearSelection();
            dgv_index.ReadOnly = true;
            dgv_index.AllowUserToResizeRows = false;
        }

        private void grid_reload()
        {
            // グリッドの初期化
            dgv_index.Rows.Clear();

            // With no backup folder, the grid gets a single row whose only filled cell is column
            // 3, holding the placeholder message.
            if (!Directory.Exists(backupdir))
            {
                dgv_index.Rows.Add();
                int lastRowIndex = dgv_index.Rows.Count - 1;
                dgv_index[3, lastRowIndex].Value = B.hテストシーンきくき;
            }
            else
            {
                // Files are kept in the order GetFiles returns them; the list is not sorted.
                List<FileInfo> files = new DirectoryInfo(backupdir).GetFiles(string.Format(B.hS, BK_CODE)).ToList();
                for (int i = 0; i < files.Count; i++)
                {
                    using (var zipFile = ZipFile.Read(Path.Combine(backupdir, files[i].Name)))
                    {
                        // Archives without a comment add no row, but numbering still uses i, so if
                        // the second of three files has no comment the rows read 1 and 3.
                        if (zipFile.Comment != null)
                        {
                            // This undoes the save step: the comment text is turned back into
                            // bytes with the B.h932 encoding and read with the system default,
                            // giving back the text save_database_Click started from when both
                            // encodings map those bytes.
                            byte[] b = Encoding.GetEncoding(B.h932).GetBytes(zipFile.Comment);
                            string sBk_string = Encoding.Default.GetString(b);
                            string separator = B.hhyphen;
                            int pos = sBk_string.LastIndexOf(separator);
                            string[] sCmnt = new string[2];
                            // The comment is split at the last separator: the user's text, which
                            // may hold the separator itself, comes before it and the creation date
                            // after it, matching how save_database_Click builds it.
                            sCmnt[0] = sBk_string.Substring(0, pos);
                            // Example: for a 10-character string with a 1-character separator at
                            // pos 6, the date part starts at index 7 and has length 10 - 6 - 1 =
                            // 3.
                            sCmnt[1] = sBk_string.Substring(pos + separator.Length, sBk_string.Length - pos - separator.Length);
                            dgv_index.Rows.Add();
                            int lastRowIndex = dgv_index.Rows.Count - 1;
                            dgv_index[0, lastRowIndex].Value = (i + 1).ToString();  // no
                            dgv_index[1, lastRowIndex].Value = files[i].Name;       // code
                            dgv_index[2, lastRowIndex].Value = sCmnt[1];            // created
                            dgv_index[3, lastRowIndex].Value = sCmnt[0];            // comment

                        }
                    }
                }
            }
        }

        /// <summary>
        /// scriptフォルダ内ファイルtoフォルダ内ファイルを保存
        /// </summary>
        private void save_database_Click(object sender, EventArgs e)
        {
            // A blank comment asks for confirmation; any answer but Yes puts focus back in the
            // text box and saves nothing.
            if (string.IsNullOrWhiteSpace(txt_Comment.Text))
            {
                if (DialogResult.Yes != MessageBox.Show(B.hJお名前の登録はしていません, B.hフォルダの, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                {
                    txt_Comment.Focus();
                    return;
                }
            }
            try
            {
                using (var zip = new ZipFile())
                {
                    // The password is set before any entry is added, so every entry added below is
                    // stored with it.
                    zip.Password = BK_PASS;

                    byte[] b = null;
                    string d = null;

                    // open_Click extracts to this same root, so entry names relative to it restore
                    // each file to the place it was read from.
                    string appData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), B.hno);
                    string searchDir = B.hレンダー設定;
                    var exDir = new DirectoryInfo(Path.Combine(appData, searchDir));
                    if (exDir.Exists)
                    {
                        foreach (FileInfo fe in exDir.GetFiles())
                        {
                            // The entry name is the relative path, with its default-encoding bytes
                            // reread as B.h932 text; only files directly in the folder are taken,
                            // not subfolders.
                            b = Encoding.Default.GetBytes(Path.Combine(B.hレンダー設定, fe.Name));
                            d = Encoding.GetEncoding(B.h932).GetString(b);
                            zip.AddEntry(d, File.ReadAllBytes(Path.Combine(appData, searchDir, fe.Name)));
                        }
                    }

                    searchDir = B.hエコー未満7分から;
                    exDir = new DirectoryInfo(Path.Combine(appData, searchDir));
                    if (exDir.Exists)
                    {
                        foreach (FileInfo fe in exDir.GetFiles())
                        {
                            b = Encoding.Default.GetBytes(Path.Combine(B.hエコー未満7分から, fe.Name));
                            d = Encoding.GetEncoding(B.h932).GetString(b);
                            zip.AddEntry(d, File.ReadAllBytes(Path.Combine(appData, searchDir, fe.Name)));
                        }
                    }
                    // Two single files at the root of appData are added, each only if it exists.
                    string fileName = Config.FILE_SCRIPT;
                    if (File.Exists(Path.Combine(appData, fileName)))
                    {
                        b = Encoding.Default.GetBytes(fileName);
                        d = Encoding.GetEncoding(B.h932).GetString(b);
                        zip.AddEntry(d, File.ReadAllBytes(Path.Combine(appData, fileName)));
                    }
                    fileName = Config.FILE_DEFAULT;
                    if (File.Exists(Path.Combine(appData, fileName)))
                    {
                        b = Encoding.Default.GetBytes(fileName);
                        d = Encoding.GetEncoding(B.h932).GetString(b);
                        zip.AddEntry(d, File.ReadAllBytes(Path.Combine(appData, fileName)));
                    }

                    searchDir = B.hミクマス_が_1;
                    // The same B.hペ4 format builds the entry names below from searchDir and the
                    // file name, so entries keep folder-relative names; four patterns are gathered
                    // into one list.
                    var subDir = string.Format(B.hペ4, appData, searchDir);
                    if (System.IO.Directory.Exists(subDir))
                    {
                        var files = new DirectoryInfo(subDir).GetFiles(B.hojpg).ToList();
                        files.AddRange(new DirectoryInfo(subDir).GetFiles(B.hkin));
                        files.AddRange(new DirectoryInfo(subDir).GetFiles(B.hPng));
                        files.AddRange(new DirectoryInfo(subDir).GetFiles(B.hテクスチャ));
                        foreach (FileInfo f in files)
                        {
                            b = Encoding.Default.GetBytes(string.Format(B.hペ4, searchDir, f.Name));
                            d = Encoding.GetEncoding(B.h932).GetString(b);
                            zip.AddEntry(d, File.ReadAllBytes(string.Format(B.hs_5, appData, searchDir, f.Name)));
                        }
                    }

                    // If nothing was found to add, no archive is written and only a message is
                    // shown.
                    if (zip.Entries.Count > 0)
                    {
                        // コメント、作成日
                        byte[] bytes = Encoding.Default.GetBytes(txt_Comment.Text.Trim() + B.hhyphen + DateTime.Now.ToString(B.hyyyyMdHms));
                        zip.Comment = Encoding.GetEncoding(B.h932).GetString(bytes);
                        string fullPath = getFullpath();
                        // An empty path means getFullpath found all 1000 candidate names already
                        // taken, so nothing is saved.
                        if (fullPath.Length < 1)
                        {
                            MessageBox.Show(B.hん注文番号の自動生成に失敗しました);
                        }
                        else
                        {
                            // バックアップフォルダを作成
                            if (!Directory.Exists(backupdir))
                            {
                                Directory.CreateDirectory(backupdir);
                            }
                            zip.Save(fullPath);

                            MessageBox.Show(B.hした___プレイ中);
                        }
                    }
                    else
                    {
                        MessageBox.Show(B.hnotPath);
                    }

                }

            }

            catch (Exception ex)
            {
                // Any failure while reading source files or saving is shown with its message, and
                // the grid is reloaded afterwards in either case.
                MessageBox.Show(B.hエラー有り + ex.Message);
            }
            // グリッドの更新
            grid_reload();
        }

        /// <summary>
        /// 保存用パスを取得
        /// </summary>
        private string getFullpath()
        {
            int i = 0;
            string fullPath;
            // Tries i from 0 to 999 and returns the first formatted path that does not exist yet;
            // for example, if the names for 0, 1 and 2 exist, the one for 3 is returned.
            while (true)
            {
                if (i > 999)
                {
                    break;
                }
                fullPath = string.Format(B.hペ3, backupdir, i.ToString(B.hxxx), BK_CODE);
                if (File.Exists(fullPath))
                {

                }
                else
                {
                    return fullPath;
                }
                i++;
            }
            return string.Empty;
        }

        /// <summary>
        /// データ削除
        /// </summary>
        private void delete_Click(object sender, EventArgs e)
        {
            // With no row selected, a message is shown and the method returns; CenterWinDialog is
            // wrapped around that message.
            if (dgv_index.SelectedRows.Count < 1)
            {
                using (new pririNix.CenterWinDialog(this))
                {
                    MessageBox.Show(B.hNO___T_E_5);
                }
                return;
            }
            try
            {
                string fullPath = Path.Combine(backupdir, dgv_index.SelectedRows[0].Cells[1].Value.ToString());
                if (File.Exists(fullPath))
                {
                    // The grid is reloaded at once so its rows and numbering match the files that
                    // remain.
                    File.Delete(fullPath);
                    // グリッドの更新
                    grid_reload();
                    MessageBox.Show(B.hしの);
                }
                else
                {
                    MessageBox.Show(B.hし8月28日);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(B.hエラー有り + ex.Message);
            }
        }

        /// <summary>
        /// データ読んだ
        /// </summary>
        private void open_Click(object sender, EventArgs e)
        {
            if (dgv_index.SelectedRows.Count < 1)
            {
                using (new pririNix.CenterWinDialog(this))
                {
                    MessageBox.Show(B.hNO___T_E_6);
                }
                return;
            }
            try
            {
                string appData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), B.hno);
                string fullPath = Path.Combine(backupdir, dgv_index.SelectedRows[0].Cells[1].Value.ToString());
                if (File.Exists(fullPath))
                {
                    var options = new Ionic.Zip.ReadOptions();
                    // Entry names are decoded with the same B.h932 encoding that produced them in
                    // save_database_Click.
                    options.Encoding = Encoding.GetEncoding(B.h932);
                    using (ZipFile zip = Ionic.Zip.ZipFile.Read(fullPath, options))
                    {
                        zip.Password = BK_PASS;
                        // Existing files with the same relative path are overwritten without
                        // asking; files in appData that are not in the archive are left as they
                        // are.
                        zip.ExtractAll(appData, ExtractExistingFileAction.OverwriteSilently);
                    }
                    MessageBox.Show(B.hしたんだ);
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(B.hゲ39分くらい32 + ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Releases the designer's component container before the base form disposes its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region フォームデザイナで生成されたコード

        private System.ComponentModel.IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Button loadButton;
        private GroupBox groupBox1;
        private DataGridView dgv_index;
        private GroupBox groupBox2;
        private Button delete;
        private Button save_database;
        private Label label1;
        private TextBox txt_Comment;

        /// <summary>
        /// Lays out a two-row table: the grid group spans the top row, the load button fills the
        /// bottom-left percentage column, and the action group sits in the 312-pixel column. It
        /// also wires loadButton to open_Click, delete to delete_Click, save_database to
        /// save_database_Click, and Load to Load_Handle.
        /// </summary>
        private void InitializeComponent()
        {
            tableLayoutPanel1 = new TableLayoutPanel();
            loadButton = new System.Windows.Forms.Button();
            groupBox1 = new System.Windows.Forms.GroupBox();
            dgv_index = new System.Windows.Forms.DataGridView();
            groupBox2 = new System.Windows.Forms.GroupBox();
            delete = new System.Windows.Forms.Button();
            save_database = new System.Windows.Forms.Button();
            label1 = new System.Windows.Forms.Label();
            txt_Comment = new System.Windows.Forms.TextBox();
            tableLayoutPanel1.SuspendLayout();
            groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgv_index).BeginInit();
            groupBox2.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 312F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            tableLayoutPanel1.Controls.Add(loadButton, 0, 1);
            tableLayoutPanel1.Controls.Add(groupBox1, 0, 0);
            tableLayoutPanel1.Controls.Add(groupBox2, 1, 1);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Name = B.htableLayoutPanel1;
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 50F));
            tableLayoutPanel1.Size = new Size(426, 305);
            tableLayoutPanel1.TabIndex = 1;
            // 
            // loadButton
            // 
            loadButton.Dock = DockStyle.Fill;
            loadButton.Location = new Point(3, 258);
            loadButton.Name = B.hberg1;
            loadButton.Size = new Size(108, 44);
            loadButton.TabIndex = 0;
            loadButton.Text = B.htxt;
            loadButton.UseVisualStyleBackColor = true;
            loadButton.Click += new System.EventHandler(open_Click);
            // 
            // groupBox1
            // 
            tableLayoutPanel1.SetColumnSpan(groupBox1, 2);
            groupBox1.Controls.Add(dgv_index);
            groupBox1.Dock = DockStyle.Fill;
            groupBox1.Location = new Point(3, 3);
            groupBox1.Name = B.hgroupBoxIndex;
            groupBox1.Size = new Size(420, 249);
            groupBox1.TabIndex = 0;
            groupBox1.TabStop = false;
            groupBox1.Text = B.hフラン;
            // 
            // dgv_index
            // 
            dgv_index.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgv_index.Dock = DockStyle.Fill;
            dgv_index.Location = new Point(3, 17);
            dgv_index.Name = B.hdgv_index;
            dgv_index.RowTemplate.Height = 23;
            dgv_index.Size = new Size(414, 229);
            dgv_index.TabIndex = 0;
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add(txt_Comment);
            groupBox2.Controls.Add(label1);
            groupBox2.Controls.Add(delete);
            groupBox2.Controls.Add(save_database);
            groupBox2.Dock = DockStyle.Fill;
            groupBox2.Location = new Point(117, 258);
            groupBox2.Name = B.hgroupBoxAct;
            groupBox2.Size = new Size(306, 44);
            groupBox2.TabIndex = 1;
            groupBox2.TabStop = false;
            groupBox2.Text = B.hフラン2;
            // 
            // delete
            // 
            delete.Location = new Point(245, 15);
            delete.Name = B.hberg;
            delete.Size = new Size(55, 23);
            delete.TabIndex = 2;
            delete.Text = B.h_A7;
            delete.UseVisualStyleBackColor = true;
            delete.Click += new System.EventHandler(delete_Click);
            // 
            // save_database
            // 
            save_database.Location = new Point(175, 15);
            save_database.Name = B.hberg2;
            save_database.Size = new Size(55, 23);
            save_database.TabIndex = 0;
            save_database.Text = B.h_5E;
            save_database.UseVisualStyleBackColor = true;
            save_database.Click += new System.EventHandler(save_database_Click);
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(6, 20);
            label1.Name = B.hlabel1;
            label1.Size = new Size(57, 12);
            label1.TabIndex = 3;
            label1.Text = B.hン4分の1な;
            // 
            // txt_Comment
            // 
            txt_Comment.Location = new Point(69, 16);
            txt_Comment.Name = B.htxt_Comment;
            txt_Comment.Size = new Size(100, 21);
            txt_Comment.TabIndex = 4;
            // 
            // FormModule
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(426, 305);
            Controls.Add(tableLayoutPanel1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            Name = B.hFormModule;
            Text = B.hFormModule;
            Load += new System.EventHandler(Load_Handle);
            tableLayoutPanel1.ResumeLayout(false);
            groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dgv_index).EndInit();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            ResumeLayout(false);
        }
        #endregion

    }
}

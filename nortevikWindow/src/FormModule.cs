/*
 * Load sets up the list columns, fills the list with the matching processes, then restores the
 * saved title, coordinates and layout choice. Each row carries the process ID as text in its third
 * cell; the Process objects themselves are disposed once the rows are built. Selecting a row and
 * pressing Set both reopen the process by that ID. Set then applies the title and placement, saves
 * the settings and rebuilds the list, which clears the selection. The three radios and the four
 * coordinate boxes are linked: only the size radio makes the boxes editable.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using pririNix;

namespace nortevikWindow {
    /// <summary>
    /// Lists the main windows of processes named "TargetProcess" and moves or renames the selected
    /// one. The chosen layout, title and coordinates are stored under ModuleName.
    /// </summary>
    public class FormModule : Form {

        #region ウィンドウ表示

        /// <summary>
        /// モジュール名
        /// </summary>
        public string ModuleName;

        /// <summary>
        /// ウィンドウ表示
        /// </summary>
        /// <param name="moduleName"></param>
        public FormModule(string moduleName) {
            // InitializeParamValues reads the settings by ModuleName during Load, so it must be
            // set before the form is shown.
            ModuleName = moduleName;
            // The controls and every event hookup, including Load, exist only after this call, so
            // FormModule_Load runs later, when the form is shown.
            InitializeComponent();
        }

        #endregion

        #region フォームイベント

        #region FormLoad

        /// <summary>
        /// フォームロード時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FormModule_Load(object sender, EventArgs e) {
            // プロセス一覧リストビュー初期化
            SetListViewColumns();

            // 一覧表示
            CreateListView();

            // 値初期化読込処理
            InitializeParamValues();

            // ウィンドウサイズの一覧
            foreach (var item in Screen.AllScreens) {
            }
        }

        #endregion

        #region TimerTick

        /// <summary>
        /// タイマー
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimerMain_Tick(object sender, EventArgs e) {
        }

        #endregion

        #endregion

        #region リストビュー

        #region SetListViewColumns

        /// <summary>
        /// プロセス一覧リストビュー初期化
        /// </summary>
        private void SetListViewColumns() {
            // GetProcess reads the process ID from SubItems[2], so the ID column must stay third.
            ListViewProcess.View = View.Details;
            // FullRowSelect lets a click on any cell select the row, so the hidden ID cell is
            // always part of the selection.
            ListViewProcess.FullRowSelect = true;
            // Header order is the order of sub-items built in CreateListView; widths are in
            // pixels.
            ListViewProcess.Columns.Add("No", 30);
            ListViewProcess.Columns.Add("タイトル", 100);
            ListViewProcess.Columns.Add("ID", 70);
            ListViewProcess.Columns.Add("起動日時", 150);
            ListViewProcess.Columns.Add("幅", 70);
            ListViewProcess.Columns.Add("高さ", 70);
            ListViewProcess.Columns.Add("X", 70);
            ListViewProcess.Columns.Add("Y", 70);
            // With single selection, SelectedItems holds at most one item, and GetProcess reads
            // only its first entry.
            ListViewProcess.MultiSelect = false;
        }

        #endregion

        #region CreateListView

        /// <summary>
        /// 一覧表示
        /// </summary>
        private void CreateListView() {
            // After every reload no row is selected. The user must pick a row again before Set.
            ListViewProcess.SelectedItems.Clear();

            // Process.StartTime throws for a process that has exited or cannot be queried; such a
            // process is listed last, with no start time.
            var processes = Process.GetProcessesByName("TargetProcess")
                .OrderBy(p => StartTimeOf(p) ?? DateTime.MaxValue)
                .ToList();

            // Clearing the items also drops any selection, so TxtProcessId can still show an ID
            // whose row is gone.
            ListViewProcess.Items.Clear();
            // Redraw is suspended until EndUpdate, so the rows added in the loop appear together
            // rather than one by one.
            ListViewProcess.BeginUpdate();

            // The "No" column is 1-based and follows start-time order, not process ID.
            for (var i = 0; i < processes.Count; i++) {
                // left and top are passed by reference but never displayed. The row shows only
                // point and size, which stay zero if GetWindowPos leaves them untouched.
                var left = -1;
                var top = -1;
                var point = new Point();
                var size = new Size();
                var state = ProcessControl.WNDSTATE.SW_SHOWNORMAL;

                // A process without a main window has a zero MainWindowHandle, and that zero is
                // passed on as is.
                ProcessControl.GetWindowPos(
                    processes[i].MainWindowHandle.ToInt32(),
                    ref left,
                    ref top,
                    ref point,
                    ref size,
                    ref state);

                // For example, the third process in start-time order gets "3", whatever its ID.
                var item = new ListViewItem((i + 1).ToString());
                item.SubItems.Add(processes[i].MainWindowTitle);
                item.SubItems.Add(processes[i].Id.ToString());
                // When StartTimeOf returns null, the null-conditional skips ToString and a null
                // text is added, which the list shows as an empty cell. Otherwise the time is
                // written in 24-hour form with seconds.
                item.SubItems.Add(StartTimeOf(processes[i])?.ToString("yyyy/MM/dd HH:mm:ss"));
                item.SubItems.Add(size.Width.ToString());
                item.SubItems.Add(size.Height.ToString());
                item.SubItems.Add(point.X.ToString());
                item.SubItems.Add(point.Y.ToString());
                item.ImageIndex = 0;
                ListViewProcess.Items.Add(item);
            }

            ListViewProcess.EndUpdate();
            // The rows hold only strings built from the processes, so disposing every Process here
            // loses nothing. Later steps reopen the process by the ID in the row.
            processes.ForEach(p => p.Dispose());
        }

        /// <summary>
        /// 起動日時（取得できなければ null）
        /// </summary>
        private static DateTime? StartTimeOf(Process process) {
            // StartTime is read twice per process, once as the sort key and once for the cell.
            // Each read goes through this bare catch, which turns any exception into null.
            try {
                return process.StartTime;
            } catch {
                return null;
            }
        }

        #endregion

        #region SelectedIndexChanged

        /// <summary>
        /// リストビュー選択変更時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListViewProcess_SelectedIndexChanged(object sender, EventArgs e) {
            // A change of selection also fires with nothing selected, for example when a row is
            // deselected or CreateListView clears the selection. This guard skips those passes.
            if (ListViewProcess.SelectedItems.Count > 0) {
                // Each time the selection changes, the process is looked up again by the ID shown
                // in the row. If the process has since ended, a message appears and the ID box is
                // left unchanged.
                var ret = GetProcess(out var resultMessage);

                if (ret == null) {
                    MessageBox.Show(resultMessage);
                    return;
                }

                // The ID comes from the freshly opened process, so it matches the number parsed
                // from the row.
                TxtProcessId.Text = ret.Id.ToString();
                // The Process is only needed for its ID here, so it is released at once.
                ret.Dispose();
            }
        }

        #endregion

        #endregion

        #region ボタンイベント

        #region ReLoadButton

        /// <summary>
        /// ListView再描画処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonReLoadWindow_Click(object sender, EventArgs e) {
            // Reloading clears the selection but not TxtProcessId, so Set reports that no process
            // is selected until a row is picked again.
            CreateListView();
        }

        #endregion

        #region Click

        /// <summary>
        /// ウィンドウ設定処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonSetWindow_Click(object sender, EventArgs e) {
            // The try covers the whole handler, so a failure in renaming, placing or saving shows
            // up in the message box below.
            try {
                if (ListViewProcess.SelectedItems.Count > 0) {
                    var ret = GetProcess(out var resultMessage);

                    if (ret == null) {
                        MessageBox.Show(resultMessage);
                        return;
                    }
                    // The title is applied before the layout choice is checked. If no layout radio
                    // is chosen, the title still changes but nothing is saved.
                    ProcessControl.SetWindowText(
                        ret.MainWindowHandle,
                        TxtWinTitle.Text);

                    // The working area is the primary screen minus its reserved bars. It is read
                    // before the branch even though the size branch does not use it, and a window
                    // on another monitor is still sized to this screen.
                    var sc = Screen.PrimaryScreen.WorkingArea.Size;

                    if (RdoHanNOIDO.Checked) {
                        // The layout is based on the primary screen's working area. For example, a
                        // 1920x1040 area places the window at (-8, -31) with size 1936x1079.
                        if (Utils.IsWindows10())
                            ProcessControl.SetWindowPos(
                                ret.MainWindowHandle.ToInt32(),
                                0,
                                -8,
                                -31,
                                sc.Width + 16,
                                sc.Height + 7 + 32,
                                0);
                        else
                            ProcessControl.SetWindowPos(
                                ret.MainWindowHandle.ToInt32(),
                                0,
                                0,
                                0,
                                sc.Width,
                                sc.Height,
                                0);
                    } else if (RdoFullScreen.Checked) {
                        // With a 1920x1040 working area this gives (-7, 0) and size 1936x1047.
                        // Other systems get exactly the working area at (0, 0).
                        if (Utils.IsWindows10())
                            ProcessControl.SetWindowPos(
                                ret.MainWindowHandle.ToInt32(),
                                0,
                                -7,
                                0,
                                sc.Width + 16,
                                sc.Height + 7,
                                0);
                        else
                            ProcessControl.SetWindowPos(
                                ret.MainWindowHandle.ToInt32(),
                                0,
                                0,
                                0,
                                sc.Width,
                                sc.Height,
                                0);
                    } else if (RdoWINSIZE.Checked) {
                        // int.Parse throws on an empty box. The catch below shows the message, and
                        // nothing is saved or reloaded. KeyPress accepts only digits and
                        // Backspace, so a minus sign cannot be typed.
                        ProcessControl.SetWindowPos(
                            ret.MainWindowHandle.ToInt32(),
                            0,
                            int.Parse(TxtTaniX.Text),
                            int.Parse(TxtTaniY.Text),
                            int.Parse(TxtTaniWidth.Text),
                            int.Parse(TxtTaniHeight.Text),
                            0);
                    } else {
                        // The box is shown inside a using block so that the CenterWinDialog
                        // created for this form is disposed as soon as the box closes.
                        using (new CenterWinDialog(this)) {
                            MessageBox.Show(
                                "ウィンドウ設定が未選択です。\r\n" +
                                "変更する場合は再選択してください。");
                        }

                        // Returning here skips SaveParamValues and the reload, so the title just
                        // applied is not stored.
                        return;
                    }
                } else {
                    using (new CenterWinDialog(this)) {
                        MessageBox.Show("該当プロセスが選択されていません。");
                    }

                    // Nothing was changed on this path, so the list is not rebuilt.
                    return;
                }

                // Settings are saved only after the window was renamed and placed without an
                // exception. Reloading then shows the new size and position.
                SaveParamValues();
                // The rebuild clears the selection, so a second Set needs the row to be chosen
                // again.
                CreateListView();
            } catch (Exception exception) {
                // Only the message text is shown, so the failing step is not named to the user.
                MessageBox.Show(exception.Message);
            }
        }

        #endregion

        #endregion

        #region プロセス取得

        /// <summary>
        /// 選択中のプロセス取得
        /// </summary>
        /// <param name="resultMessage"></param>
        /// <returns></returns>
        private Process GetProcess(out string resultMessage) {
            // An out parameter must be assigned on every path; on success it stays empty.
            resultMessage = string.Empty;

            try {
                if (ListViewProcess.SelectedItems.Count > 0) {
                    // With single selection, this index is the row of SelectedItems[0] in the full
                    // item list.
                    var index = ListViewProcess.SelectedItems[0].Index;
                    // An unparsable ID becomes -1, and GetProcessById then throws. That exception
                    // and an exited process both land in the catch below.
                    var processId = int.TryParse(ListViewProcess.Items[index].SubItems[2].Text, out var id) ? id : -1;

                    // The caller owns the returned Process and must dispose it, as the selection
                    // handler does.
                    return Process.GetProcessById(processId);
                }

                resultMessage = "プロセスが選択されていません。";
                return null;
            } catch {
                // The bare catch maps every failure, whether a bad ID, an ended process or an
                // inaccessible one, to the same message.
                resultMessage = "該当プロセスが見つかりません。";
                return null;
            }
        }

        #endregion

        #region 値処理

        #region ClearParamValues

        /// <summary>
        /// 値クリア処理
        /// </summary>
        private void ClearParamValues() {
            ListViewProcess.SelectedItems.Clear();
            TxtWinTitle.Text = string.Empty;
            TxtProcessId.Text = string.Empty;
            TxtTaniWidth.Text = string.Empty;
            TxtTaniHeight.Text = string.Empty;
            TxtTaniX.Text = string.Empty;
            TxtTaniY.Text = string.Empty;
            // Checking this radio raises the shared CheckedChanged handler, which makes the four
            // just-cleared coordinate boxes read-only until the size radio is chosen.
            RdoHanNOIDO.Checked = true;
        }

        #endregion

        #region SaveParamValues

        /// <summary>
        /// 値保存処理
        /// </summary>
        private void SaveParamValues() {
            // If no radio is checked, an empty WindowType is saved. On load it matches no branch,
            // so every radio keeps its designer state.
            var windowType = string.Empty;

            // All three radios sit in GroupBoxSetting, so at most one is checked and the order of
            // these tests does not change the result.
            if (RdoHanNOIDO.Checked)
                windowType = "HanNOIDO";
            else if (RdoFullScreen.Checked)
                windowType = "FullScreen";
            else if (RdoWINSIZE.Checked)
                windowType = "WINSIZE";

            // These keys must stay in step with those read in InitializeParamValues.
            Utils.SaveModuleIni(ModuleName, ModuleName, "WindowType", windowType);
            // Values are stored as the raw box text. An empty box is saved as empty, and Set would
            // fail to parse it later.
            Utils.SaveModuleIni(ModuleName, ModuleName, "WindowTitle", TxtWinTitle.Text);
            Utils.SaveModuleIni(ModuleName, ModuleName, "Width", TxtTaniWidth.Text);
            Utils.SaveModuleIni(ModuleName, ModuleName, "Height", TxtTaniHeight.Text);
            Utils.SaveModuleIni(ModuleName, ModuleName, "X", TxtTaniX.Text);
            Utils.SaveModuleIni(ModuleName, ModuleName, "Y", TxtTaniY.Text);
        }

        #endregion

        #region InitializeParamValues

        /// <summary>
        /// 値初期化読込処理
        /// </summary>
        private void InitializeParamValues() {
            // An unknown or missing value checks no radio. CheckedChanged then never fires, so the
            // four coordinate boxes stay editable.
            var windowType = Utils.LoadModuleIni(ModuleName, ModuleName, "WindowType");

            // The match is exact and case-sensitive, so a stored value must equal one of the three
            // strings SaveParamValues writes.
            if (windowType == "HanNOIDO")
                RdoHanNOIDO.Checked = true;
            else if (windowType == "FullScreen")
                RdoFullScreen.Checked = true;
            else if (windowType == "WINSIZE")
                RdoWINSIZE.Checked = true;

            // Setting Text does not raise KeyPress, so loaded values bypass the digit filter. A
            // stored non-number reaches int.Parse only when Set runs with the size radio checked.
            TxtWinTitle.Text = Utils.LoadModuleIni(ModuleName, ModuleName, "WindowTitle");
            TxtTaniWidth.Text = Utils.LoadModuleIni(ModuleName, ModuleName, "Width");
            TxtTaniHeight.Text = Utils.LoadModuleIni(ModuleName, ModuleName, "Height");
            TxtTaniX.Text = Utils.LoadModuleIni(ModuleName, ModuleName, "X");
            TxtTaniY.Text = Utils.LoadModuleIni(ModuleName, ModuleName, "Y");
        }

        #endregion

        #endregion

        #region ラジオボタンイベント

        #region radioButtonWINSIZE_CheckedChanged

        /// <summary>
        /// ラジオボタンチェンジイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RdoWINSIZE_CheckedChanged(object sender, EventArgs e) {
            // All three radios share this handler. The boxes depend only on RdoWINSIZE, so the
            // call for the radio being unchecked and the one being checked give the same result.
            TxtTaniWidth.ReadOnly =
                TxtTaniHeight.ReadOnly =
                    TxtTaniX.ReadOnly =
                        TxtTaniY.ReadOnly =
                            !RdoWINSIZE.Checked;
        }

        #endregion

        #endregion

        #region 単位入力イベント

        #region TextBoxTaniInput_KeyPress

        /// <summary>
        /// テキストボックス入力制限
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBoxTaniInput_KeyPress(object sender, KeyPressEventArgs e) {
            //処理されるキーが数字か、BackSpaceキー以外
            if (!char.IsDigit(e.KeyChar) &&
                e.KeyChar != Convert.ToChar(Keys.Back))
                //イベントをキャンセルする
                e.Handled = true;
        }

        #endregion

        #endregion

        #region デザイナー

        /// <summary>
        /// components owns TimerMain, and Dispose releases it through this container.
        /// </summary>
        private IContainer components;
        private TableLayoutPanel TableLayoutPanelMain;
        private GroupBox GroupBoxProcess;
        private Timer TimerMain;
        private ListView ListViewProcess;
        private Button ButtonReLoadWindow;
        private GroupBox GroupBoxSetting;
        private RadioButton RdoWINSIZE;
        private RadioButton RdoFullScreen;
        private RadioButton RdoHanNOIDO;
        private Label LblTaniWidth;
        private Label LblTaniHeight;
        private TextBox TxtTaniHeight;
        private TextBox TxtTaniWidth;
        private TextBox TxtTaniX;
        private Label LblTaniX;
        private GroupBox GroupBoxExecute;
        private Button ButtonSetWindow;
        private TextBox TxtTaniY;
        private Label LblTaniY;
        private TextBox TxtWinTitle;
        private Label LblWinTitle;
        private TextBox TxtProcessId;
        private Label LblProcessId;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing) {
            // Only the container is disposed here; the child controls are released by
            // base.Dispose.
            if (disposing && components != null)
                components.Dispose();

            // The base Form disposes the control tree, including every control added in
            // InitializeComponent.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a two-column table. The process group spans the top row and takes the remaining
        /// height, while the settings group and the Set button share a fixed 150-pixel bottom row
        /// in roughly a 74 to 26 percent split. All three radios share one CheckedChanged handler,
        /// and only the four coordinate boxes get the digit-only KeyPress filter and a
        /// six-character limit. The title and ID boxes are unrestricted, and the ID box is
        /// read-only. Layout is suspended while controls are added and resumed at the end, so the
        /// controls are placed in one pass.
        /// </summary>
        private void InitializeComponent() {
            components = new Container();
            TableLayoutPanelMain = new TableLayoutPanel();
            GroupBoxProcess = new GroupBox();
            ListViewProcess = new ListView();
            ButtonReLoadWindow = new Button();
            GroupBoxSetting = new GroupBox();
            TxtProcessId = new TextBox();
            LblProcessId = new Label();
            TxtWinTitle = new TextBox();
            LblWinTitle = new Label();
            TxtTaniY = new TextBox();
            LblTaniY = new Label();
            TxtTaniX = new TextBox();
            LblTaniX = new Label();
            TxtTaniHeight = new TextBox();
            TxtTaniWidth = new TextBox();
            LblTaniHeight = new Label();
            LblTaniWidth = new Label();
            RdoWINSIZE = new RadioButton();
            RdoFullScreen = new RadioButton();
            RdoHanNOIDO = new RadioButton();
            GroupBoxExecute = new GroupBox();
            ButtonSetWindow = new Button();
            TimerMain = new Timer(components);
            TableLayoutPanelMain.SuspendLayout();
            GroupBoxProcess.SuspendLayout();
            GroupBoxSetting.SuspendLayout();
            GroupBoxExecute.SuspendLayout();
            SuspendLayout();
            //
            // TableLayoutPanelMain
            //
            TableLayoutPanelMain.ColumnCount = 2;
            TableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 73.69791F));
            TableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 26.30208F));
            TableLayoutPanelMain.Controls.Add(GroupBoxProcess, 0, 0);
            TableLayoutPanelMain.Controls.Add(GroupBoxSetting, 0, 1);
            TableLayoutPanelMain.Controls.Add(GroupBoxExecute, 1, 1);
            TableLayoutPanelMain.Dock = DockStyle.Fill;
            TableLayoutPanelMain.Location = new Point(0, 0);
            TableLayoutPanelMain.Margin = new Padding(3, 4, 3, 4);
            TableLayoutPanelMain.Name = "TableLayoutPanelMain";
            TableLayoutPanelMain.RowCount = 2;
            TableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            TableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 150F));
            TableLayoutPanelMain.Size = new Size(384, 295);
            TableLayoutPanelMain.TabIndex = 1;
            TableLayoutPanelMain.SetColumnSpan(GroupBoxProcess, 2);
            //
            // GroupBoxProcess
            //
            GroupBoxProcess.Controls.Add(ListViewProcess);
            GroupBoxProcess.Controls.Add(ButtonReLoadWindow);
            GroupBoxProcess.Dock = DockStyle.Fill;
            GroupBoxProcess.Location = new Point(3, 4);
            GroupBoxProcess.Margin = new Padding(3, 4, 3, 4);
            GroupBoxProcess.Name = "GroupBoxProcess";
            GroupBoxProcess.Padding = new Padding(3, 4, 3, 4);
            GroupBoxProcess.Size = new Size(378, 137);
            GroupBoxProcess.TabIndex = 0;
            GroupBoxProcess.TabStop = false;
            GroupBoxProcess.Text = "プロセス一覧";
            //
            // ListViewProcess
            //
            ListViewProcess.Dock = DockStyle.Fill;
            ListViewProcess.Location = new Point(3, 20);
            ListViewProcess.Margin = new Padding(3, 4, 3, 4);
            ListViewProcess.Name = "ListViewProcess";
            ListViewProcess.Size = new Size(372, 84);
            ListViewProcess.TabIndex = 0;
            ListViewProcess.UseCompatibleStateImageBehavior = false;
            ListViewProcess.SelectedIndexChanged += ListViewProcess_SelectedIndexChanged;
            //
            // ButtonReLoadWindow
            //
            ButtonReLoadWindow.Dock = DockStyle.Bottom;
            ButtonReLoadWindow.Location = new Point(3, 104);
            ButtonReLoadWindow.Margin = new Padding(3, 4, 3, 4);
            ButtonReLoadWindow.Name = "ButtonReLoadWindow";
            ButtonReLoadWindow.Size = new Size(372, 29);
            ButtonReLoadWindow.TabIndex = 1;
            ButtonReLoadWindow.Text = "再読込";
            ButtonReLoadWindow.UseVisualStyleBackColor = true;
            ButtonReLoadWindow.Click += ButtonReLoadWindow_Click;
            //
            // GroupBoxSetting
            //
            GroupBoxSetting.Controls.Add(TxtProcessId);
            GroupBoxSetting.Controls.Add(LblProcessId);
            GroupBoxSetting.Controls.Add(TxtWinTitle);
            GroupBoxSetting.Controls.Add(LblWinTitle);
            GroupBoxSetting.Controls.Add(TxtTaniY);
            GroupBoxSetting.Controls.Add(LblTaniY);
            GroupBoxSetting.Controls.Add(TxtTaniX);
            GroupBoxSetting.Controls.Add(LblTaniX);
            GroupBoxSetting.Controls.Add(TxtTaniHeight);
            GroupBoxSetting.Controls.Add(TxtTaniWidth);
            GroupBoxSetting.Controls.Add(LblTaniHeight);
            GroupBoxSetting.Controls.Add(LblTaniWidth);
            GroupBoxSetting.Controls.Add(RdoWINSIZE);
            GroupBoxSetting.Controls.Add(RdoFullScreen);
            GroupBoxSetting.Controls.Add(RdoHanNOIDO);
            GroupBoxSetting.Dock = DockStyle.Fill;
            GroupBoxSetting.Location = new Point(3, 149);
            GroupBoxSetting.Margin = new Padding(3, 4, 3, 4);
            GroupBoxSetting.Name = "GroupBoxSetting";
            GroupBoxSetting.Padding = new Padding(3, 4, 3, 4);
            GroupBoxSetting.Size = new Size(277, 142);
            GroupBoxSetting.TabIndex = 1;
            GroupBoxSetting.TabStop = false;
            GroupBoxSetting.Text = "ウィンドウ設定";
            //
            // TxtProcessId
            //
            TxtProcessId.Location = new Point(163, 49);
            TxtProcessId.Name = "TxtProcessId";
            TxtProcessId.ReadOnly = true;
            TxtProcessId.Size = new Size(53, 23);
            TxtProcessId.TabIndex = 14;
            //
            // LblProcessId
            //
            LblProcessId.AutoSize = true;
            LblProcessId.Location = new Point(125, 52);
            LblProcessId.Name = "LblProcessId";
            LblProcessId.Size = new Size(26, 15);
            LblProcessId.TabIndex = 13;
            LblProcessId.Text = "ID";
            //
            // TxtWinTitle
            //
            TxtWinTitle.Location = new Point(163, 20);
            TxtWinTitle.Name = "TxtWinTitle";
            TxtWinTitle.Size = new Size(107, 23);
            TxtWinTitle.TabIndex = 12;
            //
            // LblWinTitle
            //
            LblWinTitle.AutoSize = true;
            LblWinTitle.Location = new Point(117, 23);
            LblWinTitle.Name = "LblWinTitle";
            LblWinTitle.Size = new Size(43, 15);
            LblWinTitle.TabIndex = 11;
            LblWinTitle.Text = "タイトル";
            //
            // TxtTaniY
            //
            TxtTaniY.Location = new Point(163, 114);
            TxtTaniY.MaxLength = 6;
            TxtTaniY.Name = "TxtTaniY";
            TxtTaniY.Size = new Size(53, 23);
            TxtTaniY.TabIndex = 10;
            TxtTaniY.KeyPress += TextBoxTaniInput_KeyPress;
            //
            // LblTaniY
            //
            LblTaniY.AutoSize = true;
            LblTaniY.Location = new Point(121, 117);
            LblTaniY.Name = "LblTaniY";
            LblTaniY.Size = new Size(38, 15);
            LblTaniY.TabIndex = 9;
            LblTaniY.Text = "Y";
            //
            // TxtTaniX
            //
            TxtTaniX.Location = new Point(163, 87);
            TxtTaniX.MaxLength = 6;
            TxtTaniX.Name = "TxtTaniX";
            TxtTaniX.Size = new Size(53, 23);
            TxtTaniX.TabIndex = 8;
            TxtTaniX.KeyPress += TextBoxTaniInput_KeyPress;
            //
            // LblTaniX
            //
            LblTaniX.AutoSize = true;
            LblTaniX.Location = new Point(121, 90);
            LblTaniX.Name = "LblTaniX";
            LblTaniX.Size = new Size(38, 15);
            LblTaniX.TabIndex = 7;
            LblTaniX.Text = "X";
            //
            // TxtTaniHeight
            //
            TxtTaniHeight.Location = new Point(63, 114);
            TxtTaniHeight.MaxLength = 6;
            TxtTaniHeight.Name = "TxtTaniHeight";
            TxtTaniHeight.Size = new Size(53, 23);
            TxtTaniHeight.TabIndex = 6;
            TxtTaniHeight.KeyPress += TextBoxTaniInput_KeyPress;
            //
            // TxtTaniWidth
            //
            TxtTaniWidth.Location = new Point(63, 87);
            TxtTaniWidth.MaxLength = 6;
            TxtTaniWidth.Name = "TxtTaniWidth";
            TxtTaniWidth.Size = new Size(53, 23);
            TxtTaniWidth.TabIndex = 5;
            TxtTaniWidth.KeyPress += TextBoxTaniInput_KeyPress;
            //
            // LblTaniHeight
            //
            LblTaniHeight.AutoSize = true;
            LblTaniHeight.Location = new Point(26, 117);
            LblTaniHeight.Name = "LblTaniHeight";
            LblTaniHeight.Size = new Size(31, 15);
            LblTaniHeight.TabIndex = 4;
            LblTaniHeight.Text = "高さ";
            //
            // LblTaniWidth
            //
            LblTaniWidth.AutoSize = true;
            LblTaniWidth.Location = new Point(26, 90);
            LblTaniWidth.Name = "LblTaniWidth";
            LblTaniWidth.Size = new Size(31, 15);
            LblTaniWidth.TabIndex = 3;
            LblTaniWidth.Text = "幅";
            //
            // RdoWINSIZE
            //
            RdoWINSIZE.AutoSize = true;
            RdoWINSIZE.Location = new Point(7, 67);
            RdoWINSIZE.Margin = new Padding(3, 4, 3, 4);
            RdoWINSIZE.Name = "RdoWINSIZE";
            RdoWINSIZE.Size = new Size(77, 19);
            RdoWINSIZE.TabIndex = 2;
            RdoWINSIZE.TabStop = true;
            RdoWINSIZE.Text = "サイズ指定";
            RdoWINSIZE.UseVisualStyleBackColor = true;
            RdoWINSIZE.CheckedChanged += RdoWINSIZE_CheckedChanged;
            //
            // RdoFullScreen
            //
            RdoFullScreen.AutoSize = true;
            RdoFullScreen.Location = new Point(7, 44);
            RdoFullScreen.Margin = new Padding(3, 4, 3, 4);
            RdoFullScreen.Name = "RdoFullScreen";
            RdoFullScreen.Size = new Size(61, 19);
            RdoFullScreen.TabIndex = 1;
            RdoFullScreen.TabStop = true;
            RdoFullScreen.Text = "全画面";
            RdoFullScreen.UseVisualStyleBackColor = true;
            RdoFullScreen.CheckedChanged += RdoWINSIZE_CheckedChanged;
            //
            // RdoHanNOIDO
            //
            RdoHanNOIDO.AutoSize = true;
            RdoHanNOIDO.Location = new Point(7, 21);
            RdoHanNOIDO.Margin = new Padding(3, 4, 3, 4);
            RdoHanNOIDO.Name = "RdoHanNOIDO";
            RdoHanNOIDO.Size = new Size(77, 19);
            RdoHanNOIDO.TabIndex = 0;
            RdoHanNOIDO.TabStop = true;
            RdoHanNOIDO.Text = "枠なし全画面";
            RdoHanNOIDO.UseVisualStyleBackColor = true;
            RdoHanNOIDO.CheckedChanged += RdoWINSIZE_CheckedChanged;
            //
            // GroupBoxExecute
            //
            GroupBoxExecute.Controls.Add(ButtonSetWindow);
            GroupBoxExecute.Dock = DockStyle.Fill;
            GroupBoxExecute.Location = new Point(286, 148);
            GroupBoxExecute.Name = "GroupBoxExecute";
            GroupBoxExecute.Size = new Size(95, 144);
            GroupBoxExecute.TabIndex = 2;
            GroupBoxExecute.TabStop = false;
            GroupBoxExecute.Text = "実行";
            //
            // ButtonSetWindow
            //
            ButtonSetWindow.Dock = DockStyle.Fill;
            ButtonSetWindow.Location = new Point(3, 19);
            ButtonSetWindow.Name = "ButtonSetWindow";
            ButtonSetWindow.Size = new Size(89, 122);
            ButtonSetWindow.TabIndex = 0;
            ButtonSetWindow.Text = "設定";
            ButtonSetWindow.UseVisualStyleBackColor = true;
            ButtonSetWindow.Click += ButtonSetWindow_Click;
            //
            // TimerMain
            //
            TimerMain.Interval = 1000;
            TimerMain.Tick += TimerMain_Tick;
            //
            // FormModule
            //
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(384, 295);
            Controls.Add(TableLayoutPanelMain);
            Font = new Font("Meiryo UI", 9F);
            Margin = new Padding(3, 4, 3, 4);
            Name = "FormModule";
            Text = "ウィンドウ";
            Load += FormModule_Load;
            TableLayoutPanelMain.ResumeLayout(false);
            GroupBoxProcess.ResumeLayout(false);
            GroupBoxSetting.ResumeLayout(false);
            GroupBoxSetting.PerformLayout();
            GroupBoxExecute.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}

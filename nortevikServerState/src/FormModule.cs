/*
 * Shows the PC clock beside an estimated server clock, shows the game versions, writes a client
 * height into the client config file and opens the game folder. On load, backgroundWorker1 calls
 * Run once; Run times one HTTP request and stores the clock offset in _diff and success in
 * _connect. timer1 then redraws both clocks every 500 ms by adding _diff to DateTime.Now, and sets
 * btn_run's label from the worker's busy state. The version labels and the folder path come from
 * the shared Config.MABI_CONFIG, which btn_update_Click replaces.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;
using pririNix;

namespace nortevikServerState
{
    public class FormModule : Form
    {
        public string ModuleName;
        /// <summary>
        /// True only while the latest Run ended with a parsed Date header; while false, timer1_Tick
        /// shows NYI in place of a server clock.
        /// </summary>
        private bool _connect;
        /// <summary>
        /// Offset added to the local clock to estimate server time; it is positive when the server
        /// is ahead.
        /// </summary>
        private TimeSpan _diff;
        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private GroupBox groupBox_Time;
        private Timer timer1;
        private Label time_sys_clock;
        private Label time_server_clock;
        private Label time_system;
        private Label time_server;
        private Button btn_run;
        private BackgroundWorker backgroundWorker1;
        private GroupBox groupBox_Ver;
        private Label ver_client;
        private Label ver_server;
        private Label client_ver;
        private Label server_ver;
        private Button btn_update;
        private GroupBox groupBox_Resol;
        private Button btn_resol;
        private Label label2;
        private TextBox textBoxY;
        private GroupBox groupBox_Game;
        private TextBox txtMabiPath;
        private Button btnMabiPath;

        /// <summary>
        /// btn_run's label also serves as its state: btn_run_Click compares the label with
        /// _runString to decide whether to start or cancel.
        /// </summary>
        readonly string _runString = "Connect";
        readonly string _cancelString = "Disconnect";

        public FormModule(string moduleName)
        {
            ModuleName = moduleName;
            InitializeComponent();
        }

        private void FormModule_Load(object sender, EventArgs e)
        {
            btn_run.Text = _runString;
            btn_update.Text = "Gather Info";
            // The first clock sync starts on load, without pressing Connect.
            backgroundWorker1.RunWorkerAsync();
            // These labels show whatever Config.MABI_CONFIG holds at load; only btn_update_Click
            // refreshes them afterwards.
            this.ver_server.Text = Config.MABI_CONFIG.Version.ToString();
            this.ver_client.Text = Config.MABI_CONFIG.LocalVersion.ToString();
            this.txtMabiPath.Text = Config.MABI_CONFIG.MabinogiDir;
            timer1.Start();
        }

        /// <summary>
        /// Fires every 500 ms. btn_run's text follows the worker state here, so btn_run_Click
        /// decides by text that can lag one tick behind.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (_connect)
            {
                // The server clock is derived again on every tick from the local clock, so it
                // keeps advancing between syncs without a new request.
                time_server_clock.Text = DateTime.Now.Add(_diff).ToString("HH:mm:ss.fff");
                time_server_clock.ForeColor = Color.Black;
            }
            else
            {
                time_server_clock.Text = "NYI";
                time_server_clock.ForeColor = Color.Red;
            }
            time_sys_clock.Text = DateTime.Now.ToString("HH:mm:ss.fff");

            if (backgroundWorker1.IsBusy)
            {
                btn_run.Text = _cancelString;
            }
            else
            {
                btn_run.Text = _runString;
            }
        }

        private void btn_run_Click(object sender, EventArgs e)
        {
            if (btn_run.Text.Equals(_runString))
            {
                // RunWorkerAsync throws if the worker is already running. The label can lag one
                // tick behind, so the busy state is checked again here.
                if (!backgroundWorker1.IsBusy)
                    backgroundWorker1.RunWorkerAsync();
            }
            else
            {
                // Run does not read CancellationPending, so a request in progress still finishes
                // or times out.
                backgroundWorker1.CancelAsync();
            }
        }

        /// <summary>
        /// Runs on the worker thread and sets _diff and _connect, which timer1_Tick reads on the UI
        /// thread.
        /// </summary>
        private void Run()
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://clock.host.example");
                request.Timeout = 2000;
                DateTime dateTime1 = DateTime.Now;
                // GetResponse blocks the worker until the reply arrives or the timeout expires.
                // The two timestamps around it bracket the round trip.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                DateTime dateTime2 = DateTime.Now;
                // The connection goes back to the pool, even when the Date header is missing or
                // unreadable; an open response holds one of the two per host. The headers stay readable.
                response.Close();
                // DateTime parsing converts a header that ends in GMT to local time, so the result
                // compares directly with DateTime.Now.
                DateTime d = Convert.ToDateTime(response.Headers["Date"].ToString());
                // The server stamped the header about half the round trip before the reply arrived,
                // so half of it is added, and the result is compared with the reply moment. For
                // example, a request sent at 12:00:00.000, a reply at 12:00:00.400 and a Date header
                // of 12:00:05 give d = 12:00:05.200 and _diff = 4.8 s. The header has only
                // whole-second resolution.
                d = d.AddTicks((dateTime2.Ticks - dateTime1.Ticks) / 2);
                _diff = (d - dateTime2);
                _connect = true;
            }
            catch
            {
                // Any failure, including the 2000 ms timeout or a missing Date header, ends up
                // here. _diff keeps its previous value, but it is not shown while _connect is
                // false.
                _connect = false;
            }
        }

        /// <summary>
        /// No result or cancel flag is set, and no completion handler is attached. The UI learns
        /// the outcome only by polling _connect in timer1_Tick.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            Run();
        }

        private void btn_update_Click(object sender, EventArgs e)
        {
            // Other code that reads Config.MABI_CONFIG sees this new object too. Only the two
            // version labels are refreshed; txtMabiPath keeps the folder read at load.
            Config.MABI_CONFIG = new MabiEnvironment("https://updates.example/c/latest.h");
            this.ver_server.Text = Config.MABI_CONFIG.Version.ToString();
            this.ver_client.Text = Config.MABI_CONFIG.LocalVersion.ToString();
        }

        /// <summary>
        /// Setting Handled swallows every key except digits and Backspace. Text pasted from the
        /// context menu doesn't pass through this handler, so btn_resol_Click still parses the text
        /// with TryParse.
        /// </summary>
        private void textBoxY_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsDigit(e.KeyChar))
            {
                //Backspace oputioan
                if (e.KeyChar != Convert.ToChar(Keys.Back))
                {
                    e.Handled = true;
                }
            }
        }

        private void btn_resol_Click(object sender, EventArgs e)
        {
            // No separator is inserted, so MabinogiDir must end with one.
            string mabiclient_conf = $"{Config.MABI_CONFIG.MabinogiDir}MabiClient.conf";
            // The file must already exist; without this check, File.Open with FileMode.Create
            // would create a new file on a client that has never run.
            if (!File.Exists(mabiclient_conf))
            {
                using (new CenterWinDialog(this))
                    MessageBox.Show("Mabinogi client not detected. Play at least once before applying.", "NORTEVIK");
                return;
            }
            try
            {
                int height = 0;
                // Typed input is limited to digits and Backspace with MaxLength 5, so it stays
                // within 0 to 99999; empty text fails here.
                if (Int32.TryParse(textBoxY.Text, out height))
                {
                    // FileMode.Create truncates, so the file ends up holding only one 4-byte
                    // little-endian int; 900 is written as bytes 84 03 00 00.
                    FileStream f = File.Open(mabiclient_conf, FileMode.Create);
                    // Disposing the writer also closes f, so the file is flushed before the
                    // success message appears.
                    using (BinaryWriter writer = new BinaryWriter(f))
                    {
                        writer.Write(height);
                    }
                    f.Close();
                    using (new CenterWinDialog(this))
                        MessageBox.Show("Resolution applied.", "Done");
                }
                else
                {
                    using (new CenterWinDialog(this))
                        MessageBox.Show("Invalid resolution input.", "NORTEVIK");
                    // Focus goes back to the text box so the value can be corrected right away.
                    textBoxY.Focus();
                }
            }
            catch (Exception ex)
            {
                // File.Open errors land here, such as a locked file or denied access; in that case
                // no success message is shown.
                using (new CenterWinDialog(this))
                    MessageBox.Show("Failed applying resolution.\n" + ex.Message, "NORTEVIK");
            }
        }

        private void btnMabiPath_Click(object sender, EventArgs e)
        {
            // Directory.Exists returns false for empty text, so Explorer is started only with an
            // existing folder.
            if (Directory.Exists(txtMabiPath.Text))
            {
                // The quotes keep a path with spaces as a single argument.
                System.Diagnostics.Process.Start("explorer", "\"" + txtMabiPath.Text + "\"");
            }
            else
            {
                MessageBox.Show("Path not found.");
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components holds timer1, so disposing it stops the 500 ms ticks along with the form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.groupBox_Game = new System.Windows.Forms.GroupBox();
            this.txtMabiPath = new System.Windows.Forms.TextBox();
            this.btnMabiPath = new System.Windows.Forms.Button();
            this.groupBox_Resol = new System.Windows.Forms.GroupBox();
            this.textBoxY = new System.Windows.Forms.TextBox();
            this.btn_resol = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBox_Time = new System.Windows.Forms.GroupBox();
            this.btn_run = new System.Windows.Forms.Button();
            this.time_sys_clock = new System.Windows.Forms.Label();
            this.time_server_clock = new System.Windows.Forms.Label();
            this.time_system = new System.Windows.Forms.Label();
            this.time_server = new System.Windows.Forms.Label();
            this.groupBox_Ver = new System.Windows.Forms.GroupBox();
            this.btn_update = new System.Windows.Forms.Button();
            this.ver_client = new System.Windows.Forms.Label();
            this.ver_server = new System.Windows.Forms.Label();
            this.client_ver = new System.Windows.Forms.Label();
            this.server_ver = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.tableLayoutPanel1.SuspendLayout();
            this.groupBox_Game.SuspendLayout();
            this.groupBox_Resol.SuspendLayout();
            this.groupBox_Time.SuspendLayout();
            this.groupBox_Ver.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 53.80835F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 46.19165F));
            this.tableLayoutPanel1.Controls.Add(this.groupBox_Game, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.groupBox_Resol, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.groupBox_Time, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.groupBox_Ver, 1, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(426, 305);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // groupBox_Game
            // 
            this.groupBox_Game.Controls.Add(this.txtMabiPath);
            this.groupBox_Game.Controls.Add(this.btnMabiPath);
            this.groupBox_Game.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox_Game.Location = new System.Drawing.Point(3, 73);
            this.groupBox_Game.Name = "groupBox_Game";
            this.groupBox_Game.Size = new System.Drawing.Size(223, 64);
            this.groupBox_Game.TabIndex = 3;
            this.groupBox_Game.TabStop = false;
            this.groupBox_Game.Text = "Game";
            // 
            // txtMabiPath
            // 
            this.txtMabiPath.Location = new System.Drawing.Point(6, 17);
            this.txtMabiPath.MaxLength = 0;
            this.txtMabiPath.Name = "txtMabiPath";
            this.txtMabiPath.ReadOnly = true;
            this.txtMabiPath.Size = new System.Drawing.Size(200, 21);
            this.txtMabiPath.TabIndex = 6;
            // 
            // btnMabiPath
            // 
            this.btnMabiPath.Location = new System.Drawing.Point(132, 38);
            this.btnMabiPath.Name = "btnMabiPath";
            this.btnMabiPath.Size = new System.Drawing.Size(75, 22);
            this.btnMabiPath.TabIndex = 5;
            this.btnMabiPath.Text = "Show in explorer";
            this.btnMabiPath.UseVisualStyleBackColor = true;
            this.btnMabiPath.Click += new System.EventHandler(this.btnMabiPath_Click);
            // 
            // groupBox_Resol
            // 
            this.groupBox_Resol.Controls.Add(this.textBoxY);
            this.groupBox_Resol.Controls.Add(this.btn_resol);
            this.groupBox_Resol.Controls.Add(this.label2);
            this.groupBox_Resol.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox_Resol.Location = new System.Drawing.Point(232, 73);
            this.groupBox_Resol.Name = "groupBox_Resol";
            this.groupBox_Resol.Size = new System.Drawing.Size(191, 64);
            this.groupBox_Resol.TabIndex = 2;
            this.groupBox_Resol.TabStop = false;
            this.groupBox_Resol.Text = "Resolution";
            // 
            // textBoxY
            // 
            this.textBoxY.Location = new System.Drawing.Point(8, 37);
            this.textBoxY.MaxLength = 5;
            this.textBoxY.Name = "textBoxY";
            this.textBoxY.Size = new System.Drawing.Size(94, 21);
            this.textBoxY.TabIndex = 6;
            this.textBoxY.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxY_KeyPress);
            // 
            // btn_resol
            // 
            this.btn_resol.Location = new System.Drawing.Point(108, 21);
            this.btn_resol.Name = "btn_resol";
            this.btn_resol.Size = new System.Drawing.Size(75, 38);
            this.btn_resol.TabIndex = 5;
            this.btn_resol.Text = "Apply";
            this.btn_resol.UseVisualStyleBackColor = true;
            this.btn_resol.Click += new System.EventHandler(this.btn_resol_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 21);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(61, 12);
            this.label2.TabIndex = 1;
            this.label2.Text = "Client height : ";
            // 
            // groupBox_Time
            // 
            this.groupBox_Time.Controls.Add(this.btn_run);
            this.groupBox_Time.Controls.Add(this.time_sys_clock);
            this.groupBox_Time.Controls.Add(this.time_server_clock);
            this.groupBox_Time.Controls.Add(this.time_system);
            this.groupBox_Time.Controls.Add(this.time_server);
            this.groupBox_Time.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox_Time.Location = new System.Drawing.Point(3, 3);
            this.groupBox_Time.Name = "groupBox_Time";
            this.groupBox_Time.Size = new System.Drawing.Size(223, 64);
            this.groupBox_Time.TabIndex = 0;
            this.groupBox_Time.TabStop = false;
            this.groupBox_Time.Text = "Time";
            // 
            // btn_run
            // 
            this.btn_run.Location = new System.Drawing.Point(133, 20);
            this.btn_run.Name = "btn_run";
            this.btn_run.Size = new System.Drawing.Size(75, 34);
            this.btn_run.TabIndex = 4;
            this.btn_run.Text = "Connect";
            this.btn_run.UseVisualStyleBackColor = true;
            this.btn_run.Click += new System.EventHandler(this.btn_run_Click);
            // 
            // time_sys_clock
            // 
            this.time_sys_clock.AutoSize = true;
            this.time_sys_clock.Location = new System.Drawing.Point(77, 42);
            this.time_sys_clock.Name = "time_sys_clock";
            this.time_sys_clock.Size = new System.Drawing.Size(49, 12);
            this.time_sys_clock.TabIndex = 3;
            this.time_sys_clock.Text = "NA";
            // 
            // time_server_clock
            // 
            this.time_server_clock.AutoSize = true;
            this.time_server_clock.Location = new System.Drawing.Point(77, 21);
            this.time_server_clock.Name = "time_server_clock";
            this.time_server_clock.Size = new System.Drawing.Size(49, 12);
            this.time_server_clock.TabIndex = 2;
            this.time_server_clock.Text = "NA";
            // 
            // time_system
            // 
            this.time_system.AutoSize = true;
            this.time_system.Location = new System.Drawing.Point(10, 42);
            this.time_system.Name = "time_system";
            this.time_system.Size = new System.Drawing.Size(61, 12);
            this.time_system.TabIndex = 1;
            this.time_system.Text = "PC time:";
            // 
            // time_server
            // 
            this.time_server.AutoSize = true;
            this.time_server.Location = new System.Drawing.Point(10, 21);
            this.time_server.Name = "time_server";
            this.time_server.Size = new System.Drawing.Size(61, 12);
            this.time_server.TabIndex = 0;
            this.time_server.Text = "Server time:";
            // 
            // groupBox_Ver
            // 
            this.groupBox_Ver.Controls.Add(this.btn_update);
            this.groupBox_Ver.Controls.Add(this.ver_client);
            this.groupBox_Ver.Controls.Add(this.ver_server);
            this.groupBox_Ver.Controls.Add(this.client_ver);
            this.groupBox_Ver.Controls.Add(this.server_ver);
            this.groupBox_Ver.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox_Ver.Location = new System.Drawing.Point(232, 3);
            this.groupBox_Ver.Name = "groupBox_Ver";
            this.groupBox_Ver.Size = new System.Drawing.Size(191, 64);
            this.groupBox_Ver.TabIndex = 1;
            this.groupBox_Ver.TabStop = false;
            this.groupBox_Ver.Text = "Version";
            // 
            // btn_update
            // 
            this.btn_update.Location = new System.Drawing.Point(108, 20);
            this.btn_update.Name = "btn_update";
            this.btn_update.Size = new System.Drawing.Size(75, 34);
            this.btn_update.TabIndex = 5;
            this.btn_update.Text = "Connect";
            this.btn_update.UseVisualStyleBackColor = true;
            this.btn_update.Click += new System.EventHandler(this.btn_update_Click);
            // 
            // ver_client
            // 
            this.ver_client.AutoSize = true;
            this.ver_client.Location = new System.Drawing.Point(73, 42);
            this.ver_client.Name = "ver_client";
            this.ver_client.Size = new System.Drawing.Size(29, 12);
            this.ver_client.TabIndex = 4;
            this.ver_client.Text = "NYI";
            // 
            // ver_server
            // 
            this.ver_server.AutoSize = true;
            this.ver_server.Location = new System.Drawing.Point(73, 21);
            this.ver_server.Name = "ver_server";
            this.ver_server.Size = new System.Drawing.Size(29, 12);
            this.ver_server.TabIndex = 3;
            this.ver_server.Text = "NYI";
            // 
            // client_ver
            // 
            this.client_ver.AutoSize = true;
            this.client_ver.Location = new System.Drawing.Point(6, 42);
            this.client_ver.Name = "client_ver";
            this.client_ver.Size = new System.Drawing.Size(61, 12);
            this.client_ver.TabIndex = 2;
            this.client_ver.Text = "Client ver:";
            // 
            // server_ver
            // 
            this.server_ver.AutoSize = true;
            this.server_ver.Location = new System.Drawing.Point(6, 21);
            this.server_ver.Name = "server_ver";
            this.server_ver.Size = new System.Drawing.Size(61, 12);
            this.server_ver.TabIndex = 1;
            this.server_ver.Text = "Server ver:";
            // 
            // timer1
            // 
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.WorkerSupportsCancellation = true;
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
            // 
            // FormModule
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(426, 305);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FormModule";
            this.Text = "FormModule";
            this.Load += new System.EventHandler(this.FormModule_Load);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.groupBox_Game.ResumeLayout(false);
            this.groupBox_Game.PerformLayout();
            this.groupBox_Resol.ResumeLayout(false);
            this.groupBox_Resol.PerformLayout();
            this.groupBox_Time.ResumeLayout(false);
            this.groupBox_Time.PerformLayout();
            this.groupBox_Ver.ResumeLayout(false);
            this.groupBox_Ver.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}

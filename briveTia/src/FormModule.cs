/*
 * A form that builds a card PNG from three inputs: an image the user picks, the "cardid" and
 * "name" zTXt chunks taken from an existing card file, and optionally a pngquant executable. The
 * upload handlers fill shared fields (bitmap, bitmapPath, zCardId, zName, pngquantPath), and
 * Generate reads all of them. For that reason both uploads must come before Generate, in either
 * order. Generate can first pass the picked file through pngquant, then saves it with the two
 * chunks to a time-stamped file in a Cards folder under the user's Documents folder.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using PNGNet;
using System.IO;

namespace briveTia
{
	public class FormModule : Form
	{
		public string ModuleName;

		/// <summary>
		/// Image that Generate saves; null until an uploaded PNG passes the size check, and
		/// replaced by the quantized image after a quantized save.
		/// </summary>
		private PNGBitmap bitmap;
		// Metadata
		private zTXtChunk zCardId;
		private zTXtChunk zName;

		// Config definitions
		const int MAX_WIDTH = 256;
		/// <summary>
		/// Upload and Generate both reject images larger than this in either direction, and the
		/// preview box is sized to exactly MAX_WIDTH by MAX_HEIGHT.
		/// </summary>
		const int MAX_HEIGHT = 96;
		/// <summary>
		/// Stays empty until btnUploadPngQuant_Click accepts a file; Generate treats whitespace as
		/// unset.
		/// </summary>
		string pngquantPath = string.Empty;

		private System.ComponentModel.IContainer components;
		private TableLayoutPanel tlpBottom;
		private GroupBox grpGenerate;
		private GroupBox grpCard;
		private Button btnUploadCard;
		private TextBox txtNameLabel;
		private TextBox txtCardIdLabel;
		private TextBox txtName;
		private TextBox txtCardId;
		private TableLayoutPanel tlpCard;
		private TableLayoutPanel tlpGenerate;
		private Button btnGenerate;
		private GroupBox grpImage;
		private TableLayoutPanel tlpImage;
		private Button btnUploadPNG;
		private PictureBox pbxCard;
		private TableLayoutPanel tlpTop;
		private GroupBox grpPngQuant;
		private TableLayoutPanel tlpPngQuant;
		private Button btnUploadPngQuant;
		private CheckBox chk32Bit;
		private Label lbl32BitStatus;
		private CheckBox chkOpenFolder;

		/// <summary>
		/// Set as soon as a file is picked, even if that file is then rejected; a rejection also
		/// nulls bitmap, so Generate stops before reading this path.
		/// </summary>
		string bitmapPath = string.Empty;

		public FormModule(string moduleName)
		{
			this.ModuleName = moduleName;

			InitializeComponent();
		}

		/// <summary>
		/// Initializes the form after loading.
		/// </summary>
		private void FormModuleWF_Load(object sender, EventArgs e)
		{
			// Replaces the checkbox text that InitializeComponent assigned.
			this.chkOpenFolder.Text = Locale.ReplaceTags(1);
		}

		/// <summary>
		/// Opens the PNG image used for the card.
		/// </summary>
		private void btnUploadPNG_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog openFileDialog = new OpenFileDialog())
			{
				if (openFileDialog.ShowDialog() == DialogResult.OK)
				{
					this.bitmapPath = openFileDialog.FileName;
					// Clearing the preview first means a rejected pick leaves an empty box rather
					// than the previous image.
					this.pbxCard.Image = null;

					this.bitmap = ReadBitmapFromFile(openFileDialog.FileName);

					// A file that is no readable PNG leaves no image, as before any upload.
					if (this.bitmap == null)
					{
						MessageBox.Show(Locale.ReplaceTags(237));
						return;
					}

					// For example, 300x90 is rejected because 300 > 256, while 256x96 is accepted.
					if (bitmap.Bitmap.Size.Width > MAX_WIDTH || bitmap.Bitmap.Size.Height > MAX_HEIGHT)
					{
						this.bitmap.Bitmap.Dispose();
						this.bitmap = null;

						MessageBox.Show(string.Format(Locale.ReplaceTags(34), MAX_WIDTH, MAX_HEIGHT));
						return;
					}

					this.pbxCard.Image = this.bitmap.Bitmap;
				}
			}
		}

		/// <summary>
		/// Opens a card and gets the metadata out of it.
		/// </summary>
		private void btnUploadCard_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog openFileDialog = new OpenFileDialog())
			{
				if (openFileDialog.ShowDialog() == DialogResult.OK)
				{
					// This local shadows the bitmap field, so reading a card never replaces the
					// loaded image.
					PNGBitmap bitmap = ReadBitmapFromFile(openFileDialog.FileName);
					bool foundCardId = false;
					bool foundName = false;

					// A file that is no readable PNG holds neither keyword.
					if (bitmap == null)
					{
						MessageBox.Show(Locale.ReplaceTags(148));
						return;
					}

					// A keyword found in this card replaces the stored chunk; a keyword missing
					// here leaves any chunk from an earlier card in place.
					foreach (var chunk in bitmap.Image.Chunks)
					{
						if (chunk.Type == "zTXt")
						{
							if (((zTXtChunk)chunk).Keyword == "cardid")
							{
								this.zCardId = ((zTXtChunk)chunk);
								foundCardId = true;
								this.txtCardId.Text = this.zCardId.Text;
							}

							if (((zTXtChunk)chunk).Keyword == "name")
							{
								this.zName = ((zTXtChunk)chunk);
								foundName = true;
								this.txtName.Text = this.zName.Text;
							}
						}
					}

					// The warning appears if either keyword is missing, but any keyword that was
					// found has already been applied above.
					if (!(foundName && foundCardId))
					{
						MessageBox.Show(Locale.ReplaceTags(148));
					}

					// Only the chunk objects are kept; the image of the read card is not needed.
					bitmap.Bitmap.Dispose();
					bitmap = null;
				}
			}
		}

		/// <summary>
		/// Reads the bitmap file from a specific path.
		/// </summary>
		private PNGBitmap ReadBitmapFromFile(string filePath)
		{
			// The stream is closed whether or not parsing succeeds. Reading only, it opens a read-only file
			// and one that another program holds open for writing.
			FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

			// Any exception from the PNG parser is turned into a null return, which every caller
			// checks for.
			PNGBitmap bitmap = null;

			try
			{
				bitmap = new PNGBitmap(fs);
			}
			catch (Exception)
			{
				bitmap = null;
			}
			finally
			{
				fs.Close();
			}

			return bitmap;
		}

		/// <summary>
		/// Used to generate the file to import to the game.
		/// </summary>
		private void btnGenerate_Click(object sender, EventArgs e)
		{
			// Some user error exception handling
			if (this.bitmap == null)
			{
				MessageBox.Show(string.Format(Locale.ReplaceTags(237)));
				return;
			}
			else if (this.pbxCard.Image.Size.Width > MAX_WIDTH || this.pbxCard.Image.Size.Height > MAX_HEIGHT)
			{
				MessageBox.Show(string.Format(Locale.ReplaceTags(34), MAX_WIDTH, MAX_HEIGHT));
				return;
			}
			else if (this.zCardId == null || this.zName == null)
			{
				MessageBox.Show(string.Format(Locale.ReplaceTags(304)));
				return;
			}

			if (this.chk32Bit.Checked)
			{
				// Without a pngquant path, Yes turns the option off and saves unquantized; any
				// other answer cancels the save.
				if (string.IsNullOrWhiteSpace(this.pngquantPath))
				{
					DialogResult result = MessageBox.Show(Locale.ReplaceTags(365), Locale.ReplaceTags(529), MessageBoxButtons.YesNo, MessageBoxIcon.Question);

					if (result == DialogResult.Yes)
					{
						this.chk32Bit.Checked = false;
					}
					else
					{
						return;
					}
				}
			}

			// Directory for cards: Documents/TalesOfMabinogi/Cards
			try
			{
				// SpecialFolder.Personal resolves to the user's Documents folder.
				string cardDirectory = string.Format(@"{0}\TalesOfMabinogi\Cards", Environment.GetFolderPath(Environment.SpecialFolder.Personal));

				if (!Directory.Exists(cardDirectory))
				{
					Directory.CreateDirectory(cardDirectory);
				}

				// Ensure that file being saved to is unique, and doesn't overwrite old files
				string cardPath = string.Empty;

				bool isDuplicate = true;

				// Each character that is invalid in a file name becomes "_", e.g. "A/B" turns into
				// "A_B".
				string cardName = string.Join("_", this.zName.Text.Split(Path.GetInvalidFileNameChars()));

				// The name carries the time only to the second, so if that file already exists the
				// loop keeps retrying until the clock moves on, e.g. "0312143005_Hero.png" becomes
				// "0312143006_Hero.png".
				while (isDuplicate)
				{
					// "MMddHHmmss" gives month, day, hour, minute and second with no year, for
					// example 0312143005.
					cardPath = string.Format("{0}_{1}.png", DateTime.Now.ToString("MMddHHmmss"), cardName);

					if (!File.Exists(Path.Combine(cardDirectory, cardPath)))
					{
						isDuplicate = false;
					}
				}

				// From here this holds the full file path used for saving and for Explorer.
				cardDirectory = Path.Combine(cardDirectory, cardPath);

				// Run bitmap through pngquant for optimization
				if (this.chk32Bit.Checked)
				{
					// GetTempFileName creates an empty .tmp file. Its path with ".png" becomes
					// pngquant's output, and both files are deleted after reading.
					string tempPath = Path.GetTempFileName().Replace(".tmp", ".png");

					ProcessStartInfo processInfo = new ProcessStartInfo();
					Process pngQuantProcess = new Process();

					processInfo.FileName = this.pngquantPath;
					processInfo.CreateNoWindow = false;
					processInfo.UseShellExecute = false;
					processInfo.RedirectStandardInput = true;
					processInfo.RedirectStandardOutput = true;
					processInfo.RedirectStandardError = true;

					// pngquant reads the file picked at upload time, not the bitmap held in
					// memory, so that file must still exist when Generate is pressed.
					processInfo.Arguments = string.Format("--speed 1 --nofs \"{0}\" --output \"{1}\"", this.bitmapPath, tempPath);

					pngQuantProcess.StartInfo = processInfo;
					// If the path is not a runnable program, Start throws and the catch below
					// shows the message; nothing is saved.
					pngQuantProcess.Start();

					// The output file is read only after pngquant has exited and finished writing
					// it.
					pngQuantProcess.WaitForExit();
					pngQuantProcess.Close();

					// The quantized image replaces the loaded one, but the next quantized save
					// starts again from the originally picked file.
					this.bitmap = ReadBitmapFromFile(tempPath);
					File.Delete(tempPath);
					File.Delete(Path.ChangeExtension(tempPath, ".tmp"));

					// Preview picture
					this.pbxCard.Image = this.bitmap.Bitmap;
				}

				// Save bitmap
				using (new CompressionLevel(9))
				{
					// cardDirectory now holds the full target file path, and the file is written
					// with both chunks.
					this.bitmap.Save4Mabi(cardDirectory, this.zCardId, this.zName);
				}

				// Explorer is opened only after the save returns, so the highlighted file already
				// exists.
				if (this.chkOpenFolder.Checked)
				{
					// "/select," opens Explorer with the saved file highlighted.
					Process.Start("explorer.exe", string.Format("/select,\"{0}\"", cardDirectory));
				}

				MessageBox.Show("File saved to " + cardDirectory);
			}
			catch (Exception ex)
			{
				// Every failure from folder creation to saving ends up here. If the quantized file
				// cannot be read, bitmap is already null by then, so an image must be uploaded
				// again.
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Selects the pngquant executable.
		/// </summary>
		private void btnUploadPngQuant_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog openFileDialog = new OpenFileDialog())
			{
				if (openFileDialog.ShowDialog() == DialogResult.OK)
				{
					// Only a file named exactly "pngquant.exe" is accepted; the comparison is
					// case-sensitive.
					if ("pngquant.exe".Equals(openFileDialog.SafeFileName))
					{
						this.lbl32BitStatus.Text = "Found pngquant.exe.";
						// A rejected pick leaves any earlier accepted path in place, although the
						// label then reports the wrong package.
						this.pngquantPath = openFileDialog.FileName;
					}
					else
					{
						this.lbl32BitStatus.Text = "Wrong pngquant package.";
						MessageBox.Show(Locale.ReplaceTags(856));
					}
				}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Components are disposed only on an explicit dispose, not during finalization.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds two docked rows of layout tables: image and pngquant groups on top, card and
		/// generate groups below. Each control's Name, and most texts, come from
		/// Locale.ReplaceTags. It also wires the button and Load handlers, so FormModuleWF_Load
		/// runs after every control exists.
		/// </summary>
		private void InitializeComponent()
		{
			this.tlpBottom = new TableLayoutPanel();
			this.grpGenerate = new GroupBox();
			this.tlpGenerate = new TableLayoutPanel();
			this.chkOpenFolder = new CheckBox();
			this.btnGenerate = new Button();
			this.grpCard = new GroupBox();
			this.tlpCard = new TableLayoutPanel();
			this.btnUploadCard = new Button();
			this.txtName = new TextBox();
			this.txtCardIdLabel = new TextBox();
			this.txtCardId = new TextBox();
			this.txtNameLabel = new TextBox();
			this.grpImage = new GroupBox();
			this.tlpImage = new TableLayoutPanel();
			this.btnUploadPNG = new Button();
			this.pbxCard = new PictureBox();
			this.tlpTop = new TableLayoutPanel();
			this.grpPngQuant = new GroupBox();
			this.tlpPngQuant = new TableLayoutPanel();
			this.chk32Bit = new CheckBox();
			this.btnUploadPngQuant = new Button();
			this.lbl32BitStatus = new Label();
			this.tlpBottom.SuspendLayout();
			this.grpGenerate.SuspendLayout();
			this.tlpGenerate.SuspendLayout();
			this.grpCard.SuspendLayout();
			this.tlpCard.SuspendLayout();
			this.grpImage.SuspendLayout();
			this.tlpImage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbxCard)).BeginInit();
			this.tlpTop.SuspendLayout();
			this.grpPngQuant.SuspendLayout();
			this.tlpPngQuant.SuspendLayout();
			this.SuspendLayout();
			// 
			// tlpBottom
			// 
			this.tlpBottom.ColumnCount = 2;
			this.tlpBottom.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 65F));
			this.tlpBottom.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 35F));
			this.tlpBottom.Controls.Add(this.grpGenerate, 1, 0);
			this.tlpBottom.Controls.Add(this.grpCard, 0, 0);
			this.tlpBottom.Dock = DockStyle.Bottom;
			this.tlpBottom.Location = new Point(0, 181);
			this.tlpBottom.Name = Locale.ReplaceTags(889);
			this.tlpBottom.RowCount = 1;
			this.tlpBottom.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tlpBottom.RowStyles.Add(new RowStyle(SizeType.Absolute, 124F));
			this.tlpBottom.Size = new Size(426, 124);
			this.tlpBottom.TabIndex = 0;
			// 
			// grpGenerate
			// 
			this.grpGenerate.Controls.Add(this.tlpGenerate);
			this.grpGenerate.Dock = DockStyle.Fill;
			this.grpGenerate.Location = new Point(279, 3);
			this.grpGenerate.Name = Locale.ReplaceTags(904);
			this.grpGenerate.Size = new Size(144, 118);
			this.grpGenerate.TabIndex = 2;
			this.grpGenerate.TabStop = false;
			this.grpGenerate.Text = Locale.ReplaceTags(917);
			// 
			// tlpGenerate
			// 
			this.tlpGenerate.ColumnCount = 3;
			this.tlpGenerate.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			this.tlpGenerate.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 110F));
			this.tlpGenerate.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			this.tlpGenerate.Controls.Add(this.chkOpenFolder, 1, 1);
			this.tlpGenerate.Controls.Add(this.btnGenerate, 1, 0);
			this.tlpGenerate.Dock = DockStyle.Fill;
			this.tlpGenerate.Location = new Point(3, 17);
			this.tlpGenerate.Name = Locale.ReplaceTags(930);
			this.tlpGenerate.RowCount = 3;
			this.tlpGenerate.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
			this.tlpGenerate.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
			this.tlpGenerate.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tlpGenerate.Size = new Size(138, 98);
			this.tlpGenerate.TabIndex = 0;
			// 
			// chkOpenFolder
			// 
			this.chkOpenFolder.AutoSize = true;
			this.chkOpenFolder.Dock = DockStyle.Fill;
			this.chkOpenFolder.Location = new Point(19, 33);
			this.chkOpenFolder.Margin = new Padding(5, 3, 3, 3);
			this.chkOpenFolder.Name = Locale.ReplaceTags(945);
			this.chkOpenFolder.Size = new Size(102, 34);
			this.chkOpenFolder.TabIndex = 4;
			this.chkOpenFolder.Text = Locale.ReplaceTags(976);
			this.chkOpenFolder.UseVisualStyleBackColor = true;
			// 
			// btnGenerate
			// 
			this.tlpGenerate.SetColumnSpan(this.btnGenerate, 2);
			this.btnGenerate.Location = new Point(17, 3);
			this.btnGenerate.Name = Locale.ReplaceTags(991);
			this.btnGenerate.Size = new Size(95, 23);
			this.btnGenerate.TabIndex = 2;
			this.btnGenerate.Text = Locale.ReplaceTags(1006);
			this.btnGenerate.UseVisualStyleBackColor = true;
			this.btnGenerate.Click += new EventHandler(this.btnGenerate_Click);
			// 
			// grpCard
			// 
			this.grpCard.Controls.Add(this.tlpCard);
			this.grpCard.Dock = DockStyle.Fill;
			this.grpCard.Location = new Point(3, 3);
			this.grpCard.Name = Locale.ReplaceTags(1013);
			this.grpCard.Size = new Size(270, 118);
			this.grpCard.TabIndex = 1;
			this.grpCard.TabStop = false;
			this.grpCard.Text = Locale.ReplaceTags(1036);
			// 
			// tlpCard
			// 
			this.tlpCard.ColumnCount = 4;
			this.tlpCard.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			this.tlpCard.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80F));
			this.tlpCard.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 106F));
			this.tlpCard.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			this.tlpCard.Controls.Add(this.btnUploadCard, 1, 0);
			this.tlpCard.Controls.Add(this.txtName, 2, 2);
			this.tlpCard.Controls.Add(this.txtCardIdLabel, 1, 1);
			this.tlpCard.Controls.Add(this.txtCardId, 2, 1);
			this.tlpCard.Controls.Add(this.txtNameLabel, 1, 2);
			this.tlpCard.Dock = DockStyle.Fill;
			this.tlpCard.Location = new Point(3, 17);
			this.tlpCard.Name = Locale.ReplaceTags(1063);
			this.tlpCard.RowCount = 4;
			this.tlpCard.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
			this.tlpCard.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
			this.tlpCard.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
			this.tlpCard.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tlpCard.Size = new Size(264, 98);
			this.tlpCard.TabIndex = 23;
			// 
			// btnUploadCard
			// 
			this.tlpCard.SetColumnSpan(this.btnUploadCard, 2);
			this.btnUploadCard.Location = new Point(42, 3);
			this.btnUploadCard.Name = Locale.ReplaceTags(1088);
			this.btnUploadCard.Size = new Size(180, 23);
			this.btnUploadCard.TabIndex = 1;
			this.btnUploadCard.Text = Locale.ReplaceTags(1113);
			this.btnUploadCard.UseVisualStyleBackColor = true;
			this.btnUploadCard.Click += new EventHandler(this.btnUploadCard_Click);
			// 
			// txtName
			// 
			this.txtName.BackColor = SystemColors.Control;
			this.txtName.Location = new Point(122, 64);
			this.txtName.Margin = new Padding(3, 4, 3, 4);
			this.txtName.Name = Locale.ReplaceTags(1132);
			this.txtName.ReadOnly = true;
			this.txtName.Size = new Size(100, 21);
			this.txtName.TabIndex = 22;
			this.txtName.TabStop = false;
			this.txtName.TextAlign = HorizontalAlignment.Center;
			// 
			// txtCardIdLabel
			// 
			this.txtCardIdLabel.BackColor = SystemColors.Control;
			this.txtCardIdLabel.Location = new Point(42, 34);
			this.txtCardIdLabel.Margin = new Padding(3, 4, 3, 4);
			this.txtCardIdLabel.Name = Locale.ReplaceTags(1149);
			this.txtCardIdLabel.ReadOnly = true;
			this.txtCardIdLabel.Size = new Size(66, 21);
			this.txtCardIdLabel.TabIndex = 19;
			this.txtCardIdLabel.TabStop = false;
			this.txtCardIdLabel.Text = Locale.ReplaceTags(1178);
			this.txtCardIdLabel.TextAlign = HorizontalAlignment.Center;
			// 
			// txtCardId
			// 
			this.txtCardId.BackColor = SystemColors.Control;
			this.txtCardId.Location = new Point(122, 34);
			this.txtCardId.Margin = new Padding(3, 4, 3, 4);
			this.txtCardId.Name = Locale.ReplaceTags(1187);
			this.txtCardId.ReadOnly = true;
			this.txtCardId.Size = new Size(100, 21);
			this.txtCardId.TabIndex = 21;
			this.txtCardId.TabStop = false;
			this.txtCardId.TextAlign = HorizontalAlignment.Center;
			// 
			// txtNameLabel
			// 
			this.txtNameLabel.BackColor = SystemColors.Control;
			this.txtNameLabel.Location = new Point(42, 64);
			this.txtNameLabel.Margin = new Padding(3, 4, 3, 4);
			this.txtNameLabel.Name = Locale.ReplaceTags(1206);
			this.txtNameLabel.ReadOnly = true;
			this.txtNameLabel.Size = new Size(66, 21);
			this.txtNameLabel.TabIndex = 20;
			this.txtNameLabel.TabStop = false;
			this.txtNameLabel.Text = Locale.ReplaceTags(1233);
			this.txtNameLabel.TextAlign = HorizontalAlignment.Center;
			// 
			// grpImage
			// 
			this.grpImage.Controls.Add(this.tlpImage);
			this.grpImage.Dock = DockStyle.Fill;
			this.grpImage.Location = new Point(3, 3);
			this.grpImage.Name = Locale.ReplaceTags(1240);
			this.grpImage.Size = new Size(274, 175);
			this.grpImage.TabIndex = 1;
			this.grpImage.TabStop = false;
			this.grpImage.Text = Locale.ReplaceTags(1263);
			// 
			// tlpImage
			// 
			this.tlpImage.ColumnCount = 3;
			this.tlpImage.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			this.tlpImage.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 260F));
			this.tlpImage.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			this.tlpImage.Controls.Add(this.btnUploadPNG, 1, 0);
			this.tlpImage.Controls.Add(this.pbxCard, 1, 1);
			this.tlpImage.Dock = DockStyle.Fill;
			this.tlpImage.Location = new Point(3, 17);
			this.tlpImage.Name = Locale.ReplaceTags(1282);
			this.tlpImage.RowCount = 3;
			this.tlpImage.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
			this.tlpImage.RowStyles.Add(new RowStyle(SizeType.Absolute, 100F));
			this.tlpImage.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tlpImage.Size = new Size(268, 155);
			this.tlpImage.TabIndex = 3;
			// 
			// btnUploadPNG
			// 
			this.btnUploadPNG.Location = new Point(4, 0);
			this.btnUploadPNG.Margin = new Padding(0);
			this.btnUploadPNG.Name = Locale.ReplaceTags(1307);
			this.btnUploadPNG.Size = new Size(89, 20);
			this.btnUploadPNG.TabIndex = 0;
			this.btnUploadPNG.Text = Locale.ReplaceTags(1332);
			this.btnUploadPNG.UseVisualStyleBackColor = true;
			this.btnUploadPNG.Click += new EventHandler(this.btnUploadPNG_Click);
			// 
			// pbxCard
			// 
			this.pbxCard.BorderStyle = BorderStyle.FixedSingle;
			this.pbxCard.Location = new Point(4, 20);
			this.pbxCard.Margin = new Padding(0);
			this.pbxCard.Name = Locale.ReplaceTags(1345);
			this.pbxCard.Size = new Size(MAX_WIDTH, MAX_HEIGHT);
			this.pbxCard.TabIndex = 1;
			this.pbxCard.TabStop = false;
			// 
			// tlpTop
			// 
			this.tlpTop.ColumnCount = 2;
			this.tlpTop.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 65.96244F));
			this.tlpTop.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 34.03756F));
			this.tlpTop.Controls.Add(this.grpPngQuant, 1, 0);
			this.tlpTop.Controls.Add(this.grpImage, 0, 0);
			this.tlpTop.Dock = DockStyle.Fill;
			this.tlpTop.Location = new Point(0, 0);
			this.tlpTop.Name = Locale.ReplaceTags(1360);
			this.tlpTop.RowCount = 1;
			this.tlpTop.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
			this.tlpTop.Size = new Size(426, 181);
			this.tlpTop.TabIndex = 2;
			// 
			// grpPngQuant
			// 
			this.grpPngQuant.Controls.Add(this.tlpPngQuant);
			this.grpPngQuant.Dock = DockStyle.Fill;
			this.grpPngQuant.Location = new Point(283, 3);
			this.grpPngQuant.Name = Locale.ReplaceTags(1373);
			this.grpPngQuant.Size = new Size(140, 175);
			this.grpPngQuant.TabIndex = 3;
			this.grpPngQuant.TabStop = false;
			this.grpPngQuant.Text = Locale.ReplaceTags(1392);
			// 
			// tlpPngQuant
			// 
			this.tlpPngQuant.ColumnCount = 3;
			this.tlpPngQuant.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			this.tlpPngQuant.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 110F));
			this.tlpPngQuant.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			this.tlpPngQuant.Controls.Add(this.chk32Bit, 1, 0);
			this.tlpPngQuant.Controls.Add(this.btnUploadPngQuant, 1, 1);
			this.tlpPngQuant.Controls.Add(this.lbl32BitStatus, 1, 2);
			this.tlpPngQuant.Dock = DockStyle.Fill;
			this.tlpPngQuant.Location = new Point(3, 17);
			this.tlpPngQuant.Name = Locale.ReplaceTags(1419);
			this.tlpPngQuant.RowCount = 3;
			this.tlpPngQuant.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
			this.tlpPngQuant.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
			this.tlpPngQuant.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tlpPngQuant.Size = new Size(134, 155);
			this.tlpPngQuant.TabIndex = 0;
			// 
			// chk32Bit
			// 
			this.chk32Bit.AutoSize = true;
			this.chk32Bit.Location = new Point(17, 3);
			this.chk32Bit.Margin = new Padding(5, 3, 3, 3);
			this.chk32Bit.Name = Locale.ReplaceTags(1454);
			this.chk32Bit.Size = new Size(100, 16);
			this.chk32Bit.TabIndex = 3;
			this.chk32Bit.Text = Locale.ReplaceTags(1485);
			this.chk32Bit.UseVisualStyleBackColor = true;
			// 
			// btnUploadPngQuant
			// 
			this.tlpPngQuant.SetColumnSpan(this.btnUploadPngQuant, 2);
			this.btnUploadPngQuant.Location = new Point(15, 33);
			this.btnUploadPngQuant.Name = Locale.ReplaceTags(1500);
			this.btnUploadPngQuant.Size = new Size(95, 23);
			this.btnUploadPngQuant.TabIndex = 2;
			this.btnUploadPngQuant.Text = Locale.ReplaceTags(1537);
			this.btnUploadPngQuant.UseVisualStyleBackColor = true;
			this.btnUploadPngQuant.Click += new EventHandler(this.btnUploadPngQuant_Click);
			// 
			// lbl32BitStatus
			// 
			this.lbl32BitStatus.AutoSize = true;
			this.lbl32BitStatus.Location = new Point(15, 60);
			this.lbl32BitStatus.Name = Locale.ReplaceTags(1548);
			this.lbl32BitStatus.Size = new Size(81, 12);
			this.lbl32BitStatus.TabIndex = 4;
			this.lbl32BitStatus.Text = "Wrong pngquant package.";
			// 
			// FormModule
			// 
			this.AutoScaleDimensions = new SizeF(7F, 12F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(426, 305);
			this.Controls.Add(this.tlpTop);
			this.Controls.Add(this.tlpBottom);
			this.FormBorderStyle = FormBorderStyle.None;
			this.Name = Locale.ReplaceTags(1581);
			this.Text = Locale.ReplaceTags(1581);
			this.Load += new EventHandler(this.FormModuleWF_Load);
			this.tlpBottom.ResumeLayout(false);
			this.grpGenerate.ResumeLayout(false);
			this.tlpGenerate.ResumeLayout(false);
			this.tlpGenerate.PerformLayout();
			this.grpCard.ResumeLayout(false);
			this.tlpCard.ResumeLayout(false);
			this.tlpCard.PerformLayout();
			this.grpImage.ResumeLayout(false);
			this.tlpImage.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pbxCard)).EndInit();
			this.tlpTop.ResumeLayout(false);
			this.grpPngQuant.ResumeLayout(false);
			this.tlpPngQuant.ResumeLayout(false);
			this.tlpPngQuant.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}

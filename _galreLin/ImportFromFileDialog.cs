/*
 * Lets the user browse a folder of tune files, preview the selected one and then confirm the
 * import. The constructor picks the folder, hooks a FileSystemWatcher and fills the list. Watcher
 * callbacks and list selection both lead into ListFiles and ShowDetails on the UI thread.
 * _selectedFile holds the bare name of the selected item, so watcher events, which report names
 * and not paths, can be matched against it. The watcher is detached and disposed on FormClosed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using _pelmeRio.Tune;
using _galreLin.Properties;
namespace _galreLin
{
	/// <summary>
	/// Lists the .xml, .123 and .torvolio files in the import folder. A FileSystemWatcher keeps the list
	/// current. The selected file is parsed into either a timing preview or an error list. FileName
	/// is the result when Import closes the dialog with OK.
	/// </summary>
	public class ImportFromFileDialog : Form
	{
		#region class properties
		/// <summary>
		/// Each delegate type is used once, to re-post a watcher callback through BeginInvoke with
		/// a matching signature.
		/// </summary>
		private delegate void RenameInvoker(object sender, RenamedEventArgs pE);
		private delegate void StringInvoker(string pString);
		/// <summary>
		/// _activeCurveId and _readerWriter are kept only to be passed to
		/// ConvertTuneToIgnitionTiming in ShowDetails.
		/// </summary>
		private readonly int _activeCurveId;
		private readonly CurveReaderWriter _readerWriter;
		private readonly FileSystemWatcher _watcher;
		private readonly XMLImportExport _xmlImportExport;
		/// <summary>
		/// Holds the selected item's file name without its folder, or null when nothing is
		/// selected.
		/// </summary>
		private string _selectedFile;
		private string _path;
		/// <summary>
		/// The constructor places both panels inside _detailsPanel, and the Show*Panel methods keep
		/// at most one of them visible.
		/// </summary>
		private readonly XmlErrorPanel _errorPanel = new XmlErrorPanel();
		private readonly IgnitionTimingDetailsPanel _ignitionTimingPanel = new IgnitionTimingDetailsPanel();
		#endregion

		#region class constructors
		/// <summary>
		///     Initializes a new instance of the <see cref="ImportFromFileDialog" /> class.
		/// </summary>
		/// <param name="activeCurveId">The active curve identifier.</param>
		/// <param name="readerWriter">The reader writer.</param>
		public ImportFromFileDialog(int activeCurveId, CurveReaderWriter readerWriter)
		{
			_activeCurveId = activeCurveId;
			_readerWriter = readerWriter;


			InitializeComponent();

			// This one instance parses every file, and ShowDetails reads its Errors or
			// ConvertErrors straight after each parse.
			_xmlImportExport = new XMLImportExport("xsd.TuneXML.xsd");

			// Both panels fill the group box and overlap, so the Visible flags alone decide which
			// one shows.
			_detailsPanel.Controls.Add(_errorPanel);
			_detailsPanel.Controls.Add(_ignitionTimingPanel);

			_errorPanel.Dock = DockStyle.Fill;
			_ignitionTimingPanel.Dock = DockStyle.Fill;

			ShowEmptyPanel();

			// Import stays disabled until a list item is selected.
			_importButton.Enabled = false;

			_path = Settings.Default.importDirectory;
			// Directory.Exists returns false for null or empty, so a missing setting falls
			// through. The order is: the saved folder, then "galreLin Samples" under Documents,
			// then the Desktop, then the home folder.
			if (!Directory.Exists(_path) || string.IsNullOrEmpty(_path))
			{
				_path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "galreLin Samples");
				if (!Directory.Exists(_path))
				{
					_path = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
					if (!Directory.Exists(_path))
						_path = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
				}
			}

			lblImportDirectory.Text = _path;


			// Watcher events arrive on thread-pool threads. ListFiles and the file handlers that
			// show details marshal themselves to the UI thread.
			_watcher = new FileSystemWatcher(_path);
			_watcher.Changed += OnFileChanged;
			_watcher.Created += OnFileCreated;
			_watcher.Deleted += OnFileDeleted;
			_watcher.Renamed += OnFileRenamed;
			_watcher.EnableRaisingEvents = true;
			_watcher.IncludeSubdirectories = false;
			// Only *.xml changes are reported, but ListFiles also shows .123 and .torvolio files.
			_watcher.Filter = "*.xml";

			// Called on the UI thread here, so the list is filled at once.
			ListFiles(_path);
		}
		#endregion

		#region class public accessors
		/// <summary>
		///     Gets the name of the file.
		/// </summary>
		/// <value>
		///     The name of the file.
		/// </value>
		public string FileName
		{
			get
			{
				// Returns the full path stored in the first selected item's Tag, or null when
				// nothing is selected.
				if (_filesListView.SelectedItems.Count > 0)
				{
					return ((FileInfo) (_filesListView.SelectedItems[0].Tag)).FullName;
				}
				return null;
			}
		}
		#endregion

		#region class private methods
		private void ListFiles(string pPath)
		{
			// When called from a watcher thread, it queues itself on the UI thread and returns;
			// the list is rebuilt later.
			if (InvokeRequired)
			{
				// It's OK to call BeginInvoke here
				// since the Invoke calls ListFiles(String), which
				// will do the actual drawing
				BeginInvoke(new StringInvoker(ListFiles), pPath);
				return;
			}

			var selectedDir = new DirectoryInfo(pPath);
			FileInfo[] files = selectedDir.GetFiles();

			_filesListView.Items.Clear();
			foreach (FileInfo file in files)
			{
				// GetFiles returns every file, and only these three extensions are kept. ToLower
				// makes the match case-insensitive, so "TUNE.XML" is listed.
				if ((file.Extension.ToLower() == ".xml") || (file.Extension.ToLower() == ".123") || (file.Extension.ToLower() == ".torvolio"))
				{
					// Image 0 is the one icon in imageList1. Tag keeps the FileInfo that FileName
					// later reads.
					ListViewItem item = _filesListView.Items.Add(file.Name, 0);
					item.ImageIndex = 0;
					item.Tag = file;
				}
			}
			_filesListView.Sort();
		}

		private void ShowIgnitionTimingPanel()
		{
			_ignitionTimingPanel.Visible = true;
			_errorPanel.Visible = false;
		}

		private void ShowErrorPanel()
		{
			_ignitionTimingPanel.Visible = false;
			_errorPanel.Visible = true;
		}

		private void ShowEmptyPanel()
		{
			_ignitionTimingPanel.Visible = false;
			_errorPanel.Visible = false;
		}

		/// <summary>
		/// A null file clears the selection and hides both panels. Otherwise there are three
		/// outcomes: a failed read shows Errors, a failed conversion shows ConvertErrors, and
		/// success shows the description and curves.
		/// </summary>
		private void ShowDetails(string file)
		{
			if (file == null)
			{
				_selectedFile = null;
				ShowEmptyPanel();
				return;
			}

			// Parsing runs synchronously on the UI thread, and the wait cursor covers that time.
			Cursor.Current = Cursors.WaitCursor;

			Tune tune = _xmlImportExport.ReadXmlFile(file);
			if (tune != null)
			{
				IgnitionTiming timing = _xmlImportExport.ConvertTuneToIgnitionTiming(_readerWriter, _activeCurveId, tune);
				if (timing == null)
				{
					ShowErrorPanel();
					_errorPanel.SetConvertErrors(_xmlImportExport.ConvertErrors);
				}
				else
				{
					ShowIgnitionTimingPanel();
					_ignitionTimingPanel.SetDescription(tune.Description);
					_ignitionTimingPanel.SetIgnitionTiming(timing);
				}
			}

			else
			{
				ShowErrorPanel();
				_errorPanel.SetErrors(_xmlImportExport.Errors);
			}

			Cursor.Current = Cursors.Default;
		}

		private void OnFileRenamed(object sender, RenamedEventArgs e)
		{
			if (InvokeRequired)
			{
				// It's OK to call BeginInvoke here
				// since the Invoke calls OnFileRenamed(sender, e),
				// which will do the actual drawing
				BeginInvoke(new RenameInvoker(OnFileRenamed), sender, e);
				return;
			}

			// Scans every item rather than stopping at the first match. If the renamed file was
			// selected, _selectedFile takes the new name and the item is reselected and scrolled
			// into view.
			for (int idx = 0; idx < _filesListView.Items.Count; idx++)
			{
				ListViewItem item = _filesListView.Items[idx];
				if (item.Text == e.OldName)
				{
					item.Text = e.Name;
					item.Tag = new FileInfo(e.FullPath);
					if (e.OldName == _selectedFile)
					{
						_selectedFile = e.Name;
						item.Selected = true;
						item.EnsureVisible();
					}
				}
			}
			// Re-sorts because the new name may belong elsewhere in the order.
			_filesListView.Sort();
		}

		private void OnFileDeleted(object sender, FileSystemEventArgs e)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new FileSystemEventHandler(OnFileDeleted), sender, e);
				return;
			}
			// The preview is cleared only when the deleted file was the selected one; the list is
			// rebuilt in either case.
			if (e.Name == _selectedFile)
			{
				ShowDetails(null);
			}
			ListFiles(_path);
		}

		private void OnFileCreated(object sender, FileSystemEventArgs e)
		{
			// No InvokeRequired check is needed here, because ListFiles posts itself to the UI
			// thread.
			ListFiles(_path);
		}

		private void OnFileChanged(object sender, FileSystemEventArgs e)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new FileSystemEventHandler(OnFileChanged), sender, e);
				return;
			}
			// Changes to other files are ignored. The selected file is parsed again, so the
			// preview follows edits made on disk.
			if (e.Name == _selectedFile)
			{
				ShowDetails(e.FullPath);
			}
		}

		private void OnFilesListViewSelectedIndexChanged(object sender, EventArgs e)
		{
			if (_filesListView.SelectedItems.Count > 0)
			{
				_importButton.Enabled = true;
				// _selectedFile is set before ShowDetails, so later watcher events can match this
				// item by name.
				_selectedFile = _filesListView.SelectedItems[0].Text;
				ShowDetails(FileName);
				return;
			}
			_selectedFile = null;
			_importButton.Enabled = false;
			ShowEmptyPanel();
		}

		private void ImportFromFileDialog_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Raising is stopped first, so no new callbacks start while the handlers are being
			// removed.
			_watcher.EnableRaisingEvents = false;
			_watcher.Changed -= OnFileChanged;
			_watcher.Created -= OnFileCreated;
			_watcher.Deleted -= OnFileDeleted;
			_watcher.Renamed -= OnFileRenamed;
			_watcher.Dispose();
		}

		private void OnChooseFolderButtonClick(object sender, EventArgs e)
		{
			var dialog = new FolderBrowserDialog();
			// Starts from the saved setting rather than _path. Only an OK result with an existing
			// folder saves the setting, moves the watcher to that folder and refills the list.
			dialog.SelectedPath = Settings.Default.importDirectory;
			if (dialog.ShowDialog() == DialogResult.OK && Directory.Exists(dialog.SelectedPath))
			{
				Settings.Default.importDirectory = dialog.SelectedPath;
				Settings.Default.Save();

				_path = Settings.Default.importDirectory;
				_watcher.Path = _path;
				lblImportDirectory.Text = Settings.Default.importDirectory;

				ListFiles(Settings.Default.importDirectory);
			}
			dialog.Dispose();
		}
		#endregion

		#region windows constructor region
		private IContainer components;
		private GroupBox _detailsPanel;
		private Button _importButton;
		private Button mCancelButton;
		private ListView _filesListView;
		private ImageList imageList1;
		private Panel panel1;
		private Label lblImportDirectory;
		private Button mChooseFolderButton;
		private Label mLblChooseFolder;
		private Panel panel2;
		private Panel panel3;

		/// <summary>
		///     Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region windows initialize region
		/// <summary>
		/// The form is laid out by docking: the folder bar at the top, the buttons at the bottom,
		/// the file list on the left and the details group filling the rest. Import and Cancel
		/// carry DialogResult OK and Cancel, so clicking either one closes the modal dialog with
		/// that result.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportFromFileDialog));
			this._detailsPanel = new System.Windows.Forms.GroupBox();
			this._importButton = new System.Windows.Forms.Button();
			this.mCancelButton = new System.Windows.Forms.Button();
			this._filesListView = new System.Windows.Forms.ListView();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.panel1 = new System.Windows.Forms.Panel();
			this.lblImportDirectory = new System.Windows.Forms.Label();
			this.mChooseFolderButton = new System.Windows.Forms.Button();
			this.mLblChooseFolder = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel3 = new System.Windows.Forms.Panel();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel3.SuspendLayout();
			this.SuspendLayout();
			// 
			// _detailsPanel
			// 
			this._detailsPanel.Dock = DockStyle.Fill;
			this._detailsPanel.Location = new System.Drawing.Point(450, 62);
			this._detailsPanel.Margin = new Padding(6, 6, 6, 6);
			this._detailsPanel.Name = "_detailsPanel";
			this._detailsPanel.Padding = new Padding(6, 6, 6, 6);
			this._detailsPanel.Size = new System.Drawing.Size(968, 732);
			this._detailsPanel.TabIndex = 4;
			this._detailsPanel.TabStop = false;
			this._detailsPanel.Text = "Details";
			// 
			// _importButton
			// 
			this._importButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this._importButton.DialogResult = DialogResult.OK;
			this._importButton.Location = new System.Drawing.Point(1082, 6);
			this._importButton.Margin = new Padding(6, 6, 6, 6);
			this._importButton.Name = "_importButton";
			this._importButton.Size = new System.Drawing.Size(150, 44);
			this._importButton.TabIndex = 5;
			this._importButton.Text = "Import";
			this._importButton.UseVisualStyleBackColor = true;
			// 
			// mCancelButton
			// 
			this.mCancelButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.mCancelButton.DialogResult = DialogResult.Cancel;
			this.mCancelButton.Location = new System.Drawing.Point(1244, 6);
			this.mCancelButton.Margin = new Padding(6, 6, 6, 6);
			this.mCancelButton.Name = "mCancelButton";
			this.mCancelButton.Size = new System.Drawing.Size(150, 44);
			this.mCancelButton.TabIndex = 6;
			this.mCancelButton.Text = "Cancel";
			this.mCancelButton.UseVisualStyleBackColor = true;
			// 
			// _filesListView
			// 
			this._filesListView.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
			this._filesListView.HideSelection = false;
			this._filesListView.Location = new System.Drawing.Point(24, 6);
			this._filesListView.Margin = new Padding(6, 6, 6, 6);
			this._filesListView.Name = "_filesListView";
			this._filesListView.Size = new System.Drawing.Size(416, 711);
			this._filesListView.SmallImageList = this.imageList1;
			this._filesListView.Sorting = SortOrder.Ascending;
			this._filesListView.TabIndex = 7;
			this._filesListView.UseCompatibleStateImageBehavior = false;
			this._filesListView.View = View.List;
			this._filesListView.SelectedIndexChanged += new System.EventHandler(this.OnFilesListViewSelectedIndexChanged);
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "chart_line.png");
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.lblImportDirectory);
			this.panel1.Controls.Add(this.mChooseFolderButton);
			this.panel1.Controls.Add(this.mLblChooseFolder);
			this.panel1.Dock = DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Margin = new Padding(6, 6, 6, 6);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(1418, 62);
			this.panel1.TabIndex = 8;
			// 
			// lblImportDirectory
			// 
			this.lblImportDirectory.AutoSize = true;
			this.lblImportDirectory.Location = new System.Drawing.Point(194, 17);
			this.lblImportDirectory.Margin = new Padding(6, 0, 6, 0);
			this.lblImportDirectory.Name = "lblImportDirectory";
			this.lblImportDirectory.Size = new System.Drawing.Size(24, 25);
			this.lblImportDirectory.TabIndex = 5;
			this.lblImportDirectory.Text = "b";
			// 
			// mChooseFolderButton
			// 
			this.mChooseFolderButton.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.mChooseFolderButton.Location = new System.Drawing.Point(1186, 8);
			this.mChooseFolderButton.Margin = new Padding(6, 6, 6, 6);
			this.mChooseFolderButton.Name = "mChooseFolderButton";
			this.mChooseFolderButton.Size = new System.Drawing.Size(208, 44);
			this.mChooseFolderButton.TabIndex = 4;
			this.mChooseFolderButton.Text = "Choose Folder";
			this.mChooseFolderButton.UseVisualStyleBackColor = true;
			this.mChooseFolderButton.Click += new System.EventHandler(this.OnChooseFolderButtonClick);
			// 
			// mLblChooseFolder
			// 
			this.mLblChooseFolder.AutoSize = true;
			this.mLblChooseFolder.Location = new System.Drawing.Point(18, 17);
			this.mLblChooseFolder.Margin = new Padding(6, 0, 6, 0);
			this.mLblChooseFolder.Name = "mLblChooseFolder";
			this.mLblChooseFolder.Size = new System.Drawing.Size(166, 25);
			this.mLblChooseFolder.TabIndex = 3;
			this.mLblChooseFolder.Text = "Import directory:";
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this._importButton);
			this.panel2.Controls.Add(this.mCancelButton);
			this.panel2.Dock = DockStyle.Bottom;
			this.panel2.Location = new System.Drawing.Point(0, 794);
			this.panel2.Margin = new Padding(6, 6, 6, 6);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(1418, 56);
			this.panel2.TabIndex = 9;
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this._filesListView);
			this.panel3.Dock = DockStyle.Left;
			this.panel3.Location = new System.Drawing.Point(0, 62);
			this.panel3.Margin = new Padding(6, 6, 6, 6);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(450, 732);
			this.panel3.TabIndex = 10;
			// 
			// ImportFromFileDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 25F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.mCancelButton;
			this.ClientSize = new System.Drawing.Size(1418, 850);
			this.Controls.Add(this._detailsPanel);
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.DoubleBuffered = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Margin = new Padding(6, 6, 6, 6);
			this.MinimumSize = new System.Drawing.Size(1424, 858);
			this.Name = "ImportFromFileDialog";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Import From File";
			this.FormClosed += new FormClosedEventHandler(this.ImportFromFileDialog_FormClosed);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}

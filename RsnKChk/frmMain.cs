/*
 * Checks a tree of municipality folders that hold shapefile layers and logs every problem it
 * finds: missing files, geometry type, extent, shape and row counts, and attribute values. It can
 * also rewrite some bad attribute values in place. CheckStart walks the five-digit code folders
 * directly under m_strCheckPath, reads each code's coordinate system and bounds from RsnK.mdb
 * through IsConvert3, and calls CheckRosen seven times per folder. CheckRosen passes each
 * attribute table to CheckRosenDB, CheckHyojunDB or CheckRuijiDB according to a mode number.
 * CheckStart_Kernel is a second run over two folder levels: it writes CSV logs through the _Kernel
 * checkers, always repairs, and tallies per-municipality counts in CErrCnt. Both runs share
 * m_bCancel with the 中止 button, which works because Application.DoEvents lets the click be handled
 * and IsCancel is polled between layers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

using MapShape;
using dBaseCtrl;

using ActiveMap.Map.MapObject;
using AmShape = MapShape.ShapeFile;

namespace RsnKChk
{
	/// <summary>
	/// Both the window and the program's entry point. All checking runs on the UI thread, so the
	/// long loops below pump messages with Application.DoEvents to keep the window and the 中止
	/// button responsive.
	/// </summary>
	public class frmMain : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtFolder;
		private System.Windows.Forms.Button btnSelectRootFolder;
		/// <summary>
		/// Caption for most message boxes. The two log-file failure boxes in CheckStart pass
		/// "RsnKChk" instead.
		/// </summary>
		public const string APP_NAME = "固定資産税路線価ﾁｪｯｸﾌﾟﾛｸﾞﾗﾑ";
		/// <summary>
		/// Jet OLE DB connection prefix that ends in "Data Source=", so a file path is appended
		/// directly. For example, a base path of D:\Rsn gives "...Data Source=D:\Rsn\RsnK.mdb".
		/// </summary>
		public const string MDB_PROVIDER = "Provider=Microsoft.Jet.OLEDB.4.0;Persist Security Info=False;Data Source=";
		/// <summary>
		/// Margin added outward on all four sides of the bounds computed by IsConvert2 and
		/// IsConvert3, in whatever units CMapCalc.XYtoHEIMEN returns. A left of 5000 becomes 4000
		/// and a right of 9000 becomes 10000.
		/// </summary>
		public const double D_HANI_RANGE = 1000;
		/// <summary>
		/// INI file name passed without a directory to GetPrivateProfileString in frmMain_Load.
		/// Without a path, that Win32 call looks for the file in the Windows directory, not beside
		/// the program.
		/// </summary>
		public const string RSN_INI = "ROSEN.ini";

		/// <summary>
		/// Win32 import used only by frmMain_Load. The caller allocates and frees the unmanaged
		/// buffer, and nSize is given in characters to match CharSet.Auto.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileString", CharSet = CharSet.Auto)]
		static extern int GetPrivateProfileString(string lpAppName,
		string lpKeyName, string lpDefault, IntPtr lpReturnedString,
		int nSize, string lpFileName);

		/// <summary>
		/// Directory that holds RsnK.mdb, read from the [SET] Path key at load. OpenCity and
		/// IsConvert3 append "\\RsnK.mdb" to it to form the data source.
		/// </summary>
		private string m_strBasePath;
		/// <summary>
		/// Root folder being checked. It starts as the program's startup folder and changes only
		/// when the folder dialog returns OK. CheckStart scans its direct subfolders;
		/// CheckStart_Kernel scans two levels down and writes its four CSV files here.
		/// </summary>
		private string m_strCheckPath;
		/// <summary>
		/// Cancel request flag, set by cmdCancel_Click and read by IsCancel between layers. Each
		/// run clears it just before its loop and sets it true again when it ends, fails or is
		/// cancelled, so it holds true between runs.
		/// </summary>
		private bool m_bCancel;
		/// <summary>
		/// Number of JITEN fields (1 to 3) that the _Kernel checkers validate, taken from the radio
		/// buttons at the start of CheckStart_Kernel. The non-Kernel checkers do not read it.
		/// </summary>
		private int m_Jiten;

		private System.Windows.Forms.Button btnStart;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Label lblInfo1;
		private System.Windows.Forms.CheckBox chkLogFile;
		private System.Windows.Forms.Button cmdCancel;
		private System.Windows.Forms.CheckBox chkRepair;
		private System.Windows.Forms.GroupBox grpJiten;
		private System.Windows.Forms.RadioButton rdoJiten3;
		private System.Windows.Forms.RadioButton rdoJiten2;
		private System.Windows.Forms.RadioButton rdoJiten1;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		/// <summary>
		/// Only builds the controls. m_strBasePath and m_strCheckPath stay null until frmMain_Load
		/// runs.
		/// </summary>
		public frmMain()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Designer layout. cmdCancel and grpJiten start hidden and rdoJiten1 starts checked.
		/// txtFolder is read-only, so the checked folder can only change through the "..." button.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.label1 = new System.Windows.Forms.Label();
            this.txtFolder = new System.Windows.Forms.TextBox();
            this.btnSelectRootFolder = new System.Windows.Forms.Button();
            this.btnStart = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.lblInfo1 = new System.Windows.Forms.Label();
            this.chkLogFile = new System.Windows.Forms.CheckBox();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.chkRepair = new System.Windows.Forms.CheckBox();
            this.grpJiten = new System.Windows.Forms.GroupBox();
            this.rdoJiten3 = new System.Windows.Forms.RadioButton();
            this.rdoJiten2 = new System.Windows.Forms.RadioButton();
            this.rdoJiten1 = new System.Windows.Forms.RadioButton();
            this.grpJiten.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(48, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "フォルダ：";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtFolder
            // 
            this.txtFolder.Location = new System.Drawing.Point(56, 8);
            this.txtFolder.Name = "txtFolder";
            this.txtFolder.ReadOnly = true;
            this.txtFolder.Size = new System.Drawing.Size(352, 19);
            this.txtFolder.TabIndex = 1;
            // 
            // btnSelectRootFolder
            // 
            this.btnSelectRootFolder.Location = new System.Drawing.Point(412, 8);
            this.btnSelectRootFolder.Name = "btnSelectRootFolder";
            this.btnSelectRootFolder.Size = new System.Drawing.Size(20, 19);
            this.btnSelectRootFolder.TabIndex = 2;
            this.btnSelectRootFolder.Text = "...";
            this.btnSelectRootFolder.Click += new System.EventHandler(this.btnSelectRootFolder_Click);
            // 
            // btnStart
            // 
            this.btnStart.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.btnStart.Location = new System.Drawing.Point(104, 139);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(75, 23);
            this.btnStart.TabIndex = 3;
            this.btnStart.Text = "開始";
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.btnClose.Location = new System.Drawing.Point(280, 139);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 4;
            this.btnClose.Text = "閉じる";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(8, 48);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(424, 23);
            this.progressBar1.TabIndex = 5;
            // 
            // lblInfo1
            // 
            this.lblInfo1.Location = new System.Drawing.Point(8, 32);
            this.lblInfo1.Name = "lblInfo1";
            this.lblInfo1.Size = new System.Drawing.Size(424, 16);
            this.lblInfo1.TabIndex = 7;
            // 
            // chkLogFile
            // 
            this.chkLogFile.Location = new System.Drawing.Point(8, 80);
            this.chkLogFile.Name = "chkLogFile";
            this.chkLogFile.Size = new System.Drawing.Size(305, 24);
            this.chkLogFile.TabIndex = 8;
            this.chkLogFile.Text = "エラーなしの時にログファイルを作らない";
            // 
            // cmdCancel
            // 
            this.cmdCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.cmdCancel.Location = new System.Drawing.Point(192, 139);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(75, 23);
            this.cmdCancel.TabIndex = 9;
            this.cmdCancel.Text = "中止";
            this.cmdCancel.Visible = false;
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // chkRepair
            // 
            this.chkRepair.Location = new System.Drawing.Point(8, 106);
            this.chkRepair.Name = "chkRepair";
            this.chkRepair.Size = new System.Drawing.Size(200, 24);
            this.chkRepair.TabIndex = 10;
            this.chkRepair.Text = "エラーを自動修正する";
            // 
            // grpJiten
            // 
            this.grpJiten.Controls.Add(this.rdoJiten3);
            this.grpJiten.Controls.Add(this.rdoJiten2);
            this.grpJiten.Controls.Add(this.rdoJiten1);
            this.grpJiten.Location = new System.Drawing.Point(192, 80);
            this.grpJiten.Name = "grpJiten";
            this.grpJiten.Size = new System.Drawing.Size(235, 49);
            this.grpJiten.TabIndex = 11;
            this.grpJiten.TabStop = false;
            this.grpJiten.Text = "時点選択";
            this.grpJiten.Visible = false;
            // 
            // rdoJiten3
            // 
            this.rdoJiten3.AutoSize = true;
            this.rdoJiten3.Location = new System.Drawing.Point(153, 21);
            this.rdoJiten3.Name = "rdoJiten3";
            this.rdoJiten3.Size = new System.Drawing.Size(53, 16);
            this.rdoJiten3.TabIndex = 2;
            this.rdoJiten3.Text = "時点3";
            this.rdoJiten3.UseVisualStyleBackColor = true;
            // 
            // rdoJiten2
            // 
            this.rdoJiten2.AutoSize = true;
            this.rdoJiten2.Location = new System.Drawing.Point(89, 21);
            this.rdoJiten2.Name = "rdoJiten2";
            this.rdoJiten2.Size = new System.Drawing.Size(53, 16);
            this.rdoJiten2.TabIndex = 1;
            this.rdoJiten2.Text = "時点2";
            this.rdoJiten2.UseVisualStyleBackColor = true;
            // 
            // rdoJiten1
            // 
            this.rdoJiten1.AutoSize = true;
            this.rdoJiten1.Checked = true;
            this.rdoJiten1.Location = new System.Drawing.Point(24, 21);
            this.rdoJiten1.Name = "rdoJiten1";
            this.rdoJiten1.Size = new System.Drawing.Size(53, 16);
            this.rdoJiten1.TabIndex = 0;
            this.rdoJiten1.TabStop = true;
            this.rdoJiten1.Text = "時点1";
            this.rdoJiten1.UseVisualStyleBackColor = true;
            // 
            // frmMain
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
            this.ControlBox = false;
            this.Controls.Add(this.grpJiten);
            this.Controls.Add(this.chkRepair);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.chkLogFile);
            this.Controls.Add(this.lblInfo1);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnStart);
            this.Controls.Add(this.btnSelectRootFolder);
            this.Controls.Add(this.txtFolder);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "路線価等業務管理システム論理チェックプログラム";
            this.ClientSize = new System.Drawing.Size(440, 169);
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.grpJiten.ResumeLayout(false);
            this.grpJiten.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// Blocks until Application.Exit is called, which happens in btnClose_Click or in
			// frmMain_Load when the INI path is empty.
			Application.Run(new frmMain());
		}

		//=== 以下イベントプロシージャ ===

		private void btnSelectRootFolder_Click(object sender, System.EventArgs e)
		{
			// The dialog opens at the current m_strCheckPath. Cancelling it leaves both the field
			// and the text box unchanged. Any error is shown, not rethrown.
			try 
			{
				FolderBrowserDialog dlg = new FolderBrowserDialog();
				dlg.SelectedPath = m_strCheckPath;
				dlg.ShowNewFolderButton = false;
				dlg.Description = "ﾌｫﾙﾀﾞを選択して下さい。";
				if (dlg.ShowDialog() == DialogResult.OK) 
				{
					m_strCheckPath = dlg.SelectedPath;
					txtFolder.Text = m_strCheckPath;
				}
			}
			catch (Exception exp) 
			{
				MessageBox.Show(exp.Message, APP_NAME, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void btnStart_Click(object sender, System.EventArgs e)
		{
			try 
			{
                // Starts only on Yes. Any exception from CheckStart ends in the catch below and is
                // shown as a message; this includes the one CheckStart rethrows after restoring
                // the buttons.
                if (MessageBox.Show("ﾁｪｯｸﾌﾟﾛｸﾞﾗﾑを開始します。よろしいですか(Y/N)", APP_NAME,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.No)
                {
                    return;
                }
                CheckStart();
			}
			catch (Exception exp) 
			{
				MessageBox.Show(exp.Message, APP_NAME, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		//=== 以下メソッド ===

        // 市区コード別チェック処理
		private void CheckStart()
		{
			// Per-folder check started by btnStart. sw and fs hold the current folder's log. They
			// are closed either at the end of that folder or by the finally block, so at most one
			// log is open at a time.
			DataTable			dt;
			string[]			strFolders;
			string				strCity = null;
			string				strPath = null;
			string				strInfo = null;
			double				dLeft, dTop, dRight, dBottom;
			short				sKei;
			FileStream			fs = null;
			StreamWriter		sw = null;
			// Checked means "no log when there are no errors". In that case the per-layer error
			// counts are summed and the log is deleted when the sum is zero. Unchecked means every
			// layer writes a header line and, when clean, a "no errors" line.
			bool				bLogFile = chkLogFile.Checked;
			int					nErr = 0;	
			bool				bCancel = false;
			
			// 都市情報読み込み
			if ((dt = OpenCity()) == null) 
			{
                // OpenCity returns null after showing its own message when RsnK.mdb cannot be
                // opened or MAP_INSTALL cannot be read. The run then stops before any control
                // changes state. Bounds for each folder are read separately by IsConvert3.
                return;
			}

			// 実際にﾁｪｯｸを行う前に中止ﾌﾗｸﾞは解除しておく
			m_bCancel = false;

			// Switches the UI to run state. Every exit below restores these four controls: the two
			// early returns, the catch block, IsCancel's Yes branch and the normal end.
			chkLogFile.Enabled = false;
			btnStart.Visible = false;
			btnClose.Visible = false;
			cmdCancel.Visible = true;

			try
			{
				// フォルダ一覧を作成
				strFolders = Directory.GetDirectories(m_strCheckPath);

				// プログレスバー初期化
				progressBar1.Minimum = 0;
				progressBar1.Value = 0;
				// Maximum counts every subfolder, not only code folders, so folders with other
				// names still advance the bar. With no subfolders the loop body never runs and the
				// bar stays at zero.
				progressBar1.Maximum = strFolders.Length;
				// フォルダの数分ループ開始
				foreach (string strFolder in strFolders) 
				{
					// Incremented before the folder's work, so the last folder brings Value to
					// Maximum. For three folders, Value goes 1, 2, 3.
					progressBar1.Value++;
					// This pump is also what lets a click on 中止 reach cmdCancel_Click before the
					// next IsCancel poll.
					Application.DoEvents();	// ﾌﾟﾛｸﾞﾚｽﾊﾞｰを表示させるための必須命令
					// 末尾のフォルダのみ取り出す
					string[] folder = strFolder.Split(Path.DirectorySeparatorChar);
					// Takes the last path segment as the code. For example, C:\Data\13101 gives
					// "13101".
					strCity = folder[folder.Length - 1];
					// 市コードのフォルダしか見ない
					if (strCity.Length == 5 && IsNumeric(strCity, false)) 
					{
						// Only names of exactly five characters that IsNumeric accepts reach here.
						// IsNumeric uses Char.IsNumber, so full-width digits also pass. The log
						// goes inside the folder as <code>.log.
						strPath = String.Format("{0}\\{1}.log", strFolder, strCity);
						if (File.Exists(strPath)) 
						{
							try 
							{	// 同じﾌｫﾙﾀﾞにﾛｸﾞﾌｧｲﾙを上書きしない様にする
								// A stale log that cannot be deleted, for example because another
								// program holds it, stops the whole run rather than skipping this
								// folder.
								File.Delete(strPath);
							}
							catch (Exception exp) 
							{
								// This failure ends the run: it restores the controls, clears the
								// label and bar, and returns without the completion message.
								MessageBox.Show("" + "\n" + exp.Message + "\n" + exp.StackTrace,
									"RsnKChk", MessageBoxButtons.OK, MessageBoxIcon.Warning);
								chkLogFile.Enabled = true;
								btnStart.Visible = true;
								btnClose.Visible = true;
								cmdCancel.Visible = false;
								m_bCancel = true;
								lblInfo1.Text = "";
								progressBar1.Value = 0;
								return;
							}
						}
						// ﾛｸﾞﾌｧｲﾙが開けなければ処理中止
						try 
						{
							// Append on a file that was just deleted creates it fresh.
							// FileShare.Read lets the log be read while it is being written.
							fs = new FileStream(strPath, FileMode.Append,
								FileAccess.Write, FileShare.Read);
						}
						catch (Exception exp) 
						{
							MessageBox.Show("" + "\n" + exp.Message + "\n" + exp.StackTrace,
								"RsnKChk", MessageBoxButtons.OK, MessageBoxIcon.Warning);
							chkLogFile.Enabled = true;
							btnStart.Visible = true;
							btnClose.Visible = true;
							cmdCancel.Visible = false;
							m_bCancel = true;
							lblInfo1.Text = "";
							progressBar1.Value = 0;
							return;
						}
						// Log text is encoded as Shift_JIS. With AutoFlush set, every line is on
						// disk as soon as it is written.
						sw = new StreamWriter(fs,
							System.Text.Encoding.GetEncoding("Shift_JIS"));
						sw.AutoFlush = true; // 処理を止めた時にﾛｸﾞファイルの途中ﾃﾞｰﾀが消えない様にする

						// IsConvert3 supplies the coordinate system and widened bounds. When no
						// install table has this code, the log gets only this one message. That
						// log is kept even with bLogFile set, because deletion happens only in the
						// else branch.
						if (!IsConvert3(strCity, out sKei, out dLeft, out dTop, out dRight, out dBottom)) 
						{
							WriteLineLog(sw, "地図の登録情報が見つかりません。地図がｲﾝｽﾄｰﾙされているか確認して下さい。");
							sw.Flush();
							sw.Close();
							sw = null;
							fs.Close();
							fs = null;
						}
						else
						{	// 都市情報設定されていた場合
							// Always-log mode: each layer first writes its header, and a 0 return
							// from CheckRosen adds the "no errors" line after it.
							if (!bLogFile) 
							{	// 常にﾛｸﾞﾌｧｲﾙを作成する
								// IsCancel is polled before each of the seven layers. break leaves
								// the loop over folders, not just this block, and the finally
								// block then closes the half-written log.
								if ((bCancel = IsCancel()) == true) 
								{
									break;
								}
								strInfo = String.Format("{0}の路線価線をチェック中...", strCity);
								lblInfo1.Text = strInfo;
								Application.DoEvents();	// 情報を表示させるための必須命令
								WriteLineLog(sw, "-路線価線-");
								// The seven calls keep a fixed order and pairing: mode 0 for
								// ROSN_LIN (polyline) and ROSN_SYM and ROSN_ANN (points). Mode 1
								// is for HYOJ_SYM and HYOJ_ANN (points), and mode 2 for JYOU_LIN
								// (polygon) and JYOU_ANN (points). The mode picks the attribute
								// checker; sType is the geometry the file must have.
								if (CheckRosen(0, strFolder, "ROSN_LIN", sKei, strCity, (short)MapShape.ShapeFile.enumShape_Type.POLYLINE, sw, dLeft, dTop, dRight, dBottom) == 0) 
								{
									WriteLineLog(sw, "ｴﾗｰはありませんでした。");
								}
								if ((bCancel = IsCancel()) == true) 
								{
									break;
								}
								strInfo = String.Format("{0}の路線価矢印をチェック中...", strCity);
								lblInfo1.Text = strInfo;
								Application.DoEvents();	// 情報を表示させるための必須命令
								WriteLineLog(sw, "-路線価矢印-");
								if (CheckRosen(0, strFolder, "ROSN_SYM", sKei, strCity, (short)MapShape.ShapeFile.enumShape_Type.POINT, sw, dLeft, dTop, dRight, dBottom) == 0) 
								{
									WriteLineLog(sw, "ｴﾗｰはありませんでした。");
								}
								if ((bCancel = IsCancel()) == true) 
								{
									break;
								}
								strInfo = String.Format("{0}の路線価番号をチェック中...", strCity);
								lblInfo1.Text = strInfo;
								Application.DoEvents();	// 情報を表示させるための必須命令
								WriteLineLog(sw, "-路線価番号-");
								if (CheckRosen(0, strFolder, "ROSN_ANN", sKei, strCity, (short)MapShape.ShapeFile.enumShape_Type.POINT, sw, dLeft, dTop, dRight, dBottom) == 0) 
								{
									WriteLineLog(sw, "ｴﾗｰはありませんでした。");
								}
								if ((bCancel = IsCancel()) == true) 
								{
									break;
								}
								strInfo = String.Format("{0}の標準宅地をチェック中...", strCity);
								lblInfo1.Text = strInfo;
								Application.DoEvents();	// 情報を表示させるための必須命令
								WriteLineLog(sw, "-標準宅地シンボル-");
								// Mode 1 sends the attribute table to CheckHyojunDB, which is
								// keyed by HYOTK_N.
								if (CheckRosen(1, strFolder, "HYOJ_SYM", sKei, strCity, (short)MapShape.ShapeFile.enumShape_Type.POINT, sw, dLeft, dTop, dRight, dBottom) == 0) 
								{
									WriteLineLog(sw, "ｴﾗｰはありませんでした。");
								}
								if ((bCancel = IsCancel()) == true) 
								{
									break;
								}
								strInfo = String.Format("{0}の標準宅地番号をチェック中...", strCity);
								lblInfo1.Text = strInfo;
								Application.DoEvents();	// 情報を表示させるための必須命令
								WriteLineLog(sw, "-標準宅地番号-");
								if (CheckRosen(1, strFolder, "HYOJ_ANN", sKei, strCity, (short)MapShape.ShapeFile.enumShape_Type.POINT, sw, dLeft, dTop, dRight, dBottom) == 0) 
								{
									WriteLineLog(sw, "ｴﾗｰはありませんでした。");
								}
								if ((bCancel = IsCancel()) == true) 
								{
									break;
								}
								strInfo = String.Format("{0}の状況類似地域をチェック中...", strCity);
								lblInfo1.Text = strInfo;
								Application.DoEvents();	// 情報を表示させるための必須命令
								WriteLineLog(sw, "-状況類似地域-");
								// Mode 2 with POLYGON sends the table to CheckRuijiDB, which is
								// keyed by JKONO and also requires a YOUTO column.
								if (CheckRosen(2, strFolder, "JYOU_LIN", sKei, strCity, (short)MapShape.ShapeFile.enumShape_Type.POLYGON, sw, dLeft, dTop, dRight, dBottom) == 0) 
								{
									WriteLineLog(sw, "ｴﾗｰはありませんでした。");
								}
								if ((bCancel = IsCancel()) == true) 
								{
									break;
								}
								strInfo = String.Format("{0}の状況類似地域番号をチェック中...", strCity);
								lblInfo1.Text = strInfo;
								Application.DoEvents();	// 情報を表示させるための必須命令
								WriteLineLog(sw, "-状況類似地域番号-");
								if (CheckRosen(2, strFolder, "JYOU_ANN", sKei, strCity, (short)MapShape.ShapeFile.enumShape_Type.POINT, sw, dLeft, dTop, dRight, dBottom) == 0) 
								{
									WriteLineLog(sw, "ｴﾗｰはありませんでした。");
								}
							}
							else 
							{	// ﾛｸﾞﾌｧｲﾙ作ったり作らなかったり
								// Reset for each folder so the deletion decision depends only on
								// this folder. If all seven layers return 0, nothing was written
								// to the log and it is deleted below.
								nErr = 0;
								if ((bCancel = IsCancel()) == true) 
								{
									break;
								}
								strInfo = String.Format("{0}の路線価線をチェック中...", strCity);
								lblInfo1.Text = strInfo;
								Application.DoEvents();	// 情報を表示させるための必須命令
								// The sum counts log lines, both errors and repairs, not rows. A
								// folder where only repairs happened therefore keeps its log.
								nErr += CheckRosen(0, strFolder, "ROSN_LIN", sKei, strCity, (short)MapShape.ShapeFile.enumShape_Type.POLYLINE, sw, dLeft, dTop, dRight, dBottom);
								if ((bCancel = IsCancel()) == true) 
								{
									break;
								}
								strInfo = String.Format("{0}の路線価矢印をチェック中...", strCity);
								lblInfo1.Text = strInfo;
								Application.DoEvents();	// 情報を表示させるための必須命令
								nErr += CheckRosen(0, strFolder, "ROSN_SYM", sKei, strCity, (short)MapShape.ShapeFile.enumShape_Type.POINT, sw, dLeft, dTop, dRight, dBottom);
								if ((bCancel = IsCancel()) == true) 
								{
									break;
								}
								strInfo = String.Format("{0}の路線価番号をチェック中...", strCity);
								lblInfo1.Text = strInfo;
								Application.DoEvents();	// 情報を表示させるための必須命令
								nErr += CheckRosen(0, strFolder, "ROSN_ANN", sKei, strCity, (short)MapShape.ShapeFile.enumShape_Type.POINT, sw, dLeft, dTop, dRight, dBottom);
								if ((bCancel = IsCancel()) == true) 
								{
									break;
								}
								strInfo = String.Format("{0}の標準宅地をチェック中...", strCity);
								lblInfo1.Text = strInfo;
								Application.DoEvents();	// 情報を表示させるための必須命令
								nErr += CheckRosen(1, strFolder, "HYOJ_SYM", sKei, strCity, (short)MapShape.ShapeFile.enumShape_Type.POINT, sw, dLeft, dTop, dRight, dBottom);
								if ((bCancel = IsCancel()) == true) 
								{
									break;
								}
								strInfo = String.Format("{0}の標準宅地番号をチェック中...", strCity);
								lblInfo1.Text = strInfo;
								Application.DoEvents();	// 情報を表示させるための必須命令
								nErr += CheckRosen(1, strFolder, "HYOJ_ANN", sKei, strCity, (short)MapShape.ShapeFile.enumShape_Type.POINT, sw, dLeft, dTop, dRight, dBottom);
								if ((bCancel = IsCancel()) == true) 
								{
									break;
								}
								strInfo = String.Format("{0}の状況類似地域をチェック中...", strCity);
								lblInfo1.Text = strInfo;
								Application.DoEvents();	// 情報を表示させるための必須命令
								nErr += CheckRosen(2, strFolder, "JYOU_LIN", sKei, strCity, (short)MapShape.ShapeFile.enumShape_Type.POLYGON, sw, dLeft, dTop, dRight, dBottom);
								if ((bCancel = IsCancel()) == true) 
								{
									break;
								}
								strInfo = String.Format("{0}の状況類似地域番号をチェック中...", strCity);
								lblInfo1.Text = strInfo;
								Application.DoEvents();	// 情報を表示させるための必須命令
								nErr += CheckRosen(2, strFolder, "JYOU_ANN", sKei, strCity, (short)MapShape.ShapeFile.enumShape_Type.POINT, sw, dLeft, dTop, dRight, dBottom);
							}
							// Closed here on the normal path and set to null so the finally block
							// does not close them a second time.
							sw.Flush();
							sw.Close();
							sw = null;
							fs.Close();
							fs = null;
							if (bLogFile) 
							{
								if (nErr == 0) 
								{	// ｴﾗｰがありませんでしたの場合、その市のﾛｸﾞを消す
									File.Delete(strPath);
								}
							}
						}
					}
				}
			}
			catch (Exception)
			{
				// ｴﾗｰで抜けた場合もﾎﾞﾀﾝを戻す
				chkLogFile.Enabled = true;
				// Any exception from the loop lands here, for example a cast failure inside
				// IsConvert3 or a write failure in WriteLineLog. The controls are restored and the
				// exception is rethrown to btnStart_Click, which shows it; finally still closes
				// any open log.
				btnStart.Visible = true;
				btnClose.Visible = true;
				cmdCancel.Visible = false;
				m_bCancel = true;
				lblInfo1.Text = "";
				progressBar1.Value = 0;
				throw;
			}
			finally
			{
				// 中止やｴﾗｰで抜けた場合もﾛｸﾞﾌｧｲﾙを閉じる
				if (sw != null) 
				{
					sw.Close();
					sw = null;
				}
				if (fs != null) 
				{
					fs.Close();
					fs = null;
				}
			}

			// The OpenCity table is released only on paths that reach this point.
			dt.Dispose();

			// After a cancel, IsCancel has already restored the controls, so only the message is
			// shown. The normal end restores them itself after its message.
			if (bCancel) 
			{
				MessageBox.Show("中止しました。",
					APP_NAME, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			else 
			{
				MessageBox.Show("終了しました。",
					APP_NAME, MessageBoxButtons.OK, MessageBoxIcon.Information);
				chkLogFile.Enabled = true;
				btnStart.Visible = true;
				btnClose.Visible = true;
				cmdCancel.Visible = false;
				// Left true between runs; the next run clears it before its loop.
				m_bCancel = true;
			}
			lblInfo1.Text = "";
			progressBar1.Value = 0;
		}

		// 路線価等ﾃﾞｰﾀﾍﾞｰｽを参照して座標系、左上下右下を返す
		private bool IsConvert(DataTable dt, string strCityCode, out short sKei,
				out int nLeft, out int nTop, out int nRight, out int nBottom) 
		{
			// Finds the row of dt whose CODE equals strCityCode, with the code inserted unquoted
			// into the filter. Returns false with all outputs zero when no row matches. 座標系 must
			// unbox as Int16 and the four 登録範囲 values as Int32, or the casts throw. Each bound is
			// multiplied by 10, so 12345 becomes 123450.
			string	strQ;
			DataRow[] rows;

			nLeft = nTop = nRight = nBottom = 0;
			sKei = 0;

			strQ = String.Format("CODE={0}", strCityCode);
			// 座標系、各登録範囲を取得
			rows = dt.Select(strQ);
			if (rows.Length == 0) 
			{	// 対象市区町村コードが見つかりませんでした。
				return false;
			}
			sKei = (short)rows[0]["座標系"];
			// 登録範囲はm単位で入ってくる
			nLeft = (int)rows[0]["登録範囲LEFT"] * 10;
			nTop = (int)rows[0]["登録範囲TOP"] * 10;
			nRight = (int)rows[0]["登録範囲RIGHT"] * 10;
			nBottom = (int)rows[0]["登録範囲BOTTOM"] * 10;
			return true;
		}

		/// <summary>
		/// Does the same lookup as IsConvert, then turns the two stored corners into the doubles
		/// that IsBoundingBox compares against. Each scaled corner goes through convert.ConvertMap
		/// and then CMapCalc.XYtoHEIMEN with sKei. The outputs are widened by D_HANI_RANGE on every
		/// side. Returns false only when the code is not in dt.
		/// </summary>
		private bool IsConvert2(DataTable dt, string strCityCode, out short sKei,
				out double dLeft, out double dTop, out double dRight, out double dBottom) 
		{
			string strQ;
			DataRow[] rows;
			int x1 = 0, y1 = 0, x2 = 0, y2 = 0;
			int nLeft, nTop;
			CMapConvert convert = new CMapConvert();

			dLeft = dTop = dRight = dBottom = 0;
			sKei = 0;

			strQ = String.Format("CODE={0}", strCityCode);
			// 座標系、各登録範囲を取得
			rows = dt.Select(strQ);
			if (rows.Length == 0) 
			{	// 対象市区町村コードが見つかりませんでした。
				return false;
			}
			sKei = (short)rows[0]["座標系"];
			// 登録範囲はm単位で入ってくる
			nLeft = (int)rows[0]["登録範囲LEFT"] * 10;
			nTop = (int)rows[0]["登録範囲TOP"] * 10;
			convert.ConvertMap(nLeft, nTop, ref x1, ref y1);
			nLeft = (int)rows[0]["登録範囲RIGHT"] * 10;
			nTop = (int)rows[0]["登録範囲BOTTOM"] * 10;
			convert.ConvertMap(nLeft, nTop, ref x2, ref y2);

			// The converted y values are crossed between the two calls. IsBoundingBox needs dTop
			// below the file's Ymin and dBottom above its Ymax, so this pairing decides which
			// converted y becomes which limit.
			CMapCalc.XYtoHEIMEN(x1, y2, sKei, ref dLeft, ref dTop);
			CMapCalc.XYtoHEIMEN(x2, y1, sKei, ref dRight, ref dBottom);
			// Widening example: dLeft 20000 and dRight 26000 become 19000 and 27000.
			dLeft = dLeft - D_HANI_RANGE;
			dTop = dTop - D_HANI_RANGE;
			dRight = dRight + D_HANI_RANGE;
			dBottom = dBottom + D_HANI_RANGE;

			return true;
		}
		// mapping.mdbの方が画面表示される範囲が広いのでこちらを採用
		private bool IsConvert3(string strCityCode, out short sKei,
				out double dLeft, out double dTop, out double dRight, out double dBottom) 
		{
			// Gets sKei and the bounds from RsnK.mdb itself rather than from a passed table.
			// AttMdb lists install identities, and each names a table MAP_VIEW<Identity>. Tables
			// are searched by descending identity, and the first table with a row whose CODE, or
			// else 統廃合CODE, equals the code wins. Returns false when the database will not open, a
			// query fails, or no table has the code.
			string strPath;
			string strQ;
			OleDbConnection connNew = null;
			OleDbDataAdapter adapNew = null;
			DataTable dt1 = null;
			DataTable dt2 = null;
			DataRow[] rows;
			int x1 = 0, y1 = 0, x2 = 0, y2 = 0;
			int nLeft, nTop;
			CMapConvert convert = new CMapConvert();
			bool bRet = false;

			dLeft = dTop = dRight = dBottom = 0;
			sKei = 0;

			// Data source is m_strBasePath plus \RsnK.mdb, the same file OpenCity opens.
			strPath = String.Format("{0}{1}\\RsnK.mdb", MDB_PROVIDER, m_strBasePath);
			connNew = new OleDbConnection();
			connNew.ConnectionString = strPath;

			try 
			{
				connNew.Open();
			}
			catch (OleDbException) 
			{	// データベースのファイル名が間違っていた場合
				
				// Shows its own message and returns false. CheckStart then logs "map registration
				// not found" for this folder and goes on, so the message can appear once per code
				// folder.
				MessageBox.Show("選択されたドライブにはファイル「RsnK.mdb」が存在しません。",
					APP_NAME, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return bRet;
			}
			// Installで新しい順に検索する
			strQ = "SELECT Identity FROM AttMdb ORDER BY Identity DESC";
			// Identity values are cast to string when building table names, so the column must
			// hold text. A non-text value throws InvalidCastException; it is not caught here and
			// reaches CheckStart's catch, ending the run.
			dt1 = new DataTable();
			adapNew = new OleDbDataAdapter();
			adapNew.SelectCommand = connNew.CreateCommand();
			adapNew.SelectCommand.CommandText = strQ;
			try 
			{
				adapNew.Fill(dt1);
			}
			catch (Exception) 
			{
				adapNew.Dispose();
				connNew.Close();
				return bRet;
			}

			for (int idx1=0; idx1<dt1.Rows.Count; idx1++) 
			{
				// Table name built from the identity text. For example, identity "05" queries
				// MAP_VIEW05.
				strQ = "SELECT * FROM MAP_VIEW" + (string)dt1.Rows[idx1][0];
				dt2 = new DataTable();
				adapNew = new OleDbDataAdapter();
				adapNew.SelectCommand = connNew.CreateCommand();
				adapNew.SelectCommand.CommandText = strQ;
				try 
				{
					adapNew.Fill(dt2);
				}
				catch (Exception) 
				{
					adapNew.Dispose();
					connNew.Close();
					return bRet;
				}
				adapNew.Dispose();
				// 市区町村コードを検索する
				strQ = String.Format("CODE={0}", strCityCode);
				// The code goes in unquoted, for example CODE=13101, and the first matching row is
				// used.
				rows = dt2.Select(strQ);
				if (rows.Length == 0) 
				{	// 統合された市町村も走ってみる
					// A folder code found only in 統廃合CODE takes the bounds and coordinate system
					// of the row that lists it there.
					strQ = String.Format("統廃合CODE={0}", strCityCode);
					rows = dt2.Select(strQ);
					if (rows.Length == 0) 
					{	// 次のＩｄｅｎｔｉｔｙへ
						dt2.Dispose();
						continue;
					}
				}
				// 座標系、各登録範囲を取得
				sKei = (short)rows[0]["座標系"];
				// 登録範囲はm単位で入ってくる
				nLeft = (int)rows[0]["登録範囲LEFT"] * 10;
				nTop = (int)rows[0]["登録範囲TOP"] * 10;
				convert.ConvertMap(nLeft, nTop, ref x1, ref y1);
				nLeft = (int)rows[0]["登録範囲RIGHT"] * 10;
				nTop = (int)rows[0]["登録範囲BOTTOM"] * 10;
				convert.ConvertMap(nLeft, nTop, ref x2, ref y2);

				CMapCalc.XYtoHEIMEN(x1, y2, sKei, ref dLeft, ref dTop);
				CMapCalc.XYtoHEIMEN(x2, y1, sKei, ref dRight, ref dBottom);
				dLeft = dLeft - D_HANI_RANGE;
				dTop = dTop - D_HANI_RANGE;
				dRight = dRight + D_HANI_RANGE;
				dBottom = dBottom + D_HANI_RANGE;

				// Stops at the first table that has the code, so older identities are never
				// consulted once a newer one matches.
				bRet = true;
				// ループを抜ける
				break;
			}
			// Reached on success and on the not-found path. The failure paths above close the
			// connection themselves before returning.
			dt1.Dispose();
			connNew.Close();
			connNew.Dispose();
			return bRet;
		}

		// 市区町村ＣＤ登録情報を配列変数に読み込む
		private DataTable OpenCity() 
		{
			// Opens RsnK.mdb and loads all of MAP_INSTALL into a DataTable. Returns null when the
			// open fails (after a message) or the fill fails. The connection is closed before
			// returning, so the table is a disconnected copy that the caller disposes.
			string	strPath;
			string	strQ;
			OleDbConnection connNew = null;
			OleDbDataAdapter adapNew = null;
			DataTable			dt = null;

			strPath = String.Format("{0}{1}\\RsnK.mdb", MDB_PROVIDER, m_strBasePath);
			connNew = new OleDbConnection();
			connNew.ConnectionString = strPath;

			try {
				connNew.Open();
			}
			catch (OleDbException)
			{	// データベースのファイル名が間違っていた場合
				
				MessageBox.Show("選択されたドライブにはファイル「RosenH12.mdb」が存在しません。",
					APP_NAME, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return null;
			}
			strQ = "SELECT * FROM MAP_INSTALL";
			dt = new DataTable();
			adapNew = new OleDbDataAdapter();
			adapNew.SelectCommand = connNew.CreateCommand();
			adapNew.SelectCommand.CommandText = strQ;
			try {
				adapNew.Fill(dt);
			}
			catch (Exception) 
			{
				adapNew.Dispose();
				connNew.Close();
				return null;
			}
			adapNew.Dispose();
			connNew.Close();

			// The table is returned with no row or column checks; an empty MAP_INSTALL still
			// counts as success.
			return dt;
		}

		// 引数に与えられた文字列が数値かどうか判定する
		private bool IsNumeric(string strValue, bool bDecimal)
		{
			bool		bRet = true;

			// An empty string is never numeric. With bDecimal true, '.' is also allowed anywhere and
			// any number of times, so "1.2.3" passes.
			if (strValue.Length == 0) 
			{
				return false;
			}
			// Char.IsNumber accepts any Unicode numeric character, so full-width "１２３４５" returns
			// true. Signs such as '-' and spaces return false. Callers that convert the value
			// afterwards must still handle a parse failure.
			foreach (char ch in strValue.ToCharArray()) 
			{
				if (Char.IsNumber(ch) == false) 
				{
					if (bDecimal) 
					{
						if (ch != '.') 
						{
							bRet = false;
							break;
						}
					}
					else 
					{
						bRet = false;
						break;
					}
				}
			}
			return bRet;
		}

		/// <summary>
		/// Checks one layer in one folder and returns the number of log lines it wrote. The steps
		/// are: missing files, shape open, attribute open, extent, geometry type, shape/row count,
		/// then the mode's attribute checker. Most failures return early, so a layer that fails an
		/// early step is never attribute-checked.
		/// </summary>
		private int CheckRosen(int nMode, string strFolder, string strName, short sKei,
			string strCode, short sType, StreamWriter sw,
			double dLeft, double dTop, double dRight, double dBottom) 
		{
			string	strPath;
			string	strName2;
			bool	bNotFound = false;
			AmShape amShape = null;
			DataTable dt = null;
			int		nErr = 0;
			CdBase	dbUtil = new CdBase();

			// Read once per layer. The checkbox can still be toggled during a run, because the UI
			// is pumped between layers.
			bool bRepair = chkRepair.Checked;
			bool bUpdate = false;

			// SHPファイルが存在するか
			strPath = String.Format("{0}\\{1}.SHP", strFolder, strName);
			// All three files are tested before returning, so one layer can add up to 3. With only
			// .SHP present, the result is 2.
			if (!File.Exists(strPath)) 
			{
				bNotFound = true;
				WriteLineLog(sw, String.Format("{0}.SHPファイルが存在しません。", strName));
				nErr++;
			}
			// SHXファイルが存在するか
			strPath = String.Format("{0}\\{1}.SHX", strFolder, strName);
			if (!File.Exists(strPath)) {
				bNotFound = true;
				WriteLineLog(sw, String.Format("{0}.SHXファイルが存在しません。", strName));
				nErr++;
			}
			// DBFファイルが存在するか
			strPath = String.Format("{0}\\{1}.DBF", strFolder, strName);
			if (!File.Exists(strPath)) {
				bNotFound = true;
				WriteLineLog(sw, String.Format("{0}.DBFファイルが存在しません。", strName));
				nErr++;
			}
			// 見つからため処理中止
			if (bNotFound) {
				return nErr;
			}

			strName2 = String.Format("{0}.SHP", strName);
			// AmShape is the using-alias for MapShape.ShapeFile; it is opened from the full .SHP
			// path.
			amShape = new AmShape();
			// SHPファイルをオープン
			try {
				amShape.OpenShapeFile(String.Format("{0}\\{1}", strFolder, strName2));
			}
			catch (Exception) {
				WriteLineLog(sw, String.Format("{0}ファイルをオープンできません。", strName2));
				nErr++;
				return nErr;
			}

			try 
			{
				// DBFファイルをオープン
				strPath = String.Format("{0}\\{1}.DBF", strFolder, strName);
				// The attribute table comes from dbUtil. The same dbUtil instance writes it back
				// at the end when the checker changed rows, so it must live for the whole call.
				dt = dbUtil.OpenDatabase(strPath);
			}
			catch (Exception) 
			{
				WriteLineLog(sw, String.Format("{0}ファイルの属性を取得できません。", strName2));
				nErr++;
				return nErr;
			}

			// 図形が市町村領域に収まっているか
			if (amShape.ShapeType != MapShape.ShapeFile.enumShape_Type.None) 
			{
				// The extent test is skipped for files whose type is None. IsBoundingBox reads the
				// .SHP header itself, separately from amShape.
				strPath = String.Format("{0}\\{1}.SHP", strFolder, strName);
				if (!IsBoundingBox(strPath, sKei, dLeft, dTop, dRight, dBottom)) {
					// Uses the two-part form of WriteLineLog, which joins the file name and
					// message with no separator.
					WriteLineLog(sw, strName2, "ファイルは市町村領域に収まっていません。");
					nErr++;
				}

			}

			// 図形の型は正しいか
			switch (sType) 
			{
			// A file of type None passes the type test but returns right after it, so empty layers
			// get neither a count nor an attribute check. An sType outside the three cases skips
			// both the type and count tests.
			case (short)MapShape.ShapeFile.enumShape_Type.POINT:
				if (amShape.ShapeType != MapShape.ShapeFile.enumShape_Type.POINT && amShape.ShapeType != MapShape.ShapeFile.enumShape_Type.None) 
				{
					WriteLineLog(sw, String.Format("{0}ファイルはシェープの種類がポイントではありません。", strName2));
					nErr++;
					return nErr;
				}
				if (amShape.ShapeType == MapShape.ShapeFile.enumShape_Type.None) 
				{
					return nErr;
				}
				// 図形と属性数は一致しているか
				if (amShape.ShapePoints.ShapePointsData.Count != dt.Rows.Count) 
				{
					// Shapes and rows must match one to one. For example, 120 points against 119
					// DBF rows is one error and ends the layer.
					WriteLineLog(sw, String.Format("{0}ファイルは図形と属性のレコード数が一致しません。", strName2));
					nErr++;
					return nErr;
				}
				break;

			case (short)MapShape.ShapeFile.enumShape_Type.POLYLINE:
				if (amShape.ShapeType != MapShape.ShapeFile.enumShape_Type.POLYLINE && amShape.ShapeType != MapShape.ShapeFile.enumShape_Type.None) 
				{
					WriteLineLog(sw, String.Format("{0}ファイルはシェープの種類がポリラインではありません。", strName2));
					nErr++;
					return nErr;
				}
				if (amShape.ShapeType == MapShape.ShapeFile.enumShape_Type.None) 
				{
					return nErr;
				}
				// 図形と属性数は一致しているか
				if (amShape.ShapePolyLines.ShapePolyLinesData.Count != dt.Rows.Count) 
				{
					WriteLineLog(sw, String.Format("{0}ファイルは図形と属性のレコード数が一致しません。", strName2));
					nErr++;
					return nErr;
				}
				break;

			case (short)MapShape.ShapeFile.enumShape_Type.POLYGON:
				if (amShape.ShapeType != MapShape.ShapeFile.enumShape_Type.POLYGON && amShape.ShapeType != MapShape.ShapeFile.enumShape_Type.None) 
				{
					WriteLineLog(sw, String.Format("{0}ファイルはシェープの種類がポリゴンではありません。", strName2));
					nErr++;
					return nErr;
				}
				if (amShape.ShapeType == MapShape.ShapeFile.enumShape_Type.None) 
				{
					return nErr;
				}
				// 図形と属性数は一致しているか
				if (amShape.ShapePolygones.PolygonsData.Count != dt.Rows.Count) 
				{
					WriteLineLog(sw, String.Format("{0}ファイルは図形と属性のレコード数が一致しません。", strName2));
					nErr++;
					return nErr;
				}
				break;
			}

			// 属性のﾁｪｯｸ
			strName2 = String.Format("{0}.DBF", strName);
			// Modes 0, 1 and 2 pick the route-value, standard-lot and similar-area checkers. Any
			// other value skips the attribute checks.
			switch (nMode) {
			case 0:
				nErr += CheckRosenDB(dt, strName2, sw, bRepair, out bUpdate);
				break;
			case 1:
				nErr += CheckHyojunDB(dt, strName2, sw, bRepair, out bUpdate);
				break;
			case 2:
				nErr += CheckRuijiDB(dt, strName2, sw, bRepair, out bUpdate);
				break;
			}

			// ここに2008.8.11付けで自動修正機能添付に伴う追加処理
			if (bRepair && bUpdate) 
			{	// 自動修正してあった場合
				// Written back only when the checkbox was on and the checker changed at least one
				// row. These checkers change dt only when bRepair is true.
				strPath = String.Format("{0}\\{1}.DBF", strFolder, strName);
				dbUtil.WriteDatabase(strPath);
			}

			return nErr;
		}
		
		// 路線価線線ﾁｪｯｸ
		private void CheckRosenLine(string strFolder, string strCode, string strLogFile,
			int nLeft, int nTop, int nRight, int nBottom) 
		{
			// Stand-alone ROSN_LIN check that appends to strLogFile itself. It tests the three
			// files, opens the shape, takes the attributes from amShape.ShapeDb rather than a
			// CdBase, checks polyline type and row count, and runs CheckRosenDB without repair.
			// Every exit closes both streams. It returns nothing, so results reach only the log.
			string	strPath;
			string	strName;
			FileStream fs = null;
			StreamWriter sw = null;
			bool	bNotFound = false;
			AmShape amShape = null;
			DataTable dt = null;
		
			// Append creates the file if missing and keeps earlier content, so several of these
			// checks can share one log file.
			fs = new FileStream(strLogFile, FileMode.Append,
				FileAccess.Write, FileShare.Read);
			Encoding enc = Encoding.GetEncoding("Shift_JIS");
			sw = new StreamWriter(fs, enc);
			sw.AutoFlush = true; // 処理を止めた時にﾛｸﾞファイルの途中ﾃﾞｰﾀが消えない様にする

			WriteLineLog(sw, "-路線価線-");

			// SHPファイルが存在するか
			strPath = String.Format("{0}\\ROSN_LIN.SHP", strFolder);
			if (!File.Exists(strPath)) 
			{
				bNotFound = true;
				WriteLineLog(sw, "ROSN_LIN.SHPファイルが存在しません。");
			}
			// SHXファイルが存在するか
			strPath = String.Format("{0}\\ROSN_LIN.SHX", strFolder);
			if (!File.Exists(strPath)) 
			{
				bNotFound = true;
				WriteLineLog(sw, "ROSN_LIN.SHXファイルが存在しません。");
			}
			// DBFファイルが存在するか
			strPath = String.Format("{0}\\ROSN_LIN.DBF", strFolder);
			if (!File.Exists(strPath)) 
			{
				bNotFound = true;
				WriteLineLog(sw, "ROSN_LIN.DBFファイルが存在しません。");
			}
			// 見つからため処理中止
			if (bNotFound) 
			{
				sw.Flush();
				sw.Close();
				sw = null;
				fs.Close();
				fs = null;
				return;
			}

			strName = "ROSN_LIN.SHP";
			strPath = String.Format("{0}\\ROSN_LIN.SHP", strFolder);
			amShape = new AmShape();
			// SHPファイルをオープン
			try 
			{
				amShape.OpenShapeFile(strPath);
			}
			catch (Exception) 
			{
				WriteLineLog(sw, "{0}ファイルをオープンできません。", strName);
				sw.Flush();
				sw.Close();
				sw = null;
				fs.Close();
				fs = null;
				return;
			}
		
			// Unlike CheckRosen, no table is written back here, because CheckRosenDB is called in
			// its no-repair form.
			try 
			{
				// DBFファイルをオープン
				dt = amShape.ShapeDb;
			}
			catch (Exception) 
			{
				WriteLineLog(sw, "{0}ファイルの属性を取得できません。", strName);
				sw.Flush();
				sw.Close();
				sw = null;
				fs.Close();
				fs = null;
				return;	
			}

			// 図形の型は正しいか
			if (amShape.ShapeType != MapShape.ShapeFile.enumShape_Type.POLYLINE && amShape.ShapeType != MapShape.ShapeFile.enumShape_Type.None) 
			{
				WriteLineLog(sw, "{0}ファイルはシェープの種類がポリラインではありません。", strName);
				sw.Flush();
				sw.Close();
				sw = null;
				fs.Close();
				fs = null;
				return;
			}

			// 図形と属性数は一致しているか
			if (amShape.ShapePolyLines.ShapePolyLinesData.Count != dt.Rows.Count) 
			{
				WriteLineLog(sw, "{0}ファイルは図形と属性のレコード数が一致しません。", strName);
				sw.Flush();
				sw.Close();
				sw = null;
				fs.Close();
				fs = null;
				return;
			}
			// 自動修正なしでチェックする
			CheckRosenDB(dt, strName, sw);
			// ﾛｸﾞﾌｧｲﾙを閉じる
			sw.Flush();
			sw.Close();
			sw = null;
			fs.Close();
			fs = null;
			return;
		}

        // 路線価矢印ﾁｪｯｸ
		private void CheckRosenSymbol(string strFolder, string strCode, string strLogFile,
			int nLeft, int nTop, int nRight, int nBottom) 
		{
			// Same steps as CheckRosenLine, applied to the ROSN_SYM files with their own header
			// line.
			string	strPath;
			string	strName;
			FileStream fs = null;
			StreamWriter sw = null;
			bool	bNotFound = false;
			AmShape amShape = null;
			DataTable dt = null;
		
			fs = new FileStream(strLogFile, FileMode.Append,
				FileAccess.Write, FileShare.Read);
			Encoding enc = Encoding.GetEncoding("Shift_JIS");
			sw = new StreamWriter(fs, enc);
			sw.AutoFlush = true; // 処理を止めた時にﾛｸﾞファイルの途中ﾃﾞｰﾀが消えない様にする

			WriteLineLog(sw, "-路線価線矢印-");

			// SHPファイルが存在するか
			strPath = String.Format("{0}\\ROSN_SYM.SHP", strFolder);
			if (!File.Exists(strPath)) 
			{
				bNotFound = true;
				WriteLineLog(sw, "ROSN_SYM.SHPファイルが存在しません。");
			}
			// SHXファイルが存在するか
			strPath = String.Format("{0}\\ROSN_SYM.SHX", strFolder);
			if (!File.Exists(strPath)) 
			{
				bNotFound = true;
				WriteLineLog(sw, "ROSN_SYM.SHXファイルが存在しません。");
			}
			// DBFファイルが存在するか
			strPath = String.Format("{0}\\ROSN_SYM.DBF", strFolder);
			if (!File.Exists(strPath)) 
			{
				bNotFound = true;
				WriteLineLog(sw, "ROSN_SYM.DBFファイルが存在しません。");
			}
			// 見つからなため処理中止
			if (bNotFound) 
			{
				sw.Flush();
				sw.Close();
				sw = null;
				fs.Close();
				fs = null;
				return;
			}

			strName = "ROSN_SYM.SHP";
			strPath = String.Format("{0}\\ROSN_SYM.SHP", strFolder);
			amShape = new AmShape();
			// SHPファイルをオープン
			try 
			{
				amShape.OpenShapeFile(strPath);
			}
			catch (Exception) 
			{
				WriteLineLog(sw, "{0}ファイルをオープンできません。", strName);
				sw.Flush();
				sw.Close();
				sw = null;
				fs.Close();
				fs = null;
				return;
			}
		
			try 
			{
				// DBFファイルをオープン
				dt = amShape.ShapeDb;
			}
			catch (Exception) 
			{
				WriteLineLog(sw, "{0}ファイルの属性を取得できません。", strName);
				sw.Flush();
				sw.Close();
				sw = null;
				fs.Close();
				fs = null;
				return;	
			}

			// 図形の型は正しいか
			if (amShape.ShapeType != MapShape.ShapeFile.enumShape_Type.POLYLINE && amShape.ShapeType != MapShape.ShapeFile.enumShape_Type.None) 
			{
				WriteLineLog(sw, "{0}ファイルはシェープの種類がポイントではありません。", strName);
				sw.Flush();
				sw.Close();
				sw = null;
				fs.Close();
				fs = null;
				return;
			}

			// 図形と属性数は一致しているか
			if (amShape.ShapePolyLines.ShapePolyLinesData.Count != dt.Rows.Count) 
			{
				WriteLineLog(sw, "{0}ファイルは図形と属性のレコード数が一致しません。", strName);
				sw.Flush();
				sw.Close();
				sw = null;
				fs.Close();
				fs = null;
				return;
			}
			CheckRosenDB(dt, strName, sw);
			// ﾛｸﾞﾌｧｲﾙを閉じる
			sw.Flush();
			sw.Close();
			sw = null;
			fs.Close();
			fs = null;
			return;
		}

        // 路線価番号ﾁｪｯｸ
		private void CheckRosenText(string strFolder, string strCode, string strLogFile,
			int nLeft, int nTop, int nRight, int nBottom) 
		{
			// Same steps as CheckRosenLine, applied to the ROSN_ANN files.
			string	strPath;
			string	strName;
			FileStream fs = null;
			StreamWriter sw = null;
			bool	bNotFound = false;
			AmShape amShape = null;
			DataTable dt = null;
		
			fs = new FileStream(strLogFile, FileMode.Append,
				FileAccess.Write, FileShare.Read);
			Encoding enc = Encoding.GetEncoding("Shift_JIS");
			sw = new StreamWriter(fs, enc);
			sw.AutoFlush = true; // 処理を止めた時にﾛｸﾞファイルの途中ﾃﾞｰﾀが消えない様にする

			WriteLineLog(sw, "-路線価線矢印-");

			// SHPファイルが存在するか
			strPath = String.Format("{0}\\ROSN_ANN.SHP", strFolder);
			if (!File.Exists(strPath)) 
			{
				bNotFound = true;
				WriteLineLog(sw, "ROSN_ANN.SHPファイルが存在しません。");
			}
			// SHXファイルが存在するか
			strPath = String.Format("{0}\\ROSN_ANN.SHX", strFolder);
			if (!File.Exists(strPath)) 
			{
				bNotFound = true;
				WriteLineLog(sw, "ROSN_ANN.SHXファイルが存在しません。");
			}
			// DBFファイルが存在するか
			strPath = String.Format("{0}\\ROSN_ANN.DBF", strFolder);
			if (!File.Exists(strPath)) 
			{
				bNotFound = true;
				WriteLineLog(sw, "ROSN_ANN.DBFファイルが存在しません。");
			}
			// 見つからなため処理中止
			if (bNotFound) 
			{
				sw.Flush();
				sw.Close();
				sw = null;
				fs.Close();
				fs = null;
				return;
			}

			strName = "ROSN_ANN.SHP";
			strPath = String.Format("{0}\\ROSN_ANN.SHP", strFolder);
			amShape = new AmShape();
			// SHPファイルをオープン
			try 
			{
				amShape.OpenShapeFile(strPath);
			}
			catch (Exception) 
			{
				WriteLineLog(sw, "{0}ファイルをオープンできません。", strName);
				sw.Flush();
				sw.Close();
				sw = null;
				fs.Close();
				fs = null;
				return;
			}
		
			try 
			{
				// DBFファイルをオープン
				dt = amShape.ShapeDb;
			}
			catch (Exception) 
			{
				WriteLineLog(sw, "{0}ファイルの属性を取得できません。", strName);
				sw.Flush();
				sw.Close();
				sw = null;
				fs.Close();
				fs = null;
				return;	
			}

			// 図形の型は正しいか
			if (amShape.ShapeType != MapShape.ShapeFile.enumShape_Type.POLYLINE && amShape.ShapeType != MapShape.ShapeFile.enumShape_Type.None) 
			{
				WriteLineLog(sw, "{0}ファイルはシェープの種類がポリラインではありません。", strName);
				sw.Flush();
				sw.Close();
				sw = null;
				fs.Close();
				fs = null;
				return;
			}

			// 図形と属性数は一致しているか
			if (amShape.ShapePolyLines.ShapePolyLinesData.Count != dt.Rows.Count) 
			{
				WriteLineLog(sw, "{0}ファイルは図形と属性のレコード数が一致しません。", strName);
				sw.Flush();
				sw.Close();
				sw = null;
				fs.Close();
				fs = null;
				return;
			}
			CheckRosenDB(dt, strName, sw);
			// ﾛｸﾞﾌｧｲﾙを閉じる
			sw.Flush();
			sw.Close();
			sw = null;
			fs.Close();
			fs = null;
			return;
		}

		// 路線価ﾃﾞｰﾀﾍﾞｰｽﾁｪｯｸ
		private int CheckRosenDB(DataTable dt, string strFile, StreamWriter sw) 
		{
			// No-repair form. bRepair is passed as false and then reused as the out target, so the
			// update flag is discarded; with repair off the table is never changed anyway.
			bool	bRepair = false;
			return CheckRosenDB(dt, strFile, sw, bRepair, out bRepair);
		}

		// 路線価ﾃﾞｰﾀﾍﾞｰｽﾁｪｯｸ(自動修正ﾊﾞｰｼﾞｮﾝ)
		private int CheckRosenDB(DataTable dt, string strFile, StreamWriter sw, bool bRepair, out bool bUpdate) 
		{
			// Validates a route-value attribute table row by row and writes one log line per
			// problem, returning the line count. The ROSEN_N column must exist, matched by
			// upper-casing column names; otherwise the whole table gives one error. Other fields
			// are checked only when their column exists. With bRepair, ANG, POINT, GAIRO_F and
			// YOUTO are overwritten and bUpdate is set; ROSEN_K and the JITEN fields are only
			// reported.
			bool	bColumn = false;
			string	strColumn;
			int		idx;
			string	strEdit;
			int		nValue;
			int		nErr = 0;

			double dValue;
			string strField = null;
			bool bError = false;

			bUpdate = false;

			//ROSN(路線価線)マッピングジョブのチェック(属性項目「路線価番号」)
			bColumn = false;
			strColumn = "ROSEN_N";
			foreach (DataColumn column in dt.Columns) 
			{
				if (column.ColumnName.ToUpper() == strColumn) 
				{
					bColumn = true;
					break;
				}
			}
			if (!bColumn) 
			{
				WriteLineLog(sw, String.Format("{0}ファイルに{1}フィールドがありません。この項目は必須項目です。", strFile, strColumn));
				nErr++;
				return nErr;
			}
			for (idx = 0; idx < dt.Rows.Count; idx++) 
			{
				string strTmp;
				try 
				{
					// A DBNull or non-string key makes the cast throw, which is reported as 不正
					// rather than empty. Either way, the rest of that row is skipped.
					strTmp = (string)dt.Rows[idx][strColumn];
					if (strTmp.Length == 0)
					{
						strEdit = String.Format("{0}", idx + 1);
						WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が入っていません。", strFile, strEdit, strColumn));
						nErr++;
						continue; // 次のデータへ
					}
				}
				catch (Exception) 
				{
					strEdit = String.Format("{0}", idx + 1);
					WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が不正です。", strFile, strEdit, strColumn));
					nErr++;
					continue; // 次のデータへ
				}

				//データ項目「ROSN_S：文字の回転角度」
				if (strFile.ToUpper() == "ROSN_SYM.DBF" || strFile.ToUpper() == "ROSN_ANN.DBF") 
				{
					// ANG is checked only for the SYM and ANN tables, matched on strFile
					// upper-cased, so callers must pass the .DBF name. Null or empty is accepted.
					// Otherwise it must parse as a double in [0, 360): "359.9" passes, while
					// "360", "-1" and "abc" fail.
					strField = "ANG";
					strTmp = "";
					if (dt.Columns.Contains(strField))
					{
						if (!dt.Rows[idx].IsNull(strField))
						{
							strTmp = dt.Rows[idx][strField].ToString();
						}
						bError = false;
						if (!String.IsNullOrEmpty(strTmp))
						{
							if (Double.TryParse(strTmp, out dValue))
							{
								if (!(dValue >= 0 && dValue < 360)) bError = true;
							}
							else
							{
								bError = true;
							}
						}
						if (bError)
						{
							if (bRepair)
							{
								// A repair writes 0 and still counts as a line, so a repaired
								// table keeps the return value above zero.
								dt.Rows[idx][strField] = 0;
								WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値を修正しました。({3}⇒0)", strFile, (idx + 1).ToString(), strField, strTmp));
								nErr++;
								bUpdate = true; // 自動修正した時にはＤＢを閉じる前に上書きセーブが必要
							}
							else
							{
								WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が0以上360未満の数値ではありません。", strFile, (idx + 1).ToString(), strField));
								nErr++;
							}
						}
					}
				}
				//データ項目「POINT:文字の基準位置」
				if (strFile.ToUpper() == "ROSN_ANN.DBF")
				{
					// POINT is checked only for the ANN table. Empty is accepted; otherwise it
					// must be an integer from 1 to 9. "0", "10" and "5.0" fail, the last because
					// int.TryParse rejects a decimal point. Repair writes 5.
					strField = "POINT";
					strTmp = "";
					if (dt.Columns.Contains(strField))
					{
						if (!dt.Rows[idx].IsNull(strField))
						{
							strTmp = dt.Rows[idx][strField].ToString();
						}
						bError = false;
						if (!String.IsNullOrEmpty(strTmp))
						{
							if (int.TryParse(strTmp, out nValue))
							{
								if (nValue < 1 || nValue > 9) bError = true;
							}
							else
							{
								bError = true;
							}
						}
						if (bError)
						{
							if (bRepair)
							{
								dt.Rows[idx][strField] = 5;
								WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値を修正しました。({3}⇒5)", strFile, (idx + 1).ToString(), strField, strTmp));
								nErr++;
								bUpdate = true; // 自動修正した時にはＤＢを閉じる前に上書きセーブが必要
							}
							else
							{
								WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が1～9の数値ではありません。", strFile, (idx + 1).ToString(), strField));
								nErr++;
							}
						}
					}
				}

				//データ項目「ROSEN_K:価格(1000倍値)」
				strField = "ROSEN_K";
				// ROSEN_K is required when the column exists: null or empty is an error. Otherwise
				// it must be an integer above zero, so "0", "-5" and "1.5" fail. It is never
				// repaired.
				strTmp = null;
				if (dt.Columns.Contains(strField))
				{
					if (!dt.Rows[idx].IsNull(strField))
					{
						strTmp = dt.Rows[idx][strField].ToString();
					}
					if (String.IsNullOrEmpty(strTmp))
					{
						WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が入っていません。", strFile, (idx + 1).ToString(), strField));
						nErr++;
					}
					else
					{
						bError = false;
						if (int.TryParse(strTmp, out nValue))
						{
							if (nValue <= 0) bError = true;
						}
						else
						{
							bError = true;
						}
						if (bError)
						{
							WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が0より大きい数値ではありません。", strFile, (idx + 1).ToString(), strField));
							nErr++;
						}
					}
				}
				//データ項目「GAIRO_F:主要な街路フラグ」
				strField = "GAIRO_F";
				// GAIRO_F is required and must be 1 or 2. Repair blanks it to an empty string
				// rather than choosing a value.
				strTmp = null;
				if (dt.Columns.Contains(strField))
				{
					if (!dt.Rows[idx].IsNull(strField))
					{
						strTmp = dt.Rows[idx][strField].ToString();
					}
					if (String.IsNullOrEmpty(strTmp))
					{
						WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が入っていません。", strFile, (idx + 1).ToString(), strField));
						nErr++;
					}
					else
					{
						bError = false;
						if (int.TryParse(strTmp, out nValue))
						{
							if (nValue < 1 || nValue > 2) bError = true;
						}
						else
						{
							bError = true;
						}
						if (bError)
						{
							if (bRepair)
							{
								dt.Rows[idx][strField] = "";
								WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値を修正しました。({3}⇒)", strFile, (idx + 1).ToString(), strField, strTmp));
								nErr++;
								bUpdate = true; // 自動修正した時にはＤＢを閉じる前に上書きセーブが必要
							}
							else
							{
								WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が1～2の数値ではありません。", strFile, (idx + 1).ToString(), strField));
								nErr++;
							}
						}
					}
				}
				//データ項目「YOUTO:用途地区」
				strField = "YOUTO";
				// YOUTO is required and must be an integer from 400 to 419 inclusive, so "399" and
				// "420" fail. Repair blanks it.
				strTmp = null;
				if (dt.Columns.Contains(strField))
				{
					if (!dt.Rows[idx].IsNull(strField))
					{
						strTmp = dt.Rows[idx][strField].ToString();
					}
					if (String.IsNullOrEmpty(strTmp))
					{
						WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が入っていません。", strFile, (idx + 1).ToString(), strField));
						nErr++;
					}
					else
					{
						bError = false;
						if (int.TryParse(strTmp, out nValue))
						{
							if (nValue < 400 || nValue > 419) bError = true;
						}
						else
						{
							bError = true;
						}
						if (bError)
						{
							if (bRepair)
							{
								dt.Rows[idx][strField] = "";
								WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値を修正しました。({3}⇒)", strFile, (idx + 1).ToString(), strField, strTmp));
								nErr++;
								bUpdate = true; // 自動修正した時にはＤＢを閉じる前に上書きセーブが必要
							}
							else
							{
								WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が400～419の数値ではありません。", strFile, (idx + 1).ToString(), strField));
								nErr++;
							}
						}
					}
				}
				//データ項目「JITEN_1、JITEN_2、JITEN_3」
				if (dt.Columns.Contains("JITEN_1") && dt.Columns.Contains("JITEN_2") && dt.Columns.Contains("JITEN_3"))
				{
					// The JITEN fields are checked only when all three columns exist. Each may be
					// null or empty; otherwise it must parse as a double from 0 to 1 inclusive.
					// They are never repaired.
					strField = "JITEN_1";
					strTmp = null;
					if (!dt.Rows[idx].IsNull(strField))
					{
						strTmp = dt.Rows[idx][strField].ToString();
					}
					bError = false;
					if (!String.IsNullOrEmpty(strTmp))
					{
						if (Double.TryParse(strTmp, out dValue))
						{
							if (!(dValue >= 0 && dValue <= 1)) bError = true;
						}
						else
						{
							bError = true;
						}
					}
					if (bError)
					{
						WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が0以上1以下の数値ではありません。", strFile, (idx + 1).ToString(), strField));
						nErr++;
					}

					strField = "JITEN_2";
					strTmp = null;
					if (!dt.Rows[idx].IsNull(strField))
					{
						strTmp = dt.Rows[idx][strField].ToString();
					}
					bError = false;
					if (!String.IsNullOrEmpty(strTmp))
					{
						if (Double.TryParse(strTmp, out dValue))
						{
							if (!(dValue >= 0 && dValue <= 1)) bError = true;
						}
						else
						{
							bError = true;
						}
					}
					if (bError)
					{
						WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が0以上1以下の数値ではありません。", strFile, (idx + 1).ToString(), strField));
						nErr++;
					}

					strField = "JITEN_3";
					strTmp = null;
					if (!dt.Rows[idx].IsNull(strField))
					{
						strTmp = dt.Rows[idx][strField].ToString();
					}
					bError = false;
					if (!String.IsNullOrEmpty(strTmp))
					{
						if (Double.TryParse(strTmp, out dValue))
						{
							if (!(dValue >= 0 && dValue <= 1)) bError = true;
						}
						else
						{
							bError = true;
						}
					}
					if (bError)
					{
						WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が0以上1以下の数値ではありません。", strFile, (idx + 1).ToString(), strField));
						nErr++;
					}

					// 数値としての関連スコアチェック
					double dJiten1Value, dJiten2Value;
					// Order rule: JITEN_2 must not exceed JITEN_1, and both must be non-empty and
					// parse. For example, 0.95 then 0.97 logs one line, while 0.97 then 0.95 logs
					// none. Out-of-range values are still compared, so one value can produce both
					// a range line and an order line.
					if (!dt.Rows[idx].IsNull("JITEN_1") && !String.IsNullOrEmpty(dt.Rows[idx]["JITEN_1"].ToString()) && !dt.Rows[idx].IsNull("JITEN_2") && !String.IsNullOrEmpty(dt.Rows[idx]["JITEN_2"].ToString()) && Double.TryParse(dt.Rows[idx]["JITEN_1"].ToString(), out dJiten1Value) && Double.TryParse(dt.Rows[idx]["JITEN_2"].ToString(), out dJiten2Value) && dJiten2Value > dJiten1Value)
					{
						WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が{3}の値を超えています。", strFile, (idx + 1).ToString(), "JITEN_2", "JITEN_1"));
						nErr++;
					}
					// Same rule for JITEN_3 against JITEN_2. The variables are reused, so
					// dJiten1Value holds JITEN_2 here.
					if (!dt.Rows[idx].IsNull("JITEN_2") && !String.IsNullOrEmpty(dt.Rows[idx]["JITEN_2"].ToString()) && !dt.Rows[idx].IsNull("JITEN_3") && !String.IsNullOrEmpty(dt.Rows[idx]["JITEN_3"].ToString()) && Double.TryParse(dt.Rows[idx]["JITEN_2"].ToString(), out dJiten1Value) && Double.TryParse(dt.Rows[idx]["JITEN_3"].ToString(), out dJiten2Value) && dJiten2Value > dJiten1Value)
					{
						WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が{3}の値を超えています。", strFile, (idx + 1).ToString(), "JITEN_3", "JITEN_2"));
						nErr++;
					}
				}
			}
			return nErr;
		}

		// 標準宅地ﾃﾞｰﾀﾍﾞｰｽﾁｪｯｸ
		private int CheckHyojunDB(DataTable dt, string strFile, StreamWriter sw) 
		{
			// 自動修正不要版(引数を省略した場合)
			bool	bRepair = false;
			return CheckHyojunDB(dt, strFile, sw, bRepair, out bRepair);
		}

		// 標準宅地ﾃﾞｰﾀﾍﾞｰｽﾁｪｯｸ(自動修正ﾊﾞｰｼﾞｮﾝ)
		private int CheckHyojunDB(DataTable dt, string strFile, StreamWriter sw, bool bRepair, out bool bUpdate) 
		{
			// Standard-lot counterpart of CheckRosenDB, keyed by HYOTK_N. A row with an empty key
			// gets its line, and the else branch skips the rest of that row. HYOTA_K must be an
			// integer above zero, SYOZAI only needs to be non-empty, and HYOTK_F must be 1 or 2.
			// ANG applies to HYOJ_SYM and HYOJ_ANN, and POINT only to HYOJ_ANN.
			bool		bColumn	= false;
			string		strColumn;
			int			idx;
			string		strEdit;
			int			nValue;

			double dValue;
			string strField = null;
			bool bError = false;

			int nErr = 0;

			bUpdate = false;

			//HTYJ(標準宅地)マッピングジョブのチェック(属性項目「財産番号」)
			bColumn = false;
			strColumn = "HYOTK_N";
			foreach (DataColumn column in dt.Columns) {
				if (column.ColumnName.ToUpper() == strColumn) {
					bColumn = true;
					break;
				}
			}
			if (!bColumn) {
				WriteLineLog(sw, String.Format("{0}ファイルに{1}フィールドがありません。この項目は必須項目です。", strFile, strColumn));
				nErr++;
				return nErr;
			}
			for (idx=0; idx<dt.Rows.Count; idx++) {
				string strValue;
				try {
					// A DBNull or non-string key throws here; the row gets one 不正 line and is
					// skipped.
					strValue = (string)dt.Rows[idx][strColumn];
				}
				catch (Exception) {
					strEdit = String.Format("{0}", idx + 1);
					WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が不正です。", strFile, strEdit, strColumn));
					nErr++;
					continue; // 次のデータへ
				}
				if (strValue.Length == 0) {
					strEdit = String.Format("{0}", idx + 1);
					WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が入っていません。", strFile, strEdit, strColumn));
					nErr++;
				}
				else {
					//データ項目「HYOJ_S:文字の回転角度」
					if (strFile.ToUpper() == "HYOJ_SYM.DBF" || strFile.ToUpper() == "HYOJ_ANN.DBF") 
					{
						strField = "ANG";
						// strValue is reused for every field from here on, so it no longer holds
						// the key.
						strValue = "";
						if (dt.Columns.Contains(strField))
						{
							if (!dt.Rows[idx].IsNull(strField))
							{
								strValue = dt.Rows[idx][strField].ToString();
							}
							bError = false;
							if (!String.IsNullOrEmpty(strValue))
							{
								if (Double.TryParse(strValue, out dValue))
								{
									if (!(dValue >= 0 && dValue < 360)) bError = true;
								}
								else
								{
									bError = true;
								}
							}
							if (bError)
							{
								if (bRepair)
								{
									dt.Rows[idx][strField] = 0;
									WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値を修正しました。({3}⇒0)", strFile, (idx + 1).ToString(), strField, strValue));
									nErr++;
									bUpdate = true; // 自動修正した時にはＤＢを閉じる前に上書きセーブが必要
								}
								else
								{
									WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が0以上360未満の数値ではありません。", strFile, (idx + 1).ToString(), strField));
									nErr++;
								}
							}
						}
					}
					//データ項目「POINT:文字の基準位置」
					if (strFile.ToUpper() == "HYOJ_ANN.DBF")
					{
						strField = "POINT";
						strValue = "";
						if (dt.Columns.Contains(strField))
						{
							if (!dt.Rows[idx].IsNull(strField))
							{
								strValue = dt.Rows[idx][strField].ToString();
							}
							bError = false;
							if (!String.IsNullOrEmpty(strValue))
							{
								if (int.TryParse(strValue, out nValue))
								{
									if (nValue < 1 || nValue > 9) bError = true;
								}
								else
								{
									bError = true;
								}
							}
							if (bError)
							{
								if (bRepair)
								{
									dt.Rows[idx][strField] = 5;
									WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値を修正しました。({3}⇒5)", strFile, (idx + 1).ToString(), strField, strValue));
									nErr++;
									bUpdate = true; // 自動修正した時にはＤＢを閉じる前に上書きセーブが必要
								}
								else
								{
									WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が1～9の数値ではありません。", strFile, (idx + 1).ToString(), strField));
									nErr++;
								}
							}
						}
					}

					//データ項目「H_SYMBOL:価格(1000倍値)」
					strField = "HYOTA_K";
					// HYOTA_K is reported only, never repaired, even with bRepair set.
					strValue = null;
					if (dt.Columns.Contains(strField))
					{
						if (!dt.Rows[idx].IsNull(strField))
						{
							strValue = dt.Rows[idx][strField].ToString();
						}
						if (String.IsNullOrEmpty(strValue))
						{
							WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が入っていません。", strFile, (idx + 1).ToString(), strField));
							nErr++;
						}
						else
						{
							bError = false;
							if (int.TryParse(strValue, out nValue))
							{
								if (nValue <= 0) bError = true;
							}
							else
							{
								bError = true;
							}
							if (bError)
							{
								WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が0より大きい数値ではありません。", strFile, (idx + 1).ToString(), strField));
								nErr++;
							}
						}
					}
					//データ項目「SYOZAI:所在」
					strField = "SYOZAI";
					// SYOZAI has no format rule; only a null or empty value is logged.
					strValue = null;
					if (dt.Columns.Contains(strField))
					{
						if (!dt.Rows[idx].IsNull(strField))
						{
							strValue = dt.Rows[idx][strField].ToString();
						}
						if (String.IsNullOrEmpty(strValue))
						{
							WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が入っていません。", strFile, (idx + 1).ToString(), strField));
							nErr++;
						}
					}
					//データ項目「H_FLAG:標準宅地フラグ」
					strField = "HYOTK_F";
					// HYOTK_F repair blanks the value, as GAIRO_F does in the route table.
					strValue = null;
					if (dt.Columns.Contains(strField))
					{
						if (!dt.Rows[idx].IsNull(strField))
						{
							strValue = dt.Rows[idx][strField].ToString();
						}
						if (String.IsNullOrEmpty(strValue))
						{
							WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が入っていません。", strFile, (idx + 1).ToString(), strField));
							nErr++;
						}
						else
						{
							bError = false;
							if (int.TryParse(strValue, out nValue))
							{
								if (nValue < 1 || nValue > 2) bError = true;
							}
							else
							{
								bError = true;
							}
							if (bError)
							{
								if (bRepair)
								{
									dt.Rows[idx][strField] = "";
									WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値を修正しました。({3}⇒)", strFile, (idx + 1).ToString(), strField, strValue));
									nErr++;
									bUpdate = true; // 自動修正した時にはＤＢを閉じる前に上書きセーブが必要
								}
								else
								{
									WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が1～2の数値ではありません。", strFile, (idx + 1).ToString(), strField));
									nErr++;
								}
							}
						}
					}
					//データ項目「YOUTO:用途地区」
					strField = "YOUTO";
					// YOUTO follows the same 400 to 419 rule and blank-on-repair as in
					// CheckRosenDB.
					strValue = null;
					if (dt.Columns.Contains(strField))
					{
						if (!dt.Rows[idx].IsNull(strField))
						{
							strValue = dt.Rows[idx][strField].ToString();
						}
						if (String.IsNullOrEmpty(strValue))
						{
							WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が入っていません。", strFile, (idx + 1).ToString(), strField));
							nErr++;
						}
						else
						{
							bError = false;
							if (int.TryParse(strValue, out nValue))
							{
								if (nValue < 400 || nValue > 419) bError = true;
							}
							else
							{
								bError = true;
							}
							if (bError)
							{
								if (bRepair)
								{
									dt.Rows[idx][strField] = "";
									WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値を修正しました。({3}⇒)", strFile, (idx + 1).ToString(), strField, strValue));
									nErr++;
									bUpdate = true; // 自動修正した時にはＤＢを閉じる前に上書きセーブが必要
								}
								else
								{
									WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が400～419の数値ではありません。", strFile, (idx + 1).ToString(), strField));
									nErr++;
								}
							}
						}
					}
					//データ項目「JITEN_1、JITEN_2、JITEN_3」
					if (dt.Columns.Contains("JITEN_1") && dt.Columns.Contains("JITEN_2") && dt.Columns.Contains("JITEN_3"))
					{
						// The JITEN range and order rules are the same as in CheckRosenDB and
						// never repair.
						strField = "JITEN_1";
						strValue = null;
						if (!dt.Rows[idx].IsNull(strField))
						{
							strValue = dt.Rows[idx][strField].ToString();
						}
						bError = false;
						if (!String.IsNullOrEmpty(strValue))
						{
							if (Double.TryParse(strValue, out dValue))
							{
								if (!(dValue >= 0 && dValue <= 1)) bError = true;
							}
							else
							{
								bError = true;
							}
						}
						if (bError)
						{
							WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が0以上1以下の数値ではありません。", strFile, (idx + 1).ToString(), strField));
							nErr++;
						}

						strField = "JITEN_2";
						strValue = null;
						if (!dt.Rows[idx].IsNull(strField))
						{
							strValue = dt.Rows[idx][strField].ToString();
						}
						bError = false;
						if (!String.IsNullOrEmpty(strValue))
						{
							if (Double.TryParse(strValue, out dValue))
							{
								if (!(dValue >= 0 && dValue <= 1)) bError = true;
							}
							else
							{
								bError = true;
							}
						}
						if (bError)
						{
							WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が0以上1以下の数値ではありません。", strFile, (idx + 1).ToString(), strField));
							nErr++;
						}

						strField = "JITEN_3";
						strValue = null;
						if (!dt.Rows[idx].IsNull(strField))
						{
							strValue = dt.Rows[idx][strField].ToString();
						}
						bError = false;
						if (!String.IsNullOrEmpty(strValue))
						{
							if (Double.TryParse(strValue, out dValue))
							{
								if (!(dValue >= 0 && dValue <= 1)) bError = true;
							}
							else
							{
								bError = true;
							}
						}
						if (bError)
						{
							WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が0以上1以下の数値ではありません。", strFile, (idx + 1).ToString(), strField));
							nErr++;
						}

						// 数値としての関連スコアチェック
						double dJiten1Value, dJiten2Value;
						// JITEN_2 greater than JITEN_1 is logged once both parse, whatever their
						// range results.
						if (!dt.Rows[idx].IsNull("JITEN_1") && !String.IsNullOrEmpty(dt.Rows[idx]["JITEN_1"].ToString()) && !dt.Rows[idx].IsNull("JITEN_2") && !String.IsNullOrEmpty(dt.Rows[idx]["JITEN_2"].ToString()) && Double.TryParse(dt.Rows[idx]["JITEN_1"].ToString(), out dJiten1Value) && Double.TryParse(dt.Rows[idx]["JITEN_2"].ToString(), out dJiten2Value) && dJiten2Value > dJiten1Value)
						{
							WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が{3}の値を超えています。", strFile, (idx + 1).ToString(), "JITEN_2", "JITEN_1"));
							nErr++;
						}
						if (!dt.Rows[idx].IsNull("JITEN_2") && !String.IsNullOrEmpty(dt.Rows[idx]["JITEN_2"].ToString()) && !dt.Rows[idx].IsNull("JITEN_3") && !String.IsNullOrEmpty(dt.Rows[idx]["JITEN_3"].ToString()) && Double.TryParse(dt.Rows[idx]["JITEN_2"].ToString(), out dJiten1Value) && Double.TryParse(dt.Rows[idx]["JITEN_3"].ToString(), out dJiten2Value) && dJiten2Value > dJiten1Value)
						{
							WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が{3}の値を超えています。", strFile, (idx + 1).ToString(), "JITEN_3", "JITEN_2"));
							nErr++;
						}
					}
				}
			}

			return nErr;
		}

		// 状況類似ﾃﾞｰﾀﾍﾞｰｽﾁｪｯｸ
		private int CheckRuijiDB(DataTable dt, string strFile, StreamWriter sw) 
		{
			// Same pattern as the other no-repair forms: the out flag overwrites the local and is
			// discarded.
			bool	bRepair = false;
			return CheckRuijiDB(dt, strFile, sw, bRepair, out bRepair);
		}

		// 状況類似ﾃﾞｰﾀﾍﾞｰｽﾁｪｯｸ
		private int CheckRuijiDB(DataTable dt, string strFile, StreamWriter sw, bool bRepair, out bool bUpdate) 
		{
			// Similar-area checker keyed by JKONO. The JKONO and YOUTO columns must both exist,
			// tested in that order, and a missing one gives a single error for the table. For each
			// row with a key, YOUTO must be non-empty and all digits with a value from 400 to 419;
			// it is reported but never repaired here. ANG and POINT apply only to JYOU_ANN.DBF and
			// are repaired as in the other checkers.
			bool		bColumn	= false;
			string		strColumn;
			int			idx;
			short		sYouto;
			string		strEdit;
			int			nValue;

			double dValue;
			string strField = null;
			bool bError = false;

			int nErr = 0;

			bUpdate = false;

			//JYOU(状況類似)マッピングジョブのチェック(属性項目「状況類似地域番号」)
			bColumn = false;
			strColumn = "JKONO";
			foreach (DataColumn column in dt.Columns) 
			{
				if (column.ColumnName.ToUpper() == strColumn) 
				{
					bColumn = true;
					break;
				}
			}
			if (!bColumn) 
			{
				WriteLineLog(sw, String.Format("{0}ファイルに{1}フィールドがありません。この項目は必須項目です。", strFile, strColumn));
				nErr++;
				return nErr;
			}
			bColumn = false;
			strColumn = "YOUTO";
			foreach (DataColumn column in dt.Columns) 
			{
				if (column.ColumnName.ToUpper() == strColumn) 
				{
					bColumn = true;
					break;
				}
			}
			if (!bColumn) 
			{
				WriteLineLog(sw, String.Format("{0}ファイルに{1}フィールドがありません。この項目は必須項目です。", strFile, strColumn));
				nErr++;
				return nErr;
			}
			for (idx=0; idx<dt.Rows.Count; idx++) 
			{
				string strValue;
				// strColumn is reset on every row because the YOUTO step below changes it.
				strColumn = "JKONO";
				try 
				{
					strValue = (string)dt.Rows[idx][strColumn];
				}
				catch (Exception) 
				{
					strEdit = String.Format("{0}", idx + 1);
					WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が不正です。", strFile, strEdit, strColumn));
					nErr++;
					continue; // 次のデータへ
				}
				if (strValue.Length == 0) 
				{
					strEdit = String.Format("{0}", idx + 1);
					WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が入っていません。", strFile, strEdit, strColumn));
					nErr++;
				}
				else 
				{	//2008.6.26追加修正　用途地区、文字の回転角度、文字の基準位置
					strColumn = "YOUTO";
					try {
						// A DBNull YOUTO makes this cast throw. The outer catch logs it as 不正, and
						// the row goes on to the ANG and POINT checks.
						strValue = (string)dt.Rows[idx][strColumn];
						if (strValue.Length == 0) 
						{
							strEdit = String.Format("{0}", idx + 1);
							WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が入っていません。", strFile, strEdit, strColumn));
							nErr++;
						}
						else if (IsNumeric(strValue, false) == false) 
						{
							strEdit = String.Format("{0}", idx + 1);
							WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値に数字以外の文字が入っています。", strFile, strEdit, strColumn));
							nErr++;
						}
						else {
							try {
								// The YOUTO code is held as a short. Values above 32767,
								// such as "99999", throw and are reported as non-digits.
								sYouto = Convert.ToInt16(strValue);
								// The range is inclusive: 400 and 419 pass, 420 fails. Full-width
								// digits pass IsNumeric but Convert.ToInt16 rejects them, so they
								// get the non-digit message from the inner catch.
								if (sYouto < 400 || sYouto > 419) 
								{	// 用途地区ｺｰﾄﾞ400～419
									strEdit = String.Format("{0}", idx + 1);
									WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が用途地区コード400～419ではありません。", strFile, strEdit, strColumn));
									nErr++;
								}
							}
							catch (Exception) 
							{
								strEdit = String.Format("{0}", idx + 1);
								WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値に数字以外の文字が入っています。", strFile, strEdit, strColumn));
								nErr++;
							}
						}
					}
					catch (Exception) 
					{
						strEdit = String.Format("{0}", idx + 1);
						WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が不正です。", strFile, strEdit, strColumn));
						nErr++;
					}

					//データ項目「JV_ANG：文字の回転角度」
					if (strFile.ToUpper() == "JYOU_ANN.DBF") 
					{
						// The ANG rule and its repair to 0 are as in CheckRosenDB, but only for
						// JYOU_ANN.DBF.
						strField = "ANG";
						strValue = "";
						if (dt.Columns.Contains(strField))
						{
							if (!dt.Rows[idx].IsNull(strField))
							{
								strValue = dt.Rows[idx][strField].ToString();
							}
							bError = false;
							if (!String.IsNullOrEmpty(strValue))
							{
								if (Double.TryParse(strValue, out dValue))
								{
									if (!(dValue >= 0 && dValue < 360)) bError = true;
								}
								else
								{
									bError = true;
								}
							}
							if (bError)
							{
								if (bRepair)
								{
									dt.Rows[idx][strField] = 0;
									WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値を修正しました。({3}⇒0)", strFile, (idx + 1).ToString(), strField, strValue));
									nErr++;
									bUpdate = true; // 自動修正した時にはＤＢを閉じる前に上書きセーブが必要
								}
								else
								{
									WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が0以上360未満の数値ではありません。", strFile, (idx + 1).ToString(), strField));
									nErr++;
								}
							}
						}
					}
					//データ項目「POINT:文字の基準位置」
					if (strFile.ToUpper() == "JYOU_ANN.DBF")
					{
						// The POINT rule and its repair to 5 are as in CheckRosenDB, but only for
						// JYOU_ANN.DBF.
						strField = "POINT";
						strValue = "";
						if (dt.Columns.Contains(strField))
						{
							if (!dt.Rows[idx].IsNull(strField))
							{
								strValue = dt.Rows[idx][strField].ToString();
							}
							bError = false;
							if (!String.IsNullOrEmpty(strValue))
							{
								if (int.TryParse(strValue, out nValue))
								{
									if (nValue < 1 || nValue > 9) bError = true;
								}
								else
								{
									bError = true;
								}
							}
							if (bError)
							{
								if (bRepair)
								{
									dt.Rows[idx][strField] = 5;
									WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値を修正しました。({3}⇒5)", strFile, (idx + 1).ToString(), strField, strValue));
									nErr++;
									bUpdate = true; // 自動修正した時にはＤＢを閉じる前に上書きセーブが必要
								}
								else
								{
									WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が1～9の数値ではありません。", strFile, (idx + 1).ToString(), strField));
									nErr++;
								}
							}
						}
					}
					//データ項目「JITEN_1、JITEN_2、JITEN_3」
					if (dt.Columns.Contains("JITEN_1") && dt.Columns.Contains("JITEN_2") && dt.Columns.Contains("JITEN_3"))
					{
						// The JITEN rules are as in the other two checkers and are report-only.
						strField = "JITEN_1";
						strValue = null;
						if (!dt.Rows[idx].IsNull(strField))
						{
							strValue = dt.Rows[idx][strField].ToString();
						}
						bError = false;
						if (!String.IsNullOrEmpty(strValue))
						{
							if (Double.TryParse(strValue, out dValue))
							{
								if (!(dValue >= 0 && dValue <= 1)) bError = true;
							}
							else
							{
								bError = true;
							}
						}
						if (bError)
						{
							WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が0以上1以下の数値ではありません。", strFile, (idx + 1).ToString(), strField));
							nErr++;
						}

						strField = "JITEN_2";
						strValue = null;
						if (!dt.Rows[idx].IsNull(strField))
						{
							strValue = dt.Rows[idx][strField].ToString();
						}
						bError = false;
						if (!String.IsNullOrEmpty(strValue))
						{
							if (Double.TryParse(strValue, out dValue))
							{
								if (!(dValue >= 0 && dValue <= 1)) bError = true;
							}
							else
							{
								bError = true;
							}
						}
						if (bError)
						{
							WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が0以上1以下の数値ではありません。", strFile, (idx + 1).ToString(), strField));
							nErr++;
						}

						strField = "JITEN_3";
						strValue = null;
						if (!dt.Rows[idx].IsNull(strField))
						{
							strValue = dt.Rows[idx][strField].ToString();
						}
						bError = false;
						if (!String.IsNullOrEmpty(strValue))
						{
							if (Double.TryParse(strValue, out dValue))
							{
								if (!(dValue >= 0 && dValue <= 1)) bError = true;
							}
							else
							{
								bError = true;
							}
						}
						if (bError)
						{
							WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が0以上1以下の数値ではありません。", strFile, (idx + 1).ToString(), strField));
							nErr++;
						}

						// 数値としての関連スコアチェック
						double dJiten1Value, dJiten2Value;
						// Order check of JITEN_2 against JITEN_1, with no 99999 exception in this
						// form.
						if (!dt.Rows[idx].IsNull("JITEN_1") && !String.IsNullOrEmpty(dt.Rows[idx]["JITEN_1"].ToString()) && !dt.Rows[idx].IsNull("JITEN_2") && !String.IsNullOrEmpty(dt.Rows[idx]["JITEN_2"].ToString()) && Double.TryParse(dt.Rows[idx]["JITEN_1"].ToString(), out dJiten1Value) && Double.TryParse(dt.Rows[idx]["JITEN_2"].ToString(), out dJiten2Value) && dJiten2Value > dJiten1Value)
						{
							WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が{3}の値を超えています。", strFile, (idx + 1).ToString(), "JITEN_2", "JITEN_1"));
							nErr++;
						}
						if (!dt.Rows[idx].IsNull("JITEN_2") && !String.IsNullOrEmpty(dt.Rows[idx]["JITEN_2"].ToString()) && !dt.Rows[idx].IsNull("JITEN_3") && !String.IsNullOrEmpty(dt.Rows[idx]["JITEN_3"].ToString()) && Double.TryParse(dt.Rows[idx]["JITEN_2"].ToString(), out dJiten1Value) && Double.TryParse(dt.Rows[idx]["JITEN_3"].ToString(), out dJiten2Value) && dJiten2Value > dJiten1Value)
						{
							WriteLineLog(sw, String.Format("{0}ファイルの行{1}の{2}の値が{3}の値を超えています。", strFile, (idx + 1).ToString(), "JITEN_3", "JITEN_2"));
							nErr++;
						}
					}
				}
			}
			return nErr;
		}

		// ﾛｸﾞﾌｧｲﾙへ書込む
		private void WriteLineLog(StreamWriter sw, params string[] strs) 
		{
			// Joins all parts with no separator and writes one line; for example ("A.SHP",
			// "ファイルは…") becomes "A.SHPファイルは…". At least one part is required because strs[0] is
			// read unconditionally. The flush matters for CheckStart_Kernel's CSV writers, which
			// do not set AutoFlush. Write errors propagate to the caller.
			string strLine = strs[0];
			for (int i=1; i<strs.Length; i++) 
			{
				strLine = strLine + strs[i];
			}

			try 
			{
				sw.WriteLine(strLine);
				sw.Flush();
			}
			catch (Exception exp) 
			{
				throw exp;
			}
		}

		// 路線価等ﾃﾞｰﾀﾍﾞｰｽの市町村属性のﾚｲﾔ範囲に、図形が収まっているか確認
		private bool IsBoundingBox(string strFile, short sKei,
			double dLeft, double dTop, double dRight, double dBottom) 
		{
			// Reads the file's bounding box from the shapefile header. The standard layout stores
			// Xmin, Ymin, Xmax and Ymax as little-endian doubles starting at byte 36, and
			// BinaryReader.ReadDouble reads them in that order. A missing file or a failed open,
			// seek or read returns false, which CheckRosen logs as outside the area.
			FileStream fs = null;
			BinaryReader br = null;
			CMapConvert convert = new CMapConvert();

			if (!File.Exists(strFile)) 
			{
				return false;
			}
			try 
			{
				fs = new FileStream(strFile, FileMode.Open,
					FileAccess.Read, FileShare.Read);
			}
			catch (Exception) 
			{
				return false;
			}
			// ﾊﾞｲﾄﾘｰﾀﾞｰ ｽﾄﾘｰﾑを構築
			try 
			{
				br = new BinaryReader(fs);
			}
			catch (Exception) 
			{
				fs.Close();
				return false;
			}
			try 
			{
				br.BaseStream.Seek(36, SeekOrigin.Begin);
			}
			catch (Exception) 
			{
				br.Close();
				fs.Close();
				return false;
			}

			double dVal1, dVal2, dVal3, dVal4;	
			try 
			{
				dVal1 = br.ReadDouble();
				dVal2 = br.ReadDouble();
				dVal3 = br.ReadDouble();
				dVal4 = br.ReadDouble();
			}
			catch (Exception) 
			{
				br.Close();
				fs.Close();
				return false;
			}
			br.Close();
			fs.Close();

			// Strict test: the file's box must lie wholly inside the widened bounds. For example,
			// dLeft 4000 with Xmin 4000 fails, while dLeft 3999.9 passes on that side.
			if (dLeft < dVal1 && dTop < dVal2 && dRight > dVal3 && dBottom > dVal4) 
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Exits only on Yes. The button is hidden during a run, so it cannot end a check midway.
		/// </summary>
		private void btnClose_Click(object sender, System.EventArgs e)
		{
			if (MessageBox.Show("終了しますか？", APP_NAME, MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes) {
				Application.Exit();
			}
		}

		/// <summary>
		/// Only sets the flag. The run stops at its next IsCancel poll, so the layer in progress
		/// finishes first.
		/// </summary>
		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			// 中止スイッチをオンにする。
			m_bCancel = true;
		}

		/// <summary>
		/// Returns true only when a cancel was requested and confirmed. The confirmation is asked
		/// at the next poll, not at the click.
		/// </summary>
		private bool IsCancel() 
		{	// メソッドの先頭で「if (IsCancel() == true) { break;}」を呼び、
			// 大元の処理の中断処理に使って貰う

			Boolean bCancel = false;

			if (m_bCancel == false) 
			{
				return bCancel;
			}
			// Reached only with a pending request; without one the method returns false after a
			// single field read.
			MessageBoxButtons btn = MessageBoxButtons.YesNo;
			DialogResult dlgrslt;
			dlgrslt = MessageBox.Show("中止しますか？", APP_NAME, btn,
				MessageBoxIcon.Information);
			// Only Yes restores the buttons and returns true. On No, m_bCancel is cleared, so the
			// check goes on until 中止 is clicked again.
			if (dlgrslt == DialogResult.Yes) 
			{
				chkLogFile.Enabled = true;
				btnStart.Visible = true;
				btnClose.Visible = true;
				cmdCancel.Visible = false;
				m_bCancel = true;
				bCancel = true;
			}
			else 
			{
				m_bCancel = false;
				return bCancel;
			}
			return bCancel;
		}

		private void frmMain_Load(object sender, System.EventArgs e)
		{
			// The buffer is sized in bytes for 256 platform characters, matching nSize 256. The
			// text is copied out before the buffer is freed. The empty default means a missing
			// file, section or key all give an empty path.
			IntPtr Ptr = Marshal.AllocHGlobal(256 * Marshal.SystemDefaultCharSize);
			GetPrivateProfileString("SET", "Path", "", Ptr, 256, RSN_INI);
			string strPath = Marshal.PtrToStringAuto(Ptr);
			Marshal.FreeHGlobal(Ptr);
			// An empty path shows a message and exits before the form can be used.
			if (strPath.Length == 0) 
			{
				MessageBox.Show("初期化に失敗しました。RsnK.mdbファイルが見つかりません。",
					APP_NAME, MessageBoxButtons.OK, MessageBoxIcon.Information);
				Application.Exit();
				return;
			}

			m_strBasePath = strPath;
			// The root defaults to the program's folder until the user picks another one.
			m_strCheckPath = Application.StartupPath;
		}


		/// <summary>
		/// One row of the city list: municipality code, prefecture name and short municipality
		/// name. The _Kernel checkers copy these into the start of every CSV line they write.
		/// </summary>
		class CLogInfo {
			//=== フィールド ===
			private string m_CityCode;
			private string m_PrefName;
			private string m_CityName;


			//=== プロパティ ===
			public string CityCode {
				get { return m_CityCode; }
				set { m_CityCode = value; }
			}
			public string PrefName {
				get { return m_PrefName; }
				set { m_PrefName = value; }
			}
			public string CityName {
				get { return m_CityName; }
				set { m_CityName = value; }
			}

			//=== デフォルトコンストラクタ ===
			public CLogInfo() {
			}
		}

		/// <summary>
		/// Counters for one municipality folder, created fresh for each by CheckStart_Kernel.
		/// ErrCnt and RepairCnt count CSV lines, and the two distinct counts count distinct key
		/// numbers, kept per mode in six sets. For example, ROSEN_N "12" with two different errors
		/// in ROSN_LIN gives ErrCnt 2 but DistinctErrCnt 1.
		/// </summary>
		class CErrCnt {
			//=== フィールド ===
			private int m_ErrCnt = 0;
			private int m_RepairCnt = 0;
			private int m_DistinctErrCnt = 0;
			private int m_DistinctRepairCnt = 0;
			private Dictionary<string, string> m_CheckList1;
			private Dictionary<string, string> m_CheckList2;
			private Dictionary<string, string> m_CheckList3;
			private Dictionary<string, string> m_CheckList4;
			private Dictionary<string, string> m_CheckList5;
			private Dictionary<string, string> m_CheckList6;

			//=== プロパティ ===
			public int ErrCnt {
				get { return m_ErrCnt; }
				set { m_ErrCnt = value; }
			}
			public int RepairCnt {
				get { return m_RepairCnt; }
				set { m_RepairCnt = value; }
			}
			public int DistinctErrCnt {
				get { return m_DistinctErrCnt; }
				set { m_DistinctErrCnt = value; }
			}
			public int DistinctRepairCnt {
				get { return m_DistinctRepairCnt; }
				set { m_DistinctRepairCnt = value; }
			}

			//=== デフォルトコンストラクタ ===
			public CErrCnt() {
				// All six sets start empty, so the distinct counts begin at zero for every
				// municipality.
				m_CheckList1 = new Dictionary<string, string>();
				m_CheckList2 = new Dictionary<string, string>();
				m_CheckList3 = new Dictionary<string, string>();
				m_CheckList4 = new Dictionary<string, string>();
				m_CheckList5 = new Dictionary<string, string>();
				m_CheckList6 = new Dictionary<string, string>();
			}

			//=== メソッド ===
			public void SetDistinctErrCnt(int nMode, string sKey) {
				// A mode outside 0 to 2 matches no case, so nothing is recorded.
				switch (nMode) {
				case 0:
					// Each mode has its own set, m_CheckList1 to 3 for modes 0 to 2, so the same
					// key text under route values and standard lots counts once in each.
					if (m_CheckList1.ContainsKey(sKey) == false) {
						m_CheckList1.Add(sKey, sKey);
						this.m_DistinctErrCnt += 1;
					}
					break;
				case 1:
					if (m_CheckList2.ContainsKey(sKey) == false) {
						m_CheckList2.Add(sKey, sKey);
						this.m_DistinctErrCnt += 1;
					}
					break;
				case 2:
					if (m_CheckList3.ContainsKey(sKey) == false) {
						m_CheckList3.Add(sKey, sKey);
						this.m_DistinctErrCnt += 1;
					}
					break;
				}
			}
			/// <summary>
			/// Repair counterpart of SetDistinctErrCnt, using m_CheckList4 to m_CheckList6 for
			/// modes 0 to 2.
			/// </summary>
			public void SetDistinctRepairCnt(int nMode, string sKey) {
				switch (nMode) {
				case 0:
					if (m_CheckList4.ContainsKey(sKey) == false) {
						m_CheckList4.Add(sKey, sKey);
						this.m_DistinctRepairCnt += 1;
					}
					break;
				case 1:
					if (m_CheckList5.ContainsKey(sKey) == false) {
						m_CheckList5.Add(sKey, sKey);
						this.m_DistinctRepairCnt += 1;
					}
					break;
				case 2:
					if (m_CheckList6.ContainsKey(sKey) == false) {
						m_CheckList6.Add(sKey, sKey);
						this.m_DistinctRepairCnt += 1;
					}
					break;
				}
			}
		}

		/// <summary>
		/// CSV-producing run over a two-level tree, where each subfolder of m_strCheckPath holds
		/// municipality folders named by their codes. It loads the city list and creates four CSV
		/// files in the root. For each municipality it runs CheckRosen_Kernel on the same seven
		/// layers and then writes one count line. Unlike CheckStart, it always repairs and does not
		/// read the log or repair checkboxes.
		/// </summary>
		private void CheckStart_Kernel() 
		{
			string[]			strFolders;			//ﾌｫﾙﾀﾞ一覧
			string				strCity = null;		//現在処理中のﾌｫﾙﾀﾞを示す市町村コード
			string				strInfo = null;

			bool				bCancel = false;	//ﾌﾟﾛｸﾞﾚｽﾊﾞｰ経由のﾁｪｯｸ中断要求

			string fileException = null;
			string fileRepair = null;
			string fileError = null;							//logファイルパス&名称
			StreamWriter swLogCnt = null;					//市町村ごとのエラー集計ログ
			StreamWriter swLogErr = null;					//物理チェック出力ログ
			StreamWriter swLogRepair = null;				//自動修正時の出力ログ
			StreamWriter swLogException = null;				//上記ログとは無関係な例外ログ
			OleDbConnection conn = null;					//市町村リストデータベース
			OleDbCommand cmd = null;
			OleDbDataReader dr = null;
			CLogInfo logInfo = null;						// 市町村リストの1行分のレコード
			CErrCnt errCnt = null;							// 1市町村ﾌｫﾙﾀﾞ内の集計
			string sData = null;							// 入出力用のWork用

			// パラメータに基づく大域変数への代入
			if (rdoJiten1.Checked) {
				// rdoJiten1 is the designer default and grpJiten starts hidden.
				this.m_Jiten = 1;
			}
			else if (rdoJiten2.Checked) {
				this.m_Jiten = 2;
			}
			else {
				this.m_Jiten = 3;
			}

			Dictionary<string, CLogInfo> cityInfo = new Dictionary<string, CLogInfo>();	// 読み込んだ市町村ﾘｽﾄを格納しておく

			// The city list comes from RsnCDImage.mdb beside the program, not from m_strBasePath.
			conn = new OleDbConnection(MDB_PROVIDER + Path.Combine(System.Windows.Forms.Application.StartupPath, "RsnCDImage.mdb"));
			conn.Open();
			cmd = conn.CreateCommand();
			// The prefecture code is the number formed by the first two characters of the
			// municipality code. For example, "01202" gives 1, which is matched against 都道府県コード.
			cmd.CommandText = "select 市区町村コード,都道府県名称,短縮名称 from 都道府県"
					+ " inner join(select 市区町村コード,短縮名称,CLng(Left([市区町村コード],2)) as 都道府県コード from 市区町村一覧 ) as T"
					+ " on 都道府県.都道府県コード = T.都道府県コード";
			try {
				dr = cmd.ExecuteReader();
				try {
					while (dr.Read()) {
						logInfo = new CLogInfo();
						logInfo.CityCode = dr[0].ToString();
						logInfo.PrefName = dr[1].ToString();
						logInfo.CityName = dr[2].ToString();
						// Dictionary.Add throws on a repeated code. The finally blocks close the
						// reader and connection, but the exception still leaves this method.
						cityInfo.Add(logInfo.CityCode, logInfo);
					}
				}
				finally {
					dr.Close();
					dr.Dispose();
				}
			}
			finally {
				cmd.Dispose();
				conn.Close();
				conn.Dispose();
			}

			// ながくなるのでﾌｧｲﾙ名を変数化しておく
			string strLogCntFile = Path.Combine(m_strCheckPath, "エラー件数.csv");
			// The four files go in the root. FileMode.Create truncates whatever an earlier run
			// left there.
			fileError = Path.Combine(m_strCheckPath, "エラー検出.csv");
			fileRepair = Path.Combine(m_strCheckPath, "エラー自動修正.csv");
			fileException=Path.Combine(m_strCheckPath, "エラー例外.csv");

			//出力ログファイルを開く     
			FileStream fsLogCnt = new FileStream(strLogCntFile, FileMode.Create,
				FileAccess.Write, FileShare.Read);
			// All four logs are written in Shift_JIS. The exception log gets no header line.
			Encoding encLogCnt = Encoding.GetEncoding("Shift_JIS");
			swLogCnt = new StreamWriter(fsLogCnt, encLogCnt);

			FileStream fsLogErr = new FileStream(fileError, FileMode.Create,
				FileAccess.Write, FileShare.Read);
			Encoding encLogErr = Encoding.GetEncoding("Shift_JIS");
			swLogErr = new StreamWriter(fsLogErr, encLogErr);

			FileStream fsLogRepair = new FileStream(fileRepair, FileMode.Create,
				FileAccess.Write, FileShare.Read);
			Encoding encLogRepair = Encoding.GetEncoding("Shift_JIS");
			swLogRepair = new StreamWriter(fsLogRepair, encLogRepair);
			
			FileStream fsLogException = new FileStream(fileException, FileMode.Create,
				FileAccess.Write, FileShare.Read);
			Encoding encLogException = Encoding.GetEncoding("Shift_JIS");
			swLogException = new StreamWriter(fsLogException, encLogException);

			// 出力ファイルのヘッダを出力する。
			sData = "市区町村コード,都道府県名,市区町村名,エラー検出件数,エラー自動修正件数,エラー検出件数(実数),エラー自動修正件数(実数)";
			// Seven columns, matching the count line built after each municipality.
			swLogCnt.WriteLine(sData);
			swLogCnt.Flush();

			// エラー検出
			sData = "市区町村コード,都道府県名,市区町村名,対象ファイル,データ種別,対象番号項目,対象番号,対象項目,エラーの内容";
			swLogErr.WriteLine(sData);
			swLogErr.Flush();

			// 自動修正
			sData = "市区町村コード,都道府県名,市区町村名,対象ファイル,データ種別,対象番号項目,対象番号,対象項目,自動修正の内容";
			swLogRepair.WriteLine(sData);
			swLogRepair.Flush();

			// 実際にﾁｪｯｸを行う前に中止ﾌﾗｸﾞは解除しておく
			m_bCancel = false;

			chkLogFile.Enabled = false;
			btnStart.Visible = false;
			btnClose.Visible = false;
			cmdCancel.Visible = true;

			// フォルダ一覧を作成
			strFolders = Directory.GetDirectories(m_strCheckPath);

			// プログレスバー初期化
			progressBar1.Minimum = 0;
			// The bar counts first-level folders only, so progress jumps by whole groups of
			// municipalities.
			progressBar1.Value = 0;
			progressBar1.Maximum = strFolders.Length;
			// フォルダの数分ループ開始
			foreach (string strFolder in strFolders) 
			{
				this.progressBar1.Value += 1;
				Application.DoEvents();	// ﾌﾟﾛｸﾞﾚｽﾊﾞｰを表示させるための必須命令

				// Each inner folder name is looked up in cityInfo. An unknown name gets one
				// exception-log line and no count line.
				foreach (string strMuni in Directory.GetDirectories(strFolder)) 
				{
					errCnt = new CErrCnt();

					string sWork = Path.GetFileName(strMuni);		// ﾃﾞｨﾚｸﾄﾘのﾌﾙﾊﾟｽから末尾のﾌｫﾙﾀﾞ名を返す
					strCity = sWork;
					if (cityInfo.ContainsKey(sWork) == false) {
						WriteLineLog(swLogException,String.Format("{0}：不明な市区町村です。", sWork));
					}
					else {
						logInfo = cityInfo[sWork];

						// break leaves only the inner loop; the bCancel test after it ends the
						// outer loop.
						if ((bCancel = IsCancel()) == true) 
						{
							break;
						}
						strInfo = String.Format("{0}の路線価線をチェック中...", strCity);
						lblInfo1.Text = strInfo;
						Application.DoEvents();	// 情報を表示させるための必須命令
						// Same seven layers and modes as CheckStart. errCnt is shared across them,
						// so the distinct counts combine all layers of the same mode.
						CheckRosen_Kernel(0, strMuni, "ROSN_LIN", logInfo, (short)MapShape.ShapeFile.enumShape_Type.POLYLINE,swLogErr, swLogRepair, swLogException, errCnt);

						if ((bCancel = IsCancel()) == true) 
						{
							break;
						}
						strInfo = String.Format("{0}の路線価矢印をチェック中...", strCity);
						lblInfo1.Text = strInfo;
						Application.DoEvents();	// 情報を表示させるための必須命令
						CheckRosen_Kernel(0, strMuni, "ROSN_SYM", logInfo, (short)MapShape.ShapeFile.enumShape_Type.POINT, swLogErr, swLogRepair, swLogException, errCnt);

						if ((bCancel = IsCancel()) == true) 
						{
							break;
						}
						strInfo = String.Format("{0}の路線価番号をチェック中...", strCity);
						lblInfo1.Text = strInfo;
						Application.DoEvents();	// 情報を表示させるための必須命令
						CheckRosen_Kernel(0, strMuni, "ROSN_ANN", logInfo, (short)MapShape.ShapeFile.enumShape_Type.POINT, swLogErr, swLogRepair, swLogException, errCnt);

						if ((bCancel = IsCancel()) == true) 
						{
							break;
						}
						strInfo = String.Format("{0}の標準宅地をチェック中...", strCity);
						lblInfo1.Text = strInfo;
						Application.DoEvents();	// 情報を表示させるための必須命令
						CheckRosen_Kernel(1, strMuni, "HYOJ_SYM", logInfo, (short)MapShape.ShapeFile.enumShape_Type.POINT, swLogErr, swLogRepair, swLogException, errCnt);
						if ((bCancel = IsCancel()) == true) 
						{
							break;
						}
						strInfo = String.Format("{0}の標準宅地番号をチェック中...", strCity);
						lblInfo1.Text = strInfo;
						Application.DoEvents();	// 情報を表示させるための必須命令
						CheckRosen_Kernel(1, strMuni, "HYOJ_ANN", logInfo, (short)MapShape.ShapeFile.enumShape_Type.POINT, swLogErr, swLogRepair, swLogException, errCnt);

						if ((bCancel = IsCancel()) == true) 
						{
							break;
						}
						strInfo = String.Format("{0}の状況類似地域をチェック中...", strCity);
						lblInfo1.Text = strInfo;
						Application.DoEvents();	// 情報を表示させるための必須命令
						CheckRosen_Kernel(2, strMuni, "JYOU_LIN", logInfo, (short)MapShape.ShapeFile.enumShape_Type.POLYGON, swLogErr, swLogRepair, swLogException, errCnt);
						if ((bCancel = IsCancel()) == true) 
						{
							break;
						}
						strInfo = String.Format("{0}の状況類似地域番号をチェック中...", strCity);
						lblInfo1.Text = strInfo;
						Application.DoEvents();	// 情報を表示させるための必須命令
						CheckRosen_Kernel(2, strMuni, "JYOU_ANN", logInfo, (short)MapShape.ShapeFile.enumShape_Type.POINT, swLogErr, swLogRepair, swLogException, errCnt);

						// Written only after all seven layers, so a municipality interrupted by a
						// cancel gets no count line.
						sData = logInfo.CityCode+","+logInfo.PrefName+","+logInfo.CityName+","+errCnt.ErrCnt.ToString()+","+errCnt.RepairCnt.ToString()+","+errCnt.DistinctErrCnt.ToString()+","+errCnt.DistinctRepairCnt.ToString();
						swLogCnt.WriteLine(sData);
						swLogCnt.Flush();

					}
				}
				// 中止された場合は残りのﾌｫﾙﾀﾞも処理しない
				if (bCancel) 
				{
					break;
				}
			}
			// 出力ｽﾄﾘｰﾑを閉じる
			swLogCnt.Close();
			// The four writers are closed after both a normal end and a cancel.
			swLogCnt.Dispose();
			swLogErr.Close();
			swLogErr.Dispose();
			swLogRepair.Close();
			swLogRepair.Dispose();
			swLogException.Close();
			swLogException.Dispose();

			// As in CheckStart: after a cancel, IsCancel has already restored the controls.
			if (bCancel) 
			{
				MessageBox.Show("中止しました。",
					APP_NAME, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			else 
			{
				MessageBox.Show("終了しました。",
					APP_NAME, MessageBoxButtons.OK, MessageBoxIcon.Information);
				chkLogFile.Enabled = true;
				btnStart.Visible = true;
				btnClose.Visible = true;
				cmdCancel.Visible = false;
				m_bCancel = true;
			}
			lblInfo1.Text = "";
			progressBar1.Value = 0;
		}

		/// <summary>
		/// CSV counterpart of CheckRosen. A missing .SHP returns 0 with nothing logged, and there
		/// are no .SHX or .DBF presence, extent or shape/row count tests. Open and type problems go
		/// to the exception log. The checker's bUpdate alone decides the write-back, so repairs are
		/// always saved.
		/// </summary>
		private int CheckRosen_Kernel(int nMode, string strFolder, string strName, CLogInfo logInfo, short sType,
										StreamWriter swLogErr, StreamWriter swLogRepair, StreamWriter swLogException, CErrCnt errCnt)
		{
			string strPath;
			string strName2;
			AmShape amShape = null;
			DataTable dt = null;
			int nErr = 0;
			CdBase dbUtil = new CdBase();

			bool bUpdate = false;

			strPath = String.Format("{0}\\{1}.SHP", strFolder, strName);
			if (!File.Exists(strPath)) 
			{
				return 0;
			}
			
			strName2 = String.Format("{0}.SHP", strName);
			amShape = new AmShape();
			// SHPファイルをオープン
			try {
				// The bare catch also traps exceptions not derived from Exception.
				amShape.OpenShapeFile(strPath);
			}
			catch  {
				WriteLineLog(swLogException, String.Format("{0}ファイルをオープンできません。", strName2));
				nErr++;
				return nErr;
			}

			try 
			{
				// DBFファイルをオープン
				strPath = String.Format("{0}\\{1}.DBF", strFolder, strName);
				dt = dbUtil.OpenDatabase(strPath);
			}
			catch  
			{
				WriteLineLog(swLogException, String.Format("{0}ファイルの属性を取得できません。", strName2));
				nErr++;
				return nErr;
			}

			// 図形の型は正しいか
			if (sType == (short)MapShape.ShapeFile.enumShape_Type.POINT) 
			{
				// A file of type None ends the layer with 0, as in CheckRosen.
				if (amShape.ShapeType != MapShape.ShapeFile.enumShape_Type.POINT && amShape.ShapeType != MapShape.ShapeFile.enumShape_Type.None) 
				{
					WriteLineLog(swLogException, String.Format("{0}ファイルはシェープの種類がポイントではありません。", strName2));
					nErr++;
					return nErr;
				}
				if (amShape.ShapeType == MapShape.ShapeFile.enumShape_Type.None) 
				{
					return nErr;
				}
			}
			else if (sType == (short)MapShape.ShapeFile.enumShape_Type.POLYLINE) 
			{
				if (amShape.ShapeType != MapShape.ShapeFile.enumShape_Type.POLYLINE && amShape.ShapeType != MapShape.ShapeFile.enumShape_Type.None) 
				{
					WriteLineLog(swLogException, String.Format("{0}ファイルはシェープの種類がポリラインではありません。", strName2));
					nErr++;
					return nErr;
				}
				if (amShape.ShapeType == MapShape.ShapeFile.enumShape_Type.None) 
				{
					return nErr;
				}
			}
			else if (sType == (short)MapShape.ShapeFile.enumShape_Type.POLYGON) 
			{
				if (amShape.ShapeType != MapShape.ShapeFile.enumShape_Type.POLYGON && amShape.ShapeType != MapShape.ShapeFile.enumShape_Type.None) 
				{
					WriteLineLog(swLogException, String.Format("{0}ファイルはシェープの種類がポリゴンではありません。", strName2));
					nErr++;
					return nErr;
				}
				if (amShape.ShapeType == MapShape.ShapeFile.enumShape_Type.None) 
				{
					return nErr;
				}
			}
   
			// 属性のﾁｪｯｸ
			strName2 = String.Format("{0}.DBF", strName);
			switch (nMode) 
			{
			case 0:
				nErr += CheckRosenDB_Kernel(dt, strName2, logInfo,swLogErr,swLogRepair,swLogException,errCnt, out bUpdate);
				break;
			case 1:
				nErr += CheckHyojunDB_Kernel(dt, strName2, logInfo,swLogErr,swLogRepair,swLogException,errCnt, out bUpdate);
				break;
			case 2:
				nErr += CheckRuijiDB_Kernel(dt,strName2, logInfo,swLogErr,swLogRepair,swLogException,errCnt, out bUpdate);
				break;
			}

			if (bUpdate) 
			{	// 自動修正してあった場合
				strPath = String.Format("{0}\\{1}.DBF", strFolder, strName);
				dbUtil.WriteDatabase(strPath);
			}
			return nErr;
		}

		// 路線価ﾃﾞｰﾀﾍﾞｰｽﾁｪｯｸ(自動修正ﾊﾞｰｼﾞｮﾝ)
		private int CheckRosenDB_Kernel(DataTable dt, string strFile, CLogInfo logInfo,
											StreamWriter swLogErr,
											StreamWriter swLogRepair,
											StreamWriter swLogException,
											CErrCnt errCnt,
											out bool bUpdate) 
		{
			// Route-value checker for the CSV run. Each problem becomes one CSV line: city code,
			// prefecture, city name, file, data kind, key label, ROSEN_N value, field label,
			// message. Repairs are applied unconditionally. CheckList holds every line written in
			// this call, so identical lines, such as two rows sharing a ROSEN_N and the same bad
			// value, are written and counted once. A missing key column or a bad key adds to nErr
			// and writes nothing.
			bool	bColumn  = false;
			string	strColumn;
			int		idx;
			int		nValue;			
			int		nErr = 0;

			double dValue;
			string strField = null;
			bool bError = false;
			string recInfo = null;
			string strRosenK;
			Dictionary<string, string> CheckList = new Dictionary<string, string>();

			bUpdate = false;

			//ROSN(路線価線)マッピングジョブのチェック(属性項目「路線価番号」)
			bColumn = false;
			strColumn = "ROSEN_N";
			foreach (DataColumn column in dt.Columns) {
				if (column.ColumnName.ToUpper() == strColumn) {
					bColumn = true;
					break;
				}
			}
			if (!bColumn) {
				// Returns 1, the pre-increment of zero.
				return ++nErr;
			}

			for (idx = 0; idx < dt.Rows.Count; idx++) {
				strRosenK = null;
				try {
					// A DBNull key makes the cast throw into the catch; the row is counted and
					// skipped.
					strRosenK = (string)dt.Rows[idx][strColumn];
					if (strRosenK.Length == 0) {
						nErr++;
						continue; // 次のデータへ
					}
				}
				catch (Exception) {
					nErr++;
					continue; // 次のデータへ
				}

				//データ項目「ROSN_S：文字の回転角度」
				if (strFile.ToUpper() == "ROSN_SYM.DBF" || strFile.ToUpper() == "ROSN_ANN.DBF") 
				{
					// ANG rule: empty accepted, otherwise a double in [0, 360). Any other value is
					// replaced by 0.
					strField = "ANG";
					recInfo = "";
					if (dt.Columns.Contains(strField))
					{
						if (!dt.Rows[idx].IsNull(strField))
						{
							recInfo = dt.Rows[idx][strField].ToString();
						}
						bError = false;
						if (!String.IsNullOrEmpty(recInfo))
						{
							if (Double.TryParse(recInfo, out dValue))
							{
								if (!(dValue >= 0 && dValue < 360)) bError = true;
							}
							else
							{
								bError = true;
							}
						}
						if (bError)
						{
							dt.Rows[idx][strField] = 0;
							// recInfo first holds the raw value and is then replaced by the CSV
							// line, which embeds that value. Rows with different bad values
							// therefore produce different lines.
							recInfo = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName +","+ strFile.ToUpper() + ",路線価線,路線価番号(ROSEN_N)," + strRosenK + ",文字の回転角度(ANG)," + String.Format("値を修正しました。({0}⇒0)", recInfo);
							// The row is edited and bUpdate is set even when the line is a
							// duplicate, so every bad row is repaired though only one line is
							// written.
							if (!CheckList.ContainsKey(recInfo))
							{
								swLogRepair.WriteLine(recInfo);
								errCnt.RepairCnt += 1;
								// The distinct repair key is the ROSEN_N value, in mode 0's set.
								errCnt.SetDistinctRepairCnt(0, strRosenK);
								CheckList.Add(recInfo, recInfo);
							}
							bUpdate=true;
						}
					}
				}
				//データ項目「POINT:文字の基準位置」
				if (strFile.ToUpper() == "ROSN_ANN.DBF")
				{
					strField = "POINT";
					recInfo = "";
					if (dt.Columns.Contains(strField))
					{
						if (!dt.Rows[idx].IsNull(strField))
						{
							recInfo = dt.Rows[idx][strField].ToString();
						}
						bError = false;
						if (!String.IsNullOrEmpty(recInfo))
						{
							//2019.07.18:1～9の数値で無い場合は5を入れる
							bool bRet = false;
							// Same outcome as the other POINT checks: empty accepted, integers 1
							// to 9 pass, and everything else is set to 5.
							if (int.TryParse(recInfo, out nValue))
							{
								if (nValue >= 1 && nValue <= 9) bRet = true;
							}
							if (!bRet) bError = true;
						}
						if (bError)
						{
							dt.Rows[idx][strField] = 5;
							recInfo = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName +","+ strFile.ToUpper() + ",路線価線,路線価番号(ROSEN_N)," + strRosenK + ",文字の基準位置(POINT)," + String.Format("値を修正しました。({0}⇒5)", recInfo);
							if (!CheckList.ContainsKey(recInfo))
							{
								swLogRepair.WriteLine(recInfo);
								errCnt.RepairCnt += 1;
								errCnt.SetDistinctRepairCnt(0, strRosenK);
								CheckList.Add(recInfo, recInfo);
							}
							bUpdate = true;
						}
					}
				}

				//データ項目「ROSEN_K:価格(1000倍値)」
				strField = "ROSEN_K";
				// ROSEN_K is reported only: an empty value gives a 値が空です line, and a non-integer
				// or non-positive value gives a 正常範囲外 line.
				recInfo = null;
				if (dt.Columns.Contains(strField))
				{
					if (!dt.Rows[idx].IsNull(strField))
					{
						recInfo = dt.Rows[idx][strField].ToString();
					}
					if (String.IsNullOrEmpty(recInfo))
					{
						recInfo = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + "," + strFile.ToUpper() + ",路線価線,路線価番号(ROSEN_N)," + strRosenK + ",価格(ROSEN K),値が空です。";
						if (!CheckList.ContainsKey(recInfo))
						{
							swLogErr.WriteLine(recInfo);
							errCnt.ErrCnt += 1;
							errCnt.SetDistinctErrCnt(0, strRosenK);
							CheckList.Add(recInfo, recInfo);
						}
					}
					else
					{
						bError = false;
						if (int.TryParse(recInfo, out nValue))
						{
							if (nValue <= 0) bError = true;
						}
						else
						{
							bError = true;
						}
						if (bError)
						{
							recInfo = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName +"," + strFile.ToUpper() + ",路線価線,路線価番号(ROSEN_N)," + strRosenK + ",価格(ROSEN K)," + String.Format("値が正常範囲外です。({0})", recInfo);
							if (!CheckList.ContainsKey(recInfo))
							{
								swLogErr.WriteLine(recInfo);
								errCnt.ErrCnt += 1;
								errCnt.SetDistinctErrCnt(0, strRosenK);
								CheckList.Add(recInfo, recInfo);
							}
						}
					}
				}
				//データ項目「GAIRO_F:主要な街路フラグ」
				strField = "GAIRO_F";
				// GAIRO_F: empty is reported as an error; a value other than 1 or 2 is blanked and
				// logged as a repair.
				recInfo = null;
				if (dt.Columns.Contains(strField))
				{
					if (!dt.Rows[idx].IsNull(strField))
					{
						recInfo = dt.Rows[idx][strField].ToString();
					}
					if (String.IsNullOrEmpty(recInfo))
					{
						recInfo = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName +","+ strFile.ToUpper() + ",路線価線,路線価番号(ROSEN_N)," + strRosenK + ",主要な街路フラグ(GAIRO_F),値が空です。";
						if (!CheckList.ContainsKey(recInfo))
						{
							swLogErr.WriteLine(recInfo);
							errCnt.ErrCnt += 1;
							errCnt.SetDistinctErrCnt(0, strRosenK);
							CheckList.Add(recInfo, recInfo);
						}
					}
					else
					{
						bError = false;
						if (int.TryParse(recInfo, out nValue))
						{
							if (nValue < 1 || nValue > 2) bError = true;
						}
						else
						{
							bError = true;
						}
						if (bError)
						{
							dt.Rows[idx][strField] = "";
							recInfo = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + "," + strFile.ToUpper() + ",路線価線,路線価番号(ROSEN_N)," + strRosenK + ",主要な街路フラグ(GAIRO_F)," + String.Format("値を修正しました。({0}⇒)", recInfo);
							if (!CheckList.ContainsKey(recInfo))
							{
								swLogRepair.WriteLine(recInfo);
								errCnt.RepairCnt += 1;
								errCnt.SetDistinctRepairCnt(0, strRosenK);
								CheckList.Add(recInfo, recInfo);
							}
							bUpdate = true; // 自動修正した時にはＤＢを閉じる前に上書きセーブが必要
						}
					}
				}
				//データ項目「YOUTO:用途地区」
				strField = "YOUTO";
				// YOUTO: empty is reported as an error; a value outside 400 to 419 is blanked and
				// logged as a repair.
				recInfo = null;
				if (dt.Columns.Contains(strField))
				{
					if (!dt.Rows[idx].IsNull(strField))
					{
						recInfo = dt.Rows[idx][strField].ToString();
					}
					if (String.IsNullOrEmpty(recInfo))
					{
						recInfo = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName +","+ strFile.ToUpper() +",路線価線,路線価番号(ROSEN_N)," + strRosenK + ",用途地区区分(YOUTO),値が空です。";
						if (!CheckList.ContainsKey(recInfo))
						{
							swLogErr.WriteLine(recInfo);
							errCnt.ErrCnt += 1;
							errCnt.SetDistinctErrCnt(0, strRosenK);
							CheckList.Add(recInfo, recInfo);
						}
					}
					else
					{
						bError = false;
						if (int.TryParse(recInfo, out nValue))
						{
							if (nValue < 400 || nValue > 419) bError = true;
						}
						else
						{
							bError = true;
						}
						if (bError)
						{
							dt.Rows[idx][strField] = "";
							recInfo = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName +","+strFile.ToUpper() + ",路線価線,路線価番号(ROSEN_N)," + strRosenK + ",用途地区区分(YOUTO)," + String.Format("値を修正しました。({0}⇒)", recInfo);
							if (!CheckList.ContainsKey(recInfo))
							{
								swLogRepair.WriteLine(recInfo);
								errCnt.RepairCnt += 1;
								errCnt.SetDistinctRepairCnt(0, strRosenK);
								CheckList.Add(recInfo, recInfo);
							}
							bUpdate = true; // 自動修正した時にはＤＢを閉じる前に上書きセーブが必要
						}
					}
				}
				//データ項目「JITEN_1、JITEN_2、JITEN_3」
				if (dt.Columns.Contains("JITEN_1") && dt.Columns.Contains("JITEN_2") && dt.Columns.Contains("JITEN_3"))
				{
					// Each flag records whether that JITEN failed its range test. Flags for fields
					// that m_Jiten skips stay false.
					bool bResult1 = false;
					bool bResult2 = false;
					bool bResult3 = false;

					strField = "JITEN_1";
					recInfo = null;
					if (!dt.Rows[idx].IsNull(strField))
					{
						recInfo = dt.Rows[idx][strField].ToString();
					}
					// JITEN_1 is always checked. Besides 0 to 1, exactly 99999 is accepted, so
					// "99999" and "99999.0" pass but "99998" fails.
					bError = false;
					if (!String.IsNullOrEmpty(recInfo))
					{
						if (Double.TryParse(recInfo, out dValue))
						{
							//値が正常の範囲でない場合にエラー出力
							//99999の時はエラーとしない
							if ((dValue >= 0 && dValue <= 1) || dValue == 99999.0d) bError = false; else bError = true;
						}
						else
						{
							bError = true;
						}
					}
					if (bError)
					{
						recInfo = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + "," + strFile.ToUpper() + ",路線価線,路線価番号(ROSEN_N)," + strRosenK + ",時点修正率1(JITEN_1)," + String.Format("値が正常範囲外です。({0})", recInfo);
						if (!CheckList.ContainsKey(recInfo))
						{
							swLogErr.WriteLine(recInfo);
							errCnt.ErrCnt += 1;
							errCnt.SetDistinctErrCnt(0, strRosenK);
							CheckList.Add(recInfo, recInfo);
						}
					}
					bResult1 = bError;

					//2012.3.7修正
					//3択式へのバージョンアップに伴い、JITEN_2はNULLも許容する様仕様変更
					if (this.m_Jiten >= 2)
					{
						// Checked only when m_Jiten is 2 or 3. An empty value is accepted.
						strField = "JITEN_2";
						recInfo = null;
						if (!dt.Rows[idx].IsNull(strField))
						{
							recInfo = dt.Rows[idx][strField].ToString();
						}
						bError = false;
						if (!String.IsNullOrEmpty(recInfo))
						{
							if (Double.TryParse(recInfo, out dValue))
							{
								//値が正常の範囲でない場合にエラー出力
								//99999の時はエラーとしない
								if ((dValue >= 0 && dValue <= 1) || dValue == 99999.0d) bError = false; else bError = true;
							}
							else
							{
								bError = true;
							}
						}
						if (bError)
						{
							recInfo = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + "," + strFile.ToUpper() + ",路線価線,路線価番号(ROSEN_N)," + strRosenK + ",時点修正率2(JITEN_2)," + String.Format("値が正常範囲外です。({0})", recInfo);
							if (!CheckList.ContainsKey(recInfo))
							{
								swLogErr.WriteLine(recInfo);
								errCnt.ErrCnt += 1;
								errCnt.SetDistinctErrCnt(0, strRosenK);
								CheckList.Add(recInfo, recInfo);
							}
						}
						bResult2 = bError;
					}

					//2012.3.7修正
					//3択式へのバージョンアップに伴い、JITEN_3はNULLも許容する様仕様変更
					if (this.m_Jiten >= 3)
					{
						// Checked only when m_Jiten is 3.
						strField = "JITEN_3";
						recInfo = null;
						if (!dt.Rows[idx].IsNull(strField))
						{
							recInfo = dt.Rows[idx][strField].ToString();
						}
						bError = false;
						if (!String.IsNullOrEmpty(recInfo))
						{
							if (Double.TryParse(recInfo, out dValue))
							{
								//値が正常の範囲でない場合にエラー出力
								//99999の時はエラーとしない
								if ((dValue >= 0 && dValue <= 1) || dValue == 99999.0d) bError = false; else bError = true;
							}
							else
							{
								bError = true;
							}
						}
						if (bError)
						{
							recInfo = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + "," + strFile.ToUpper() + ",路線価線,路線価番号(ROSEN_N)," + strRosenK + ",時点修正率3(JITEN_3)," + String.Format("値が正常範囲外です。({0})", recInfo);
							if (!CheckList.ContainsKey(recInfo))
							{
								swLogErr.WriteLine(recInfo);
								errCnt.ErrCnt += 1;
								errCnt.SetDistinctErrCnt(0, strRosenK);
								CheckList.Add(recInfo, recInfo);
							}
						}
						bResult3 = bError;
					}

					//数値としての関連スコアチェック
					//2012.03.07修正
					//3択式への変更に伴い、時点修正率は隣のJITEN_xが正常に正数値出力されていた場合のみ、
					//整合性チェックをかける
					double dJiten1Value, dJiten2Value;
					// Logged only when both values passed their range tests, m_Jiten is at least
					// 2, both parse, neither is 99999, and JITEN_2 is larger. With m_Jiten 2, 0.8
					// then 0.9 logs one line, while 0.8 then 99999 logs none.
					if ((!bResult1 && !bResult2 && this.m_Jiten >= 2 ) && (!dt.Rows[idx].IsNull("JITEN_1") && !String.IsNullOrEmpty(dt.Rows[idx]["JITEN_1"].ToString()) && !dt.Rows[idx].IsNull("JITEN_2") && !String.IsNullOrEmpty(dt.Rows[idx]["JITEN_2"].ToString()) && Double.TryParse(dt.Rows[idx]["JITEN_1"].ToString(), out dJiten1Value) && Double.TryParse(dt.Rows[idx]["JITEN_2"].ToString(), out dJiten2Value) && dJiten2Value > dJiten1Value && dJiten2Value != 99999 && dJiten1Value != 99999))
					{
						recInfo = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + "," + strFile.ToUpper() + ",路線価線,路線価番号(ROSEN_N)," + strRosenK + ",時点修正率2(JITEN_2),値が時点修正率1より大きいです。";
						if (!CheckList.ContainsKey(recInfo))
						{
							swLogErr.WriteLine(recInfo);
							errCnt.ErrCnt += 1;
							errCnt.SetDistinctErrCnt(0, strRosenK);
							CheckList.Add(recInfo, recInfo);
						}
					}
					// Same rule for JITEN_3 against JITEN_2, and it needs m_Jiten 3.
					if ((!bResult2 && !bResult3 && this.m_Jiten >= 3) && (!dt.Rows[idx].IsNull("JITEN_2") && !String.IsNullOrEmpty(dt.Rows[idx]["JITEN_2"].ToString()) && !dt.Rows[idx].IsNull("JITEN_3") && !String.IsNullOrEmpty(dt.Rows[idx]["JITEN_3"].ToString()) && Double.TryParse(dt.Rows[idx]["JITEN_2"].ToString(), out dJiten1Value) && Double.TryParse(dt.Rows[idx]["JITEN_3"].ToString(), out dJiten2Value) && dJiten2Value > dJiten1Value && dJiten2Value != 99999 && dJiten1Value != 99999))
					{
						recInfo = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + "," + strFile.ToUpper() + ",路線価線,路線価番号(ROSEN_N)," + strRosenK + ",時点修正率3(JITEN_3),値が時点修正率2より大きいです。";
						if (!CheckList.ContainsKey(recInfo))
						{
							swLogErr.WriteLine(recInfo);
							errCnt.ErrCnt += 1;
							errCnt.SetDistinctErrCnt(0, strRosenK);
							CheckList.Add(recInfo, recInfo);
						}
					}
				}
			}
			return nErr;
		}

		// 標準宅地ﾃﾞｰﾀﾍﾞｰｽﾁｪｯｸ
		private int CheckHyojunDB_Kernel(DataTable dt, string strFile, CLogInfo logInfo,
											StreamWriter swLogErr,
											StreamWriter swLogRepair,
											StreamWriter swLogException,
											CErrCnt errCnt,
											out bool bUpdate) 
		{
			// Standard-lot counterpart of CheckRosenDB_Kernel, keyed by HYOTK_N and counted under
			// mode 1. It uses the same CSV layout with data kind 標準宅地. HYOTA_K and SYOZAI are only
			// reported; HYOTK_F and YOUTO are blanked, ANG is set to 0 and POINT to 5. The JITEN
			// rules, including 99999 and m_Jiten, are the same.
			bool		bColumn	= false;
			string		strColumn;
			int			idx;
			int			nValue;

			double dValue;
			string strField = null;
			bool bError = false;

			int nErr = 0;
			string recInfo = null;
			string strHyojunK;
			Dictionary<string, string> CheckList = new Dictionary<string, string>();

			bUpdate = false;

			//HTYJ(標準宅地)マッピングジョブのチェック(属性項目「財産番号」)
			//2008.9.9仕様変更に伴い、正味の標準宅地のデータ項目部分のﾁｪｯｸを行うよう変更する
			bColumn = false;
			strColumn = "HYOTK_N";
			foreach (DataColumn column in dt.Columns) 
			{
				if (column.ColumnName.ToUpper() == strColumn) 
				{
					bColumn = true;
					break;
				}
			}
			if (!bColumn) 
			{
				return ++nErr;
			}

			for (idx=0; idx<dt.Rows.Count; idx++) 
			{
				strHyojunK = null;
				try 
				{
					// A DBNull key throws into the catch; an empty key is counted. Either way, the
					// row is skipped with no CSV line.
					strHyojunK = (string)dt.Rows[idx]["HYOTK_N"];
					if (strHyojunK.Length == 0) 
					{
						nErr++;
						continue; // 次のデータへ
					}
				}
				catch (Exception) 
				{
					nErr++;
					continue; // 次のデータへ
				}

				//データ項目「HYOJ_S:文字の回転角度」
				if (strFile.ToUpper() == "HYOJ_SYM.DBF" || strFile.ToUpper() == "HYOJ_ANN.DBF") 
				{
					// ANG applies to both HYOJ_SYM and HYOJ_ANN.
					strField = "ANG";
					recInfo = "";
					if (dt.Columns.Contains(strField))
					{
						if (!dt.Rows[idx].IsNull(strField))
						{
							recInfo = dt.Rows[idx][strField].ToString();
						}
						bError = false;
						if (!String.IsNullOrEmpty(recInfo))
						{
							if (Double.TryParse(recInfo, out dValue))
							{
								if (!(dValue >= 0 && dValue < 360)) bError = true;
							}
							else
							{
								bError = true;
							}
						}
						if (bError)
						{
							dt.Rows[idx][strField] = 0;
							recInfo = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + "," + strFile.ToUpper() + ",標準宅地,標準宅地番号(HYOTK_K)," + strHyojunK + ",文字の回転角度(ANG)," + String.Format("値を修正しました。({0}⇒0)", recInfo);
							if (!CheckList.ContainsKey(recInfo))
							{
								swLogRepair.WriteLine(recInfo);
								errCnt.RepairCnt += 1;
								errCnt.SetDistinctRepairCnt(1, strHyojunK);
								CheckList.Add(recInfo, recInfo);
							}
							bUpdate = true; // 自動修正した時にはＤＢを閉じる前に上書きセーブが必要
						}
					}
				}
				//データ項目「POINT:文字の基準位置」
				if (strFile.ToUpper() == "HYOJ_ANN.DBF")
				{
					strField = "POINT";
					recInfo = "";
					if (dt.Columns.Contains(strField))
					{
						if (!dt.Rows[idx].IsNull(strField))
						{
							recInfo = dt.Rows[idx][strField].ToString();
						}
						bError = false;
						if (!String.IsNullOrEmpty(recInfo))
						{
							//2019.07.18:1～9の数値で無い場合は5を入れる
							bool bRet = false;
							if (int.TryParse(recInfo, out nValue))
							{
								if (nValue >= 1 && nValue <= 9) bRet = true;
							}
							if (!bRet) bError = true;
						}
						if (bError)
						{
							dt.Rows[idx][strField] = 5;
							recInfo = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + "," + strFile.ToUpper() + ",標準宅地,標準宅地番号(HYOTK_K)," + strHyojunK + ",文字の基準位置(POINT)," + String.Format("値を修正しました。({0}⇒5)", recInfo);
							if (!CheckList.ContainsKey(recInfo))
							{
								swLogRepair.WriteLine(recInfo);
								errCnt.RepairCnt += 1;
								errCnt.SetDistinctRepairCnt(1, strHyojunK);
								CheckList.Add(recInfo, recInfo);
							}
							bUpdate = true; // 自動修正した時にはＤＢを閉じる前に上書きセーブが必要
						}
					}
				}

				//データ項目「H_SYMBOL:価格(1000倍値)」
				strField = "HYOTA_K";
				// HYOTA_K: empty and non-positive values are reported on separate message lines
				// and never changed.
				recInfo = null;
				if (dt.Columns.Contains(strField))
				{
					if (!dt.Rows[idx].IsNull(strField))
					{
						recInfo = dt.Rows[idx][strField].ToString();
					}
					if (String.IsNullOrEmpty(recInfo))
					{
						recInfo = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + "," + strFile.ToUpper() + ",標準宅地,標準宅地番号(HYOTK_K)," + strHyojunK + ",価格(HYOTA K),値が空です。";
						if (!CheckList.ContainsKey(recInfo))
						{
							swLogErr.WriteLine(recInfo);
							errCnt.ErrCnt += 1;
							errCnt.SetDistinctErrCnt(1, strHyojunK);
							CheckList.Add(recInfo, recInfo);
						}
					}
					else
					{
						bError = false;
						if (int.TryParse(recInfo, out nValue))
						{
							if (nValue <= 0) bError = true;
						}
						else
						{
							bError = true;
						}
						if (bError)
						{
							recInfo = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName +","+ strFile.ToUpper() + ",標準宅地,標準宅地番号(HYOTK_K)," + strHyojunK + ",価格(HYOTA K)," + String.Format("値が正常範囲外です。({0})", recInfo);
							if (!CheckList.ContainsKey(recInfo))
							{
								swLogErr.WriteLine(recInfo);
								errCnt.ErrCnt += 1;
								errCnt.SetDistinctErrCnt(1, strHyojunK);
								CheckList.Add(recInfo, recInfo);
							}
						}
					}
				}
				//データ項目「SYOZAI:所在」
				strField = "SYOZAI";
				// SYOZAI: only a null or empty value is reported.
				recInfo = null;
				if (dt.Columns.Contains(strField))
				{
					if (!dt.Rows[idx].IsNull(strField))
					{
						recInfo = dt.Rows[idx][strField].ToString();
					}
					if (String.IsNullOrEmpty(recInfo))
					{
						recInfo = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + "," + strFile.ToUpper() + ",標準宅地,標準宅地番号(HYOTK_K)," + strHyojunK + ",所在(SYOZAI),値が空です。";
						if (!CheckList.ContainsKey(recInfo))
						{
							swLogErr.WriteLine(recInfo);
							errCnt.ErrCnt += 1;
							errCnt.SetDistinctErrCnt(1, strHyojunK);
							CheckList.Add(recInfo, recInfo);
						}
					}
				}
				//データ項目「H_FLAG:標準宅地フラグ」
				strField = "HYOTK_F";
				// HYOTK_F: empty is an error; a value other than 1 or 2 is blanked and logged as a
				// repair.
				recInfo = null;
				if (dt.Columns.Contains(strField))
				{
					if (!dt.Rows[idx].IsNull(strField))
					{
						recInfo = dt.Rows[idx][strField].ToString();
					}
					if (String.IsNullOrEmpty(recInfo))
					{
						recInfo = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + "," + strFile.ToUpper() + ",標準宅地,標準宅地番号(HYOTK_K)," + strHyojunK + ",標準宅地フラグ(HYOTK_F),値が空です。";
						if (!CheckList.ContainsKey(recInfo))
						{
							swLogErr.WriteLine(recInfo);
							errCnt.ErrCnt += 1;
							errCnt.SetDistinctErrCnt(1, strHyojunK);
							CheckList.Add(recInfo, recInfo);
						}
					}
					else
					{
						bError = false;
						if (int.TryParse(recInfo, out nValue))
						{
							if (nValue < 1 || nValue > 2) bError = true;
						}
						else
						{
							bError = true;
						}
						if (bError)
						{
							dt.Rows[idx][strField] = "";
							recInfo = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName +","+ strFile.ToUpper() + ",標準宅地,標準宅地番号(HYOTK_K)," + strHyojunK + ",標準宅地フラグ(HYOTK_F)," + String.Format("値を修正しました。({0}⇒)", recInfo);
							if (!CheckList.ContainsKey(recInfo))
							{
								swLogRepair.WriteLine(recInfo);
								errCnt.RepairCnt += 1;
								errCnt.SetDistinctRepairCnt(1, strHyojunK);
								CheckList.Add(recInfo, recInfo);
							}
							bUpdate = true; // 自動修正した時にはＤＢを閉じる前に上書きセーブが必要
						}
					}
				}
				//データ項目「YOUTO:用途地区」
				strField = "YOUTO";
				// YOUTO: empty is an error; a value outside 400 to 419 is blanked and logged as a
				// repair.
				recInfo = null;
				if (dt.Columns.Contains(strField))
				{
					if (!dt.Rows[idx].IsNull(strField))
					{
						recInfo = dt.Rows[idx][strField].ToString();
					}
					if (String.IsNullOrEmpty(recInfo))
					{
						recInfo = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + "," + strFile.ToUpper() + ",標準宅地,標準宅地番号(HYOTK_K)," + strHyojunK + ",用途地区区分(YOUTO),値が空です。";
						if (!CheckList.ContainsKey(recInfo))
						{
							swLogErr.WriteLine(recInfo);
							errCnt.ErrCnt += 1;
							errCnt.SetDistinctErrCnt(1, strHyojunK);
							CheckList.Add(recInfo, recInfo);
						}
					}
					else
					{
						bError = false;
						if (int.TryParse(recInfo, out nValue))
						{
							if (nValue < 400 || nValue > 419) bError = true;
						}
						else
						{
							bError = true;
						}
						if (bError)
						{
							dt.Rows[idx][strField] = "";
							recInfo = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + "," + strFile.ToUpper() + ",標準宅地,標準宅地番号(HYOTK_K)," + strHyojunK + ",用途地区区分(YOUTO)," + String.Format("値を修正しました。({0}⇒)", recInfo);
							if (!CheckList.ContainsKey(recInfo))
							{
								swLogRepair.WriteLine(recInfo);
								errCnt.RepairCnt += 1;
								errCnt.SetDistinctRepairCnt(1, strHyojunK);
								CheckList.Add(recInfo, recInfo);
							}
							bUpdate = true; // 自動修正した時にはＤＢを閉じる前に上書きセーブが必要
						}
					}
				}
				//データ項目「JITEN_1、JITEN_2、JITEN_3」
				if (dt.Columns.Contains("JITEN_1") && dt.Columns.Contains("JITEN_2") && dt.Columns.Contains("JITEN_3"))
				{
					// JITEN checks are gated by m_Jiten exactly as in CheckRosenDB_Kernel.
					bool bResult1 = false;
					bool bResult2 = false;
					bool bResult3 = false;

					strField = "JITEN_1";
					recInfo = null;
					if (!dt.Rows[idx].IsNull(strField))
					{
						recInfo = dt.Rows[idx][strField].ToString();
					}
					bError = false;
					if (!String.IsNullOrEmpty(recInfo))
					{
						if (Double.TryParse(recInfo, out dValue))
						{
							//値が正常の範囲でない場合にエラー出力
							//99999の時はエラーとしない
							if ((dValue >= 0 && dValue <= 1) || dValue == 99999.0d) bError = false; else bError = true;
						}
						else
						{
							bError = true;
						}
					}
					if (bError)
					{
						recInfo = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + "," + strFile.ToUpper() + ",標準宅地,標準宅地番号(HYOTK_K)," + strHyojunK + ",時点修正率1(JITEN_1)," + String.Format("値が正常範囲外です。({0})", recInfo);
						if (!CheckList.ContainsKey(recInfo))
						{
							swLogErr.WriteLine(recInfo);
							errCnt.ErrCnt += 1;
							errCnt.SetDistinctErrCnt(1, strHyojunK);
							CheckList.Add(recInfo, recInfo);
						}
					}
					bResult1 = bError;

					//2012.3.7修正
					//3択式へのバージョンアップに伴い、JITEN_2はNULLも許容する様仕様変更
					if (this.m_Jiten >= 2)
					{
						strField = "JITEN_2";
						recInfo = null;
						if (!dt.Rows[idx].IsNull(strField))
						{
							recInfo = dt.Rows[idx][strField].ToString();
						}
						bError = false;
						if (!String.IsNullOrEmpty(recInfo))
						{
							if (Double.TryParse(recInfo, out dValue))
							{
								//値が正常の範囲でない場合にエラー出力
								//99999の時はエラーとしない
								if ((dValue >= 0 && dValue <= 1) || dValue == 99999.0d) bError = false; else bError = true;
							}
							else
							{
								bError = true;
							}
						}
						if (bError)
						{
							recInfo = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + "," + strFile.ToUpper() + ",標準宅地,標準宅地番号(HYOTK_K)," + strHyojunK + ",時点修正率2(JITEN_2)," + String.Format("値が正常範囲外です。({0})", recInfo);
							if (!CheckList.ContainsKey(recInfo))
							{
								swLogErr.WriteLine(recInfo);
								errCnt.ErrCnt += 1;
								errCnt.SetDistinctErrCnt(1, strHyojunK);
								CheckList.Add(recInfo, recInfo);
							}
						}
						bResult2 = bError;
					}

					//2012.3.7修正
					//3択式へのバージョンアップに伴い、JITEN_3はNULLも許容する様仕様変更
					if (this.m_Jiten >= 3)
					{
						strField = "JITEN_3";
						recInfo = null;
						if (!dt.Rows[idx].IsNull(strField))
						{
							recInfo = dt.Rows[idx][strField].ToString();
						}
						bError = false;
						if (!String.IsNullOrEmpty(recInfo))
						{
							if (Double.TryParse(recInfo, out dValue))
							{
								//値が正常の範囲でない場合にエラー出力
								//99999の時はエラーとしない
								if ((dValue >= 0 && dValue <= 1) || dValue == 99999.0d) bError = false; else bError = true;
							}
							else
							{
								bError = true;
							}
						}
						if (bError)
						{
							recInfo = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName +","+ strFile.ToUpper() + ",標準宅地,標準宅地番号(HYOTK_K)," + strHyojunK + ",時点修正率3(JITEN_3)," + String.Format("値が正常範囲外です。({0})", recInfo);
							if (!CheckList.ContainsKey(recInfo))
							{
								swLogErr.WriteLine(recInfo);
								errCnt.ErrCnt += 1;
								errCnt.SetDistinctErrCnt(1, strHyojunK);
								CheckList.Add(recInfo, recInfo);
							}
						}
						bResult3 = bError;
					}

					//数値としての関連スコアチェック
					//2012.03.07修正
					//3択式への変更に伴い、時点修正率は隣のJITEN_xが正常に正数値出力されていた場合のみ、
					//整合性チェックをかける
					double dJiten1Value, dJiten2Value;
					// The order check needs both range results clean and neither value equal to
					// 99999.
					if ((!bResult1 && !bResult2 && this.m_Jiten >= 2 ) && (!dt.Rows[idx].IsNull("JITEN_1") && !String.IsNullOrEmpty(dt.Rows[idx]["JITEN_1"].ToString()) && !dt.Rows[idx].IsNull("JITEN_2") && !String.IsNullOrEmpty(dt.Rows[idx]["JITEN_2"].ToString()) && Double.TryParse(dt.Rows[idx]["JITEN_1"].ToString(), out dJiten1Value) && Double.TryParse(dt.Rows[idx]["JITEN_2"].ToString(), out dJiten2Value) && dJiten2Value > dJiten1Value && dJiten2Value != 99999 && dJiten1Value != 99999))
						{
						recInfo = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + "," + strFile.ToUpper() + ",標準宅地,標準宅地番号(HYOTK_K)," + strHyojunK + ",時点修正率2(JITEN_2),値が時点修正率1より大きいです。";
						if (!CheckList.ContainsKey(recInfo))
						{
							swLogErr.WriteLine(recInfo);
							errCnt.ErrCnt += 1;
							errCnt.SetDistinctErrCnt(1, strHyojunK);
							CheckList.Add(recInfo, recInfo);
						}
					}
					if ((!bResult2 && !bResult3 && this.m_Jiten >= 3) && (!dt.Rows[idx].IsNull("JITEN_2") && !String.IsNullOrEmpty(dt.Rows[idx]["JITEN_2"].ToString()) && !dt.Rows[idx].IsNull("JITEN_3") && !String.IsNullOrEmpty(dt.Rows[idx]["JITEN_3"].ToString()) && Double.TryParse(dt.Rows[idx]["JITEN_2"].ToString(), out dJiten1Value) && Double.TryParse(dt.Rows[idx]["JITEN_3"].ToString(), out dJiten2Value) && dJiten2Value > dJiten1Value && dJiten2Value != 99999 && dJiten1Value != 99999))
						{
						recInfo = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + "," + strFile.ToUpper() + ",標準宅地,標準宅地番号(HYOTK_K)," + strHyojunK + ",時点修正率3(JITEN_3),値が時点修正率2より大きいです。";
						if (!CheckList.ContainsKey(recInfo))
						{
							swLogErr.WriteLine(recInfo);
							errCnt.ErrCnt += 1;
							errCnt.SetDistinctErrCnt(1, strHyojunK);
							CheckList.Add(recInfo, recInfo);
						}
					}
				}
			}

			return nErr;
		}

		// 状況類似ﾃﾞｰﾀﾍﾞｰｽﾁｪｯｸ
		private int CheckRuijiDB_Kernel(DataTable dt, string strFile, CLogInfo logInfo,
										StreamWriter swLogErr,
										StreamWriter swLogRepair,
										StreamWriter swLogException,
										CErrCnt errCnt,
										out bool bUpdate) 
		{
			// Similar-area counterpart keyed by JKONO and counted under mode 2. Here YOUTO is
			// optional: an empty value passes, and a missing column or DBNull only adds to nErr.
			// Non-digit or out-of-range values are blanked and logged as repairs. ANG and POINT
			// apply only to JYOU_ANN.DBF.
			bool		bColumn		= false;
			string		strColumn;
			int			idx;
			short		sYouto;
			int			nValue;

			double dValue;
			string strField = null;
			bool bError = false;

			int nErr = 0;
			string recInfo = null;
			string sData = null;
			string jyoukeiko;
			Dictionary<string, string> CheckList = new Dictionary<string, string>();

			bUpdate = false;

			//JYOU(状況類似)マッピングジョブのチェック(属性項目「状況類似地域番号」)
			bColumn = false;
			strColumn = "JKONO";
			foreach (DataColumn column in dt.Columns) 
			{
				if (column.ColumnName.ToUpper() == strColumn) 
				{
					bColumn = true;
					break;
				}
			}
			if (!bColumn) 
			{
				return ++nErr;
			}
			for (idx=0; idx<dt.Rows.Count; idx++) 
			{
				jyoukeiko = null;
				strColumn = "JKONO";
				try 
				{
					jyoukeiko = (string)dt.Rows[idx][strColumn];
					if (jyoukeiko.Length == 0) 
					{
						nErr++;
						continue; // 次のデータへ
					}
				}
				catch (Exception) 
				{
					nErr++;
					continue; // 次のデータへ
				}
				
				strColumn = "YOUTO";
				try 
				{
					// Throws for DBNull or when the YOUTO column is absent. The catch below counts
					// it and the row continues to the ANG and POINT checks.
					sData = (string)dt.Rows[idx][strColumn];
					if (sData.Length > 0) 
					{
						bool bValue = false;
						if (IsNumeric(sData, false) == false) 
						{
							bValue = true;
						}
						else 
						{
							try 
							{
								// Full-width digits pass IsNumeric but fail this conversion, so
								// they are blanked. Values above 32767 also throw and are blanked.
								sYouto = Convert.ToInt16(sData);
								if (sYouto < 400 || sYouto > 419) 
								{	// 用途地区ｺｰﾄﾞ400～419
									bValue = true;
								}
							}
							catch (Exception) 
							{
								bValue = true;
							}
						}
						if (bValue) 
						{
							// Blanked regardless of bRepair, because this checker always repairs.
							dt.Rows[idx][strColumn] = "";
							recInfo = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName +","+ strFile.ToUpper() + ",状況類似,状況類似地域番号(JKONO)," + jyoukeiko + ",用途地区区分(YOUTO)," + String.Format("値を修正しました。({0}⇒)", sData);
							if (!CheckList.ContainsKey(recInfo))
							{
								swLogRepair.WriteLine(recInfo);
								errCnt.RepairCnt += 1;
								errCnt.SetDistinctRepairCnt(2, jyoukeiko);
								CheckList.Add(recInfo, recInfo);
							}
							bUpdate = true; // 自動修正した時にはＤＢを閉じる前に上書きセーブが必要
						}
					}
				}
				catch (Exception) 
				{
					nErr++;
				}
				//データ項目「JV_ANG：文字の回転角度」
				if (strFile.ToUpper() == "JYOU_ANN.DBF") 
				{
					// ANG rule and repair to 0, for JYOU_ANN.DBF only.
					strField = "ANG";
					recInfo = "";
					if (dt.Columns.Contains(strField))
					{
						if (!dt.Rows[idx].IsNull(strField))
						{
							recInfo = dt.Rows[idx][strField].ToString();
						}
						bError = false;
						if (!String.IsNullOrEmpty(recInfo))
						{
							if (Double.TryParse(recInfo, out dValue))
							{
								if (!(dValue >= 0 && dValue < 360)) bError = true;
							}
							else
							{
								bError = true;
							}
						}
						if (bError)
						{
							dt.Rows[idx][strField] = 0;
							recInfo = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + "," + strFile.ToUpper() + ",状況類似,状況類似地域番号(JKONO)," + jyoukeiko + ",文字の回転角度(ANG)," + String.Format("値を修正しました。({0}⇒0)", recInfo);
							if (!CheckList.ContainsKey(recInfo))
							{
								swLogRepair.WriteLine(recInfo);
								errCnt.RepairCnt += 1;
								errCnt.SetDistinctRepairCnt(2, jyoukeiko);
								CheckList.Add(recInfo, recInfo);
							}
							bUpdate = true; // 自動修正した時にはＤＢを閉じる前に上書きセーブが必要
						}
					}
				}
				//データ項目「POINT:文字の基準位置」
				if (strFile.ToUpper() == "JYOU_ANN.DBF") {
					// POINT rule and repair to 5, for JYOU_ANN.DBF only.
					strField = "POINT";
					recInfo = "";
					if (dt.Columns.Contains(strField))
					{
						if (!dt.Rows[idx].IsNull(strField))
						{
							recInfo = dt.Rows[idx][strField].ToString();
						}
						bError = false;
						if (!String.IsNullOrEmpty(recInfo))
						{
							//2019.07.18:1～9の数値で無い場合は5を入れる
							bool bRet = false;
							if (int.TryParse(recInfo, out nValue))
							{
								if (nValue >= 1 && nValue <= 9) bRet = true;
							}
							if (!bRet) bError = true;
						}
						if (bError)
						{
							dt.Rows[idx][strField] = 5;
							recInfo = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + "," + strFile.ToUpper() + ",状況類似,状況類似地域番号(JKONO)," + jyoukeiko + ",文字の基準位置(POINT)," + String.Format("値を修正しました。({0}⇒5)", recInfo);
							if (!CheckList.ContainsKey(recInfo))
							{
								swLogRepair.WriteLine(recInfo);
								errCnt.RepairCnt += 1;
								errCnt.SetDistinctRepairCnt(2, jyoukeiko);
								CheckList.Add(recInfo, recInfo);
							}
							bUpdate = true; // 自動修正した時にはＤＢを閉じる前に上書きセーブが必要
						}
					}
				}
				//データ項目「JITEN_1、JITEN_2、JITEN_3」
				if (dt.Columns.Contains("JITEN_1") && dt.Columns.Contains("JITEN_2") && dt.Columns.Contains("JITEN_3"))
				{
					bool bResult1 = false;
					bool bResult2 = false;
					bool bResult3 = false;

					// JITEN checks follow the same m_Jiten gating and 99999 allowance as the other
					// _Kernel checkers.
					strField = "JITEN_1";
					recInfo = null;
					if (!dt.Rows[idx].IsNull(strField))
					{
						recInfo = dt.Rows[idx][strField].ToString();
					}
					bError = false;
					if (!String.IsNullOrEmpty(recInfo))
					{
						if (Double.TryParse(recInfo, out dValue))
						{
							//値が正常の範囲でない場合にエラー出力
							//99999の時はエラーとしない
							if ((dValue >= 0 && dValue <= 1) || dValue == 99999.0d) bError = false; else bError = true;
						}
						else
						{
							bError = true;
						}
					}
					if (bError)
					{
						recInfo = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + "," + strFile.ToUpper() + ",状況類似,状況類似地域番号(JKONO)," + jyoukeiko + ",時点修正率1(JITEN_1)," + String.Format("値が正常範囲外です。({0})", recInfo);
						if (!CheckList.ContainsKey(recInfo))
						{
							swLogErr.WriteLine(recInfo);
							errCnt.ErrCnt += 1;
							errCnt.SetDistinctErrCnt(2, jyoukeiko);
							CheckList.Add(recInfo, recInfo);
						}
					}
					bResult1 = bError;

					//2012.3.7修正
					//3択式へのバージョンアップに伴い、JITEN_2はNULLも許容する様仕様変更
					if (this.m_Jiten >= 2)
					{
						strField = "JITEN_2";
						recInfo = null;
						if (!dt.Rows[idx].IsNull(strField))
						{
							recInfo = dt.Rows[idx][strField].ToString();
						}
						bError = false;
						if (!String.IsNullOrEmpty(recInfo))
						{
							if (Double.TryParse(recInfo, out dValue))
							{
								//値が正常の範囲でない場合にエラー出力
								//99999の時はエラーとしない
								if ((dValue >= 0 && dValue <= 1) || dValue == 99999.0d) bError = false; else bError = true;
							}
							else
							{
								bError = true;
							}
						}
						if (bError)
						{
							recInfo = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + "," + strFile.ToUpper() + ",状況類似,状況類似地域番号(JKONO)," + jyoukeiko + ",時点修正率2(JITEN_2)," + String.Format("値が正常範囲外です。({0})", recInfo);
							if (!CheckList.ContainsKey(recInfo))
							{
								swLogErr.WriteLine(recInfo);
								errCnt.ErrCnt += 1;
								errCnt.SetDistinctErrCnt(2, jyoukeiko);
								CheckList.Add(recInfo, recInfo);
							}
						}
						bResult2 = bError;
					}

					//2012.3.7修正
					//3択式へのバージョンアップに伴い、JITEN_3はNULLも許容する様仕様変更
					if (this.m_Jiten >= 3)
					{
						strField = "JITEN_3";
						recInfo = null;
						if (!dt.Rows[idx].IsNull(strField))
						{
							recInfo = dt.Rows[idx][strField].ToString();
						}
						bError = false;
						if (!String.IsNullOrEmpty(recInfo))
						{
							if (Double.TryParse(recInfo, out dValue))
							{
								//値が正常の範囲でない場合にエラー出力
								//99999の時はエラーとしない
								if ((dValue >= 0 && dValue <= 1) || dValue == 99999.0d) bError = false; else bError = true;
							}
							else
							{
								bError = true;
							}
						}
						if (bError)
						{
							recInfo = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + "," + strFile.ToUpper() + ",状況類似,状況類似地域番号(JKONO)," + jyoukeiko + ",時点修正率3(JITEN_3)," + String.Format("値が正常範囲外です。({0})", recInfo);
							if (!CheckList.ContainsKey(recInfo))
							{
								swLogErr.WriteLine(recInfo);
								errCnt.ErrCnt += 1;
								errCnt.SetDistinctErrCnt(2, jyoukeiko);
								CheckList.Add(recInfo, recInfo);
							}
						}
						bResult3 = bError;
					}

					//数値としての関連スコアチェック
					//2012.03.07修正
					//3択式への変更に伴い、時点修正率は隣のJITEN_xが正常に正数値出力されていた場合のみ、
					//整合性チェックをかける
					double dJiten1Value, dJiten2Value;
					// The order checks log once per distinct line and count under mode 2's
					// distinct set.
					if ((!bResult1 && !bResult2 && this.m_Jiten >= 2 ) && (!dt.Rows[idx].IsNull("JITEN_1") && !String.IsNullOrEmpty(dt.Rows[idx]["JITEN_1"].ToString()) && !dt.Rows[idx].IsNull("JITEN_2") && !String.IsNullOrEmpty(dt.Rows[idx]["JITEN_2"].ToString()) && Double.TryParse(dt.Rows[idx]["JITEN_1"].ToString(), out dJiten1Value) && Double.TryParse(dt.Rows[idx]["JITEN_2"].ToString(), out dJiten2Value) && dJiten2Value > dJiten1Value && dJiten2Value != 99999 && dJiten1Value != 99999))
					{
						recInfo = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + "," + strFile.ToUpper() + ",状況類似,状況類似地域番号(JKONO)," + jyoukeiko + ",時点修正率2(JITEN_2),値が時点修正率1より大きいです。";
						if (!CheckList.ContainsKey(recInfo))
						{
							swLogErr.WriteLine(recInfo);
							errCnt.ErrCnt += 1;
							errCnt.SetDistinctErrCnt(2, jyoukeiko);
							CheckList.Add(recInfo, recInfo);
						}
					}
					if ((!bResult2 && !bResult3 && this.m_Jiten >= 3) && (!dt.Rows[idx].IsNull("JITEN_2") && !String.IsNullOrEmpty(dt.Rows[idx]["JITEN_2"].ToString()) && !dt.Rows[idx].IsNull("JITEN_3") && !String.IsNullOrEmpty(dt.Rows[idx]["JITEN_3"].ToString()) && Double.TryParse(dt.Rows[idx]["JITEN_2"].ToString(), out dJiten1Value) && Double.TryParse(dt.Rows[idx]["JITEN_3"].ToString(), out dJiten2Value) && dJiten2Value > dJiten1Value && dJiten2Value != 99999 && dJiten1Value != 99999))
					{
						recInfo = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + "," + strFile.ToUpper() + ",状況類似,状況類似地域番号(JKONO)," + jyoukeiko + ",時点修正率3(JITEN_3),値が時点修正率2より大きいです。";
						if (!CheckList.ContainsKey(recInfo))
						{
							swLogErr.WriteLine(recInfo);
							errCnt.ErrCnt += 1;
							errCnt.SetDistinctErrCnt(2, jyoukeiko);
							CheckList.Add(recInfo, recInfo);
						}
					}
				}
			}
			// nErr counts only rows with a bad key and YOUTO read failures. Reported problems are
			// tallied in errCnt instead.
			return nErr;
		}
	}
}

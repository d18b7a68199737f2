/*
 * Drives a real frmMain end to end against temporary data. The constructor registers two cities in
 * RsnK.mdb and writes four city folders under the check path: 13101 clean, 13102 faulty, 13103
 * clean but unregistered, and 1310X faulty. Start clicks 開始 and answers every message box Yes,
 * after which the tests read each city's Shift_JIS log. The other tests call the form's private
 * checks by reflection. Logged puts a memory-backed writer in the log argument so a check's output
 * can be compared line by line, and Table builds string-typed DataTables for the rule checks.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using dBaseCtrl;
using RsnKChk;
using Xunit;

public class FormTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for each test, so every test gets fresh folders; m_db holds
	/// RsnK.mdb and m_check holds one folder per city.
	/// </summary>
	readonly string m_db = TestData.NewFolder();
	readonly string m_check = TestData.NewFolder();
	frmMain m_form;

	/// <summary>
	/// Headings in the order the log writes them; under a clean layer, the heading is followed by
	/// the no-error line.
	/// </summary>
	static readonly string[] Sections = { "-路線価線-", "-路線価矢印-", "-路線価番号-", "-標準宅地シンボル-", "-標準宅地番号-", "-状況類似地域-", "-状況類似地域番号-" };

	/// <summary>
	/// The errors that city 13102 logs without repair, in log order; they come from the second rows
	/// and the JYOU layers that WriteCity writes when faulty is true.
	/// </summary>
	static readonly string[] FaultyErrors =
	{
		"ROSN_LIN.DBFファイルの行2のROSEN_Kの値が0より大きい数値ではありません。",
		"ROSN_LIN.DBFファイルの行2のGAIRO_Fの値が1～2の数値ではありません。",
		"ROSN_LIN.DBFファイルの行2のYOUTOの値が400～419の数値ではありません。",
		"ROSN_SYM.DBFファイルの行2のANGの値が0以上360未満の数値ではありません。",
		"ROSN_ANN.DBFファイルの行2のPOINTの値が1～9の数値ではありません。",
		"HYOJ_SYM.DBFファイルの行2のSYOZAIの値が入っていません。",
		"HYOJ_SYM.DBFファイルの行2のHYOTK_Fの値が1～2の数値ではありません。",
		"JYOU_LIN.SHPファイルはシェープの種類がポリゴンではありません。",
		"JYOU_ANN.SHPファイルは市町村領域に収まっていません。",
		"JYOU_ANN.DBFファイルの行2のYOUTOの値に数字以外の文字が入っています。",
	};

	public FormTests()
	{
		// The second row registers 13200 with merged code 13102, so 13102 is found only through
		// that column; 13103 and 1310X appear in neither column, and both rows span 1000..5000 in
		// system 9.
		TestData.WriteDatabase(m_db,
			new object[] { 13101, null, (short)9, 1000, 5000, 5000, 1000 },
			new object[] { 13200, 13102, (short)9, 1000, 5000, 5000, 1000 });
		TestData.WriteCity(Path.Combine(m_check, "13101"), false);
		TestData.WriteCity(Path.Combine(m_check, "13102"), true);
		TestData.WriteCity(Path.Combine(m_check, "13103"), false);
		TestData.WriteCity(Path.Combine(m_check, "1310X"), true);
		m_form = TestData.OpenForm(m_db);
		// Set after the form has loaded, so the run scans m_check.
		TestData.SetField(m_form, "m_strCheckPath", m_check);
	}

	public void Dispose()
	{
		m_form.Dispose();
	}

	string[] Log(string city)
	{
		return TestData.ReadLog(Path.Combine(m_check, city, city + ".log"));
	}

	void Start(string checkBox = null)
	{
		if (checkBox != null)
		{
			((CheckBox)TestData.Field(m_form, checkBox)).Checked = true;
		}
		// 開始, Yes, then 終了しました
		Assert.Equal(2, TestData.Answer(DialogResult.Yes, ((Button)TestData.Field(m_form, "btnStart")).PerformClick));
	}

	[Fact]
	public void LoadTakesThePathFromRosenIni()
	{
		// OpenForm wrote m_db into ROSEN.ini under [set] path, and loading the form copies it
		// here.
		Assert.Equal(m_db, TestData.Field(m_form, "m_strBasePath"));
	}

	[Fact]
	public void StartWritesALogForEachCityFolder()
	{
		Start();

		// The clean city logs every heading with the no-error line under it, fourteen lines in
		// all.
		Assert.Equal(Sections.SelectMany(s => new[] { s, "ｴﾗｰはありませんでした。" }), Log("13101"));
		Assert.Equal(new[] { "-路線価線-" }.Concat(FaultyErrors.Take(3)).Concat(new[] { "-路線価矢印-" }), Log("13102").Take(5));
		// With headings and no-error lines removed, exactly the ten faulty errors remain, so no
		// layer of 13102 logs anything else.
		Assert.Equal(FaultyErrors, Log("13102").Where(l => !Sections.Contains(l) && l != "ｴﾗｰはありませんでした。"));
		// 13103 has a folder but no MAP_VIEW1 row, so its log holds only the registration message
		// and none of its layers is checked.
		Assert.Equal(new[] { "地図の登録情報が見つかりません。地図がｲﾝｽﾄｰﾙされているか確認して下さい。" }, Log("13103"));
		// No log is written for 1310X, and the count of three logs confirms that no other file was
		// written.
		Assert.False(File.Exists(Path.Combine(m_check, "1310X", "1310X.log")));
		Assert.Equal(3, Directory.GetFiles(m_check, "*.log", SearchOption.AllDirectories).Length);
	}

	[Fact]
	public void LogOnlyOnErrorsDeletesTheLogOfACleanCity()
	{
		// With chkLogFile, headings and no-error lines are left out, and a city without errors
		// loses its log entirely.
		Start("chkLogFile");

		Assert.False(File.Exists(Path.Combine(m_check, "13101", "13101.log")));
		Assert.Equal(FaultyErrors, Log("13102"));
		// The unregistered city keeps its log with the one registration message.
		Assert.Single(Log("13103"));
	}

	[Fact]
	public void RepairRewritesTheTablesWithTheRepairedValues()
	{
		// With chkRepair, values that can be fixed are rewritten and logged as 修正しました with the old
		// and new value; ROSEN_K -5 has no repair and stays an error.
		Start("chkRepair");

		string[] log = Log("13102");
		Assert.Contains("ROSN_LIN.DBFファイルの行2のGAIRO_Fの値を修正しました。(3⇒)", log);
		Assert.Contains("ROSN_SYM.DBFファイルの行2のANGの値を修正しました。(400⇒0)", log);
		Assert.Contains("ROSN_ANN.DBFファイルの行2のPOINTの値を修正しました。(0⇒5)", log);
		Assert.Contains("HYOJ_SYM.DBFファイルの行2のHYOTK_Fの値を修正しました。(5⇒)", log);
		Assert.Contains(FaultyErrors[0], log);
		string folder = Path.Combine(m_check, "13102");
		// Rows[1] is the second record; WriteCity made GAIRO_F and YOUTO character fields, so they
		// can be left empty, while ROSEN_K, an N 8 field, reads back as the int -5.
		DataRow row = new CdBase().OpenDatabase(Path.Combine(folder, "ROSN_LIN.DBF")).Rows[1];
		Assert.Equal(new object[] { "A2", -5, "", "" }, row.ItemArray);
		// ANG, an N 6 1 field, reads as double and POINT, an N 2 field, as short, following
		// CdBase's mapping by width and decimals.
		Assert.Equal(0.0, new CdBase().OpenDatabase(Path.Combine(folder, "ROSN_SYM.DBF")).Rows[1]["ANG"]);
		Assert.Equal((short)5, new CdBase().OpenDatabase(Path.Combine(folder, "ROSN_ANN.DBF")).Rows[1]["POINT"]);
		Assert.Equal("", new CdBase().OpenDatabase(Path.Combine(folder, "HYOJ_SYM.DBF")).Rows[1]["HYOTK_F"]);
		// 修正しなかった表は書き直さない
		Assert.Equal(new byte[] { 3, 126, 1, 1 }, File.ReadAllBytes(Path.Combine(m_check, "13101", "ROSN_LIN.DBF")).Take(4));

		// 数値のGAIRO_Fは空にできず、ﾁｪｯｸがｴﾗｰで止まっても、ﾛｸﾞは閉じてﾎﾞﾀﾝは戻る
		TestData.WriteDbf(Path.Combine(m_check, "13101", "ROSN_LIN"), "ROSEN_N C 10, ROSEN_K N 8, GAIRO_F N 2, YOUTO C 3", new[] { "A1", "120", "3", "400" }, new[] { "A2", "80", "2", "419" });
		Start("chkRepair");
		Assert.True(((Button)TestData.Field(m_form, "btnClose")).Visible);
		// Opening with FileShare.None throws IOException while another handle to the log is open,
		// so this passes only if the form closed it.
		new FileStream(Path.Combine(m_check, "13101", "13101.log"), FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
	}

	[Fact]
	public void CancelStopsTheRunBetweenLayersOnceConfirmed()
	{
		foreach (string city in new[] { "13102", "13103", "1310X" })
		{
			Directory.Delete(Path.Combine(m_check, city), true);
		}
		// 中止 is clicked as the first layer starts, so the check asks 中止しますか before the second.
		Button cancel = (Button)TestData.Field(m_form, "cmdCancel");
		Label info = (Label)TestData.Field(m_form, "lblInfo1");
		// TextChanged fires on the UI thread as the check sets the label, so cmdCancel's Click
		// handler runs while the first layer is under way.
		info.TextChanged += (s, e) =>
		{
			// set once: 13101 is the only city left
			if (info.Text == "13101の路線価線をチェック中...")
			{
				cancel.PerformClick();
			}
		};

		// 開始, Yes; 中止しますか, Yes; 中止しました
		Assert.Equal(3, TestData.Answer(DialogResult.Yes, ((Button)TestData.Field(m_form, "btnStart")).PerformClick));
		// The run ended after the first layer: the log holds only its heading and result, and
		// btnStart is shown again.
		Assert.Equal(new[] { "-路線価線-", "ｴﾗｰはありませんでした。" }, Log("13101"));
		Assert.True(((Button)TestData.Field(m_form, "btnStart")).Visible);
	}

	[Fact]
	public void IsConvert3FindsACityByCodeOrMergedCode()
	{
		// The last five entries are out parameters, which Call copies back into args.
		object[] args = { "13101", null, null, null, null, null };
		Assert.True((bool)TestData.Call(m_form, "IsConvert3", args));
		// The outputs are the code, the coordinate system 9 stored for the city, and four extent
		// values.
		Assert.Equal(new object[] { "13101", (short)9, 0.0, 0.0, 6000.0, 6000.0 }, args);

		args[0] = "13102";
		// 13102 is found through the merged code of the 13200 row; 13103 is found in neither
		// column.
		Assert.True((bool)TestData.Call(m_form, "IsConvert3", args));
		args[0] = "13103";
		Assert.False((bool)TestData.Call(m_form, "IsConvert3", args));
	}

	[Fact]
	public void WithoutTheDatabaseNothingIsChecked()
	{
		// Without the file, OleDbConnection.Open as defined here throws OleDbException.
		File.Delete(Path.Combine(m_db, "RsnK.mdb"));

		// 開始, Yes, then the missing database
		Assert.Equal(2, TestData.Answer(DialogResult.Yes, ((Button)TestData.Field(m_form, "btnStart")).PerformClick));
		Assert.Empty(Directory.GetFiles(m_check, "*.log", SearchOption.AllDirectories));
		object[] args = { "13101", null, null, null, null, null };
		// Called directly, IsConvert3 shows one box, answered OK, and returns false.
		Assert.Equal(1, TestData.Answer(DialogResult.OK, () => Assert.False((bool)TestData.Call(m_form, "IsConvert3", args))));
	}

	// Calls a check with a log writer in place of argument logAt; returns what it logged.
	string[] Logged(string method, object[] args, int logAt, out int nErr)
	{
		MemoryStream ms = new MemoryStream();
		// No BOM is written, so the first log line compares equal to its text.
		args[logAt] = new StreamWriter(ms, new UTF8Encoding(false));
		nErr = (int)TestData.Call(m_form, method, args);
		// MemoryStream.ToArray also works after the stream is closed; both CRLF and LF endings are
		// accepted, and empty lines are dropped.
		return Encoding.UTF8.GetString(ms.ToArray()).Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
	}

	int CheckRosen(string folder, string name, short type, out string[] log)
	{
		int nErr;
		// In CheckRosen's order: a leading 0, the folder, the layer name, coordinate system 9, the
		// city code, the expected shape type, the log writer at index 6, then the extent 0,0 to
		// 6000,6000 that IsConvert3 returns for 13101.
		log = Logged("CheckRosen", new object[] { 0, folder, name, (short)9, "13101", type, null, 0.0, 0.0, 6000.0, 6000.0 }, 6, out nErr);
		return nErr;
	}

	[Fact]
	public void CheckRosenReportsMissingUnreadableAndMismatchedFiles()
	{
		string folder = Path.Combine(m_check, "13101");
		string[] log;

		// A missing .SHX and a missing .DBF each count one error and log one line, in that order.
		File.Delete(Path.Combine(folder, "ROSN_SYM.SHX"));
		File.Delete(Path.Combine(folder, "ROSN_SYM.DBF"));
		Assert.Equal(2, CheckRosen(folder, "ROSN_SYM", 1, out log));
		Assert.Equal(new[] { "ROSN_SYM.SHXファイルが存在しません。", "ROSN_SYM.DBFファイルが存在しません。" }, log);

		// Ten bytes cannot hold the 100-byte shapefile header.
		File.WriteAllBytes(Path.Combine(folder, "ROSN_ANN.SHP"), new byte[10]);
		Assert.Equal(1, CheckRosen(folder, "ROSN_ANN", 1, out log));
		Assert.Equal(new[] { "ROSN_ANN.SHPファイルをオープンできません。" }, log);

		// The rewritten HYOJ_ANN.DBF has one record while its .SHP still holds two points.
		TestData.WriteDbf(Path.Combine(folder, "HYOJ_ANN"), "HYOTK_N C 10", new[] { "H1" });
		Assert.Equal(1, CheckRosen(folder, "HYOJ_ANN", 1, out log));
		Assert.Equal(new[] { "HYOJ_ANN.SHPファイルは図形と属性のレコード数が一致しません。" }, log);

		// ROSN_LIN holds polylines, so checking it with type 1, point, reports a type mismatch.
		Assert.Equal(1, CheckRosen(folder, "ROSN_LIN", 1, out log));
		Assert.Equal(new[] { "ROSN_LIN.SHPファイルはシェープの種類がポイントではありません。" }, log);
	}

	string[] CheckDB(string method, string file, DataTable dt, bool repair, out int nErr)
	{
		// The arguments are the table, the file name used in messages, the log writer at index 2,
		// the repair flag and a final null.
		return Logged(method, new object[] { dt, file, null, repair, null }, 2, out nErr);
	}

	static DataTable Table(string columns, params object[][] rows)
	{
		// Columns added without a type hold strings, so every value is checked from its text.
		DataTable dt = new DataTable();
		foreach (string column in columns.Split(','))
		{
			dt.Columns.Add(column);
		}
		foreach (object[] row in rows)
		{
			dt.Rows.Add(row);
		}
		return dt;
	}

	[Fact]
	public void RosenRulesCheckRangesAtTheirBoundsAndTheRateOrder()
	{
		int nErr;
		// Row 1 sits on every valid bound (ANG 359.9, POINT 1, YOUTO 400, JITEN_3 equal to
		// JITEN_2) and logs nothing; row 2 is one step past each bound.
		DataTable dt = Table("ROSEN_N,ANG,POINT,ROSEN_K,GAIRO_F,YOUTO,JITEN_1,JITEN_2,JITEN_3",
			new object[] { "A1", "359.9", "1", "1", "1", "400", "1", "0.9", "0.9" },
			new object[] { "A2", "360", "10", "0", "", "420", "0.8", "0.9", "1.5" },
			new object[] { "", "x", "x", "x", "x", "x", "x", "x", "x" });

		string[] log = CheckDB("CheckRosenDB", "ROSN_ANN.DBF", dt, false, out nErr);

		// Row 2's JITEN_3 of 1.5 logs both a range error and an order error against JITEN_2 0.9,
		// which itself exceeds JITEN_1 0.8; row 3 has an empty ROSEN_N and logs only that, not its
		// x values; rows count from 1.
		Assert.Equal(new[]
		{
			"ROSN_ANN.DBFファイルの行2のANGの値が0以上360未満の数値ではありません。",
			"ROSN_ANN.DBFファイルの行2のPOINTの値が1～9の数値ではありません。",
			"ROSN_ANN.DBFファイルの行2のROSEN_Kの値が0より大きい数値ではありません。",
			"ROSN_ANN.DBFファイルの行2のGAIRO_Fの値が入っていません。",
			"ROSN_ANN.DBFファイルの行2のYOUTOの値が400～419の数値ではありません。",
			"ROSN_ANN.DBFファイルの行2のJITEN_3の値が0以上1以下の数値ではありません。",
			"ROSN_ANN.DBFファイルの行2のJITEN_2の値がJITEN_1の値を超えています。",
			"ROSN_ANN.DBFファイルの行2のJITEN_3の値がJITEN_2の値を超えています。",
			"ROSN_ANN.DBFファイルの行3のROSEN_Nの値が入っていません。",
		}, log);
		Assert.Equal(9, nErr);

		// A table without the ROSEN_N column gives only the message for the missing field.
		log = CheckDB("CheckRosenDB", "ROSN_LIN.DBF", Table("ROSEN_K", new object[] { "1" }), false, out nErr);
		Assert.Equal(new[] { "ROSN_LIN.DBFファイルにROSEN_Nフィールドがありません。この項目は必須項目です。" }, log);
	}

	[Fact]
	public void HyojunAndRuijiRulesAskForTheirKeysAndCodes()
	{
		int nErr;
		// With repair on, ANG -1 becomes 0, POINT 0 becomes 5 and HYOTK_F 3 becomes empty, while
		// HYOTA_K -3 and an empty SYOZAI are only reported; row 2 has no HYOTK_N and logs only
		// that.
		DataTable dt = Table("HYOTK_N,ANG,POINT,HYOTA_K,SYOZAI,HYOTK_F,YOUTO",
			new object[] { "H1", "-1", "0", "-3", "", "3", "419" },
			new object[] { "", "-1", "0", "-3", "", "3", "1" });
		string[] log = CheckDB("CheckHyojunDB", "HYOJ_ANN.DBF", dt, true, out nErr);
		Assert.Equal(new[]
		{
			"HYOJ_ANN.DBFファイルの行1のANGの値を修正しました。(-1⇒0)",
			"HYOJ_ANN.DBFファイルの行1のPOINTの値を修正しました。(0⇒5)",
			"HYOJ_ANN.DBFファイルの行1のHYOTA_Kの値が0より大きい数値ではありません。",
			"HYOJ_ANN.DBFファイルの行1のSYOZAIの値が入っていません。",
			"HYOJ_ANN.DBFファイルの行1のHYOTK_Fの値を修正しました。(3⇒)",
			"HYOJ_ANN.DBFファイルの行2のHYOTK_Nの値が入っていません。",
		}, log);
		// The repairs are written into the DataTable itself as strings, and YOUTO 419, inside
		// 400..419, stays as it is.
		Assert.Equal(new object[] { "H1", "0", "5", "-3", "", "", "419" }, dt.Rows[0].ItemArray);

		// Without repair, ANG 360 and POINT 0 are only reported, and an empty YOUTO, 399 and 99999
		// each give a different message.
		dt = Table("JKONO,YOUTO,ANG,POINT",
			new object[] { "J1", "", "0", "5" },
			new object[] { "J2", "399", "0", "5" },
			new object[] { "J3", "99999", "0", "5" },
			new object[] { "J4", "410", "360", "0" });
		log = CheckDB("CheckRuijiDB", "JYOU_ANN.DBF", dt, false, out nErr);
		Assert.Equal(new[]
		{
			"JYOU_ANN.DBFファイルの行1のYOUTOの値が入っていません。",
			"JYOU_ANN.DBFファイルの行2のYOUTOの値が用途地区コード400～419ではありません。",
			"JYOU_ANN.DBFファイルの行3のYOUTOの値に数字以外の文字が入っています。",
			"JYOU_ANN.DBFファイルの行4のANGの値が0以上360未満の数値ではありません。",
			"JYOU_ANN.DBFファイルの行4のPOINTの値が1～9の数値ではありません。",
		}, log);

		log = CheckDB("CheckRuijiDB", "JYOU_LIN.DBF", Table("JKONO", new object[] { "J1" }), false, out nErr);
		Assert.Equal(new[] { "JYOU_LIN.DBFファイルにYOUTOフィールドがありません。この項目は必須項目です。" }, log);
	}
}

/*
 * Builds test inputs from nothing and drives frmMain through reflection and its own controls.
 * WriteShape and Header write .SHP/.SHX pairs, WriteDbf writes dBASE III tables in Shift_JIS,
 * WriteCity builds a city's seven layers with both, and WriteDatabase writes an SQLite RsnK.mdb
 * that OleDbConnection here opens. OpenForm points WINDIR at a new folder holding ROSEN.ini before
 * the form loads, and Answer closes message boxes from a timer while a click runs. Both act on
 * process-wide state, so the assembly turns off parallel test runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Mono.Data.Sqlite;
using RsnKChk;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Test data made by the tests themselves: shapefiles, .DBF files, RsnK.mdb, city folders;
// and a real frmMain driven as a user drives it.
public static class TestData
{
	public static string NewFolder()
	{
		string strPath = Path.Combine(Path.GetTempPath(), "rsnk_" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(strPath);
		return strPath;
	}

	// shapes: each shape is its parts, each part its points as x0, y0, x1, y1, ...
	public static void WriteShape(string basePath, int type, params double[][][] shapes)
	{
		// Each record holds the shape type, then either x and y or the box, part count, point
		// count, part starts and points, all little-endian.
		List<byte[]> recs = new List<byte[]>();
		foreach (double[][] parts in shapes)
		{
			double[] pts = parts.SelectMany(p => p).ToArray();
			MemoryStream ms = new MemoryStream();
			BinaryWriter w = new BinaryWriter(ms);
			w.Write(type);
			if (type == 1)
			{
				w.Write(pts[0]);
				w.Write(pts[1]);
			}
			else
			{
				foreach (double d in Box(pts))
					w.Write(d);
				w.Write(parts.Length);
				// The point count is half the coordinate count; each part starts at the number of
				// points before it, so parts of 4 and 6 coordinates start at 0 and 2.
				w.Write(pts.Length / 2);
				int start = 0;
				foreach (double[] part in parts)
				{
					w.Write(start);
					start += part.Length / 2;
				}
				foreach (double d in pts)
					w.Write(d);
			}
			recs.Add(ms.ToArray());
		}
		double[] box = Box(shapes.SelectMany(s => s).SelectMany(p => p).ToArray());
		using (BinaryWriter shp = new BinaryWriter(File.Create(basePath + ".SHP")))
		using (BinaryWriter shx = new BinaryWriter(File.Create(basePath + ".SHX")))
		{
			// Lengths are in 16-bit words: 50 for the 100-byte header, plus 4 for each record's
			// 8-byte header and half its content bytes. A point record is 20 bytes, 10 words, so
			// two points make 50 + 2 × 14 = 78.
			Header(shp, 50 + recs.Sum(r => 4 + r.Length / 2), type, box);
			Header(shx, 50 + recs.Count * 4, type, box);
			// Index offsets also count words from the file start: the first record follows the
			// header at 50, and a second point record is at 64.
			int offset = 50;
			for (int i = 0; i < recs.Count; i++)
			{
				// HostToNetworkOrder makes record numbers, lengths and offsets big-endian in the
				// file on a little-endian host.
				shp.Write(IPAddress.HostToNetworkOrder(i + 1));
				shp.Write(IPAddress.HostToNetworkOrder(recs[i].Length / 2));
				shp.Write(recs[i]);
				shx.Write(IPAddress.HostToNetworkOrder(offset));
				shx.Write(IPAddress.HostToNetworkOrder(recs[i].Length / 2));
				offset += 4 + recs[i].Length / 2;
			}
		}
	}

	static double[] Box(double[] pts)
	{
		// Coordinates alternate x and y, so even indices are x and odd ones y; the result is xmin,
		// ymin, xmax, ymax.
		IEnumerable<double> xs = pts.Where((v, i) => i % 2 == 0), ys = pts.Where((v, i) => i % 2 == 1);
		return new[] { xs.Min(), ys.Min(), xs.Max(), ys.Max() };
	}

	static void Header(BinaryWriter w, int words, int type, double[] box)
	{
		// The file code and the length are big-endian, the version and the type little-endian; the
		// 32 trailing zero bytes bring the header to 100 bytes.
		w.Write(IPAddress.HostToNetworkOrder(9994));
		w.Write(new byte[20]);
		w.Write(IPAddress.HostToNetworkOrder(words));
		w.Write(1000);
		w.Write(type);
		foreach (double d in box)
			w.Write(d);
		w.Write(new byte[32]);
	}

	// spec: "NAME TYPE LEN [DEC], ..."; values as they stand in the file
	public static void WriteDbf(string basePath, string spec, params string[][] rows)
	{
		Encoding sjis = Encoding.GetEncoding("Shift_JIS");
		string[][] fields = spec.Split(',').Select(f => f.Trim().Split(' ')).ToArray();
		int[] lens = fields.Select(f => int.Parse(f[2])).ToArray();
		using (BinaryWriter w = new BinaryWriter(File.Create(basePath + ".DBF")))
		{
			w.Write((byte)3);
			w.Write(new byte[] { 126, 1, 1 });
			w.Write(rows.Length);
			// The header length counts the 32-byte header, one 32-byte descriptor per field and
			// the 0x0d terminator; the record length adds the one-byte deletion flag to the field
			// widths.
			w.Write((short)(33 + 32 * fields.Length));
			w.Write((short)(1 + lens.Sum()));
			w.Write(new byte[20]);
			foreach (string[] f in fields)
			{
				// Names are zero-padded to 11 bytes, putting the length and the decimal count at
				// offsets 16 and 17 of each 32-byte descriptor.
				byte[] name = new byte[11];
				Encoding.ASCII.GetBytes(f[0]).CopyTo(name, 0);
				w.Write(name);
				w.Write((byte)f[1][0]);
				w.Write(new byte[4]);
				w.Write((byte)int.Parse(f[2]));
				w.Write((byte)(f.Length > 3 ? int.Parse(f[3]) : 0));
				w.Write(new byte[14]);
			}
			w.Write((byte)0x0d);
			foreach (string[] row in rows)
			{
				w.Write((byte)' ');
				for (int i = 0; i < fields.Length; i++)
				{
					// Numbers are right-aligned and other values left-aligned, padded in
					// characters and then cut to the width in Shift_JIS bytes: 駅前 in C 8 pads to 8
					// characters, 10 bytes, and the first 8 are written, 駅前 and four spaces.
					byte[] value = sjis.GetBytes(fields[i][1] == "N" ? row[i].PadLeft(lens[i]) : row[i].PadRight(lens[i]));
					w.Write(value, 0, lens[i]);
				}
			}
			w.Write((byte)0x1a);
		}
	}

	static readonly double[][][] TwoPoints = { new[] { new double[] { 2000, 2000 } }, new[] { new double[] { 3000, 3000 } } };

	// The seven layers of a city inside the registered range 1000..5000; faulty puts errors in most.
	public static void WriteCity(string folder, bool faulty)
	{
		Directory.CreateDirectory(folder);
		Func<string, string> f = n => Path.Combine(folder, n);
		WriteShape(f("ROSN_LIN"), 3, new[] { new double[] { 1500, 1500, 2000, 2500 }, new double[] { 3000, 3000, 4000, 3000 } }, new[] { new double[] { 2000, 2000, 2500, 2500 } });
		// The faulty second row has ROSEN_K -5, GAIRO_F 3 and YOUTO 399; GAIRO_F is a character
		// field here, so repair can empty it.
		WriteDbf(f("ROSN_LIN"), "ROSEN_N C 10, ROSEN_K N 8, GAIRO_F C 2, YOUTO C 3",
			new[] { "A1", "120", "1", "400" }, faulty ? new[] { "A2", "-5", "3", "399" } : new[] { "A2", "80", "2", "419" });
		WriteShape(f("ROSN_SYM"), 1, TwoPoints);
		WriteDbf(f("ROSN_SYM"), "ROSEN_N C 10, ANG N 6 1", new[] { "A1", "90.0" }, new[] { "A2", faulty ? "400.0" : "359.9" });
		WriteShape(f("ROSN_ANN"), 1, TwoPoints);
		WriteDbf(f("ROSN_ANN"), "ROSEN_N C 10, ANG N 6 1, POINT N 2", new[] { "A1", "10", "5" }, new[] { "A2", "0", faulty ? "0" : "9" });
		WriteShape(f("HYOJ_SYM"), 1, TwoPoints);
		WriteDbf(f("HYOJ_SYM"), "HYOTK_N C 10, ANG N 6 1, HYOTA_K N 8, SYOZAI C 20, HYOTK_F C 2, YOUTO C 3",
			new[] { "H1", "0", "5000", "所在1", "1", "401" }, new[] { "H2", "0", "5000", faulty ? "" : "所在2", faulty ? "5" : "2", "402" });
		WriteShape(f("HYOJ_ANN"), 1, TwoPoints);
		WriteDbf(f("HYOJ_ANN"), "HYOTK_N C 10, ANG N 6 1, POINT N 2", new[] { "H1", "0", "1" }, new[] { "H2", "0", "2" });
		if (faulty)
		{
			WriteShape(f("JYOU_LIN"), 1, TwoPoints);
		}
		else
		{
			WriteShape(f("JYOU_LIN"), 5, new[] { new double[] { 1500, 1500, 1500, 2500, 2500, 2500, 1500, 1500 } }, new[] { new double[] { 3000, 3000, 3000, 3500, 3500, 3000 } });
		}
		WriteDbf(f("JYOU_LIN"), "JKONO C 10, YOUTO C 3", new[] { "J1", "410" }, new[] { "J2", "410" });
		// The faulty second annotation at x 9000 lies outside 1000..5000, and its YOUTO 4x0 holds
		// a letter.
		WriteShape(f("JYOU_ANN"), 1, new[] { new double[] { 2000, 2000 } }, new[] { new double[] { faulty ? 9000 : 3000, 3000 } });
		WriteDbf(f("JYOU_ANN"), "JKONO C 10, YOUTO C 3, ANG N 6 1, POINT N 2", new[] { "J1", "410", "0", "5" }, new[] { "J2", faulty ? "4x0" : "419", "0", "5" });
	}

	// RsnK.mdb from the shipped schema; each city: CODE, 統廃合CODE, 座標系, LEFT, TOP, RIGHT, BOTTOM
	public static void WriteDatabase(string folder, params object[][] cities)
	{
		using (SqliteConnection conn = new SqliteConnection("Data Source=" + Path.Combine(folder, "RsnK.mdb")))
		{
			conn.Open();
			SqliteCommand cmd = conn.CreateCommand();
			// The schema script is read from the test output folder.
			cmd.CommandText = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RsnK.sql"));
			cmd.ExecuteNonQuery();
			foreach (object[] city in cities)
			{
				cmd = conn.CreateCommand();
				cmd.CommandText = "INSERT INTO MAP_VIEW1 VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)";
				for (int i = 0; i < city.Length; i++)
					cmd.Parameters.Add(new SqliteParameter("@p" + i, city[i]));
				cmd.ExecuteNonQuery();
			}
		}
	}

	// ROSEN.ini in a Windows directory of its own, pointing at dbFolder; the form is shown, so it loads.
	public static frmMain OpenForm(string dbFolder)
	{
		string windir = NewFolder();
		// Pointing WINDIR at this folder makes the form find ROSEN.ini here; the variable stays
		// set for the rest of the process.
		File.WriteAllText(Path.Combine(windir, "ROSEN.ini"), "[set]\r\n path = " + dbFolder + "\r\n");
		Environment.SetEnvironmentVariable("WINDIR", windir);
		frmMain form = new frmMain();
		form.Show();
		return form;
	}

	public static object Field(object o, string name)
	{
		return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
	}

	public static void SetField(object o, string name, object value)
	{
		o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);
	}

	// Calls a private method; args are updated with its out values.
	public static object Call(object o, string name, object[] args)
	{
		// The first non-public method with this name and this argument count is taken; Invoke
		// writes out and ref results back into args.
		MethodInfo method = o.GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Instance)
			.First(m => m.Name == name && m.GetParameters().Length == args.Length);
		try
		{
			return method.Invoke(o, args);
		}
		catch (TargetInvocationException e)
		{
			// Rethrowing the inner exception lets a test assert on what the method itself threw.
			throw e.InnerException;
		}
	}

	// Runs action, answering every message box that it shows with answer; returns their count.
	public static int Answer(DialogResult answer, Action action)
	{
		int count = 0;
		// A WinForms Timer ticks through the message loop, which keeps running inside a modal box,
		// so the handler can answer boxes while action is blocked.
		Timer timer = new Timer();
		timer.Interval = 50;
		timer.Tick += (s, e) =>
		{
			foreach (Form box in Application.OpenForms.Cast<Form>().ToList())
			{
				// Every open form other than frmMain is taken for a message box; setting
				// DialogResult closes a modal form with that answer.
				if (!(box is frmMain))
				{
					count++;
					box.DialogResult = answer;
				}
			}
		};
		timer.Start();
		try
		{
			action();
		}
		finally
		{
			// Disposing stops the timer even when action throws.
			timer.Dispose();
		}
		return count;
	}

	public static string[] ReadLog(string path)
	{
		return File.ReadAllLines(path, Encoding.GetEncoding("Shift_JIS"));
	}
}

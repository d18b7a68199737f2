/*
 * Tests the shapefile reader and the dBASE table class on files that TestData writes byte by byte.
 * The ShapeFile tests read points, polylines and polygons, open a set from its .SHP or its .DBF
 * path, and expect an exception when the .SHX index is missing. The CdBase tests check the types
 * of the fields read, a deleted record and a missing file, and a round trip that writes a table
 * and reads it back, including a table that was read, extended and written again.
 */
using System;
using System.Data;
using System.IO;
using dBaseCtrl;
using MapShape;
using Xunit;

public class LibraryTests
{
	readonly string m_dir = TestData.NewFolder();

	[Fact]
	public void ShapeFileReadsPointsFromAnyPathOfTheSet()
	{
		string basePath = Path.Combine(m_dir, "PT");
		// Two point records, (10.5, 20.25) and (-3, 4), with a two-row table beside them.
		TestData.WriteShape(basePath, 1, new[] { new double[] { 10.5, 20.25 } }, new[] { new double[] { -3, 4 } });
		TestData.WriteDbf(basePath, "NAME C 4", new[] { "a" }, new[] { "b" });

		ShapeFile shape = new ShapeFile();
		// Opened through the .DBF path, the reader still loads the .SHP and .SHX of the same base
		// name.
		shape.OpenShapeFile(basePath + ".DBF");

		Assert.Equal(ShapeFile.enumShape_Type.POINT, shape.ShapeType);
		Assert.Equal(2, shape.ShapePoints.ShapePointsData.Count);
		ShapePoint second = (ShapePoint)shape.ShapePoints.ShapePointsData[1];
		Assert.Equal(-3, second.Point.X);
		Assert.Equal(4, second.Point.Y);
		Assert.Equal(2, shape.ShapeDb.Rows.Count);
	}

	[Fact]
	public void ShapeFileReadsPolyLinesSplitAtTheirPartStarts()
	{
		string basePath = Path.Combine(m_dir, "LN");
		// The first shape has parts of two and three points, which WriteShape stores as part
		// starts 0 and 2 over five points.
		TestData.WriteShape(basePath, 3,
			new[] { new double[] { 0, 0, 1, 1 }, new double[] { 5, 5, 6, 7, 8, 9 } },
			new[] { new double[] { 2, 2, 3, 3 } });

		ShapeFile shape = new ShapeFile();
		shape.OpenShapeFile(basePath + ".SHP");

		Assert.Equal(ShapeFile.enumShape_Type.POLYLINE, shape.ShapeType);
		Assert.Equal(2, shape.ShapePolyLines.ShapePolyLinesData.Count);
		// Polyline records are held as ShapePolygon objects whose Parts are PartsPoints lists of
		// DPoint.
		ShapePolygon first = (ShapePolygon)shape.ShapePolyLines.ShapePolyLinesData[0];
		Assert.Equal(2, first.Parts.Count);
		Assert.Equal(2, ((PartsPoints)first.Parts[0]).PartsData.Count);
		Assert.Equal(3, ((PartsPoints)first.Parts[1]).PartsData.Count);
		DPoint last = (DPoint)((PartsPoints)first.Parts[1]).PartsData[2];
		Assert.Equal(8, last.X);
		Assert.Equal(9, last.Y);
		Assert.Equal(9, first.YMax);
	}

	[Fact]
	public void ShapeFileReadsPolygons()
	{
		string basePath = Path.Combine(m_dir, "PG");
		// One polygon with a closed four-point ring and a closed three-point ring.
		TestData.WriteShape(basePath, 5, new[] { new double[] { 0, 0, 0, 4, 4, 4, 0, 0 }, new double[] { 1, 1, 2, 2, 1, 1 } });

		ShapeFile shape = new ShapeFile();
		shape.OpenShapeFile(basePath + ".SHP");

		Assert.Equal(ShapeFile.enumShape_Type.POLYGON, shape.ShapeType);
		ShapePolygon polygon = (ShapePolygon)Assert.Single(shape.ShapePolygones.PolygonsData);
		Assert.Equal(2, polygon.Parts.Count);
		Assert.Equal(4, ((PartsPoints)polygon.Parts[0]).PartsData.Count);
		Assert.Equal(4, polygon.XMax);
	}

	[Fact]
	public void ShapeFileWithoutItsIndexThrows()
	{
		string basePath = Path.Combine(m_dir, "NOIDX");
		TestData.WriteShape(basePath, 1, new[] { new double[] { 1, 1 } });
		File.Delete(basePath + ".SHX");

		// ThrowsAny also accepts subclasses such as FileNotFoundException.
		Assert.ThrowsAny<IOException>(() => new ShapeFile().OpenShapeFile(basePath + ".SHP"));
	}

	[Fact]
	public void CdBaseReadsCharacterNumericLogicalAndDateFields()
	{
		string basePath = Path.Combine(m_dir, "READ");
		TestData.WriteDbf(basePath, "NAME C 8, NOTE M 10, SMALL N 4, BIG N 8, PRICE N 8 2, FLAG L 1, DAY D 8",
			new[] { "駅前", "1", "12", "123456", "1.25", "T", "20240131" },
			new[] { "", "", "x", "", "-0.5", "?", "" },
			new[] { "削除", "", "1", "1", "1", "T", "" });
		// 3行目(レコード長48)は削除済み
		byte[] bytes = File.ReadAllBytes(basePath + ".DBF");
		// Each record is 48 bytes: the deletion flag plus 8+10+4+8+8+1+8. The last byte is the
		// 0x1a end marker, so Length - 1 - 48 is the third record's flag, and '*' marks that
		// record deleted.
		bytes[bytes.Length - 1 - 48] = (byte)'*';
		File.WriteAllBytes(basePath + ".DBF", bytes);

		DataTable dt = new CdBase().OpenDatabase(basePath + ".DBF");

		Assert.Equal(typeof(short), dt.Columns["SMALL"].DataType);
		Assert.Equal(typeof(int), dt.Columns["BIG"].DataType);
		Assert.Equal(typeof(double), dt.Columns["PRICE"].DataType);
		Assert.Equal(new object[] { "駅前", "1", (short)12, 123456, 1.25, true, new DateTime(2024, 1, 31) }, dt.Rows[0].ItemArray);
		// Blank and non-numeric numbers read as 0, the logical ? as false and a blank date as
		// DBNull; the memo field NOTE gives the text stored in the record.
		Assert.Equal(new object[] { "", "", (short)0, 0, -0.5, false, DBNull.Value }, dt.Rows[1].ItemArray);
		Assert.Equal(2, dt.Rows.Count);
		// A missing file gives null, not an exception.
		Assert.Null(new CdBase().OpenDatabase(Path.Combine(m_dir, "NONE.DBF")));
	}

	[Fact]
	public void CdBaseWritesANewTableThatReadsBack()
	{
		string path = Path.Combine(m_dir, "NEW.DBF");
		CdBase db = new CdBase();
		db.AddField(new CFieldInfo("NAME", 'C', 10, 0));
		db.AddField(new CFieldInfo("PRICE", 'N', 8, 0));
		// 'F' with two decimals reads back as the double 0.75.
		db.AddField(new CFieldInfo("RATE", 'F', 6, 2));
		db.AddField(new CFieldInfo("FLAG", 'L', 1, 0));
		db.AddField(new CFieldInfo("DAY", 'D', 8, 0));
		DataTable dt = db.CreateDataTable();
		dt.Rows.Add("路線A", 120000, 0.75, true, new DateTime(2008, 8, 11));
		dt.Rows.Add("B", 5, 1.0, false, DBNull.Value);

		Assert.True(db.WriteDatabase(path));
		DataTable read = new CdBase().OpenDatabase(path);

		Assert.Equal(dt.Rows[0].ItemArray, read.Rows[0].ItemArray);
		Assert.Equal(dt.Rows[1].ItemArray, read.Rows[1].ItemArray);

		// 読んだ表に行を足して書き戻す
		CdBase reopened = new CdBase();
		// The table that OpenDatabase returns is the one that WriteDatabase writes, so a row added
		// to it is saved.
		reopened.OpenDatabase(path).Rows.Add("C", 7, 0.5, true, DBNull.Value);
		Assert.True(reopened.WriteDatabase(path));
		Assert.Equal(new object[] { "C", 7, 0.5, true, DBNull.Value }, new CdBase().OpenDatabase(path).Rows[2].ItemArray);
	}
}

// Stand-in for the ActiveMap map library (ActiveMap.Map.MapObject), which is not part of this
// project: only the two calls that frmMain makes, as a plain pass-through of the coordinates.
namespace ActiveMap.Map.MapObject
{
	public class CMapConvert
	{
		// 地図座標(0.1m単位)をそのまま返す
		public void ConvertMap(int x, int y, ref int x2, ref int y2)
		{
			x2 = x;
			y2 = y;
		}
	}

	public class CMapCalc
	{
		// 0.1m単位を平面直角座標(m)にする。kei(座標系番号)はここでは使わない
		public static void XYtoHEIMEN(int x, int y, short kei, ref double X, ref double Y)
		{
			X = x / 10.0;
			Y = y / 10.0;
		}
	}
}

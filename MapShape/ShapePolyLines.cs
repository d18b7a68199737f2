/*
 * Holds every polyline record of a shape file. Because polyline and polygon records share the same
 * layout, it reads them with ShapePolygons and keeps that reader's list.
 */
using System.Collections;
using System.IO;

namespace MapShape
{
    #region ShapePolyLines类对象
    /// <summary>
    /// ShapePolyLines类对象用于存储一个shape文件的所有折线数据
    /// </summary>
    public class ShapePolyLines
    {
        //private instance
        private ArrayList m_alPolyLines; // 该文件中的折线图形集合

        /// <summary>
        /// 构造函数，根据二进制数据流和索引数据构造内部的折线数据集合对象
        /// </summary>
        /// <param name="br">二进制读取工具</param>
        /// <param name="shpIdxs">索引集合对象</param>
        public ShapePolyLines(BinaryReader br, ShpIndexs shpIdxs)
        {
            // 折线记录与多边形记录的结构相同(范围、部分、点)，因此用ShapePolygon读取
            m_alPolyLines = new ShapePolygons(br, shpIdxs).PolygonsData;
        }

        /// <summary>
        /// 存储折线数据的集合对象，内部通过ShapePolygon类管理折线数据
        /// </summary>
        public ArrayList ShapePolyLinesData
        {
            get
            {
                // This is the same list that ShapePolygons built, not a copy, so changes to it are
                // seen by every holder.
                return m_alPolyLines;
            }
        }
    }
    #endregion ShapePolyLines类对象
}

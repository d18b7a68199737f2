/*
 * Loads point geometry from a shapefile stream. ShapePoints walks the record offsets held by a
 * ShpIndexs collection, seeks to each record's content and has ShapePoint read a shape type
 * followed by an X and a Y double. The index must be loaded first, and the reader must be on the
 * main geometry stream, since every point is read at a computed absolute position.
 */
using System.IO;
using System.Collections;



namespace MapShape
{
    #region ShapePoint类对象
    /// <summary>
    /// ShapePoint类对应于shape文件中Geometry记录，存储点对象及其属性信息
    /// </summary>
    public class ShapePoint
    {
        //private instance
        private int m_nType;
        /// <summary>
        /// Coordinates of the point; every constructor assigns it, so it is not null after
        /// construction.
        /// </summary>
        private DPoint m_dpt; // 该图形的中的点                

        /// <summary>
        /// 缺省构造函数，定义点的结构和数组维数
        /// </summary>
        public ShapePoint()
        {
            m_nType = 0;
            m_dpt = new DPoint(0.0, 0.0);
        }


        /// <summary>
        /// 根据二进制文件流初始化点图对象
        /// </summary>
        /// <param name="br"></param>
        public ShapePoint(BinaryReader br)
        {
            // Reads 20 bytes in order, a 4-byte type then two 8-byte doubles, in BinaryReader's
            // little-endian order from the current stream position.
            m_nType = br.ReadInt32();
            m_dpt = new DPoint();
            m_dpt.X = br.ReadDouble();
            m_dpt.Y = br.ReadDouble();
        }


        /// <summary>
        ///构造函数，根据图形类型和坐标初始化点图对象
        /// </summary>
        /// <param name="nType">图形类型(shape文件类型格式)</param>
        /// <param name="dx">X坐标</param>
        /// <param name="dy">Y坐标</param>
        public ShapePoint(int nType, double dx, double dy)
        {
            m_nType = nType;
            // In a new instance the field is still null here, so a fresh DPoint is always created.
            if (m_dpt == null)
            {
                m_dpt = new DPoint();
            }

            m_dpt.X = dx;
            m_dpt.Y = dy;
        }


        /// <summary>
        ///Point的只读属性
        /// </summary>
        public DPoint Point
        {
            get
            {
                return m_dpt;
            }
        }

        /// <summary>
        /// 图形类型（Shape文件类型格式）
        /// </summary>
        public int  ShapeType 
        {
            get
            {
                return m_nType;
            }

            set
            {
                m_nType = value;
            }
        }

        #endregion ShapePoint类对象

    }

    #region ShapePoints类对象
    /// <summary>
    /// ShapePoints类对象用于存储一个shape文件的所有点数据
    /// </summary>
    public class ShapePoints
    {
        private ArrayList m_sp; // 该图形的中的点集合


        /// <summary>
        /// 缺省构造函数
        /// </summary>
        public ShapePoints()
        {
            m_sp = new ArrayList();
        }


        /// <summary>
        /// 根据二进制文件流Shape格式初始化
        /// </summary>
        /// <param name="br">二进制读取工具</param>
        /// <param name="shpIdxs">索引集合对象</param>
        public ShapePoints(BinaryReader br, ShpIndexs shpIdxs)
        {
            int i = 0;
            ArrayList arIdx = shpIdxs.Indexs;
            ShpIndex idx = null;

            m_sp = new ArrayList();

            for (i = 0; i < arIdx.Count; i++)
            {

                idx = (ShpIndex)arIdx[i];

                // Index offsets count 16-bit words from the file start. Adding 4 words skips the
                // 8-byte record header, and doubling gives bytes, e.g. Offset 50 gives (50 + 4) *
                // 2 = 108.
                br.BaseStream.Seek((idx.Offset + 4) * 2, SeekOrigin.Begin);
                m_sp.Add(new ShapePoint(br));
            }

        }


        /// <summary>
        /// 存储点数据的集合对象，内部通过ShapePoint类管理点数据
        /// </summary>
        public ArrayList ShapePointsData
        {
            get
            {
                return m_sp;
            }
        }
    }
    #endregion ShapePoints类对象
}

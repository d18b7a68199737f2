/*
 * Reads a set of shape files that share one base path. OpenShapeFile first reads the index from
 * .SHX, then reads the geometry type from the .SHP header and passes the reader and index to the
 * collection class for that type. Only the matching collection is filled, so the other two
 * properties stay null. Call OpenShapeFile before any property, because the properties rely on the
 * stored path and type.
 */
using System.Data;
using System.IO;
using dBaseCtrl;

namespace MapShape
{
    /// <summary>
    /// ShapeFile类读取一组shape文件(.SHP、.SHX、.DBF)的图形和属性
    /// </summary>
    public class ShapeFile
    {
        /// <summary>
        /// shape文件的图形类型代码
        /// </summary>
        public enum enumShape_Type
        {
            None = 0,
            POINT = 1,
            POLYLINE = 3,
            POLYGON = 5
        }

        //private instance
        private string m_strPath; // 不带扩展名的文件路径
        private enumShape_Type m_nType;
        private ShapePoints m_sp;
        private ShapePolyLines m_spl;
        private ShapePolygons m_spg;

        /// <summary>
        /// 打开shape文件，读取索引和所有图形记录
        /// </summary>
        /// <param name="strFileName">.SHP、.SHX或.DBF中任意一个文件的路径</param>
        public void OpenShapeFile(string strFileName)
        {
            ShpIndexs shpIdxs;

            // Dropping the extension lets any of the three files be passed in; for example,
            // "roads.dbf" becomes "roads", and ".SHX" or ".SHP" is then appended.
            m_strPath = Path.ChangeExtension(strFileName, null);
            using (BinaryReader br = new BinaryReader(File.OpenRead(m_strPath + ".SHX")))
            {
                // The index is fully read and the .SHX closed before the .SHP is opened, because
                // each shape collection constructor needs it.
                shpIdxs = new ShpIndexs(br);
            }
            using (BinaryReader br = new BinaryReader(File.OpenRead(m_strPath + ".SHP")))
            {
                // 文件头第32字节为图形类型(小端序)
                br.BaseStream.Seek(32, SeekOrigin.Begin);
                // Any integer is accepted here, even one that is not an enum value.
                m_nType = (enumShape_Type)br.ReadInt32();
                // A type other than 1, 3 or 5 matches no case, so no collection is built. On a
                // repeated call, a collection from an earlier file is not cleared.
                switch (m_nType)
                {
                    case enumShape_Type.POINT:
                        m_sp = new ShapePoints(br, shpIdxs);
                        break;
                    case enumShape_Type.POLYLINE:
                        m_spl = new ShapePolyLines(br, shpIdxs);
                        break;
                    case enumShape_Type.POLYGON:
                        m_spg = new ShapePolygons(br, shpIdxs);
                        break;
                }
            }
        }

        /// <summary>
        /// 图形类型
        /// </summary>
        public enumShape_Type ShapeType
        {
            get
            {
                return m_nType;
            }
        }

        /// <summary>
        /// 点数据集合
        /// </summary>
        public ShapePoints ShapePoints
        {
            get
            {
                return m_sp;
            }
        }

        /// <summary>
        /// 折线数据集合
        /// </summary>
        public ShapePolyLines ShapePolyLines
        {
            get
            {
                return m_spl;
            }
        }

        /// <summary>
        /// 多边形数据集合
        /// </summary>
        public ShapePolygons ShapePolygones
        {
            get
            {
                return m_spg;
            }
        }

        /// <summary>
        /// 属性表(.DBF)
        /// </summary>
        public DataTable ShapeDb
        {
            get
            {
                // Each read opens the .DBF again and builds a new DataTable, so keep the result if
                // you need it more than once.
                return new CdBase().OpenDatabase(m_strPath + ".DBF");
            }
        }
    }
}

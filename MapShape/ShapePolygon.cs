/*
 * Reads polygon records from a shapefile stream, each a bounding box plus a flat point array split
 * into parts. ShapePolygons seeks to every record listed in a ShpIndexs collection and hands the
 * reader to ShapePolygon. ShapePolygon reads the header fields, the part start indices and the
 * points, then cuts the points into one PartsPoints object per part. Part boundaries are clamped
 * to the point array, so out-of-range indices yield shorter or empty parts rather than an index
 * error. A stream too short for the declared counts raises EndOfStreamException.
 */
using System;
using System.Collections;
using System.IO;


namespace MapShape
{
    /// <summary>
    /// ShapePolygon类对应于shape文件中Geometry记录，存储多边形对象及其属性信息
    /// </summary>
    public class ShapePolygon
    {
        //private instance
        private int m_nType;
        private double m_dbXmin;
        private double m_dbYmin;
        private double m_dbXmax;
        private double m_dbYmax;
        /// <summary>
        /// Holds one PartsPoints per part, in file order.
        /// </summary>
        private ArrayList m_alParts; // 该图形的中的部分图形集合





        /// <summary>
        /// 缺省构造函数，定义多边形的结构和数组维数
        /// </summary>
        public ShapePolygon()
        {
            m_nType = 0;
            m_dbXmin = 0.0;
            m_dbYmin=0.0;
            m_dbXmax=0.0;
            m_dbYmax=0.0;
            m_alParts = new ArrayList();
        }


        /// <summary>
        /// 构造函数，初始化该多边形图的属性及数据
        /// </summary>
        /// <param name="nType">图形类型(shape文件类型格式)</param>
        /// <param name="dXmin">该类型图形中所有部分图形X坐标的最小值</param>
        /// <param name="dYmin">该类型图形中所有部分图形Y坐标的最小值</param>
        /// <param name="dXmax">该类型图形中所有部分图形X坐标的最大值</param>
        /// <param name="dYmax">该类型图形中所有部分图形Y坐标的最大值</param>
        /// <param name="alParts">按照该几何图形内部结构存储的部分图形集合</param>
        public ShapePolygon(int nType, double dXmin, double dYmin, double dXmax, double dYmax, ArrayList alParts)
        {
            m_nType = nType;
            m_dbXmin = dXmin;
            m_dbYmin = dYmin;
            m_dbXmax = dXmax;
            m_dbYmax = dYmax;
            // Keeps the caller's list itself, so later changes to it through either reference are
            // seen by both.
            m_alParts = alParts;
        }


        /// <summary>
        /// 根据二进制文件流初始化该多边形图的属性及数据
        /// </summary>
        /// <param name="br"></param>
        public ShapePolygon(BinaryReader br)
        {
            m_alParts=new ArrayList();

            int i,NumParts,nParts,nParts1,nVCnt;
            int[] pPartsIndex;
            DPoint[] pPartsPoints;

            try 
            {
                m_nType = br.ReadInt32();
                m_dbXmin = br.ReadDouble();
                m_dbYmin = br.ReadDouble();
                m_dbXmax = br.ReadDouble();
                m_dbYmax = br.ReadDouble();
                // Part count and total point count follow the bounding box; both are little-endian
                // ints read by BinaryReader.
                NumParts=br.ReadInt32();
                nVCnt = br.ReadInt32();
                if(nVCnt < 0 || NumParts < 0)
                {
                    // Negative counts end the read early, leaving the type and bounding box set
                    // and the parts list empty.
                    return;
                }
                // Checks up front that the stream holds 4 bytes per part index and 16 bytes per
                // point. The product is computed in long so large counts cannot overflow int, e.g.
                // 2 parts and 10 points need 2 * 4 + 10 * 16 = 168 bytes.
                long nRemain = br.BaseStream.Length - br.BaseStream.Position;
                if ((long)NumParts * 4 + (long)nVCnt * 16 > nRemain)
                {
                    throw new EndOfStreamException();
                }
                pPartsIndex=new int[NumParts];
                for ( i=0;i<NumParts;i++)
                {
                    pPartsIndex[i]=br.ReadInt32();
                }
                pPartsPoints=new DPoint[nVCnt];
                for(i = 0; i < nVCnt; i++)
                {
                    pPartsPoints[i] = new DPoint();
                    pPartsPoints[i].X = br.ReadDouble();
                    pPartsPoints[i].Y = br.ReadDouble();
                }
            }
            catch(Exception err)
            {
                throw err;
            }

            // Each part runs from its own start index up to the next part's start, or to the end
            // of the point array for the last part. E.g. with 10 points and starts {0, 6}, part 0
            // gets points 0 to 5 and part 1 gets points 6 to 9.
            for ( i=0; i<NumParts; i++)
            {
                PartsPoints pts=new PartsPoints();

                // 计算该部分图形点坐标个数
                if( i+1 == NumParts ) 
				{ 
					nParts1 = nVCnt;	// 最后一部分图形点坐标个数
				}
                else 
				{
					nParts1 = pPartsIndex[i+1];// 其他部分图形点坐标个数
				}
                nParts = pPartsIndex[i];
                // Clamping the start to 0 and the end to nVCnt keeps every array access in range.
                // A start not below its end leaves the part empty, yet the part is still added.
                if (nParts < 0)
                {
                    nParts = 0;
                }
                if (nParts1 > nVCnt)
                {
                    nParts1 = nVCnt;
                }

                					
                // 根据部分图形点坐标个数求取该部分图形点坐标
                for( ; nParts < nParts1; nParts++ ) 
                {
                    // Copies the coordinates into a new DPoint for the part rather than storing
                    // the array element.
                    DPoint pt=new DPoint(pPartsPoints[nParts].X,pPartsPoints[nParts].Y);

                    pts.PartsData.Add(pt);
                }
                // 附加部分图形到图形存储数组中
                m_alParts.Add(pts);

            }
        }

        /// <summary>
        /// 只读属性，几何图形的部分图形集合
        /// </summary>
        public ArrayList Parts
        {
            get
            {
                // Returns the internal list, so callers that add or remove items change this
                // polygon.
                return m_alParts;
            }
        }


        /// <summary>
        /// 该类型图形中所有部分图形X坐标的最小值
        /// </summary>
        public double XMin
        {
            get 
            {
                return m_dbXmin;
            }
            set 
            {
                m_dbXmin = value;
            }
        }


        /// <summary>
        /// 该类型图形中所有部分图形Y坐标的最小值
        /// </summary>
        public double YMin
        {
            get
            {
                return m_dbYmin;
            }
            set
            {
                m_dbYmin = value;
            }
        }

        /// <summary>
        /// 该类型图形中所有部分图形X坐标的最大值
        /// </summary>
        public double XMax
        {
            get
            {
                return m_dbXmax;
            }
            set
            {
                m_dbXmax = value;
            }
        }

        /// <summary>
        /// 该类型图形中所有部分图形Y坐标的最大值
        /// </summary>
        public double YMax
        {
            get
            {
                return m_dbYmax;
            }
            set
            {
                m_dbYmax = value;
            }
        }
        /// <summary>
        /// 获取或设置该图形的几何类
        /// </summary>
        public int ShapeType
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
    }

    #region ShapePolygons类对象
    /// <summary>
    /// ShapePolygons类对象用于存储一个shape文件的所有多边形数据
    /// </summary>
    public class ShapePolygons
    {
        //private instance
        private ArrayList m_alPolygons; // 该文件中的多边形图形集合

        /// <summary>
        /// 缺省构造函数，
        /// </summary>
        public ShapePolygons()
        {
            m_alPolygons = new ArrayList();
        }

        
        /// <summary>
        /// 构造函数，根据二进制数据流和索引数据构造内部的多边形数据集合对象
        /// </summary>
        /// <param name="br">二进制读取工具</param>
        /// <param name="shpIdxs">索引集合对象</param>
        public ShapePolygons(BinaryReader br, ShpIndexs shpIdxs)
        {
            int i = 0;
            ArrayList arIdx = shpIdxs.Indexs;
            ShpIndex idx = null;
            
            m_alPolygons = new ArrayList();

            for (i = 0; i < arIdx.Count; i++)
            {
                
                idx = (ShpIndex)arIdx[i];

                // Same position arithmetic as for points: the word offset plus 4 words of record
                // header, times 2 bytes.
                br.BaseStream.Seek((idx.Offset + 4) * 2, SeekOrigin.Begin);
                m_alPolygons.Add(new ShapePolygon(br));
                
            }

        }


        /// <summary>
        /// 存储多边元数据的集合对象，内部通过ShapePolygon类管理多边形数据
        /// </summary>
        public ArrayList PolygonsData
        {
            get
            {
                // Items are ShapePolygon objects in index order.
                return m_alPolygons;
            }
        }

    }
    #endregion ShapePolygons类对象
}

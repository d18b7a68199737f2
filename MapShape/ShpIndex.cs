/*
 * Loads the record directory of a shapefile index stream into a list of offset and length pairs.
 * ShpIndexs skips the fixed 100-byte header, then reads 8-byte entries until the stream ends,
 * passing each of the two ints through Func.BigtoLittle before storing it in a ShpIndex.
 * ShapePoints and ShapePolygons then use each Offset to seek into the main file.
 */
using System;
using System.Collections;
using System.IO;

namespace MapShape
{
    /// <summary>
    /// ShpIndex 对象用于存储记录的索引信息，每一个ShpIndex 对象包含一个记录的所有索引信息
    /// </summary>
    public class ShpIndex
    {
        /// <summary>
        /// Record position in 16-bit words, as read from the index; readers turn it into a byte
        /// position.
        /// </summary>
        private int m_lOffset;
        /// <summary>
        /// Record content length as stored in the index entry.
        /// </summary>
        private int m_lLength;

        /// <summary>
        /// 构造函数，初始化索引信息的‘偏移量’和‘长度’的初始值
        /// </summary>
        public ShpIndex()
        {
            m_lOffset = 0;
            m_lLength = 0;
        }

        /// <summary>
        /// 构造函数，初始化索引信息的‘偏移量’和‘长度’的初始值
        /// </summary>
        /// <param name="lOffset">索引的偏移量</param>
        /// <param name="lLength">索引的长度</param>
        public ShpIndex(int lOffset,int lLength)
        {
            m_lOffset = lOffset;
            m_lLength = lLength;
        }

        /// <summary>
        /// 索引的偏移量
        /// </summary>
        public int Offset
        {
            get
            {
                return m_lOffset;
            }
        }

        /// <summary>
        /// 索引的长度
        /// </summary>
        public int Length
        {
            get
            {
                return m_lLength;
            }
        }
    }

    #region ShpIndexs类
    /// <summary>
    /// shpIndexs类对象存储索引信息对象，内部通过ShpIndex类存储索引信息
    /// </summary>
    public class ShpIndexs
    {
        private ArrayList m_al;

        /// <summary>
        /// 缺省的构造函数
        /// </summary>
        public ShpIndexs()
        {
            m_al = new ArrayList();
        }

        /// <summary>
        /// 构造函数，根据BinaryReade对象初始化结构成员值
        /// </summary>
        /// <param name="br">BinaryRreader对象，从基类FileStream中引用并且构造私有成员变量</param>
        public ShpIndexs(BinaryReader br)
        {
            int nSubRecCnt;//子记录的条数
            int i;
            ShpIndex idx=null;

            try 
            {
                //得到每个子记录的索引信息(偏移量和长度)
                br.BaseStream.Seek(100, SeekOrigin.Begin);
            }
            catch(Exception err)
            {
                throw err;
            }

            // Each entry is two 4-byte ints, so a 140-byte stream yields (140 - 100) / 8 = 5
            // entries; integer division ignores a trailing partial entry.
            nSubRecCnt = (int)((br.BaseStream.Length - 100) / 8);
            m_al = new ArrayList();
            i = 0;
            while (i < nSubRecCnt)
            {
                //读取每个子记录的元数据
                try 
                {
                    // Arguments are evaluated left to right, so the first int read is the offset
                    // and the second is the length.
                    idx = new ShpIndex(Func.BigtoLittle(br.ReadInt32()), Func.BigtoLittle(br.ReadInt32()));
                    m_al.Add(idx);
                }
                catch(Exception err)
                {
                    throw err;
                }
                i++;
            }
        }

        
        /// <summary>
        /// 只读属性,存储所有子记录索引信息的集合对象,内部通过ShpIndex类存储子记录的索引信息
        /// </summary>
        public ArrayList Indexs
        {
            get
            {
                return m_al;
            }
        }

    }
    #endregion ShpIndexs类
}

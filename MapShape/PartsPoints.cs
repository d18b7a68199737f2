/*
 * Holds the points of one part of a shape in a single list that is created empty on construction
 * and exposed directly.
 */
using System.Collections;

namespace MapShape
{
    /// <summary>
    /// PartsPoints类存储一个部分图形的所有点(DPoint)
    /// </summary>
    public class PartsPoints
    {
        private ArrayList m_alPoints; // 该部分图形的点集合

        /// <summary>
        /// 缺省构造函数
        /// </summary>
        public PartsPoints()
        {
            m_alPoints = new ArrayList();
        }

        /// <summary>
        /// 只读属性，部分图形的点集合，内部通过DPoint类管理点数据
        /// </summary>
        public ArrayList PartsData
        {
            get
            {
                // This returns the list itself, not a copy, so callers that add or remove points
                // change this object's contents.
                return m_alPoints;
            }
        }
    }
}

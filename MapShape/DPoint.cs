namespace MapShape
{
    /// <summary>
    /// DPoint类存储一个点的双精度X、Y坐标
    /// </summary>
    public class DPoint
    {
        //private instance
        private double m_dX;
        private double m_dY;

        /// <summary>
        /// 缺省构造函数
        /// </summary>
        public DPoint()
        {
            m_dX = 0.0;
            m_dY = 0.0;
        }

        /// <summary>
        /// 构造函数，根据坐标初始化点对象
        /// </summary>
        /// <param name="dx">X坐标</param>
        /// <param name="dy">Y坐标</param>
        public DPoint(double dx, double dy)
        {
            m_dX = dx;
            m_dY = dy;
        }

        /// <summary>
        /// X坐标
        /// </summary>
        public double X
        {
            get
            {
                return m_dX;
            }
            set
            {
                m_dX = value;
            }
        }

        /// <summary>
        /// Y坐标
        /// </summary>
        public double Y
        {
            get
            {
                return m_dY;
            }
            set
            {
                m_dY = value;
            }
        }
    }
}

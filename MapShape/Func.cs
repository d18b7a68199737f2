namespace MapShape
{
    /// <summary>
    /// Func类提供shape文件读取用的公共函数
    /// </summary>
    public class Func
    {
        /// <summary>
        /// 将整数的字节顺序反转(大端序与小端序互换)
        /// </summary>
        /// <param name="nValue">读取的整数</param>
        /// <returns>字节顺序反转后的整数</returns>
        public static int BigtoLittle(int nValue)
        {
            uint u = (uint)nValue;
            return (int)((u >> 24) | ((u >> 8) & 0x0000FF00) | ((u << 8) & 0x00FF0000) | (u << 24));
        }
    }
}

/*
 * Extends the framework Parameter with Matlab-specific data: a sort position, the Matlab type
 * name, and the row and column counts of matrix input, all held as plain stored properties.
 */
namespace Welvarix.BizBase.MatlabRobotProxy
{
    using System;
    using Welvarix.FrameBase.Service;
    /// <summary>
    /// 定义Matlab参数对象
    /// </summary>
    [Serializable]
    public class MatlabParameter : Parameter
    {
        private int _Order = 0;
        private string _MatlabType = "";
        /// <summary>
        /// Row and column start at 0, but MatlabDefaultRobotProxy sets each to 1 when its manifest
        /// element is present but empty, so 0 means the value was never read.
        /// </summary>
        private int _InputValueRow = 0;
        private int _InputValueColumn = 0;
        public MatlabParameter()
        {
        }

        public int Order
        {
            get { return _Order; }
            set { _Order = value; }
        }

        /// <summary>
        /// Matlab数据类型
        /// </summary>
        public string MatlabType
        {
            get { return _MatlabType; }
            set { _MatlabType = value; }
        }

        /// <summary>
        /// 矩阵形式数据，需要指定输入数据内容的行数
        /// </summary>
        public int InputValueRow
        {
            get { return _InputValueRow; }
            set { _InputValueRow = value; }
        }
        
        /// <summary>
        /// 矩阵形式数据，需要指定输入数据内容的列数
        /// </summary>
        public int InputValueColumn
        {
            get { return _InputValueColumn; }
            set { _InputValueColumn = value; }
        }
    }
}

using System;

namespace IL.Common
{
    /// <summary>
    /// 操作日记实体
    /// </summary>
    public class LogModel
    {
        /// <summary>
        /// 消息ID
        /// </summary>
        public string MessageID { get; set; }

        /// <summary>
        /// 消息内容
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 错误内容
        /// </summary>
        public string ErrorMsg { get; set; }

        /// <summary>
        /// ToString
        /// </summary>
        public override string ToString()
        {
            // The result field prints True when ErrorMsg is null or empty, meaning success, and
            // False when an error text is present.
            string strto = string.Format("ID:{0} 操作结果:{1} 消息:{2} ", MessageID, string.IsNullOrEmpty(ErrorMsg), Message);
            // The failure reason is appended only when there is an error text.
            if (!string.IsNullOrEmpty(ErrorMsg)) strto += "失败原因:" + ErrorMsg;
            return strto;
        }
    }

    /// <summary>
    /// 日记事件参数
    /// </summary>
    public class LogEventArgs : EventArgs
    {
        /// <summary>
        /// Event data for a logged operation, pairing its time with the LogModel.
        /// </summary>
        private DateTime _LogTime;
        private LogModel _LogModel;

        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime LogTime { get { return _LogTime; } set { _LogTime = value; } }
        /// <summary>
        /// 操作日记
        /// </summary>
        public LogModel LogModel { get { return _LogModel; } set { _LogModel = value; } }
    }
}

using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace IL.Common
{
	///<summary>
	/// 日志类型
	///</summary>
	public enum LogCatagories
	{
		///<summary>
		///常规
		///</summary>
		General,	   
		/// <summary>
		/// Values after General have no explicit numbers, so reordering them changes their
		/// underlying integers.
		/// </summary>
		WebUIApp,	   
		AdapterBiz,	  
		BizBehavior,	 
		AdapterScan,	 
		MQAccess,		
		Sock,
		SQL
	}
}

/*
 * Sends app events to ZenveTorManager as custom events with named parameters. Every method first
 * passes the caller's VIP flag to NotifyVipChanged, then builds its parameter list and calls
 * ReportCustomEvent. Parameter keys are literal strings sent exactly as written, in a mix of
 * snake_case and PascalCase, so renaming a key changes what the receiving side gets.
 */
using EventBuiredReport.Help;
using ZenveTorUnite;
using System.Collections.Generic;
using System.IO;


namespace EventBuiredReport
{
	public class SendToZenveTor
	{
		/// <summary>
		/// 漏斗转化
		/// </summary>
		/// <param name="eventName"></param>
		/// <param name="step_name">注意 参数格式都是 XXX_Click  Click 前面要加下划线 </param>
		/// <param name="requestId"></param>
		public static void ReportCompletionRate(string eventName, string step_name, string requestId, bool isvip)
		{
			ZenveTorManager.NotifyVipChanged(isvip);
			// step_name is passed on as given; nothing here enforces the XXX_Click form.
			List<KeyValuePair<string, object>> eventParams = new List<KeyValuePair<string, object>>
			{
				new KeyValuePair<string, object>("step_name", step_name),
				new KeyValuePair<string, object>("requestId", requestId),

			};

			ZenveTorManager.ReportCustomEvent(eventName, eventParams);
		}

		/// <summary>
		///  使用奖励点击
		/// </summary>
		/// <param name="eventName"></param>
		public static void ReportUsageCount(string eventName, bool isVip)
		{
			ZenveTorManager.NotifyVipChanged(isVip);
			// Uses the overload without a parameter list, so only the event name is reported.
			ZenveTorManager.ReportCustomEvent(eventName);
		}

		/// <summary>
		///  通过用户点击『像或者不喜欢』 来统计转化率
		/// </summary>
		/// <param name="isLike">是否喜欢</param>
		/// <param name="compressType">功能类型</param>
		public static void ReportSatisfactionSurvey(string isLike, string compressType, bool isVip)
		{
			ZenveTorManager.NotifyVipChanged(isVip);
			List<KeyValuePair<string, object>> eventParams = new List<KeyValuePair<string, object>>
			{
				new KeyValuePair<string, object>("function_name", compressType),
				new KeyValuePair<string, object>("is_like", isLike),
			};

			// The event name is fixed here, and isLike goes out as the caller's string rather than
			// a bool.
			ZenveTorManager.ReportCustomEvent("satisfaction_survey", eventParams);
		}

		/// <summary>
		/// 解压报错
		/// </summary>
		/// <param name="fullName"></param>
		/// <param name="errorResult"></param>
		/// <param name="isVip"></param>
		public static void ReportUnzipErrorCustomEvent(string fullName, int errorResult, string errorMessage, bool isVip)
		{

			ZenveTorManager.NotifyVipChanged(isVip);
			// The file size is read before the parameters are built, so a missing file throws
			// after NotifyVipChanged has run and no event is reported; a 1536-byte file is sent as
			// "1.50 KB".
			string finalBytes = FileInfoHelper.BytesToReadableValue(new FileInfo(fullName).Length);
			List<KeyValuePair<string, object>> eventParams = new List<KeyValuePair<string, object>>
			{
				new KeyValuePair<string, object>("FullName", fullName),
				new KeyValuePair<string, object>("Extension", Path.GetExtension(fullName)),
				new KeyValuePair<string, object>("FileSize", finalBytes),
				new KeyValuePair<string, object>("ErrorResult", errorResult),
				new KeyValuePair<string, object>("ErrorMessage", errorMessage),
			};

			ZenveTorManager.ReportCustomEvent("UnzipError", eventParams);
		}

		
		/// <summary>
		///  记录页面事件
		/// </summary>
		/// <param name="eventName"></param>
		public static void ReportPageCustomEvent(string eventName, bool isvip, string eventLocation = "")
		{
			ZenveTorManager.NotifyVipChanged(isvip);
			// event_location is included on every call, even when the caller omits it and the
			// default applies.
			List<KeyValuePair<string, object>> eventParams = new List<KeyValuePair<string, object>>
			{
				new KeyValuePair<string, object>("event_location", eventLocation),
			};
			ZenveTorManager.ReportCustomEvent(eventName, eventParams);
		}
	}
}

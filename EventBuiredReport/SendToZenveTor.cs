/*
 * Builds one CustomEventData per report, made of an event name and a CustomEventParams key/value
 * collection, and hands it to AppManager.Current.Analysis.SendEvent. Every method follows this
 * build-then-send path and keeps no state of its own. The methods differ only in which arguments
 * become params and whether the event name is fixed or supplied by the caller.
 * ReportUnzipErrorCustomEvent reads the archive from disk through FileInfoHelper to add a
 * formatted size. Only ReportPageCustomEvent catches exceptions; every other method lets a failure
 * from the disk or SendEvent propagate to its caller.
 */
using EventBuiredReport.Help;
using Torlavex.Analysis.Models;
using Torlavex.AppBase;
using System;
using System.IO;

namespace EventBuiredReport
{
    /// <summary>
    /// 上报NetPow 统计平台
    /// </summary>
    public class SendToZenveTor
    {
        /// <summary>
        /// 计算完成率
        /// </summary>
        public static void ReportCompletionRate(string eventName, string step_name, string requestId, bool isvip)
        {

            // Sends step_name and requestId under the caller's event name, so steps of one flow
            // share a requestId in the data.
            AppManager.Current.Analysis.SendEvent(new CustomEventData
            {
                EventName = eventName,
                Params = new CustomEventParams
                {
                    { "step_name", step_name },
                    { "requestId", requestId }
                }
            });
        }

        /// <summary>
        /// Sends a caller-built params collection unchanged under eventName, for cases that none of
        /// the fixed-shape methods below covers.
        /// </summary>
        public static void SendCustomDic(string eventName, CustomEventParams customEventData)
        {
            // A null collection sends nothing at all, while an empty collection is still sent as
            // an event with no params.
            if (customEventData == null)
                return;
            AppManager.Current.Analysis.SendEvent(new CustomEventData
            {
                EventName = eventName,
                Params = customEventData
            });
        }

        /// <summary>
        /// 上报使用统计
        /// </summary>
        public static void ReportUsageCount(string eventName, bool isVip = false)
        {
            // The params are empty, so the event records only that the action happened, under the
            // caller's name.
            AppManager.Current.Analysis.SendEvent(new CustomEventData
            {
                EventName = eventName,
                Params = new CustomEventParams {}
            });
        }

        /// <summary>
        /// 满意度调查
        /// </summary>
        /// <param name="isLike"></param>
        public static void ReportSatisfactionSurvey(string isLike, string functionName, bool isVip)
        {
            // The event name is fixed as satisfaction_survey; the rated feature travels in
            // function_name and the rating in is_like, passed through as the caller's string.
            AppManager.Current.Analysis.SendEvent(new CustomEventData
            {
                EventName = "satisfaction_survey",
                Params = new CustomEventParams
                {
                    {"function_name",functionName},
                    { "is_like", isLike }
                }
            });
        }

        /// <summary>
        /// 上报解压缩错误
        /// </summary>
        /// <param name="fullName"></param>
        /// <param name="errorResult"></param>
        /// <param name="errorMessage"></param>
        public static void ReportUnzipErrorCustomEvent(string fullName, int errorResult, string errorMessage, bool isVip)
        {
            // FileInfo.Length reads the size from disk, so a file removed before reporting throws
            // FileNotFoundException here and no event is sent. For example, a 1,536-byte archive
            // is reported as "1.50 KB".
            var lengthText = FileInfoHelper.BytesToReadableValue(new FileInfo(fullName).Length);
            // ErrorResult keeps its int value, FileSize is the formatted text, and Extension
            // includes the leading dot, e.g. ".zip".
            AppManager.Current.Analysis.SendEvent(new CustomEventData
            {
                EventName = "UnzipError",
                Params = new CustomEventParams
                {
                    { "FullName",fullName},
                    { "Extension",Path.GetExtension(fullName) },
                    { "FileSize",lengthText},
                    { "ErrorResult",errorResult},
                    { "ErrorMessage",errorMessage}
                }
            });
        }


        /// <summary>
        /// Page event
        /// </summary>
        /// <param name="eventName"></param>
        public static void ReportPageCustomEvent(string eventName, bool isvip, string eventLocation = "", string format = "")
        {
            // This is the only report that swallows exceptions, so a failure while building or
            // sending the page event never reaches page code.
            try 
            {
                // event_location and unzip_format default to empty strings, so both keys are
                // present even when the caller supplies neither.
                AppManager.Current.Analysis.SendEvent(new CustomEventData
                {
                    EventName = eventName,
                    Params = new CustomEventParams
                    {
                        { "event_location", eventLocation },
                        { "unzip_format", format }           
                    }
                });
            }
            catch (Exception)
            {

            }

        }


        /// <summary>
        /// Reports a counter-style event that carries sign-in state, a count, membership and an
        /// active-day value.
        /// </summary>
        public static void ReportCustomEvent(string eventName, bool isLogin, int times, bool isVip, int activeDay)
        {
            // IsLogin is sent as the text label 已登录 (signed in) or 未登录 (not signed in) rather than
            // a bool, while IsVip stays a bool and Times and ActiveDay stay ints.
            AppManager.Current.Analysis.SendEvent(new CustomEventData
            {
                EventName = eventName,
                Params = new CustomEventParams
                {
                    {"IsLogin",isLogin?"已登录":"未登录"},
                    { "Times", times },
                    {"IsVip",isVip },
                    {"ActiveDay",activeDay }
                }
            });
        }

        /// <summary>
        /// 支付订单上报
        /// </summary>
        /// <param name="result"></param>
        public static void ReportOrderEvent(int result)
        {
            // The result code is converted to a string before sending, so it arrives as text such
            // as "0" rather than a number.
            AppManager.Current.Analysis.SendEvent(new CustomEventData
            {
                EventName = "EvritraOrderReport",
                Params = new CustomEventParams
                {
                    { "Result", result.ToString() }
                }
            });
        }

        /// <summary>
        /// 应用推荐下载点击上报
        /// </summary>
        /// <param name="appName"></param>
        public static void ReportApprecommendDownLoadEvent(string appName)
        {
            // Sends only AppName, under the fixed name Apprecommend_DownLoad.
            AppManager.Current.Analysis.SendEvent(new CustomEventData
            {
                EventName = "Apprecommend_DownLoad",
                Params = new CustomEventParams
                {
                    { "AppName", appName }
                }
            });
        }

        /// <summary>
        /// 应用推荐启动点击上报
        /// </summary>
        /// <param name="appName"></param>
        public static void ReportApprecommendStartEvent(string appName)
        {
            // Identical in shape to the download report; only the fixed event name
            // Apprecommend_Start differs.
            AppManager.Current.Analysis.SendEvent(new CustomEventData
            {
                EventName = "Apprecommend_Start",
                Params = new CustomEventParams
                {
                    { "AppName", appName }
                }
            });
        }
    }
}

/*
 * Lets the UI thread drain pending work. DoEvents synchronously invokes an empty shared delegate
 * at Background priority, which the dispatcher runs only after queued work of higher priority,
 * such as input and rendering, so the call returns once that work is processed.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace WellaRex.Utils
{
    /// <summary>
    /// UI 工具，解决多线程场景的UI线程问题。
    /// 请勿放置系统变量，放置系统变量会导致系统变量初始化在非UI线程上的问题.
    /// </summary>
    public static class UIHelper
    {
        /// <summary>
        /// doEvents
        /// </summary>
        public static void DoEvents()
        {
            // Does nothing when there is no Application.
            Application.Current?.Dispatcher.Invoke(DispatcherPriority.Background, s_r_doevents);
        }
        /// <summary>
        /// doevents委托.
        /// </summary>
        static readonly Action s_r_doevents = () => { };
    }
}

/*
 * Builds the event payloads that the reporting layer serializes and posts. Initialize stores app
 * and install details in static fields, and only after it has run does Instance hand out the
 * lazily created factory. Each GetModelBy method calls GetStandardModel for the shared user, app,
 * device and geo sections, then sets the session, event name, Unix-seconds event time and an
 * event-specific parameter object. Device data comes from LocalInfoReader.Instance, and one
 * session GUID is used for the whole process, so every event from one run carries the same
 * SessionID. InitializeVipStatus can change the VIP flag between calls, and models built later
 * pick up the new value.
 */
using ZenveTor.MsgModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using static ZenveTor.MsgModels.PurchaseEventParamModel;

namespace ZenveTor.Utils
{
    public class BelviLixParamFactory
    {
        public static bool IsInitialized { get; private set; }
        /// <summary>
        /// Created once, when the class is first used, and never reassigned, so it identifies one
        /// process run.
        /// </summary>
        private static string session = Guid.NewGuid().ToString();
        static int _appID;
        static string _appName;
        static string _appVersion;
        static string _channelName;
        static string _signMd5;
        static bool _isVip;
        static string _wareNewUser;
        static long _firstInstall;
        static long _lastUpdate;

        /// <summary>
        /// Calling this again overwrites every stored value, and models built afterwards use the
        /// new values; the existing instance is kept.
        /// </summary>
        public static void Initialize(string appName, string appVersion, string channelName, long firstInstall, long lastUpdate, string wareNewUser, bool isVip, string signMd5)
        {
            IsInitialized = true;
            _appName = appName;
            _appVersion = appVersion;
            _channelName = channelName;
            _firstInstall = firstInstall;
            _lastUpdate = lastUpdate;
            _wareNewUser = wareNewUser;
            _isVip = isVip;
            _signMd5 = signMd5;
        }

        public static void SetUserID()
        {
        }

        static BelviLixParamFactory instance;

        public static BelviLixParamFactory Instance
        {
            get
            {
                // Guards every model builder, since they all read the static fields that
                // Initialize fills.
                if (!IsInitialized)
                {
                    throw new InvalidOperationException("Can't Get Factory Before Initialized");
                }


                // The factory has no instance fields, so this single instance only gives access to
                // the model builders; all of its state is static.
                if (instance == null)
                {
                    instance = new BelviLixParamFactory();
                }

                return instance;
            }
        }

        /// <summary>
        /// Returns the input unchanged when it already looks like an uppercase GUID, which is the
        /// case when LocalInfoReader fell back to the machine UUID. Otherwise it expects
        /// colon-separated hex octets.
        /// </summary>
        static string MACAddressToGuid(string macaddress)
        {
            if (IsGuidByReg(macaddress))
            {
                return macaddress;
            }

            // Example: "00:1A:2B:3C:4D:5E" becomes "001A2B3C4D5E", which is parsed in base 16 to
            // 0x001A2B3C4D5E. Non-hex characters make Convert throw FormatException, and nothing
            // here catches it.
            long macNumber = Convert.ToInt64(String.Join("", macaddress.Split(':')), 16);

            Guid macGuid = new Guid((uint)macNumber, (ushort)(byte)macNumber, (ushort)(byte)macNumber, (byte)macNumber, (byte)macNumber, (byte)macNumber, (byte)macNumber, (byte)macNumber, (byte)macNumber, (byte)macNumber, (byte)macNumber);

            return macGuid.ToString();
        }

        static bool IsGuidByReg(string strSrc)
        {
            // Only uppercase hex in the 8-4-4-4-12 dashed layout matches. Lowercase or braced
            // GUIDs fall through to the MAC parsing.
            Regex reg = new Regex(@"^[A-F0-9]{8}(-[A-F0-9]{4}){3}-[A-F0-9]{12}$",
                RegexOptions.Compiled);

            return reg.IsMatch(strSrc);
        }

        /// <summary>
        /// Fills the sections shared by every event; callers set the event-specific fields
        /// afterwards.
        /// </summary>
        ZenveTorParamModel GetStandardModel()
        {
            ZenveTorParamModel model = new ZenveTorParamModel();

            var localInfo = LocalInfoReader.Instance;

            // Base64 of the MAC text joined with the app name, each char truncated to one byte, so
            // the value is the same across runs for one machine and app. Example: "AB" + "X" gives
            // the bytes 0x41 0x42 0x58, which encode to "QUJY". A null MACAddress is treated as
            // empty by the concatenation.
            model.UserID = Convert.ToBase64String((localInfo.MACAddress + _appName).Select((v) => { return (byte)v; }).ToArray());
            model.ChannelName = _channelName;

            // The version string fills both the version code and the version name. The channel
            // fills the install source and the first active channel. IsGenuine is always true.
            model.AppInfo = new ZenveTorParamModel.AppInfoModel
            {
                AppName = _appName,
                AppVersionCode = _appVersion,
                AppVersionName = _appVersion,
                InstallSource = _channelName,
                FirstActiveChannelName = _channelName,
                IsGenuine = true,
                SignMd5 = _signMd5
            };

            model.UserInfo = new ZenveTorParamModel.UserInfoModel
            {
                UserIP = LocalInfoReader.Instance.IPAddress,
                IsVip = _isVip
            };

            // WMDeviceID is left null for an empty address, so MACAddressToGuid never sees an empty
            // string.
            model.DeviceInfo = new ZenveTorParamModel.DeviceInfoModel
            {
                DeviceID = localInfo.MACAddress,
                OAID = localInfo.MACAddress,
                WMDeviceID = string.IsNullOrEmpty(localInfo.MACAddress) ? null : MACAddressToGuid(localInfo.MACAddress).ToString(),
                Category = localInfo.Category,
                OS = localInfo.OS,
                OSVersion = localInfo.OSVersion,
                Language = localInfo.Language,
                DeviceBrand = localInfo.DeviceBrand,
                DeviceModels = localInfo.DeviceModels,
                PhysicalMemory = localInfo.PhysicalMemory,
                ScreenHeight = localInfo.ScreenHeight,
                ScreenWidth = localInfo.ScreenWidth,
                ScreenResolution = localInfo.ScreenResolution,
                FirstInstall = _firstInstall,
                LastUpdate = _lastUpdate
            };

            model.GeoInfo = new ZenveTorParamModel.GeoInfoModel
            {
                Zone = localInfo.TimeZone,
                Country = localInfo.Country,
            };

            return model;
        }

        public ZenveTorParamModel GetModelByLaunchEvent()
        {
            // DateTimeOffset built from local DateTime.Now carries the local offset, so
            // ToUnixTimeSeconds still yields UTC-based seconds.
            long time = new DateTimeOffset(DateTime.Now).ToUnixTimeSeconds();

            var model = GetStandardModel();

            model.SessionID = session;
            model.EventName = "wm_launch_event";
            model.EventTime = time;

            // FirstLauch also gets the first-install time; there is no separate launch timestamp.
            model.EventParam = new WMLaunchEventParamModel
            {
                FirstInstall = _firstInstall,
                FirstLauch = _firstInstall,
                LastUpdate = _lastUpdate,
                WareNewUser = _wareNewUser
            };

            return model;
        }

        public ZenveTorParamModel GetModelBySatisfactionSurvey(string degreeofsatisfaction, string function)
        {
            long time = new DateTimeOffset(DateTime.Now).ToUnixTimeSeconds();

            var model = GetStandardModel();

            model.SessionID = session;
            model.EventName = "satisfaction_survey";
            model.EventTime = time;

            model.EventParam = new SatisfactionSurveyEventParamModel
            {
                DegreeOfSatisfaction = degreeofsatisfaction,
                Function = function
            };

            return model;
        }

        public ZenveTorParamModel GetModelByException(Exception exception)
        {
            string errorMsg = string.Empty;

            // Walks the InnerException chain, outermost first, appending a Message/Stack pair for
            // each exception. A null exception leaves errorMsg empty. Example: an exception
            // wrapping one inner exception gives two pairs, with nothing between the first stack
            // and the second "Message:".
            while (exception != null)
            {
                errorMsg += "Message:" + exception.Message + " \r\n Stack:" + exception.StackTrace;
                exception = exception.InnerException;
            }

            var model = GetStandardModel();

            model.SessionID = session;

            model.EventName = "WinExceptionEvent";
            model.EventTime = new DateTimeOffset(DateTime.Now).ToUnixTimeSeconds();
            model.EventParam = new WinExceptionEventParamModel
            {
                ErrorMsg = errorMsg
            };

            return model;
        }

        public ZenveTorParamModel GetModelByPageLoaded(string pageName)
        {
            var model = GetStandardModel();

            model.SessionID = session;

            model.EventName = "page_event";
            model.EventTime = new DateTimeOffset(DateTime.Now).ToUnixTimeSeconds();
            // The page name is stored in PageURL as given.
            model.EventParam = new PageEventParamModel
            {
                PageURL = pageName,
            };

            return model;
        }

        public ZenveTorParamModel GetModelByPurchase(PurchaseCategory category, int amount, string unit, string channel, string orderNo, bool suc, string purchaseSource)
        {
            var model = GetStandardModel();

            model.SessionID = session;

            model.EventName = "purchase";
            model.EventTime = new DateTimeOffset(DateTime.Now).ToUnixTimeSeconds();
            // The state is only ever "success" or "cancel", so suc false is reported as cancel.
            // The order number fills both order fields.
            model.EventParam = new PurchaseEventParamModel
            {
                PurchaseAmount = amount,
                PurchaseUnit = unit,
                PurchaseMode = channel,
                PurchaseTime = 1,
                PurchaseSource = purchaseSource,
                PurchaseLength = category.ToString(),
                PurchaseState = suc ? "success" : "cancel",
                PurchaseType = "normal",
                PurchaseOrder = orderNo,
                PurchaseOriginOrder = orderNo,
                WareNewUser = _wareNewUser,
                InstallTime = _firstInstall,
                LastUpdateTime = _lastUpdate
            };

            return model;
        }

        /// <summary>
        /// Changes only the VIP flag and does not require Initialize. Models built later read the
        /// new value.
        /// </summary>
        public static void InitializeVipStatus(bool isVip)
        {
            _isVip = isVip;
        }
    }
}

/*
 * Records the app's first launch in PlayerPrefs and reports first launches and in-app purchases to
 * a remote analytics service over HTTP. It also asks that service to validate purchase receipts.
 * Awake sets IsFirstLaunch from whether the first-launch key already exists, and writes the key
 * and date on that first run. Start then sends the first-launch report when
 * autoRegisterFirstLaunch is set. Each request URL is filled by string.Format from appId, the
 * platform id, locale, app version, build type and, where the template has it, the user id, and
 * each request carries the same three headers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using BraviNor;

namespace Bravinor
{
    public class ConsoleUtils : Singleton<ConsoleUtils>
    {
        public const string FirstLaunchDatePrefsKey = "first_launch_date";
        public const string FirstLaunchPrefsKey = "first_launch";

        /// <summary>
        /// Identifier placed first ({0}) in each request query string; set in the inspector.
        /// </summary>
        public int appId;

        public bool IsFirstLaunch { get; private set; }
        /// <summary>
        /// When false, Start skips the report and something else has to call RegisterFirstLaunch.
        /// </summary>
        public bool autoRegisterFirstLaunch = true;

        private const string FirstLaunchUrl = "https://stats.example/services/analytics/reg_start.php?app={0}&platform={1}&locale={2}&ver={3}&build={4}&userid={5}";
        private const string InAppPurchaseUrl = "https://stats.example/services/analytics/reg_pay2.php?app={0}&platform={1}&locale={2}&ver={3}&build={4}&item={5}&sum={6}&userid={7}";
        private const string PurchaseValidateUrl = "https://stats.example/services/util/validate_pay.php?app={0}&platform={1}";

        /// <summary>
        /// Reads the device's local clock; no server is queried.
        /// </summary>
        public DateTime ServerTime
        {
            get { return DateTime.Now; }
        }

        /// <summary>
        /// Awake runs before Start, so IsFirstLaunch is settled before Start reads it. Because the
        /// key is written at once, only the first run on a device, or the first run after
        /// PlayerPrefs is cleared, sees true.
        /// </summary>
        private void Awake()
        {
            if (!PlayerPrefs.HasKey(FirstLaunchPrefsKey))
            {
                IsFirstLaunch = true;
                PlayerPrefs.SetInt(FirstLaunchPrefsKey, 1);

                // The first-launch date is stored in device local time, like ServerTime.
                PlayerPrefsUtils.SetDateTime(FirstLaunchDatePrefsKey, ServerTime);
            }
            else
            {
                IsFirstLaunch = false;
            }
        }

        private void Start()
        {
            if (IsFirstLaunch && autoRegisterFirstLaunch)
            {
                RegisterFirstLaunch();
            }
        }

        public void RegisterFirstLaunch()
        {
            // Placeholders in order: {0} appId, {1} platform id, {2} locale, {3} version, {4}
            // build type name, {5} user id.
            string uri = string.Format(FirstLaunchUrl, appId, BuildConfigurator.Instance.Common.PlatformId,
                        PlatformUtils.Common.GetDeviceLocale(), PlatformUtils.Common.GetAppVersionString(),
                        BuildConfigurator.Instance.CurrentBuildType.ToString(), PlayerData.UserId);

            // With null post data this sends a GET using the headers from GetHeaders; the response
            // is not read.
            WWW w = new WWW(uri, null, GetHeaders());
        }

        /// <summary>
        /// item and sum go into the query string ({5} and {6}), while receipt and signature travel
        /// in the form body.
        /// </summary>
        public void RegisterInApp(string item, int sum, string receipt, string signature)
        {
            string uri = string.Format(InAppPurchaseUrl, appId, BuildConfigurator.Instance.Common.PlatformId,
                        PlatformUtils.Common.GetDeviceLocale(), PlatformUtils.Common.GetAppVersionString(),
                        BuildConfigurator.Instance.CurrentBuildType.ToString(), item, sum, PlayerData.UserId);

            WWWForm form = new WWWForm();
            // Receipt and signature are each added only when non-empty, so the form can be posted
            // with no fields.
            if (!string.IsNullOrEmpty(receipt))
            {
                form.AddField("rec", receipt);
            }
            if (!string.IsNullOrEmpty(signature))
            {
                form.AddField("sign", signature);
            }

            using (UnityWebRequest www = UnityWebRequest.Post(uri, form))
            {
                SetHeaders(www);
                www.SendWebRequest();
            }
        }

        /// <summary>
        /// Coroutine, so it does nothing unless run with StartCoroutine. The callback fires only
        /// when the request finishes without a network or HTTP error; on an error it is never
        /// called.
        /// </summary>
        public IEnumerator ValidatePurchase(string receipt, string signature, Action<bool> resultCallback)
        {
            string uri = string.Format(PurchaseValidateUrl, appId, BuildConfigurator.Instance.Common.PlatformId);

            WWWForm form = new WWWForm();
            if (!string.IsNullOrEmpty(receipt))
            {
                form.AddField("rec", receipt);
            }
            if (!string.IsNullOrEmpty(signature))
            {
                form.AddField("sign", signature);
            }

            using (UnityWebRequest www = UnityWebRequest.Post(uri, form))
            {
                SetHeaders(www);

                yield return www.SendWebRequest();
                if (!www.isNetworkError && !www.isHttpError)
                {
                    if (resultCallback != null)
                    {
                        // Only a body of exactly "1" counts as valid; "0", "true" or "1" followed
                        // by a newline all give false.
                        resultCallback(www.downloadHandler.text == "1");
                    }
                }
            }
        }

        /// <summary>
        /// Same three headers as SetHeaders, as a dictionary because the WWW constructor takes
        /// headers that way.
        /// </summary>
        private Dictionary<string, string> GetHeaders()
        {
            return new Dictionary<string, string>()
            {
                { "Accept", "*/*" },
                { "Accept-Encoding", "gzip, deflate" },
                { "User-Agent", "runscope/0.1" }
            };
        }

        private void SetHeaders(UnityWebRequest request)
        {
            request.SetRequestHeader("Accept", "*/*");
            request.SetRequestHeader("Accept-Encoding", "gzip, deflate");
            request.SetRequestHeader("User-Agent", "runscope/0.1");

            // Turning chunking off makes the body go out with a Content-Length header rather than
            // in chunked encoding.
            request.chunkedTransfer = false;
        }
    }
}

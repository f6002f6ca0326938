/*
 * Downloads product data and files for the updater. Asynchronous downloads report through the
 * `ProgressMessageRaised` and `DownloadCompleted` events, while the update check, remote settings
 * and reachability test run synchronously. `progressMessageFormat` is shared state: each download
 * call overwrites it before starting, and the progress handler reads it, so overlapping downloads
 * use whichever format was set last. Proxy settings come from `Settings.Default` on every request.
 * `CheckForUpdate` always ends by calling `LoadRemoteSettings`, which stores two values in
 * `Application.Current.Properties`.
 */
using C1.Tools.LanvaVel.Properties;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Net;
using System.Windows;
using C1.Tools.LanvaVel.Containers;

internal class UpdateService
{
    #region REGION : VARIABLES

    /// <summary>
    /// Backing delegates for the two custom events below; `null` means no subscribers.
    /// </summary>
    private EventHandler downloadCompleted, progressMessageRaised;
    private string progressMessageFormat;

    #endregion

    #region REGION : PROPERTIES

    internal event EventHandler DownloadCompleted
    {
        // Lock-free add: builds the combined delegate and swaps it in only if no other thread
        // changed the field since it was read; otherwise it retries with the newer value.
        add
        {
            EventHandler current = downloadCompleted;
            EventHandler original;
            do
            {
                original = current;
                EventHandler combined = (EventHandler)Delegate.Combine(original, value);
                current = System.Threading.Interlocked.CompareExchange(ref downloadCompleted, combined, original);
            } while (!ReferenceEquals(current, original));
        }
        // Removal uses the same compare-and-retry loop, so concurrent add and remove calls do not
        // lose each other's handlers.
        remove
        {
            EventHandler current = downloadCompleted;
            EventHandler original;
            do
            {
                original = current;
                EventHandler combined = (EventHandler)Delegate.Remove(original, value);
                current = System.Threading.Interlocked.CompareExchange(ref downloadCompleted, combined, original);
            } while (!ReferenceEquals(current, original));
        }
    }

    /// <summary>
    /// Uses the same compare-and-retry pattern as `DownloadCompleted`, but for progress
    /// subscribers.
    /// </summary>
    internal event EventHandler ProgressMessageRaised
    {
        add
        {
            EventHandler current = progressMessageRaised;
            EventHandler original;
            do
            {
                original = current;
                EventHandler combined = (EventHandler)Delegate.Combine(original, value);
                current = System.Threading.Interlocked.CompareExchange(ref progressMessageRaised, combined, original);
            } while (!ReferenceEquals(current, original));
        }
        remove
        {
            EventHandler current = progressMessageRaised;
            EventHandler original;
            do
            {
                original = current;
                EventHandler combined = (EventHandler)Delegate.Remove(original, value);
                current = System.Threading.Interlocked.CompareExchange(ref progressMessageRaised, combined, original);
            } while (!ReferenceEquals(current, original));
        }
    }

    #endregion

    #region REGION : METHODS

    internal void DownloadProductJson()
    {
        using (TimeoutWebClient objWeb = new TimeoutWebClient())
        {
            SetWebProxy(objWeb);
            // The unboxing cast throws if this application property was never set. In a test
            // environment a resource URL wins; otherwise a non-empty `ProductJsonLink` setting is
            // used, and failing that the default resource URL.
            bool isTestEnv = (bool)Application.Current.Properties[ResourceStringTable.LookupString(21677)];
            progressMessageFormat = (Application.Current.Resources[ResourceStringTable.LookupString(21684)].ToString());
            var productJsonLocation = (isTestEnv ?
                Application.Current.Resources[ResourceStringTable.LookupString(20743)].ToString() :
                !string.IsNullOrEmpty(Settings.Default.ProductJsonLink) ?
                                      Settings.Default.ProductJsonLink :
                                      Application.Current.Resources[ResourceStringTable.LookupString(21973)].ToString()
                                      );

            // Handlers are attached before the download starts so that no progress or completion
            // event is missed; completion is reported as cached with a fixed looked-up file path.
            objWeb.DownloadProgressChanged += ObjWebOnDownloadProgressChanged;
            objWeb.DownloadDataCompleted += ObjWeb_DownloadDataCompleted;
            objWeb.DownloadDataAsync(new Uri(productJsonLocation));
        }
    }

    internal void DownloadFile(string url, string file, string progressFormat)
    {
        using (TimeoutWebClient objWeb = new TimeoutWebClient())
        {
            SetWebProxy(objWeb);
            progressMessageFormat = progressFormat;
            objWeb.DownloadProgressChanged += ObjWebOnDownloadProgressChanged;
            // The lambda captures the target path so the completion event carries it, and marks
            // the result as not cached.
            objWeb.DownloadDataCompleted += (sender, e) => RaiseDownloadCompleted(sender, e, false, file);
            objWeb.DownloadDataAsync(new Uri(url));
        }
    }

    /// <summary>
    /// `e.Result` is read only when there is no error, because `WebClient` throws on reading
    /// `Result` after a failed download. A failed download therefore arrives as null data with
    /// `IsFailed` set and the error message.
    /// </summary>
    private void RaiseDownloadCompleted(object sender, DownloadDataCompletedEventArgs e, bool isCached, string filePath)
    {
        DownloadedDataArg arg = new DownloadedDataArg()
        {
            DownloadedData = (e.Error == null ? e.Result : null),
            IsFailed = (e.Error != null),
            ErrorMessage = e.Error?.Message,
            IsCached = isCached,
            FilePath = filePath
        };
        downloadCompleted?.Invoke(this, arg);
    }

    private void ObjWeb_DownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e)
    {
        RaiseDownloadCompleted(sender, e, true, ResourceStringTable.LookupString(26784));
    }

    private void ObjWebOnDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
    {
        // The percentage fills placeholder `{0}`; with a format such as "Downloading {0}%" and 42
        // percent, the message reads "Downloading 42%".
        progressMessageRaised?.Invoke(this, new MessageArg()
        {
            Message = string.Format(progressMessageFormat, e.ProgressPercentage.ToString())
        }
        );
    }

    private void SetWebProxy(TimeoutWebClient objWeb)
    {
        // Without `IsProxy` the client keeps its default proxy; with it, local addresses bypass
        // the configured proxy.
        if (Settings.Default.IsProxy)
        {
            WebProxy proxy = new WebProxy(Settings.Default.ProxyUri, true)
            {
                Credentials = new NetworkCredential(Settings.Default.ProxyUser, Settings.Default.ProxyPassword)
            };
            objWeb.Proxy = proxy;
        }
    }

    internal void LoadRemoteSettings()
    {
        try
        {
            using (TimeoutWebClient objWeb = new TimeoutWebClient())
            {
                SetWebProxy(objWeb);
                // Any failure here, including a network error, a missing key or a non-numeric
                // first value for `int.Parse`, goes to the catch, which writes defaults from
                // application resources under the same two keys.
                JObject Product_Data = JsonConvert.DeserializeObject<JObject>(objWeb.DownloadString(Application.Current.Resources[ResourceStringTable.LookupString(28331)].ToString()));
                Application.Current.Properties[ResourceStringTable.LookupString(28485)] = int.Parse(Product_Data[ResourceStringTable.LookupString(28485)].ToString());
                Application.Current.Properties[ResourceStringTable.LookupString(28499)] = Product_Data[ResourceStringTable.LookupString(28499)].ToString();
            }
        }
        catch
        {
            Application.Current.Properties[ResourceStringTable.LookupString(28485)] = int.Parse(Application.Current.Resources[ResourceStringTable.LookupString(28519)].ToString());
            Application.Current.Properties[ResourceStringTable.LookupString(28499)] = Application.Current.Resources[ResourceStringTable.LookupString(27649)].ToString();
        }
    }

    internal bool CheckForUpdate(string ccpSha, string currentVersion, out string downloadUrl, out string controlPanelJsonSha, out string updatesJsonSha, out string latestVersion)
    {
        bool hasUpdate = false;
        // The outputs start empty so that a caller still gets empty strings and `false` when the
        // check throws.
        downloadUrl = controlPanelJsonSha = updatesJsonSha = latestVersion = string.Empty;
        try
        {
            using (TimeoutWebClient objWeb = new TimeoutWebClient())
            {
                SetWebProxy(objWeb);
                var checkUpdateLocation = !string.IsNullOrEmpty(Settings.Default.CheckUpdateLink) ? Settings.Default.CheckUpdateLink : Application.Current.Resources[ResourceStringTable.LookupString(27794)].ToString();

                // The header is added before the requests so that it is sent with them.
                objWeb.Headers.Add(ResourceStringTable.LookupString(27978), ResourceStringTable.LookupString(26727));
                objWeb.DownloadString(checkUpdateLocation);

                LatestVersionDetails objLatestVersionDetails = JsonConvert.DeserializeObject<LatestVersionDetails>(objWeb.DownloadString(checkUpdateLocation));
                // Both SHA values are returned even when no update is available.
                controlPanelJsonSha = objLatestVersionDetails.ControlPanelJsonSha;
                updatesJsonSha = objLatestVersionDetails.UpdatesJsonSha;
                if (IsUpdateAvailable(ccpSha, currentVersion, objLatestVersionDetails))
                {
                    downloadUrl = (objLatestVersionDetails.LatestUrl);
                    hasUpdate = true;
                    latestVersion = objLatestVersionDetails.LatestVersion;
                }
            }
        }
        catch
        {
            //For some unknown reason there is a possibility for an exception. Just eat it.
        }

        // Runs whether the check succeeded or failed, so the remote settings are refreshed after
        // every check.
        LoadRemoteSettings();
        return hasUpdate;
    }

    private bool IsUpdateAvailable(string currenCCPSha, string currentVersion, LatestVersionDetails objLatestVersionDetails)
    {
        // `Version` compares numerically, so "1.10" counts as newer than "1.9"; a malformed string
        // throws, which `CheckForUpdate` catches. An update also needs a SHA different from the
        // current one.
        if (new Version(currentVersion) < new Version(objLatestVersionDetails.LatestVersion))
        {
            if (objLatestVersionDetails.LatestSHA != currenCCPSha)
                return true;
        }
        return false;
    }

    internal bool IsUrlReachable(string url)
    {
        try
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = ResourceStringTable.LookupString(26651);
            // Waits at most 30 seconds for a response.
            request.Timeout = 30000;
            if (Settings.Default.IsProxy)
            {
                WebProxy proxy = new WebProxy(Settings.Default.ProxyUri, true)
                {
                    Credentials = new NetworkCredential(Settings.Default.ProxyUser, Settings.Default.ProxyPassword)
                };
                request.Proxy = proxy;
            }
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                // `ContentLength` is -1 when the server sends no length header, so such a response
                // counts as unreachable; error status codes throw and also yield `false`.
                return response.ContentLength > 0;
            }
        }
        catch (Exception)
        {
        }
        return false;
    }

    #endregion
}

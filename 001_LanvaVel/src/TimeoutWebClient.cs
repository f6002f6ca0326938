/*
 * A WebClient whose requests carry the timeout taken from application settings, in place of the
 * framework default.
 */
using System;
using System.IO.Compression;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Net.Cache;
using C1.Tools.LanvaVel.Containers;
using C1.WPF;
using C1.Tools.LanvaVel;
using System.Runtime.Versioning;
using System.Diagnostics.Eventing.Reader;
using System.Diagnostics.Tracing;
using System.Diagnostics.PerformanceData;
using C1.Tools.LanvaVel.Properties;

internal class TimeoutWebClient : WebClient
{
    /// <summary>
    /// This is read once, when the client is constructed. WebRequest.Timeout is in milliseconds.
    /// </summary>
    private int timeout = Settings.Default.InternetTimeOut;

    protected override WebRequest GetWebRequest(Uri uri)
    {
        WebRequest s = base.GetWebRequest(uri);
        // The null check keeps a null request from base.GetWebRequest from throwing here.
        if (s != null) s.Timeout = timeout;
        return s;
    }
}

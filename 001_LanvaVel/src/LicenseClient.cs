/*
 * Talks to a remote license service over HTTP. Each public call first gets an access token by
 * posting form values read from the resource string table. It then posts a JSON body to an
 * endpoint built from the service base address, with "OmdsApi <token>" in the AUTHORIZATION
 * header. When a proxy URI is set in the application settings, every web client uses that proxy
 * with the stored credentials. Responses are read as dynamic JSON, and the results come back
 * through out parameters plus a bool, with exception messages placed in msg.
 */
using System;
using System.Collections.Generic;
using C1.Tools.LanvaVel.Properties;
using System.Collections.Specialized;
using System.Dynamic;
using System.Net;
using System.Net.Security;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using C1.Tools.LanvaVel.Containers;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

internal class LicenseClient
{
    internal static bool RegisterUser(string productCode, string password, string email, string country, string fName,
      string lName, string phone, out string code, out int customerID, out string msg)
    {
      // This sets the process-wide ServicePointManager callback, so it applies to every HTTPS
      // connection made afterwards, not just this request.
      ServicePointManager.ServerCertificateValidationCallback = ValidateServerCertificate;

      code = ResourceStringTable.LookupString(21562);
      msg = "";
      // Every out parameter must be assigned before the early return below, so defaults are set
      // first.
      customerID = 0;

      string tokenId, serviceUrl, tag, os;
      if (!CreateAccessToken(out tokenId, out serviceUrl, out tag, out os))
        return false;

      string scopes;
      // Re-reads the same settings CreateAccessToken used; serviceUrl becomes the base that fills
      // the endpoint format string.
      GetTokenSettings(out serviceUrl, out tag, out os, out scopes);
      string url = string.Format(ResourceStringTable.LookupString(21859), serviceUrl);

      // An ExpandoObject serializes each assigned property as a JSON key of the same name. The two
      // keys added through the dictionary have names that exist only in the resource table, so
      // they cannot be written as properties.
      dynamic req = new ExpandoObject();
      req.cs = productCode;
      req.email = email;
      req.country = country;
      req.lname = lName;
      req.ph = phone;
      ((IDictionary<string, object>)req)[ResourceStringTable.LookupString(28358)] = 46;
      ((IDictionary<string, object>)req)[ResourceStringTable.LookupString(28636)] = 22346;

      string reqStr = JsonConvert.SerializeObject(req);
      TimeoutWebClient wc = new TimeoutWebClient();
      if (!string.IsNullOrEmpty(Settings.Default.ProxyUri))
      {
        // The true argument makes the proxy bypass local addresses. The credentials come from the
        // same settings as the URI.
        WebProxy proxy = new WebProxy(Settings.Default.ProxyUri, true) { Credentials = new NetworkCredential(Settings.Default.ProxyUser, Settings.Default.ProxyPassword) };
        wc.Proxy = proxy;
      }
      wc.Headers.Add("AUTHORIZATION", "OmdsApi" + " " + tokenId);
      wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
      wc.Encoding = Encoding.UTF8;

      try
      {

        string response = wc.UploadString(url, reqStr);

        dynamic d = JsonConvert.DeserializeObject(response);
        code = d.code.ToString();
        // CustomerID is read only when the response code equals the success value. A non-numeric
        // value makes int.Parse throw, which the catch below turns into a false return.
        customerID = (code == ResourceStringTable.LookupString(21562))
          ? int.Parse((GetDynamicMember(d, ResourceStringTable.LookupString(27031)) as JObject)["CustomerID"].ToString()) : 0;
        msg = d.msg;

        return code == ResourceStringTable.LookupString(21562);
      }
      catch (Exception ex)
      {
        // Network failures, malformed JSON and runtime binder errors on missing members all end
        // here, with the exception text as msg.
        msg = ex.Message;
        return false;
      }
    }

    internal static bool GetCustomerID(string user, string pass, out string code, out int customerID, out string email, out string fNm, out string lNm, out string msg)
    {
      ServicePointManager.ServerCertificateValidationCallback = ValidateServerCertificate;

      code = ResourceStringTable.LookupString(25185);
      customerID = 0;
      email = string.Empty;
      fNm = string.Empty;
      lNm = string.Empty;
      msg = string.Empty;
      string tokenId, serviceUrl, tag, os;
      if (!CreateAccessToken(out tokenId, out serviceUrl, out tag, out os))
      {
        return false;
      }

      // The endpoint URL and the authorization value are built the same way as in RegisterUser,
      // but from a different format string.
      string url = string.Format(ResourceStringTable.LookupString(25209), serviceUrl);
      string contentType = string.Format("OmdsApi {0}", tokenId);

      dynamic req = new ExpandoObject();
      req.pass = pass;
      req.user = user;

      string reqStr = JsonConvert.SerializeObject(req);
      TimeoutWebClient wc = new TimeoutWebClient();
      if (!string.IsNullOrEmpty(Settings.Default.ProxyUri))
      {
        WebProxy proxy = new WebProxy(Settings.Default.ProxyUri, true) { Credentials = new NetworkCredential(Settings.Default.ProxyUser, Settings.Default.ProxyPassword) };
        wc.Proxy = proxy;
      }
      wc.Headers.Add("AUTHORIZATION", contentType);
      wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
      wc.Encoding = Encoding.UTF8;

      try
      {
        string response = wc.UploadString(url, reqStr);
        dynamic d = JsonConvert.DeserializeObject(response);
        code = d.code;
        if (code == ResourceStringTable.LookupString(25185))
        {
          // The details object's member name is known only at runtime, so it is read through
          // GetDynamicMember. Its fields are then converted from JSON values by dynamic binding.
          dynamic details = GetDynamicMember(d, ResourceStringTable.LookupString(32043));
          customerID = details.CustomerId;
          email = details.Email;
          fNm = details.FirstName;
          lNm = details.LastName;
          msg = d.msg;
        }
        else
        {
          // Any non-success code returns false but still passes the server's message through msg.
          msg = d.msg;
          return false;
        }
      }
      catch (Exception ex)
      {
        msg = ex.Message;
        return false;
      }
      // True is reached only after the success branch has filled every out value.
      return true;
    }

    internal static void UploadMachineInfo(S1MachineInfo mInfo)
    {
      ServicePointManager.ServerCertificateValidationCallback = ValidateServerCertificate;

      string tokenId, serviceUrl, tag, os;
      if (!CreateAccessToken(out tokenId, out serviceUrl, out tag, out os))
      {
        return;
      }

      string url = string.Format(ResourceStringTable.LookupString(30355), serviceUrl);
      string contentType = string.Format("OmdsApi {0}", tokenId);

      // The machine info is serialized to JSON and passed through StringCipher.Encrypt. The
      // resulting string is then sent as the single field "rd".
      string sInfo = StringCipher.Encrypt(JsonConvert.SerializeObject(mInfo));

      JObject req = new JObject
      {
        {"rd", sInfo}
      };

      WebClient wc = new WebClient();
      if (!string.IsNullOrEmpty(Settings.Default.ProxyUri))
      {
        WebProxy proxy = new WebProxy(Settings.Default.ProxyUri, true) { Credentials = new NetworkCredential(Settings.Default.ProxyUser, Settings.Default.ProxyPassword) };
        wc.Proxy = proxy;
      }
      wc.Headers.Add("AUTHORIZATION", contentType);
      wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
      try
      {
        // The method returns nothing, so the caller cannot tell whether this upload succeeded.
        wc.UploadString(url, JsonConvert.SerializeObject(req));
      }
      catch
      {
        
      }
    }

    /// <summary>
    /// Accepts a certificate only when the platform reported no chain, name or availability errors.
    /// </summary>
    private static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
    {
      return sslPolicyErrors == SslPolicyErrors.None;
    }

    /// <summary>
    /// Builds a C# runtime binder call site equivalent to writing target.name, for a member name
    /// known only at runtime. LicenseClient is the binding context for accessibility checks.
    /// </summary>
    private static dynamic GetDynamicMember(object target, string name)
    {
      CallSite<Func<CallSite, object, object>> site = CallSite<Func<CallSite, object, object>>.Create(
        Binder.GetMember(CSharpBinderFlags.None, name, typeof(LicenseClient),
          new[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) }));
      return site.Target(site, target);
    }

    /// <summary>
    /// All four values come from the resource table; only CreateAccessToken uses scope.
    /// </summary>
    private static void GetTokenSettings(out string serviceUrl, out string tag, out string os, out string scope)
    {
      scope = ResourceStringTable.LookupString(29250);
      serviceUrl = ResourceStringTable.LookupString(29438);
      tag = ResourceStringTable.LookupString(29667);
      os = ResourceStringTable.LookupString(28673);
    }

    private static bool CreateAccessToken(out string tokenId, out string serviceUrl, out string tag, out string os)
    {
      // tokenId stays empty unless a token is found, so callers must check the return value before
      // using it.
      tokenId = serviceUrl = tag = os = string.Empty;
      string scopes;
      GetTokenSettings(out serviceUrl, out tag, out os, out scopes);
      string tokenUrl = string.Format(ResourceStringTable.LookupString(3366), serviceUrl);
      ServicePointManager.ServerCertificateValidationCallback = ValidateServerCertificate;
      NameValueCollection reqparm = new NameValueCollection();
      reqparm.Add(ResourceStringTable.LookupString(3531), tag);
      reqparm.Add(ResourceStringTable.LookupString(3549), os);
      // The token request carries five form fields: tag, os, two fixed values from the resource
      // table, and the scopes.
      reqparm.Add(ResourceStringTable.LookupString(3539), ResourceStringTable.LookupString(3558));
      reqparm.Add(ResourceStringTable.LookupString(2701), scopes);
      reqparm.Add(ResourceStringTable.LookupString(2868), ResourceStringTable.LookupString(2501));

      string responsebody;
      WebClient wc = new WebClient();
      if (!string.IsNullOrEmpty(Settings.Default.ProxyUri))
      {
        WebProxy proxy = new WebProxy(Settings.Default.ProxyUri, true) { Credentials = new NetworkCredential(Settings.Default.ProxyUser, Settings.Default.ProxyPassword) };
        wc.Proxy = proxy;
      }
      try
      {
        byte[] responsebytes = wc.UploadValues(tokenUrl, reqparm);
        // Encoding.Default is the system's default code page, so non-ASCII bytes in the response
        // decode according to that setting.
        responsebody = Encoding.Default.GetString(responsebytes);
        // The substring check skips JSON parsing for responses without a token, and those fall
        // through to false. The token itself is a member inside the token_id object, read by its
        // runtime name.
        if (responsebody.Contains("token_id"))
        {
          dynamic tokenInfo = JsonConvert.DeserializeObject(responsebody);
          tokenId = GetDynamicMember(tokenInfo.token_id, ResourceStringTable.LookupString(1121));
          return true;
        }
      }
      catch
      {
      }
      // Reached when the response lacks the token marker or when any step above throws.
      return false;
    }
}

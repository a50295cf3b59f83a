/*
 * Sends form-encoded HTTPS POST requests to several server endpoints and returns each response
 * body as a string. Every public method follows the same path: read proxy settings from the
 * configuration file at ConfigPath, install a process-wide default proxy when the setting is
 * Manual or AutoDetect, build a URL-encoded body, write it as UTF-8 with a matching
 * Content-Length, then read the whole response. All methods except ScriptPostForSetVersionPNS
 * attach the client certificate produced by GetClientCertificate. ScriptPostAccInfo also stores
 * the ProxyrequiresPassword setting that the other methods read before adding proxy credentials,
 * and it changes the global TLS and certificate-validation settings that every later request
 * inherits. Any exception is traced and turned into "" or "ERROR" instead of being thrown.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Net;
using System.Net.Security;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Management;

namespace Sync
{
    /// <summary>
    /// Has no fields, and each call builds its own request. The only state shared between calls is
    /// the static WebRequest.DefaultWebProxy, the static ServicePointManager settings and the
    /// configuration file at ConfigPath.
    /// </summary>
    class ScriptHandler
    {

        /// <summary>
        /// Posts strInput as a push broadcast to the /pns/broadcast path on the host stored under
        /// ConfigurationKey.PNS. Returns the server's reply text, or "" if anything throws. Unlike
        /// the other methods, it adds no client certificate.
        /// </summary>
        internal string ScriptPostForSetVersionPNS(string strInput,string ConfigPath)
        {
            try
            {

                // The proxy is only changed when the setting equals the text of Manual or
                // AutoDetect. For any other value the static DefaultWebProxy is left as it was, so
                // a proxy installed by an earlier call in this process stays in force.
                string proxytype = UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxySettings);
                if (proxytype == ConfigurationValue.Manual.ToString() || proxytype== ConfigurationValue.AutoDetect.ToString())
                {
                    // The address is the server and port joined by a colon, e.g. server
                    // "proxy.example.com" and port "8080" give "proxy.example.com:8080". An
                    // address that cannot be parsed makes the constructor throw, which ends in the
                    // catch below.
                    WebProxy proxy = new System.Net.WebProxy(UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyServer) + ":" + UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyPort));
                    string requirespassword = UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyrequiresPassword);
                    // Only the exact text "True" adds credentials. ScriptPostAccInfo stores "True"
                    // or "False" here, so a hand-edited "true" leaves the proxy without
                    // credentials.
                    if (requirespassword=="True")
                    {
                        proxy.Credentials = new NetworkCredential(UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.UserIdforProxy), UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.PasswordforProxy));
                    }
                    // This is a static assignment, so it applies to every WebRequest created
                    // afterwards anywhere in the process, not only to this call.
                    WebRequest.DefaultWebProxy = proxy;
                }
                string strScriptPath = "https://" + UserSettingsReaderWriter.GetConfigurationValue(ConfigPath,ConfigurationKey.PNS) + "/pns/broadcast";
                WebRequest objWebRequest = WebRequest.Create(strScriptPath);
                objWebRequest.Method = "POST";
                objWebRequest.PreAuthenticate = true;

                // The payload is URL-encoded so that its own & and = characters cannot split the
                // form. e.g. strInput "a b&c" produces the body "action=push&payLoad=a+b%26c".
                string strPostData = "action=push";
                strPostData += "&payLoad=";
                strPostData += System.Web.HttpUtility.UrlEncode(strInput);

                //Encoding to byte
                System.Byte[] PostDataArray = System.Text.Encoding.UTF8.GetBytes(strPostData);

                //Build Web Request
                objWebRequest.ContentType = "application/x-www-form-urlencoded";
                // ContentLength must equal the number of bytes written below. It is taken from the
                // UTF-8 array rather than from the string, because the two counts differ for
                // non-ASCII text.
                objWebRequest.ContentLength = PostDataArray.Length;

                //write PostData To Request Stream
                Stream streamWebRequest = objWebRequest.GetRequestStream();
                streamWebRequest.Write(PostDataArray, 0, PostDataArray.Length);
                // The whole body must be written and the stream closed before GetResponse sends
                // the request. Fewer bytes than ContentLength would make the request fail.
                streamWebRequest.Close();

                //Response
                WebResponse objResponse = objWebRequest.GetResponse();
                // GetResponse throws a WebException for error statuses such as 404 or 500. Those
                // cases land in the catch and return "" rather than the server's error body.
                streamWebRequest = objResponse.GetResponseStream();
                // With no encoding given, StreamReader decodes as UTF-8 and follows a byte-order
                // mark if one is present.
                StreamReader objReader = new StreamReader(streamWebRequest);
                string strResult = objReader.ReadToEnd();
                TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "ScriptPostForSetVersionPNS: " + strResult);
                // Closing the reader also closes the response stream it wraps, so the following
                // Close on the same stream has nothing left to do.
                objReader.Close();
                streamWebRequest.Close();
                objResponse.Close();

                return strResult;

            }
            catch (Exception Ex)
            {
                // Every exception type is caught, so network, proxy, URL, configuration and HTTP
                // status errors all come back to the caller as the same empty string.
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, "### Exception in ScriptPostAccInfo ### : " + Ex.Message + Environment.NewLine + Ex.StackTrace);
                return "";
            }
        }

        /// <summary>
        /// Posts credentials and one or more file paths to the host named by the VideoConversionUrl
        /// resource, with the client certificate attached. Returns the response text, or "" on any
        /// exception.
        /// </summary>
        public string ScriptPostForVideoConversion(string FilePaths, string userId, string password, string ConfigPath)
        {
            try
            {
                string proxytype = UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxySettings);
                if (proxytype == ConfigurationValue.Manual.ToString() || proxytype == ConfigurationValue.AutoDetect.ToString())
                {
                    WebProxy proxy = new System.Net.WebProxy(UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyServer) + ":" + UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyPort));
                    string requirespassword = UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyrequiresPassword);
                    if (requirespassword == "True")
                    {
                        proxy.Credentials = new NetworkCredential(UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.UserIdforProxy), UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.PasswordforProxy));
                    }
                    WebRequest.DefaultWebProxy = proxy;
                }

                UriBuilder scriptUrl = new UriBuilder("https", Sync.Properties.Resources.VideoConversionUrl);
                string strScriptPath = scriptUrl.ToString();


                HttpWebRequest objWebRequest = (HttpWebRequest)WebRequest.Create(strScriptPath);

                // The certificate bytes are decrypted again on every call. A decryption or Base64
                // error throws and is handled by the catch below.
                byte[] Cert = GetClientCertificate();
                objWebRequest.ClientCertificates.Add(new X509Certificate2(Cert));

                objWebRequest.Method = "POST";
                objWebRequest.PreAuthenticate = true;

                string strPostData = "username=";
                strPostData += System.Web.HttpUtility.UrlEncode(userId);
                strPostData += "&password=";
                strPostData += System.Web.HttpUtility.UrlEncode(password);
                // Backslashes become forward slashes before the paths are split and encoded. e.g.
                // "C:\a\b.mp4||D:\c.avi" becomes "C:/a/b.mp4||D:/c.avi".
                FilePaths = FilePaths.Replace("\\", "/");
                // With StringSplitOptions.None, empty pieces are kept. So an empty FilePaths, or a
                // trailing "||", still produces a "&p=" with an empty value, while a null
                // FilePaths throws at Replace.
                string[] Paths = FilePaths.Split(new string[] { "||" }, StringSplitOptions.None);
                for (int i = 0; i < Paths.Length; i++)
                {
                    // Each path adds its own repeated p field, e.g.
                    // "&p=C%3a%2fa%2fb.mp4&p=D%3a%2fc.avi" for the two paths above.
                    strPostData += "&p=";
                    strPostData += System.Web.HttpUtility.UrlEncode(Paths[i]);
                }

                string encryptionKey = UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.EncryptionKey);

                // The stored key is sent as pvtkey only when it differs from the literal
                // "DEFAULT". Any other stored value is forwarded URL-encoded.
                if (encryptionKey != "DEFAULT")
                {
                    strPostData += "&pvtkey=";
                    strPostData += System.Web.HttpUtility.UrlEncode(encryptionKey);
                }

                //Encoding to byte
                System.Byte[] PostDataArray = System.Text.Encoding.UTF8.GetBytes(strPostData);

                //Build Web Request
                objWebRequest.ContentType = "application/x-www-form-urlencoded";
                objWebRequest.ContentLength = PostDataArray.Length;

                //write PostData To Request Stream
                Stream streamWebRequest = objWebRequest.GetRequestStream();
                streamWebRequest.Write(PostDataArray, 0, PostDataArray.Length);
                streamWebRequest.Close();

                //Response
                WebResponse objResponse = objWebRequest.GetResponse();
                streamWebRequest = objResponse.GetResponseStream();
                StreamReader objReader = new StreamReader(streamWebRequest);
                string strResult = objReader.ReadToEnd();
                TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Result of video conversion : " + strResult);
                objReader.Close();
                streamWebRequest.Close();
                objResponse.Close();

                return strResult;

            }
            catch (Exception Ex)
            {
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, "### Exception in ScriptPostForVideoConversion ### : " + Ex.Message + Environment.NewLine + Ex.StackTrace);
                return "";
            }
        }

        /// <summary>
        /// Posts credentials to the host in urlToCall and returns the raw response, or "" on
        /// failure. Before sending, it sets the global TLS protocol list and server-certificate
        /// check, and records in the configuration whether proxy credentials exist. The other
        /// methods later read that record through ProxyrequiresPassword.
        /// </summary>
        public string ScriptPostAccInfo(string userId, string password, string urlToCall, bool accessTokenRequired, string ConfigPath)
        {
            try
            {
                // This callback replaces any earlier one process-wide. It accepts a server
                // certificate only when no SSL policy errors were reported, so a name mismatch or
                // an untrusted chain makes this and every later HTTPS request throw.
                ServicePointManager.ServerCertificateValidationCallback = delegate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) { return sslPolicyErrors == SslPolicyErrors.None; };
                
                // The flag records which protocol step succeeded. If the combined list is
                // accepted, it stays true. If the combined list is rejected but Tls alone is
                // accepted, it becomes false. If both are rejected and Ssl3 is set, it stays true,
                // because the assignment to false is skipped when the Tls line throws.
                bool TLV1working = true;
                try
                {
                    // If the setter rejects the combined Tls, Tls11 and Tls12 value it throws,
                    // which starts the fallbacks below.
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                    TLV1working = true;
                }
                catch (Exception)
                {
                    try
                    {
                        TraceWriter.Write(TraceWriter.TraceType.FAILURE, "### Exception in  ServicePointManager.SecurityProtocol  Going with TLS1.0");
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls;
                        TLV1working = false;
                    }
                    catch (Exception)
                    {
                        TraceWriter.Write(TraceWriter.TraceType.FAILURE, "### Exception in  ServicePointManager.SecurityProtocol  Going with SSL3.0");
                        // Reached only when setting Tls alone also threw. If this assignment
                        // throws too, the outer catch returns "".
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3;
                    }
                }

                string proxytype = UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxySettings);
                if (proxytype == ConfigurationValue.Manual.ToString() || proxytype == ConfigurationValue.AutoDetect.ToString())
                {
                    string proxyUserName = UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.UserIdforProxy);
                    string proxyPassword = UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.PasswordforProxy);
                    // This method rebuilds the proxy without reading ProxyrequiresPassword; it
                    // decides credentials from the stored user name and password instead.
                    WebProxy proxy = new System.Net.WebProxy(UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyServer) + ":" + UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyPort));
                    // The proxy is installed before its credentials are decided. Because this is
                    // the same object, setting Credentials below still takes effect for later
                    // requests.
                    WebRequest.DefaultWebProxy = proxy;
                    // "False" is stored when either value equals the text of
                    // ConfigurationKey.NoFileorKey, or when either is null or empty. Only when
                    // both are present is "True" stored and credentials attached.
                    if (proxyUserName == ConfigurationKey.NoFileorKey.ToString() || proxyPassword == ConfigurationKey.NoFileorKey.ToString())
                    {
                        UserSettingsReaderWriter.SetConfigurationValue(ConfigPath, ConfigurationKey.ProxyrequiresPassword, "False");
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(proxyUserName) || string.IsNullOrEmpty(proxyPassword))
                        {
                            UserSettingsReaderWriter.SetConfigurationValue(ConfigPath, ConfigurationKey.ProxyrequiresPassword, "False");
                        }
                        else
                        {
                            TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Set proxy requires pswd.");
                            UserSettingsReaderWriter.SetConfigurationValue(ConfigPath, ConfigurationKey.ProxyrequiresPassword, "True");
                            // The two keys are read again instead of reusing the locals. The
                            // values are the same unless the file changes between reads.
                            proxy.Credentials = new NetworkCredential(UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.UserIdforProxy), UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.PasswordforProxy));
                        }
                    }
                }
                UriBuilder scriptUrl = new UriBuilder("https", urlToCall);
                string strScriptPath = scriptUrl.ToString();
                //ignoring / at the end of the url
                strScriptPath = strScriptPath.TrimEnd(new char[] { '/' });

                // Unlike the other methods, this request does not set PreAuthenticate, and its
                // response is not traced.
                HttpWebRequest objWebRequest = (HttpWebRequest)WebRequest.Create(strScriptPath);
                objWebRequest.Method = "POST";

                byte[] Cert = GetClientCertificate();
                // How the certificate is loaded depends on the protocol outcome. With the flag
                // true, only the bytes are passed. With the flag false, the overload that also
                // takes a password argument is used. Because the Ssl3 path leaves the flag true,
                // that path uses the first form.
                if (TLV1working)
                {
                    objWebRequest.ClientCertificates.Add(new X509Certificate2(Cert));
                }
                else
                {
                    objWebRequest.ClientCertificates.Add(new X509Certificate2(Cert,""));
                }

                string strPostData = "username=";
                strPostData += System.Web.HttpUtility.UrlEncode(userId);
                strPostData += "&password=";
                strPostData += System.Web.HttpUtility.UrlEncode(password);
                // The access_token field is added only when requested. "Y" URL-encodes to itself,
                // so the body ends with "&access_token=Y".
                if (accessTokenRequired)
                {
                    strPostData += "&access_token=";
                    strPostData += System.Web.HttpUtility.UrlEncode("Y");
                }
                //Encoding to byte
                System.Byte[] PostDataArray = System.Text.Encoding.UTF8.GetBytes(strPostData);

                //Build Web Request
                objWebRequest.ContentType = "application/x-www-form-urlencoded";
                objWebRequest.ContentLength = PostDataArray.Length;

                //write PostData To Request Stream
                Stream streamWebRequest = objWebRequest.GetRequestStream();
                streamWebRequest.Write(PostDataArray, 0, PostDataArray.Length);
                streamWebRequest.Close();

                //Response
                WebResponse objResponse = objWebRequest.GetResponse();
                streamWebRequest = objResponse.GetResponseStream();
                StreamReader objReader = new StreamReader(streamWebRequest);
                string strResult = objReader.ReadToEnd();
                objReader.Close();
                streamWebRequest.Close();
                objResponse.Close();

                return strResult;

            }
            catch (Exception Ex)
            {
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, "### Exception in ScriptPostAccInfo ### : " + Ex.Message + Environment.NewLine + Ex.StackTrace);
                return "";
            }
        }

        /// <summary>
        /// Asks the endpoint in the GetTokenUrl resource to share one path. The body uses uid and
        /// pwd instead of the username and password fields the other methods send, and adds
        /// op_type=share and from=sync. Returns the trimmed response, or "" on failure.
        /// </summary>
        public string ShareItemOnBrivedor(string userId, string password, string filePathToShare, string ConfigPath)
        {
            try
            {
                string proxytype = UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxySettings);
                if (proxytype == ConfigurationValue.Manual.ToString() || proxytype == ConfigurationValue.AutoDetect.ToString())
                {
                    WebProxy proxy = new System.Net.WebProxy(UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyServer) + ":" + UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyPort));
                    string requirespassword = UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyrequiresPassword);
                    if (requirespassword == "True")
                    {
                        proxy.Credentials = new NetworkCredential(UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.UserIdforProxy), UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.PasswordforProxy));
                    }
                    WebRequest.DefaultWebProxy = proxy;
                }

                HttpWebRequest objWebRequest = (HttpWebRequest)WebRequest.Create(Sync.Properties.Resources.GetTokenUrl);
                byte[] Cert = GetClientCertificate();
                objWebRequest.ClientCertificates.Add(new X509Certificate2(Cert));
                objWebRequest.Method = "POST";
                objWebRequest.PreAuthenticate = true;

                string strPostData = "uid=";
                strPostData += System.Web.HttpUtility.UrlEncode(userId);
                strPostData += "&pwd=";
                strPostData += System.Web.HttpUtility.UrlEncode(password);
                strPostData += "&op_type=share&from=sync";
                // A trailing "/" selects the folder field. e.g. "docs/" gives
                // "&folderPaths=docs%2f", while "docs/a.txt" gives "&filePaths=docs%2fa.txt". A
                // null filePathToShare throws here and the method returns "".
                if (filePathToShare.EndsWith("/"))
                {
                    strPostData += "&folderPaths=";
                }
                else
                {
                    strPostData += "&filePaths=";
                }
                strPostData += System.Web.HttpUtility.UrlEncode(filePathToShare);
                //Encoding to byte
                System.Byte[] PostDataArray = System.Text.Encoding.UTF8.GetBytes(strPostData);

                //Build Web Request
                objWebRequest.ContentType = "application/x-www-form-urlencoded";
                objWebRequest.ContentLength = PostDataArray.Length;

                //write PostData To Request Stream
                Stream streamWebRequest = objWebRequest.GetRequestStream();
                streamWebRequest.Write(PostDataArray, 0, PostDataArray.Length);
                streamWebRequest.Close();

                //Response
                WebResponse objResponse = objWebRequest.GetResponse();
                streamWebRequest = objResponse.GetResponseStream();
                StreamReader objReader = new StreamReader(streamWebRequest);
                string strResult = objReader.ReadToEnd();
                objReader.Close();
                streamWebRequest.Close();
                objResponse.Close();

                // Trimming removes surrounding whitespace such as a trailing newline, so callers
                // can compare the result directly. The "" returned on failure is unaffected.
                return strResult.Trim();

            }
            catch (Exception Ex)
            {
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, "### Exception in ScriptPostAccInfo ### : " + Ex.Message + Environment.NewLine + Ex.StackTrace);
                return "";
            }
        }
        
        /// <summary>
        /// Registers this machine by posting credentials, the machine name, the device id from
        /// EVSAPI.GetHDDSignature, device_type=0 and app_type=S to the LinkComputer resource.
        /// Returns the response text, or "ERROR" on failure.
        /// </summary>
        public string CallScriptForLink(string BriveDorUserId, string BriveDorPassword, string ConfigPath)
        {
            try
            {
                string proxytype = UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxySettings);
                if (proxytype == ConfigurationValue.Manual.ToString() || proxytype == ConfigurationValue.AutoDetect.ToString())
                {
                    WebProxy proxy = new System.Net.WebProxy(UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyServer) + ":" + UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyPort));
                    string requirespassword = UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyrequiresPassword);
                    if (requirespassword == "True")
                    {
                        proxy.Credentials = new NetworkCredential(UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.UserIdforProxy), UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.PasswordforProxy));
                    }
                    WebRequest.DefaultWebProxy = proxy;
                }

                HttpWebRequest objWebRequest = (HttpWebRequest)WebRequest.Create(Sync.Properties.Resources.LinkComputer);
                byte[] Cert = GetClientCertificate();
                objWebRequest.ClientCertificates.Add(new X509Certificate2(Cert));
                objWebRequest.Method = "POST";
                objWebRequest.PreAuthenticate = true;
                TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Write Device_ID_Ver : 1");
                // Device_ID_Ver is written as "1" before the device id is computed and before
                // anything is sent. The setting therefore changes even when the request later
                // fails, and any read of that key during GetHDDSignature with the same ConfigPath
                // sees "1".
                UserSettingsReaderWriter.SetConfigurationValue(ConfigPath, ConfigurationKey.Device_ID_Ver, "1");
                string strPostData = "username=";
                strPostData += System.Web.HttpUtility.UrlEncode(BriveDorUserId);
                strPostData += "&password=";
                strPostData += System.Web.HttpUtility.UrlEncode(BriveDorPassword);
                strPostData += "&device_name=";
                // Environment.MachineName is this computer's NetBIOS name, URL-encoded like the
                // other fields.
                strPostData += System.Web.HttpUtility.UrlEncode(Environment.MachineName);
                strPostData += "&device_id=";
                // The user id and ConfigPath are passed to the signature call, so link, unlink and
                // status send the same device_id for the same user and configuration, as long as
                // GetHDDSignature returns the same value for the same arguments.
                strPostData += System.Web.HttpUtility.UrlEncode(EVSAPI.GetHDDSignature(BriveDorUserId, ConfigPath));
                strPostData += "&device_type=0";
                strPostData += "&app_type=";
                strPostData += System.Web.HttpUtility.UrlEncode("S");

                //Encoding to byte
                System.Byte[] PostDataArray = System.Text.Encoding.UTF8.GetBytes(strPostData);

                //Build Web Request
                objWebRequest.ContentType = "application/x-www-form-urlencoded";
                objWebRequest.ContentLength = PostDataArray.Length;

                //write PostData To Request Stream
                Stream streamWebRequest = objWebRequest.GetRequestStream();
                streamWebRequest.Write(PostDataArray, 0, PostDataArray.Length);
                streamWebRequest.Close();

                //Response
                WebResponse objResponse = objWebRequest.GetResponse();
                streamWebRequest = objResponse.GetResponseStream();
                StreamReader objReader = new StreamReader(streamWebRequest);
                string strResult = objReader.ReadToEnd();
                objReader.Close();
                streamWebRequest.Close();
                objResponse.Close();
                TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Response from CallScriptForLink  : " + strResult);
                return strResult;

            }
            catch (Exception Ex)
            {
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, "Exception in CallScriptForLink : " + Ex.Message + Environment.NewLine + Ex.StackTrace);
                // Link, unlink and status return "ERROR" on failure instead of "". For these three
                // methods an empty string means the server answered with an empty body.
                return "ERROR";
            }
        }

        /// <summary>
        /// Unlinks this machine by posting credentials, the device id and app_type=S to the
        /// UnlinkComputerUsername resource. Returns the response text, or "ERROR" on failure.
        /// </summary>
        public string CallScriptForUnLink(string BriveDorUserId, string BriveDorPassword, string ConfigPath)
        {
            try
            {
                string proxytype = UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxySettings);
                if (proxytype == ConfigurationValue.Manual.ToString() || proxytype == ConfigurationValue.AutoDetect.ToString())
                {
                    WebProxy proxy = new System.Net.WebProxy(UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyServer) + ":" + UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyPort));
                    string requirespassword = UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyrequiresPassword);
                    if (requirespassword == "True")
                    {
                        proxy.Credentials = new NetworkCredential(UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.UserIdforProxy), UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.PasswordforProxy));
                    }
                    WebRequest.DefaultWebProxy = proxy;
                }
                // Here the body is built before the request object. EVSAPI.GetHDDSignature
                // therefore runs before the URL and certificate steps, and a failure there ends
                // the call before any request is created.
                string strPostData = "username=";
                strPostData += System.Web.HttpUtility.UrlEncode(BriveDorUserId);
                strPostData += "&password=";
                strPostData += System.Web.HttpUtility.UrlEncode(BriveDorPassword);
                strPostData += "&device_id=";
                strPostData += System.Web.HttpUtility.UrlEncode(EVSAPI.GetHDDSignature(BriveDorUserId, ConfigPath));
                strPostData += "&app_type=";
                strPostData += System.Web.HttpUtility.UrlEncode("S");

                string strURL = Sync.Properties.Resources.UnlinkComputerUsername;
                // The trace records the user id but not the password.
                TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "idUnlink with username[" + BriveDorUserId + "]");
                HttpWebRequest objWebRequest = (HttpWebRequest)WebRequest.Create(strURL);
                byte[] Cert = GetClientCertificate();
                objWebRequest.ClientCertificates.Add(new X509Certificate2(Cert));
                string apikey = "YOUR_API_KEY";
                // Custom headers must be added before GetRequestStream. After that call the
                // request no longer accepts header changes and throws.
                objWebRequest.Headers.Add("x-api-key", apikey);
                objWebRequest.Method = "POST";
                objWebRequest.PreAuthenticate = true;

                //Encoding to byte
                System.Byte[] PostDataArray = System.Text.Encoding.UTF8.GetBytes(strPostData);

                //Build Web Request
                objWebRequest.ContentType = "application/x-www-form-urlencoded";
                objWebRequest.ContentLength = PostDataArray.Length;

                //write PostData To Request Stream
                Stream streamWebRequest = objWebRequest.GetRequestStream();
                streamWebRequest.Write(PostDataArray, 0, PostDataArray.Length);
                streamWebRequest.Close();

                //Response
                WebResponse objResponse = objWebRequest.GetResponse();
                streamWebRequest = objResponse.GetResponseStream();
                StreamReader objReader = new StreamReader(streamWebRequest);
                string strResult = objReader.ReadToEnd();
                objReader.Close();
                streamWebRequest.Close();
                objResponse.Close();
                TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Response from CallScriptForUnlink  : " + strResult);
                return strResult;

            }
            catch (Exception Ex)
            {
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, "Exception in CallScriptUnlink  : " + Ex.Message + Environment.NewLine + Ex.StackTrace);
                return "ERROR";
            }
        }

        /// <summary>
        /// Queries the link status of this machine at the LinkStatus resource with the same device
        /// id fields plus op_type=xml. Returns the response unparsed, or "ERROR" on failure.
        /// </summary>
        public string CallScriptForGetComputerStatus(string BriveDorUserId, string BriveDorPassword, string ConfigPath)
        {
            try
            {

                string proxytype = UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxySettings);
                if (proxytype == ConfigurationValue.Manual.ToString() || proxytype == ConfigurationValue.AutoDetect.ToString())
                {
                    WebProxy proxy = new System.Net.WebProxy(UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyServer) + ":" + UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyPort));
                    string requirespassword = UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyrequiresPassword);
                    if (requirespassword == "True")
                    {
                        proxy.Credentials = new NetworkCredential(UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.UserIdforProxy), UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.PasswordforProxy));
                    }
                    WebRequest.DefaultWebProxy = proxy;
                }

                HttpWebRequest objWebRequest = (HttpWebRequest)WebRequest.Create(Sync.Properties.Resources.LinkStatus);
                byte[] Cert = GetClientCertificate();
                objWebRequest.ClientCertificates.Add(new X509Certificate2(Cert));
                objWebRequest.Method = "POST";
                objWebRequest.PreAuthenticate = true;

                string strPostData = "username=";
                strPostData += System.Web.HttpUtility.UrlEncode(BriveDorUserId);
                strPostData += "&password=";
                strPostData += System.Web.HttpUtility.UrlEncode(BriveDorPassword);
                strPostData += "&device_id=";
                strPostData += System.Web.HttpUtility.UrlEncode(EVSAPI.GetHDDSignature(BriveDorUserId, ConfigPath));
                strPostData += "&app_type=";
                strPostData += System.Web.HttpUtility.UrlEncode("S");
                // This fixed field is appended unencoded because it contains no reserved
                // characters.
                strPostData += "&op_type=xml";

                //Encoding to byte
                System.Byte[] PostDataArray = System.Text.Encoding.UTF8.GetBytes(strPostData);

                //Build Web Request
                objWebRequest.ContentType = "application/x-www-form-urlencoded";
                objWebRequest.ContentLength = PostDataArray.Length;

                //write PostData To Request Stream
                Stream streamWebRequest = objWebRequest.GetRequestStream();
                streamWebRequest.Write(PostDataArray, 0, PostDataArray.Length);
                streamWebRequest.Close();

                //Response
                WebResponse objResponse = objWebRequest.GetResponse();
                streamWebRequest = objResponse.GetResponseStream();
                StreamReader objReader = new StreamReader(streamWebRequest);
                string strResult = objReader.ReadToEnd();
                objReader.Close();
                streamWebRequest.Close();
                objResponse.Close();
                TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Response from CallScriptForGetComputerStatus  : " + strResult);
                return strResult;

            }
            catch (Exception Ex)
            {
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, "Exception in ScriptForGetComputerSetting: " + Ex.Message + Environment.NewLine + Ex.StackTrace);
                return "ERROR";
            }
        }

        /// <summary>
        /// Generic poster: strURL is used as given, with no https prefix or trimming, and
        /// strInfoToPost is sent verbatim. The caller must URL-encode field values itself, or a
        /// stray &amp; or = will split the form.
        /// </summary>
        public string CallScriptPost(string strURL, string strInfoToPost, string ConfigPath)
        {
            try
            {
                string proxytype = UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxySettings);
                if (proxytype == ConfigurationValue.Manual.ToString() || proxytype == ConfigurationValue.AutoDetect.ToString())
                {
                    WebProxy proxy = new System.Net.WebProxy(UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyServer) + ":" + UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyPort));
                    string requirespassword = UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyrequiresPassword);
                    if (requirespassword == "True")
                    {
                        proxy.Credentials = new NetworkCredential(UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.UserIdforProxy), UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.PasswordforProxy));
                    }
                    WebRequest.DefaultWebProxy = proxy;
                }
                HttpWebRequest objWebRequest = (HttpWebRequest)WebRequest.Create(strURL);
                byte[] Cert = GetClientCertificate();
                objWebRequest.ClientCertificates.Add(new X509Certificate2(Cert));
                objWebRequest.Method = "POST";
                objWebRequest.PreAuthenticate = true;

                string strPostData = strInfoToPost;

                //Encoding to byte
                System.Byte[] PostDataArray = System.Text.Encoding.UTF8.GetBytes(strPostData);

                //Build Web Request
                objWebRequest.ContentType = "application/x-www-form-urlencoded";
                objWebRequest.ContentLength = PostDataArray.Length;

                //write PostData To Request Stream
                Stream streamWebRequest = objWebRequest.GetRequestStream();
                streamWebRequest.Write(PostDataArray, 0, PostDataArray.Length);
                streamWebRequest.Close();

                //Response
                WebResponse objResponse = objWebRequest.GetResponse();
                streamWebRequest = objResponse.GetResponseStream();
                StreamReader objReader = new StreamReader(streamWebRequest);
                string strResult = objReader.ReadToEnd();
                objReader.Close();
                streamWebRequest.Close();
                objResponse.Close();
                return strResult;
            }
            catch (Exception Ex)
            {
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, "Caught while posting URL: " + Ex.Message + Environment.NewLine + Ex.StackTrace);
                // On failure this returns "" like the first two methods, not "ERROR".
                return "";
            }
        }

        /// <summary>
        /// Produces the raw certificate bytes that each caller wraps in an X509Certificate2. It
        /// decrypts the embedded text with EncryptionDecryption.Decrypt and Base64-decodes the
        /// result. Nothing is cached, so every request repeats this work, and any exception
        /// propagates to the calling method's catch.
        /// </summary>
        byte[] GetClientCertificate()
        {
            // The certificate is kept only in this encrypted text form. It exists as bytes only
            // after the Decrypt call and the Base64 decode below.
            string strEncryptedCertificate = "BoFxpzdQH84UTHMgrOWsxnw+Ds/m9Prs4uekZv6bx9a1AvXzus1aTz/ZdRnmfAdotuHYuBgFjvV1TqqLmZd1/0x0M8z4k4PtPNHKP3v1rQ7koZLeBGw1kakDaK+fEIaU+0iOjN5qAVfdC49sa1rtDphhSRW8WtlYCJiCuOAewsCLQ/YHvdKs+eT3FfCbb3M7BwHRhA+6hoXc5LhfFaZ5cHn6JbP576R5kw7+bHnxaJ3blpcT2Q+uqwJWTeM+HVjGWZz68OEhCq9aEHmMwH4rUcN2sVOitLo8H/YBrRZSzDi5WKI9Hgw8WU1T/YpuFYKZf+Ovjg6K44Kvs971LMF3DI9GTyq6Jxo4NCKasF5IJTz2O7/5PVF2KIobkzGz63by7/1ENlIz4oJVAgby0vcNaNikHeVX3J6ah3ThVyLmGGTDanUSW5WPGmgrhVhb9TclKOcDWyhoA9OtPXisV0+qXep77X6xl+ej622I1enEUZi54FfJvFhOIkMZquW6Y71bkiKNkFvPKFz+p2snTS+l6x/7clXq7HkPa+ZAW8f7DOh8y/LUGNotGHVH2rq15ViTiMT6ce3VbjV3uQkgn3XA+dhlFRbmaeV3FhPIPGV1lW6TkwHHuBnCQrWhmuOh55xkXWsU/V1EmSvXtEAwylHam8sTF7wNAsoDAw2Y8Sfem5EhdnbhuqKRk9snc0SxSG887qjiGBQl12YPWF0lwZuW1n6nDsvy0yXLFu0jk25eSDlUlys4o19RJpDVBc9CUYIS+hLdk7ed5RXYZ0dgOARqSR26zhyV/QJSd59HMdihv3vbb9LYnBqCUqgtSlQRHLrbhWLZXN9gDJH0dCwwTdEPDWFdfjmf4hfqaeY3KTaU4hD6ZqDP/JISRBSv0+W9Hh1veb7h9wjAjzfSyzHMDU8oaUEMdXTck4bk3vAssiSTYKv0S3UEsSgctQCsmV7XqmwglzomZIh97Va4wasYGdeTck80N4IsKBrzcC3M2Z75LpV5nHCyqQgUm9rG4/gBnZmU57DBM+uIbqm7UhfxThvxvHuj816NQNQBvm+hVSSR2nEjR76MKC4/kzZDu32wkUMCr46i7ac29749tJUxAF7//5GcyWbT15/nc9hkmQZLDcYTEftRkWsaRS0YJ1rYsEldUBlEY9RC+kVV/5i1GC/4lmGFy+Fi5y8A87vM3DX2U/c3/mdP0nHan/2Go2Gmf5PqtHXShm3/ipAFDxXFr5AYhEu4W0osl1DpyQxdqhgD5Eex4zoKpAQiX3STIYrh5pKmdS1HUBB+Z3Qo/+fmbzFp4nfuImW959iSOb7OvqL63WNjzmU9pkhvlMMs1cGm/F7bnbxhs50HnXECoW/639gJTmLR0d7/NCBdhhlu5bSehZtiZYYl7CDeb013M1wjhLGenipHrOAVoQsC5XpjbuKAux+l5iH/Y1k6+Ig+dO0jTR6ikTWPisRtzsbdUf3BCbKyuxSa+5lT2j78NYDfilkMoftorD/Zzm+fqdssgXbN1/nfOzJOvwlFhmScLG1rN59WpyPfOaZpNmfCfQfpQM6YmssKp/cD8xUfIZ1REQs8qbvTHVur9HMh1/1tG8Y5qtPmvHN+tdSfUDt3e7iwPox4u9PrSpwenx3yD1rx9SRfmPaQMyk6J4284s71rHNqWRTuYjW3vf9SIcEgNr7VqxMiVzaFkZTtCk6nY1OBCXHo+NeiNyS9mVxkMMQCR0Ts1u9hSL2EP6attn9aSwYnS8evznigsV6uPwhiCQoKUqlJ6hnYqRwesux4Sy1IRyaiW1lEtFhdPXID2//7/SO5BS8MyFgyG2eGDoQxfD4Oz+b0+uzi56Rm/pvH1tiq7wNZJGOya4CshuQYkTsUFyiTaB5BTtyYpsnUzQ1wJ/Te/LjNJ8698ABr7kUEFanhiekh/vut0KeZzJeDPMm7MCy7qOCOV2tRer+dgtmfUDF89pPiksSAuGtwBDN/5Vy/y/e3v/vUDAxtQB7Ct7NZp6baoaBYrZSgXUvf5gseqLAPo96hStSbSFICOKjgxf8wP+RMiGtBuRKKH2bLS4yzvSKlmqYJzSYjliBY0kZvB1KLwGXF/A6DChtxpD+Atw7ZrLdybRhXoI1rPjRibMyrQMBaZcP+0c5p2eWpS7E9hcJO70ve/YIJTpqezb+S706uG87I0Lgb6xHzyIMRvMY2jq5I/BV8A370OiCAHk7cWFb2MNs0y24cgVsQCSHLeeIx+yHROheWVynR/B79weVFpttx2kJwTnXNj0GfEvaHTJLJTqgKCm9gxgax/LedILp5pzkjZZ5yun0RS3FXI5drGP5xrVKIEUN4WzlhG/CE3UGpWd/B1Po4oRggQa7YUWLwWr0tWd2d8is574zkqfILLZP0rlrbVsv6x/KtDbBoT+DbtS3VyUl6AO237e0vlVpPbU4lRCWlnNYIsv3IMvprGKlfTOhc2GpLJtLf71NH/LvsONVpDO21/aWWJQrNJwDDt8xmW9S4ARkbbLE16oTlfn8+/Y5uz3ICDX5E3RozASQdRx8F5jxJ7ddeR9i/gS43FgWLNqQdZB3eutFQ38x3n7f5fYwXICenzyubBosn7Qz5q8UazAnvDyxxiXExevMyBhotj8aqxFbc1v12K/S/8EXOIaqkAPp0XgufBs7Mz4MkoiY7Wq9e229sMUN1opMXc3PNqOKNCRvafTb+1si33qNh9roUj9qUILX1eW7l76j8U7t2uU5fZRWg3g3C2iJJS5SfweJoifAUw9pE3XhmR8EfWpdXDOqQNRcPMt4qQSDml/AXgts4BSRgfSVcckIoLqmmV1q2XEsOJOKIYTF6MfPkapPEx03sPtZ5kjCmS6VMGnjjXxUtChY8h9SrvH8ipBGZ1dZSczeX5b/bAB8ONThAaU8DKkqn+XyIoX2veAXdQNc3T/JHHd6pa6C4RQxQworWtj1Da7V0tBh3PVTLuPqVxPi3Sbo14BTKqp8cILrcM8F3v0+SENZSDJXdMRZDNarRSvPMES5c4NTspzOVoiH5//Aay/nBx/YgLG8zF/4zrekc9EdvVEYwIq4hbuX5D/uQn07q/3rdBd35W62u+RmuTazCy8PRWrBWcpcnMhobO19uhPRkJEN65ZOMbUneo1VTgD5KyccpUbqNpbavIGXPX3hpqStiQkUIBFd1AxFKQoC0fZ3MqolsNglu+Zt8yH6ZxwngCc/QoVr6K4l5MWA3osJn7/QeR6ZB0LKOza+ZsGCXd9VioAArf8mGZFPXhmCl8qzaKH5uzCezbmHFM04RbC/0nhUmAf6TsPNBbxQu8Lc9X60hVGzMHugjN3E3+DntJv6rvBSq3KUoZBbQF+AP6X1397qXHp1F7w68oXARY3N2gfvCIQlkXMtIKWuKUxfBm4tNCjcgE6GDHAzk1RkZwyvLGfn0GLBcK6UAlqxd+z7e73SQeeiAdLVtaL9YB04Kq3Vh5jIO2dk85J8lMuk3jzTM7Inx6FUZTXX0yYXjwpZswrPxDfQXuJZ4Ek9vhwHl4hPjPrF4zKW1A/ZO8J1fLV7Z3w2n83nrCRyLVm5Gi7DPkybxkBHhpRJlZbZfv4TnQGQM0d+E0h8AWRJc1lFdkDMSULdlrQr0+vM2U9zsq3omMM7KdwncRiXJf1BE+9UbjGoIN3Cm1I6CxoScIXngUsFWBoDTYNm4l6YrrZTQS2JVK+xyDATDOxa1fVbbRrG7IZ1JULAh4/bOs3jj5ng5S9bK8L7GmZhrOM7Uw3poE5yYDtF2CQqXQMggKgWPFsj7DaUVlb41CCk/suMs2xbNJBoxNl72NIarOaXwFWaw7azxoZ0vojni0ZdmrI1ijfVBCmzQO7e9X4NQfA1X2W/XQrrX3aoQ1/9DXl8Zi05+O20LH2n0XoFvzfKFdUqGZBCeaiMlLW8GAohPESYNFjr9kCJnAgoZ40mgbkqJ071Pq+rJ92DuKouWvts7k80Qbp5BwUOyG3X9jUFBER87FDX2I6gqVZk01l6Y0bvVrmnZegvICuhkBhcTx3R0rtTIEaz3x/xPxeHPM59xdZ1MirfDBo+kPeK15wDTyjKq8ATbS1wbPwyUc1FpYJ+cy/IENha/NCzudcUAULzIiHkoDSpSUoPJRG575pCcVwGUYsnNKGw02XixnV749/doZNHu1MAS2/ocyDtAKMgZLbq5ZrDXwSGw0/RN8suaHR42MMDiSRhkN/r7RH7CTFYvkVrHui/inueaP921VTC6TzvSDhK/leA2nHnn/Pc3WAiOk6RARP42GqEIC6IcHLfHFYO402mF4fzNzGdVo/EuW95INbqDMI7ZFg==";

            // The second argument is passed to Decrypt exactly as written. Changing it or the
            // stored text changes what the decode below receives.
            string strDecryptedCertificate = EncryptionDecryption.Decrypt(strEncryptedCertificate, "TDS_NOHASH");
            // The decrypted text must be valid Base64, otherwise Convert.FromBase64String throws a
            // FormatException and the caller returns its failure value.
            return Convert.FromBase64String(strDecryptedCertificate);                       
        } 
    }
}

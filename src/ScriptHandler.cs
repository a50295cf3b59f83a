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
    class ScriptHandler
    {

        internal string ScriptPostForSetVersionPNS(string strInput,string ConfigPath)
        {
            try
            {

                string proxytype = UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxySettings);
                if (proxytype == ConfigurationValue.Manual.ToString() || proxytype== ConfigurationValue.AutoDetect.ToString())
                {
                    string requirespassword = UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyrequiresPassword);
                    if (requirespassword=="True")
                    {
                        WebProxy proxy = new System.Net.WebProxy(UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyServer) + ":" + UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyPort));
                        proxy.Credentials = new NetworkCredential(UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.UserIdforProxy), UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.PasswordforProxy));
                        WebRequest.DefaultWebProxy = proxy;
                    }
                }
                string strScriptPath = "https://" + UserSettingsReaderWriter.GetConfigurationValue(ConfigPath,ConfigurationKey.PNS) + "/pns/broadcast";
                WebRequest objWebRequest = WebRequest.Create(strScriptPath);
                objWebRequest.Method = "POST";
                objWebRequest.PreAuthenticate = true;

                string strPostData = "action=push";
                strPostData += "&payLoad=";
                strPostData += System.Web.HttpUtility.UrlEncode(strInput);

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
                TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "ScriptPostForSetVersionPNS: " + strResult);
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

        public string ScriptPostForVideoConversion(string FilePaths, string userId, string password, string ConfigPath)
        {
            try
            {
                string proxytype = UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxySettings);
                if (proxytype == ConfigurationValue.Manual.ToString() || proxytype == ConfigurationValue.AutoDetect.ToString())
                {
                    string requirespassword = UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyrequiresPassword);
                    if (requirespassword == "True")
                    {
                        WebProxy proxy = new System.Net.WebProxy(UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyServer) + ":" + UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyPort));
                        proxy.Credentials = new NetworkCredential(UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.UserIdforProxy), UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.PasswordforProxy));
                        WebRequest.DefaultWebProxy = proxy;
                    }
                }

                UriBuilder AdeUrl = new UriBuilder("https", Sync.Properties.Resources.VideoConversionUrl);
                string strScriptPath = AdeUrl.ToString();


                HttpWebRequest objWebRequest = (HttpWebRequest)WebRequest.Create(strScriptPath);

                byte[] Cert = GetClientCertificate();
                objWebRequest.ClientCertificates.Add(new X509Certificate2(Cert));

                objWebRequest.Method = "POST";
                objWebRequest.PreAuthenticate = true;

                string strPostData = "username=";
                strPostData += System.Web.HttpUtility.UrlEncode(userId);
                strPostData += "&password=";
                strPostData += System.Web.HttpUtility.UrlEncode(password);
                FilePaths = FilePaths.Replace("\\", "/");
                string[] Paths = FilePaths.Split(new string[] { "||" }, StringSplitOptions.None);
                for (int i = 0; i < Paths.Length; i++)
                {
                    strPostData += "&p=";
                    strPostData += System.Web.HttpUtility.UrlEncode(Paths[i]);
                }

                string temp = UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.EncryptionKey);

                if (temp != "DEFAULT")
                {
                    strPostData += "&pvtkey=";
                    strPostData += System.Web.HttpUtility.UrlEncode(temp);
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

        public string ScriptPostAccInfo(string userId, string password, string urlToCall, bool accessTokenRequired, string ConfigPath)
        {
            try
            {
                ServicePointManager.ServerCertificateValidationCallback = delegate(object param0, X509Certificate param1, X509Chain param2, SslPolicyErrors param3) { return param3 == SslPolicyErrors.None; };
                
                bool TLV1working = true;
                try
                {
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
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3;
                    }
                }

                string proxytype = UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxySettings);
                if (proxytype == ConfigurationValue.Manual.ToString() || proxytype == ConfigurationValue.AutoDetect.ToString())
                {
                    string username = UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.UserIdforProxy);
                    string password1 = UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.PasswordforProxy);
                    if (username == ConfigurationKey.NoFileorKey.ToString() || password1 == ConfigurationKey.NoFileorKey.ToString())
                    {
                        UserSettingsReaderWriter.SetConfigurationValue(ConfigPath, ConfigurationKey.ProxyrequiresPassword, "False");
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password1))
                        {
                            UserSettingsReaderWriter.SetConfigurationValue(ConfigPath, ConfigurationKey.ProxyrequiresPassword, "False");
                        }
                        else
                        {
                            TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Set proxy requires pswd.");
                            UserSettingsReaderWriter.SetConfigurationValue(ConfigPath, ConfigurationKey.ProxyrequiresPassword, "True");
                            WebProxy proxy = new System.Net.WebProxy(UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyServer) + ":" + UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyPort));
                            proxy.Credentials = new NetworkCredential(UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.UserIdforProxy), UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.PasswordforProxy));
                            WebRequest.DefaultWebProxy = proxy;
                        }
                    }
                }
                UriBuilder AdeUrl = new UriBuilder("https", urlToCall);
                string strScriptPath = AdeUrl.ToString();
                //ignoring / at the end of the url
                strScriptPath = strScriptPath.TrimEnd(new char[] { '/' });

                HttpWebRequest objWebRequest = (HttpWebRequest)WebRequest.Create(strScriptPath);
                objWebRequest.Method = "POST";

                byte[] Cert = GetClientCertificate();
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

        public string ShareItemOnBrivedor(string userId, string password, string filePathToShare, string ConfigPath)
        {
            try
            {
                string proxytype = UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxySettings);
                if (proxytype == ConfigurationValue.Manual.ToString() || proxytype == ConfigurationValue.AutoDetect.ToString())
                {
                    string requirespassword = UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyrequiresPassword);
                    if (requirespassword == "True")
                    {
                        WebProxy proxy = new System.Net.WebProxy(UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyServer) + ":" + UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyPort));
                        proxy.Credentials = new NetworkCredential(UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.UserIdforProxy), UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.PasswordforProxy));
                        WebRequest.DefaultWebProxy = proxy;
                    }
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

                return strResult.Trim();

            }
            catch (Exception Ex)
            {
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, "### Exception in ScriptPostAccInfo ### : " + Ex.Message + Environment.NewLine + Ex.StackTrace);
                return "";
            }
        }
        
        public string CallScriptForLink(string BriveDorUserId, string BriveDorPassword, string ConfigPath)
        {
            try
            {
                string proxytype = UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxySettings);
                if (proxytype == ConfigurationValue.Manual.ToString() || proxytype == ConfigurationValue.AutoDetect.ToString())
                {
                    string requirespassword = UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyrequiresPassword);
                    if (requirespassword == "True")
                    {
                        WebProxy proxy = new System.Net.WebProxy(UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyServer) + ":" + UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyPort));
                        proxy.Credentials = new NetworkCredential(UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.UserIdforProxy), UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.PasswordforProxy));
                        WebRequest.DefaultWebProxy = proxy;
                    }
                }

                HttpWebRequest objWebRequest = (HttpWebRequest)WebRequest.Create(Sync.Properties.Resources.LinkComputer);
                byte[] Cert = GetClientCertificate();
                objWebRequest.ClientCertificates.Add(new X509Certificate2(Cert));
                objWebRequest.Method = "POST";
                objWebRequest.PreAuthenticate = true;
                TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Write Device_ID_Ver : 1");
                UserSettingsReaderWriter.SetConfigurationValue(ConfigPath, ConfigurationKey.Device_ID_Ver, "1");
                string strPostData = "username=";
                strPostData += System.Web.HttpUtility.UrlEncode(BriveDorUserId);
                strPostData += "&password=";
                strPostData += System.Web.HttpUtility.UrlEncode(BriveDorPassword);
                strPostData += "&device_name=";
                strPostData += System.Web.HttpUtility.UrlEncode(Environment.MachineName);
                strPostData += "&device_id=";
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
                return "ERROR";
            }
        }

        public string CallScriptForUnLink(string BriveDorUserId, string BriveDorPassword, string ConfigPath)
        {
            try
            {
                string proxytype = UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxySettings);
                if (proxytype == ConfigurationValue.Manual.ToString() || proxytype == ConfigurationValue.AutoDetect.ToString())
                {
                    string requirespassword = UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyrequiresPassword);
                    if (requirespassword == "True")
                    {
                        WebProxy proxy = new System.Net.WebProxy(UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyServer) + ":" + UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyPort));
                        proxy.Credentials = new NetworkCredential(UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.UserIdforProxy), UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.PasswordforProxy));
                        WebRequest.DefaultWebProxy = proxy;
                    }
                }
                string strPostData = "username=";
                strPostData += System.Web.HttpUtility.UrlEncode(BriveDorUserId);
                strPostData += "&password=";
                strPostData += System.Web.HttpUtility.UrlEncode(BriveDorPassword);
                strPostData += "&device_id=";
                strPostData += System.Web.HttpUtility.UrlEncode(EVSAPI.GetHDDSignature(BriveDorUserId, ConfigPath));
                strPostData += "&app_type=";
                strPostData += System.Web.HttpUtility.UrlEncode("S");

                string strURL = Sync.Properties.Resources.UnlinkComputerUsername;
                TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "idUnlink with username[" + BriveDorUserId + "]");
                HttpWebRequest objWebRequest = (HttpWebRequest)WebRequest.Create(strURL);
                byte[] Cert = GetClientCertificate();
                objWebRequest.ClientCertificates.Add(new X509Certificate2(Cert));
                string apikey = "YOUR_API_KEY";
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

        public string CallScriptForGetComputerStatus(string BriveDorUserId, string BriveDorPassword, string ConfigPath)
        {
            try
            {

                string proxytype = UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxySettings);
                if (proxytype == ConfigurationValue.Manual.ToString() || proxytype == ConfigurationValue.AutoDetect.ToString())
                {
                    string requirespassword = UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyrequiresPassword);
                    if (requirespassword == "True")
                    {
                        WebProxy proxy = new System.Net.WebProxy(UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyServer) + ":" + UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyPort));
                        proxy.Credentials = new NetworkCredential(UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.UserIdforProxy), UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.PasswordforProxy));
                        WebRequest.DefaultWebProxy = proxy;
                    }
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

        public string CallScriptPost(string strURL, string strInfoToPost, string ConfigPath)
        {
            try
            {
                string proxytype = UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxySettings);
                if (proxytype == ConfigurationValue.Manual.ToString() || proxytype == ConfigurationValue.AutoDetect.ToString())
                {
                    string requirespassword = UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyrequiresPassword);
                    if (requirespassword == "True")
                    {
                        WebProxy proxy = new System.Net.WebProxy(UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyServer) + ":" + UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.ProxyPort));
                        proxy.Credentials = new NetworkCredential(UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.UserIdforProxy), UserSettingsReaderWriter.GetConfigurationValue(ConfigPath, ConfigurationKey.PasswordforProxy));
                        WebRequest.DefaultWebProxy = proxy;
                    }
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
                return "";
            }
        }

        byte[] GetClientCertificate()
        {
            string strEncryptedSSLFit = "ENCRYPTED_CLIENT_CERTIFICATE_PLACEHOLDER";

            string strDecryptedSSLFit = EncryptionDecryption.Decrypt(strEncryptedSSLFit, "TDS_NOHASH");
            return Convert.FromBase64String(strDecryptedSSLFit);                       
        } 
    }
}

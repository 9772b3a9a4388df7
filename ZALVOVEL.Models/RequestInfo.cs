/*
 * Flat holder for one web request's details: HTTP headers, client address, user profile values,
 * authentication and certificate data, and server variables. Every member is a plain auto-property
 * filled by the caller, and nothing here parses or validates it. A value never set stays null for
 * strings, 0 for the int sizes, ports and lengths, and false for ServerPortSecure.
 */
namespace ZALVOVEL.Models
{
    public class RequestInfo
    {
        public string CacheControl { get; set; }
        public string Connection { get; set; }
        public string Accept { get; set; }
        public string AcceptEncoding  { get; set; }
        public string AcceptLanguage { get; set; }
        public string Cookie { get; set; }
        public string Host { get; set; }
        public string Referer { get; set; }
        public string UserAgent { get; set; }
        public string ClientIp { get; set; }
        /// <summary>
        /// The UserProfile members share their names with NullRequestInfo's properties, so the same
        /// name strings work against either object.
        /// </summary>
        public string UserProfileFirstName { get; set; }
        public string UserProfileLastName { get; set; }
        public string UserProfileEmail { get; set; }
        /// <summary>
        /// A single string. NullRequestInfo shows its form: group distinguished names joined by
        /// '|'.
        /// </summary>
        public string UserProfileGroups { get; set; }
        public string UserProfileLanguage { get; set; }
        public string UserProfilePhone { get; set; }
        public string UserProfileUID { get; set; }
        public string UserProfileAutoLogon { get; set; }
        public string UserProfileObserveDST { get; set; }
        public string UserProfileNotes { get; set; }
        public string ApplMDPath { get; set; }
        public string ApplPhysicalPath { get; set; }
        public string AuthType { get; set; }
        public string AuthUser { get; set; }
        public string AuthPassword { get; set; }
        public string LogonUser { get; set; }
        public string RemoteUser { get; set; }
        public string CertCookie { get; set; }
        public string CertFlags { get; set; }
        public string CertIssuer { get; set; }
        /// <summary>
        /// Key sizes, ports, ContentLength and InstanceID are ints, so an unset value reads as 0,
        /// not null.
        /// </summary>
        public int CertKeySize { get; set; }
        public int CertSecretKeySize { get; set; }
        public string CertSerialNumber { get; set; }
        public string CertServerIssuer { get; set; }
        public string CertServerSubject { get; set; }
        public string CertSubject { get; set; }
        public int ContentLength { get; set; }
        public string ContentType { get; set; }
        public string GatewayInterface  { get; set; }
        public string Https { get; set; }
        public int HttpsKeySize { get; set; }
        public int HttpsSecretKeySize { get; set; }
        public string HttpsServerIssuer { get; set; }
        public string HttpServerSubject { get; set; }
        public int InstanceID { get; set; }
        public string InstanceMetaPath { get; set; }
        public string LocalAddr { get; set; }
        public string PathInfo { get; set; }
        public string PathTranslated { get; set; }
        public string QueryString { get; set; }
        public string RemoteAddr { get; set; }
        public string RemoteHost { get; set; }
        public int RemotePort { get; set; }
        public string RequestMethod { get; set; }
        public string ScriptName { get; set; }
        public string ServerName { get; set; }
        public int ServerPort { get; set; }
        /// <summary>
        /// This is a bool while Https is a string, and this class does not keep the two in step.
        /// </summary>
        public bool ServerPortSecure { get; set; }
        public string ServerProtocol { get; set; }
        public string ServerSoftware { get; set; }
        public string URL { get; set; }
    }
}

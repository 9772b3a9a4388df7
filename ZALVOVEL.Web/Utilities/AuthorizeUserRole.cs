using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using ZALVOVEL.Core;

namespace ZALVOVEL.Web.Utilities
{
    /// <summary>
    /// Authorizes a request when the session profile's groups (distinguished names joined by '|',
    /// each "cn=&lt;group&gt;,ou=...") hold the group named RoleName; others get MVC's unauthorized result.
    /// </summary>
    public class AuthorizeUserRole : AuthorizeAttribute
    {
        public string RoleName { get; set; }

        protected override bool AuthorizeCore(HttpContextBase httpContext)
        {
            AppSession appSession = httpContext.Session["AppSession"] as AppSession;
            return appSession.RequestHeaders.UserProfileGroups.Split('|')
                .Select(group => group.Trim().Split(',')[0])
                .Any(commonName => commonName.Equals("cn=" + RoleName, StringComparison.OrdinalIgnoreCase));
        }
    }
}

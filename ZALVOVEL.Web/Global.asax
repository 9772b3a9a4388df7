<%@ Application Inherits="ZALVOVEL.Web.MvcApplication" Language="C#" %>

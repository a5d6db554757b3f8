<%@ Application Codebehind="Global.asax.cs" Inherits="MobileWebApplication1.Global" %>

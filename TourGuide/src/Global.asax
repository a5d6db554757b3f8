<%@ Application Codebehind="Global.asax.cs" Inherits="TourGuide.Global" %>

<%@ Application Codebehind="Global.asax.cs" Inherits="Ead_Project_version_1._1.MvcApplication" Language="C#" %>

<%@ Application Inherits="ValviZa.WebApiApplication" Language="C#" %>

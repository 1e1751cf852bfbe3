<%@ Application Inherits="ValviZa.Api.WebApiApplication" Language="C#" %>

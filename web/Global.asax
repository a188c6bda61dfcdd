<%@ Application Inherits="ASP.global_asax" ClassName="ManagerApplication_asax" Language="C#" %>

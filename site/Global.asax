<%@ Application ClassName="SerfApplication" Inherits="ASP.global_asax" %>

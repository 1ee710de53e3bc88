<%@ Page Language="C#" %>
<%@ Register TagPrefix="serf" Namespace="Serf" Assembly="Serf" %>
<%-- An example page of a site of its own that places Serf's controls, each tied to this site's Serf.config.
     Controls.aspx?Name shows the control of that name, as a page of its own would (each control renews the
     logged-on user's state token, so a page holds one of them); Controls.aspx?Members is a members' page,
     whose Authenticator sends anyone not logged on to the Logon page. --%>
<script runat="server">
// Controls.aspx?EmailGrid&Course=N shows course N's roster instead of course 1's
void Page_Load(object sender, EventArgs e) { if (Request["Course"] != null) Grid.CourseID = Request["Course"] + ". Course"; }
</script>
<html>
<head>
<serf:HeadWriter runat="server" />
</head>
<body>
<p><a href="Controls.aspx?Logon">Log on</a> | <a href="Controls.aspx?Logout">Log out</a> | <a href="Controls.aspx?Password">Password</a> |
<a href="Controls.aspx?GetEmail">E-mail address</a> | <a href="Controls.aspx?EmailGrid">E-mail addresses</a> | <a href="Controls.aspx?Switcher">Switch course</a> |
<a href="Controls.aspx?Members">Members</a> | <a href="Controls.aspx?LocalDrive">Local drive</a> | <a href="Controls.aspx?GetLocalDrive">Set local drive</a> |
<a href="Controls.aspx?DiscussionForum">Forum</a> | <a href="Controls.aspx?Ezine">Ezine</a> | <a href="Controls.aspx?Library">Library</a> |
<a href="Controls.aspx?Searcher">Search</a> | <a href="Controls.aspx?Uploader">Upload</a></p>
<form runat="server">
<% if (Request.Url.Query == "?Logon") { %><serf:Logon runat="server" RedirectIfSuccessfullyAuthenticated="Controls.aspx?Members" RedirectIfNotAuthenticated="Controls.aspx?Logon" /><% } %>
<% if (Request.Url.Query == "?Logout") { %><serf:Logout runat="server" Redirect="Controls.aspx?Logon" /><% } %>
<% if (Request.Url.Query == "?Password") { %><serf:Password runat="server" /><% } %>
<% if (Request.Url.Query == "?GetEmail") { %><serf:GetEmail runat="server" /><% } %>
<% if (Request.Url.Query.StartsWith("?EmailGrid")) { %><serf:EmailGrid runat="server" ID="Grid" PathToSerfConfigFile="Serf.config" CourseID="1. Course" /><% } %>
<% if (Request.Url.Query == "?Switcher") { %><serf:Switcher runat="server" /><% } %>
<% if (Request.Url.Query == "?Members") { %><serf:Authenticator runat="server" RedirectIfNotAuthenticated="Controls.aspx?Logon" /><p>Members only.</p><% } %>
<% if (Request.Url.Query == "?LocalDrive") { %><serf:LocalDrive runat="server" /><% } %>
<% if (Request.Url.Query == "?GetLocalDrive") { %><serf:GetLocalDrive runat="server" /><% } %>
<% if (Request.Url.Query == "?DiscussionForum") { %><serf:DiscussionForum runat="server" PathToSerfConfigFile="Serf.config" DiscussionID="1. Forum" /><% } %>
<% if (Request.Url.Query == "?Ezine") { %><serf:Ezine runat="server" PathToSerfConfigFile="Serf.config" EzineID="1. Ezine" /><% } %>
<% if (Request.Url.Query == "?Library") { %><serf:Library runat="server" PathToSerfConfigFile="Serf.config" LibraryID="1. Library" /><% } %>
<% if (Request.Url.Query == "?Searcher") { %><serf:Searcher runat="server" PathToSerfConfigFile="Serf.config" LibraryID="Search All Libraries" /><% } %>
<% if (Request.Url.Query == "?Uploader") { %><serf:Uploader runat="server" /><% } %>
</form>
</body>
</html>

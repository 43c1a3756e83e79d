<%@ Page language="c#" Codebehind="Login.cs" AutoEventWireup="false" Inherits="soaexcel.Login" ContentType="text/html; charset=utf-8" %>
<html>
<head><title>后台用户登录</title></head>
<body>
<form id="FormLogin" method="post" runat="server">
	用户名：<input type="text" name="TextUserName"><br>
	密　码：<input type="password" name="TextPassword"><br>
	<input type="submit" value="登录">
</form>
</body>
</html>

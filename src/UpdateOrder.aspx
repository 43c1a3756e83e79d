<%@ Page language="c#" Codebehind="UpdateOrder.cs" AutoEventWireup="false" Inherits="soaexcel.UpdateOrder" ContentType="text/html; charset=utf-8" %>
<html>
<head><title>更新订单</title></head>
<body>
<p>订单没有保存，请填写以下内容：</p>
<ul><%=ErrorMsg%></ul>
<p><a href="<%=BaseUrl%>OrderList.aspx">返回订单列表</a></p>
</body>
</html>

<%@ Page language="c#" Codebehind="OpenOrder.cs" AutoEventWireup="false" Inherits="soaexcel.OpenOrder" ContentType="text/html; charset=utf-8" %>
<p><a href="OrderList.aspx">返回订单列表</a></p>

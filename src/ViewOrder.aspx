<%@ Page language="c#" Codebehind="ViewOrder.cs" AutoEventWireup="false" Inherits="soaexcel.ViewOrder" ContentType="text/html; charset=utf-8" %>
<p><a href="OrderList.aspx">返回订单列表</a></p>

<%@ Page language="c#" Codebehind="NewOrder.cs" AutoEventWireup="false" Inherits="soaexcel.NewOrder" ContentType="text/html; charset=utf-8" %>
<p><a href="OrderList.aspx">返回订单列表</a></p>

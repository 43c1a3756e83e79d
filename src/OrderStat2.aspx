<%@ Page language="c#" Codebehind="OrderStat2.cs" AutoEventWireup="false" Inherits="soaexcel.OrderStat2" ContentType="text/html; charset=utf-8" %>
<p><a href="OrderList.aspx">返回订单列表</a></p>

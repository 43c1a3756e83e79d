<%@ Page language="c#" Codebehind="OrderList.aspx.cs" AutoEventWireup="false" Inherits="soaexcel.OrderList" ContentType="text/html; charset=utf-8" %>
<html>
<head>
<title>销售订单列表</title>
<script type="text/javascript">
function onColor(tr){ tr.style.backgroundColor = '#e8f0ff'; }
function offColor(tr){ tr.style.backgroundColor = ''; }
function makeSureDelete(id){
	if(confirm('确定要删除这个订单吗？'))
		location.href = 'DelOrder.aspx?ID=' + id + '&Key=<%= Session["DeleteKey"] %>';
}
</script>
</head>
<body>
<p><a href="NewOrder.aspx">新建订单</a>&nbsp;&nbsp;<a href="OrderStat.aspx">统计图表</a>&nbsp;&nbsp;<a href="OrderStat2.aspx">查询表</a></p>
<table width="100%" border="1" cellspacing="0">
<tr><th>订单编号</th><th>订单日期</th><th>客户名称</th><th>业务员</th><th>金额</th><th>操作</th></tr>
<asp:Literal id="LiteralGrid" runat="server" />
</table>
</body>
</html>

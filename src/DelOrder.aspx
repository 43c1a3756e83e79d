<%@ Page language="c#" Codebehind="DelOrder.cs" AutoEventWireup="false" Inherits="soaexcel.DelOrder" ContentType="text/html; charset=utf-8" %>

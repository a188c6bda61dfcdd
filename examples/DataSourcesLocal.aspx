<%@ Page Language="C#" AutoEventWireup="true" EnableSessionState="True" Inherits="Examples.DataSourcesLocalPage" %>

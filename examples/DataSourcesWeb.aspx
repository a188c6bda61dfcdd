<%@ Page Language="C#" AutoEventWireup="true" Inherits="Examples.DataSourcesWebPage" %>

<%@ Control Language="VB" %>

<%@ Page Language="C#" %>
<!DOCTYPE html>
<html><head><title></title></head><body></body></html>

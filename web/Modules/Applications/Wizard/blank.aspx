<%@ Page Language="C#" Inherits="Modules_Applications_Wizard_blank" %>
<!DOCTYPE html>
<html><head><title></title></head><body></body></html>

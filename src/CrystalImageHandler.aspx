<%@ Page Language="C#" Inherits="CrystalImageHandler" %>

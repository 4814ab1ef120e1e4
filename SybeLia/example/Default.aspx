<%@ Page Language="C#" %>
<html>
<head><title>ExampleMedia</title></head>
<body>
<form id="Form" runat="server">
  <example:ExampleMedia id="Wrapped" runat="server" Url="clip.wmv">
    <HTMLAlternativeTemplate><p>This page plays clip.wmv.</p></HTMLAlternativeTemplate>
  </example:ExampleMedia>
  <example:ExampleMedia id="Raw" runat="server" Url="clip.wmv" EolasFixEnabled="false" Alignment="Center" />
</form>
</body>
</html>

<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head>
    <title>Other Income</title>
</head>
<body>
    <h3>Other Income</h3>
    <a href="addotherincome.aspx?add=1">Add Other Income</a>
</body>
</html>

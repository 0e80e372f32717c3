<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="addotherincome.aspx.cs" Inherits="Preferences_addOtherIncome" %>
<!DOCTYPE html>
<html>
<head>
    <title>Other Income</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="linkBack" runat="server" Text="Back" OnClick="linkBack_Click" />
        <table cellpadding="4">
            <tr style="background-color:<%= columnHeaderColor %>;color:#FFFFFF">
                <th colspan="2" align="left">Other Income</th>
            </tr>
            <tr><td>Income Code</td><td><asp:TextBox ID="txtIncomeCode" runat="server" /></td></tr>
            <tr><td>Income Name</td><td><asp:TextBox ID="txtIncomeName" runat="server" /></td></tr>
            <tr><td>Sale Mode</td><td><asp:DropDownList ID="ddListSaleMode" runat="server" /></td></tr>
            <tr><td>Amount</td><td><asp:TextBox ID="txtAmount" runat="server" /></td></tr>
            <tr><td>Amount Type</td><td><asp:RadioButtonList ID="radioAmountType" runat="server" RepeatDirection="Horizontal" /></td></tr>
            <tr><td>Calculate Include Service Charge</td><td><asp:RadioButtonList ID="radioIncludeServiceCharge" runat="server" RepeatDirection="Horizontal" /></td></tr>
            <tr><td>Not Calculate When Over Price</td><td><asp:TextBox ID="txtNotCalculatePrice" runat="server" /></td></tr>
            <tr><td>Default Income</td><td><asp:RadioButtonList ID="radioIsDefault" runat="server" RepeatDirection="Horizontal" /></td></tr>
            <tr><td>VAT Type</td><td><asp:RadioButtonList ID="radioVATType" runat="server" RepeatDirection="Horizontal" /></td></tr>
            <tr><td>Activated</td><td><asp:RadioButtonList ID="radioActivated" runat="server" RepeatDirection="Horizontal" /></td></tr>
            <tr style="background-color:<%= summaryColor %>">
                <td colspan="2">
                    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
                    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
                </td>
            </tr>
        </table>
        <asp:Label ID="lbError" runat="server" ForeColor="Red" />
    </form>
</body>
</html>

<%@ Page Language="C#" CodeFile="frmDataTypeMaster.aspx.cs" Inherits="MasterForms_frmDataTypeMaster" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="cc1" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Data Type Master</title>
    <style type="text/css">
        .popup { position: fixed; top: 30%; left: 35%; padding: 1em; background: #fff; border: 1px solid #888; }
    </style>
    <script type="text/javascript">
        function CheckBoxes() {
            return document.getElementById('<%= gdvDataTypes.ClientID %>').querySelectorAll('input[type=checkbox]');
        }
        function CheckAll(header) {
            var boxes = CheckBoxes();
            for (var i = 0; i < boxes.length; i++) boxes[i].checked = header.checked;
        }
        function ChildClick(child, headerId) {
            var header = document.getElementById(headerId), boxes = CheckBoxes(), all = true;
            for (var i = 0; i < boxes.length; i++) if (boxes[i] != header && !boxes[i].checked) all = false;
            header.checked = all;
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <h2>Data Types</h2>
        <asp:Button ID="btnAddDataType" runat="server" Text="Add" />
        <asp:Button ID="btnDeleteDataType" runat="server" Text="Delete" OnClick="btnDeleteDataType_Click" />
        <asp:Label ID="lblMsg" runat="server" Text="No data types found." Visible="false" />
        <asp:GridView ID="gdvDataTypes" runat="server" AutoGenerateColumns="false" DataKeyNames="DataTypeId"
            AllowSorting="true" AllowPaging="true" OnRowCommand="gdvDataTypes_RowCommand" OnRowCreated="gdvDataTypes_RowCreated"
            OnSorting="gdvDataTypes_Sorting" OnPageIndexChanging="gdvDataTypes_PageIndexChanging">
            <Columns>
                <asp:TemplateField>
                    <HeaderTemplate><asp:CheckBox ID="ChkAll" runat="server" onclick="CheckAll(this)" /></HeaderTemplate>
                    <ItemTemplate><asp:CheckBox ID="Chk" runat="server" /></ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="Data Type" SortExpression="DataTypeNm">
                    <ItemTemplate>
                        <asp:LinkButton ID="lnkbtnDataTypeName" runat="server" Text='<%# Eval("DataTypeNm") %>'
                            CommandName="View" CommandArgument='<%# Eval("DataTypeId") %>' />
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:BoundField DataField="DataTypeDescription" HeaderText="Description" />
            </Columns>
        </asp:GridView>

        <asp:Panel ID="pnlNewDataType" runat="server" CssClass="popup" style="display:none">
            <p>Data Type: <asp:TextBox ID="txtDataType" runat="server" /></p>
            <p>Description: <asp:TextBox ID="txtDescription" runat="server" /></p>
            <asp:Button ID="btnSaveDataType" runat="server" Text="Save" OnClick="btnSaveDataType_Click" />
            <asp:Button ID="btnCancel" runat="server" Text="Cancel" />
        </asp:Panel>
        <cc1:ModalPopupExtender ID="mdlPopupNewDataType" runat="server" TargetControlID="btnAddDataType"
            PopupControlID="pnlNewDataType" CancelControlID="btnCancel" />

        <asp:Panel ID="pnlUpdateDataType" runat="server" CssClass="popup" style="display:none">
            <p>Data Type: <asp:TextBox ID="txtUpdateDataType" runat="server" /></p>
            <p>Description: <asp:TextBox ID="txtUpdateDesc" runat="server" /></p>
            <asp:Button ID="btnUpdateDataType" runat="server" Text="Update" OnClick="btnUpdateDataType_Click" />
            <asp:Button ID="btnUpdateCancel" runat="server" Text="Cancel" />
        </asp:Panel>
        <asp:Button ID="btnShowUpdateDataType" runat="server" style="display:none" />
        <cc1:ModalPopupExtender ID="mdlPopupUpdateDataType" runat="server" TargetControlID="btnShowUpdateDataType"
            PopupControlID="pnlUpdateDataType" CancelControlID="btnUpdateCancel" />
    </form>
</body>
</html>

/*
 * An ASP.NET page that creates or edits one row of the otherincometype table. On first load it
 * fills the sale-mode dropdown from the salemode table and the fixed radio lists. It then either
 * loads the row named by the "edit" query value into the controls or applies add-mode defaults.
 * Save reads the controls, passes every numeric value through toSqlNumber, and builds an INSERT
 * (with an ID of max+1) or an UPDATE. On success a startup script sends the browser back to the
 * listing page. The connection comes from db.EstablishConnection on each load and is closed in
 * Page_Unload, and errors are written to lbError instead of being rethrown.
 */
using System;
using System.Data;
using System.Globalization;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MySql.Data.MySqlClient;
using POSMySQL.POSControl;
using ClsService;

public partial class Preferences_addOtherIncome
    : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    #region Utility
    /// <summary>
    /// Placeholder that Page_Load replaces; if Page_Load throws before that assignment, Page_Unload
    /// closes this unopened instance.
    /// </summary>
    private MySqlConnection conn = new MySqlConnection();
    private CDBUtil db = new CDBUtil();
    private PropertyService property = new PropertyService();
    public string columnHeaderColor = "#507093", summaryColor = "#EBEBEB";

    /// <summary>
    /// Parses with the invariant culture, which allows a sign, a dot decimal point and comma
    /// grouping, then writes the number back out without grouping, e.g. "1,250.50" gives "1250.50".
    /// Empty or non-numeric input throws FormatException, which each caller's catch block turns
    /// into an lbError message, so only numeric literals reach the concatenated SQL.
    /// </summary>
    private static string toSqlNumber(string value)
    {
        return decimal.Parse(value, NumberStyles.Number, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
    }
    #endregion

    #region Init
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["LangID"] == null)
        {
            Session["LangID"] = 2;
        }

        try
        {
            int langId = Convert.ToInt32(Session["LangID"]);
            string tmpId = "0";
            DataTable rs = new DataTable();
            // Re-enabled on every request because a failed save in btnSave_Click disables it.
            btnSave.Enabled = true;
            conn = db.EstablishConnection();

            // Lists are built only on the first request; on postbacks ViewState keeps their items
            // and selections, and rebuilding them would duplicate every entry.
            if (!Page.IsPostBack)
            {
                createDDListSaleMode();
                createRadioListAmountType();
                createRadioListIncludeServiceCharge();
                createRadioListIsDefault();
                createRadioListVATType();
                createRadioListActivated();

                // "edit" wins when both query values are present; setOtherIncome shows only the
                // first returned row.
                if (Request.QueryString.Get("edit") != null)
                {
                    tmpId = Request.QueryString.Get("edit");
                    rs = getOtherIncomeData(tmpId);
                    setOtherIncome(rs);
                }
                else if (Request.QueryString.Get("add") != null)
                {
                    // Add-mode defaults: Amount, no service charge, not default, no VAT,
                    // activated.
                    radioAmountType.SelectedValue = "0";
                    radioIncludeServiceCharge.SelectedValue = "0";
                    radioIsDefault.SelectedValue = "0";
                    radioVATType.SelectedValue = "0";
                    radioActivated.SelectedValue = "1";
                }
            }
        }
        catch (Exception ex)
        {
            lbError.Text = ex.Message + " : " + ex.StackTrace;
        }
    }
    #endregion

    protected void Page_Unload(object sender, EventArgs e)
    {
        conn.Close();
    }

    #region Data
    protected void createDDListSaleMode()
    {
        string sql = "";
        DataTable rs = new DataTable();

        try
        {
            sql = "SELECT * FROM salemode WHERE deleted = 0";
            rs = db.List(sql, conn);

            // Each row is inserted at its own index, so the list keeps the query's order.
            for (int rec = 0; rec < rs.Rows.Count; rec++)
            {
                ddListSaleMode.Items.Insert(rec, rs.Rows[rec]["SaleModeName"].ToString());
                ddListSaleMode.Items[rec].Value = rs.Rows[rec]["SaleModeID"].ToString();
            }
            // Inserted at index 0 after the loop, shifting the sale modes down, so value 0 stands
            // for every sale mode.
            ddListSaleMode.Items.Insert(0, "All Sale Mode");
            ddListSaleMode.Items[0].Value = "0";
        }
        catch (Exception ex)
        {
            lbError.Text = ex.Message + " : " + ex.StackTrace;
        }
        
    }
    protected void createRadioListAmountType()
    {
        string[] text = { "Amount", "Percent" };
        string[] val = { "0", "1" };

        for (int rec = 0; rec < text.Length; rec++)
        {
            radioAmountType.Items.Insert(rec, text[rec]);
            radioAmountType.Items[rec].Value = val[rec];
        }
    }
    protected void createRadioListIncludeServiceCharge()
    {
        string[] text = { "No", "Yes" };
        string[] val = { "0", "1" };

        for (int rec = 0; rec < text.Length; rec++)
        {
            radioIncludeServiceCharge.Items.Insert(rec, text[rec]);
            radioIncludeServiceCharge.Items[rec].Value = val[rec];
        }
    }
    protected void createRadioListIsDefault()
    {
        string[] text = { "No", "Yes" };
        string[] val = { "0", "1" };

        for (int rec = 0; rec < text.Length; rec++)
        {
            radioIsDefault.Items.Insert(rec, text[rec]);
            radioIsDefault.Items[rec].Value = val[rec];
        }
    }
    protected void createRadioListVATType()
    {
        string[] text = { "No VAT", "Include VAT", "Exclude VAT" };
        string[] val = { "0", "1", "2" };

        for (int rec = 0; rec < text.Length; rec++)
        {
            radioVATType.Items.Insert(rec, text[rec]);
            radioVATType.Items[rec].Value = val[rec];
        }
    }
    protected void createRadioListActivated()
    {
        string[] text = { "Yes", "No" };
        // Unlike the other yes/no lists, Yes comes first here, so the item order is the reverse of
        // the value order.
        string[] val = { "1", "0" };

        for (int rec = 0; rec < text.Length; rec++)
        {
            radioActivated.Items.Insert(rec, text[rec]);
            radioActivated.Items[rec].Value = val[rec];
        }
    }
    protected DataTable getNewOtherIncomeID()
    {
        DataTable rs = new DataTable();

        try
        {
            // IFNULL yields 1 for an empty table; if the highest ID is 7 the result is 8.
            // Soft-deleted rows count too, so their IDs are not reused.
            string sql = "SELECT (IFNULL(MAX(IncomeTypeID),0)+1) AS NewIncomeTypeID FROM otherincometype";
            rs = db.List(sql, conn);
        }
        catch (Exception ex)
        {
            lbError.Text = ex.Message + " : " + ex.StackTrace;
        }

        return rs;
    }
    protected DataTable getOtherIncomeData(string id)
    {
        DataTable rs = new DataTable();

        try
        {
            string sql = "SELECT * FROM otherincometype AS oi LEFT JOIN salemode AS s ON(oi.SaleMode = s.SaleModeID) WHERE oi.deleted = 0";
            // An empty id or "-1" lists every non-deleted row. Otherwise each comma-separated part
            // is normalised, e.g. "3, 5" becomes IN(3,5); a non-numeric part throws and the method
            // returns an empty table.
            if (id != "" && id != "-1")
            {
                sql += " AND oi.IncomeTypeID IN(" + string.Join(",", Array.ConvertAll(id.Split(','), toSqlNumber)) + ")";
            }
            sql += " ORDER BY oi.SaleMode,oi.IncomeCode,oi.IncomeName";
            rs = db.List(sql, conn);
        }
        catch (Exception ex)
        {
            lbError.Text = ex.Message + " : " + ex.StackTrace;
        }

        return rs;
    }
    protected void setOtherIncome(DataTable rs)
    {
        // Fetched outside the try, so a failure here is reported by Page_Load's catch; the first
        // row's CurrencyFormat is used as the .NET format string for both amounts.
        DataTable rsProperty = property.getProperty(db,conn);

        try
        {
            // With no matching row (missing or deleted ID) the controls keep their blank values
            // and no radio item is selected.
            if (rs.Rows.Count > 0)
            {
                txtIncomeCode.Text = rs.Rows[0]["IncomeCode"].ToString();
                txtIncomeName.Text = rs.Rows[0]["IncomeName"].ToString();
                // A stored value that has no matching list item makes SelectedValue throw, which
                // stops filling the remaining controls.
                ddListSaleMode.SelectedValue = rs.Rows[0]["SaleMode"].ToString();
                txtAmount.Text = Convert.ToDecimal(rs.Rows[0]["IncomeAmount"]).ToString(rsProperty.Rows[0]["CurrencyFormat"].ToString());
                radioAmountType.SelectedValue = rs.Rows[0]["AmountOrPercent"].ToString();
                radioIncludeServiceCharge.SelectedValue = rs.Rows[0]["CalculateIncludeServiceCharge"].ToString();
                txtNotCalculatePrice.Text = Convert.ToDecimal(rs.Rows[0]["NotCalculateWhenOverPrice"]).ToString(rsProperty.Rows[0]["CurrencyFormat"].ToString());
                radioIsDefault.SelectedValue = rs.Rows[0]["IsDefaultIncome"].ToString();
                radioVATType.SelectedValue = rs.Rows[0]["VATType"].ToString();
                radioActivated.SelectedValue = rs.Rows[0]["Activated"].ToString();
            }
        }
        catch (Exception ex)
        {
            lbError.Text = ex.Message + " : " + ex.StackTrace;
        }
    }
    #endregion

    #region Event
    protected void btnSave_Click(object sender, EventArgs e)
    {
        string script = "";
        try
        {
            string sql = "", PKID = "";
            string incomeCode, incomeName, saleMode, incomeAmount, amountType, includeServiceCharge, overPrice, isDefault, vatType, activeState;

            // Only the two text fields need escaping; every other value is normalised by
            // toSqlNumber below.
            incomeCode = MySqlHelper.EscapeString(txtIncomeCode.Text);
            incomeName = MySqlHelper.EscapeString(txtIncomeName.Text);
            saleMode = ddListSaleMode.SelectedValue;
            incomeAmount = txtAmount.Text;
            amountType = radioAmountType.SelectedValue;
            includeServiceCharge = radioIncludeServiceCharge.SelectedValue;
            overPrice = txtNotCalculatePrice.Text;
            isDefault = radioIsDefault.SelectedValue;
            vatType = radioVATType.SelectedValue;
            activeState = radioActivated.SelectedValue;
            DataTable rs = new DataTable();

            //fix blank
            if (txtAmount.Text == "")
                incomeAmount = "0.00";
            if (txtNotCalculatePrice.Text == "")
                overPrice = "0.00";

            saleMode = toSqlNumber(saleMode);
            // Commas are stripped first because the amounts may have been shown with grouping by
            // the CurrencyFormat used in setOtherIncome.
            incomeAmount = toSqlNumber(incomeAmount.Replace(",", ""));
            amountType = toSqlNumber(amountType);
            includeServiceCharge = toSqlNumber(includeServiceCharge);
            overPrice = toSqlNumber(overPrice.Replace(",", ""));
            isDefault = toSqlNumber(isDefault);
            vatType = toSqlNumber(vatType);
            activeState = toSqlNumber(activeState);

            //add
            if (Request.QueryString.Get("add") != null)
            {
                // If the ID query failed, PKID stays empty, the VALUES list starts with a comma,
                // and execution throws into the catch below.
                rs = getNewOtherIncomeID();
                if (rs.Rows.Count > 0)
                    PKID = rs.Rows[0]["NewIncomeTypeID"].ToString();

                // DisplayName is given the same value as IncomeName, CalculateProperty is always
                // NULL, and the row is stored as not deleted.
                sql = @"INSERT INTO otherincometype(IncomeTypeID,IncomeCode,IncomeName,DisplayName,SaleMode,IncomeAmount,AmountOrPercent,CalculateIncludeServiceCharge,NotCalculateWhenOverPrice,CalculateProperty,IsDefaultIncome,VATType,Activated,Deleted)";
                sql += "\r\n VALUES(" + PKID + ",'" + incomeCode + "','" + incomeName + "','" + incomeName + "'," + saleMode + "," + incomeAmount + "," + amountType + "," + includeServiceCharge + "," + overPrice + ",NULL," + isDefault + "," + vatType + "," + activeState + ",0);";
            }
            else if (Request.QueryString.Get("edit") != null)
            {//edit
                PKID = toSqlNumber(Request.QueryString.Get("edit"));

                sql = "UPDATE otherincometype SET IncomeCode = '" + incomeCode + "',IncomeName = '" + incomeName + "',DisplayName = '" + incomeName + "',SaleMode = " + saleMode + ",IncomeAmount = " + incomeAmount;
                sql += "\r\n ,AmountOrPercent = " + amountType + ",CalculateIncludeServiceCharge = " + includeServiceCharge + ",NotCalculateWhenOverPrice = " + overPrice + ",CalculateProperty = NULL";
                sql += "\r\n ,IsDefaultIncome = " + isDefault + ",VATType = " + vatType + ",Activated = " + activeState + ",Deleted = 0";
                sql += "\r\n WHERE IncomeTypeID = " + PKID + ";";
            }
            // sql stays empty when neither "add" nor "edit" is in the query string; nothing is
            // executed and the script stays empty.
            if (sql != "")
            {
                db.sqlExecute(sql, conn);
                // location.replace swaps this form out of the browser history, so Back does not
                // return to the posted form.
                script = "alert('Success.');location.replace('settingOtherIncome.aspx');";
            }
        }
        catch (Exception ex)
        {
            // Blocks a repeat save until the next request, where Page_Load enables the button
            // again.
            btnSave.Enabled = false;
            lbError.Text = ex.Message + " : " + ex.StackTrace;
        }
        // Registered even when script is empty, in which case the browser runs no alert or
        // redirect.
        ScriptManager.RegisterStartupScript(this, this.GetType(), "reference_script", script, true);
    }
    protected void btnCancel_Click(object sender, EventArgs e)
    {
        // Leaves the form without saving anything.
        Response.Redirect("settingOtherIncome.aspx");
    }

    protected void linkBack_Click(object sender, EventArgs e)
    {
        // Same destination as Cancel, also without saving.
        Response.Redirect("settingOtherIncome.aspx");
    }
    #endregion
}

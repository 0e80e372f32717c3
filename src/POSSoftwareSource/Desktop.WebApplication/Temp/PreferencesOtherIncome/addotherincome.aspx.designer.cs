public partial class Preferences_addOtherIncome
{
    protected global::System.Web.UI.WebControls.LinkButton linkBack;
    protected global::System.Web.UI.WebControls.TextBox txtIncomeCode;
    protected global::System.Web.UI.WebControls.TextBox txtIncomeName;
    protected global::System.Web.UI.WebControls.DropDownList ddListSaleMode;
    protected global::System.Web.UI.WebControls.TextBox txtAmount;
    protected global::System.Web.UI.WebControls.RadioButtonList radioAmountType;
    protected global::System.Web.UI.WebControls.RadioButtonList radioIncludeServiceCharge;
    protected global::System.Web.UI.WebControls.TextBox txtNotCalculatePrice;
    protected global::System.Web.UI.WebControls.RadioButtonList radioIsDefault;
    protected global::System.Web.UI.WebControls.RadioButtonList radioVATType;
    protected global::System.Web.UI.WebControls.RadioButtonList radioActivated;
    protected global::System.Web.UI.WebControls.Button btnSave;
    protected global::System.Web.UI.WebControls.Button btnCancel;
    protected global::System.Web.UI.WebControls.Label lbError;
}

// Stand-in for AjaxControlToolkit's ModalPopupExtender (the toolkit is not served by the package registry here).
// A click on the target control shows the popup panel without a postback, a click on the cancel control hides it,
// and after Show() the page is rendered with the panel shown.
using System.Web.UI;

namespace AjaxControlToolkit
{
    public class ModalPopupExtender : Control
    {
        private bool shown;

        public string TargetControlID { get; set; }
        public string PopupControlID { get; set; }
        public string CancelControlID { get; set; }

        public void Show()
        {
            shown = true;
        }

        protected override void OnPreRender(System.EventArgs e)
        {
            base.OnPreRender(e);
            string popup = "document.getElementById('" + NamingContainer.FindControl(PopupControlID).ClientID + "').style.display";
            // This toggles only the panel's display, while the toolkit's extender also draws a
            // modal background.
            string script = OnClick(TargetControlID, popup + "='block';") + OnClick(CancelControlID, popup + "='none';");
            if (shown)
            {
                script += popup + "='block';";
            }
            Page.ClientScript.RegisterStartupScript(GetType(), ClientID, script, true);
        }

        private string OnClick(string controlId, string action)
        {
            return "document.getElementById('" + NamingContainer.FindControl(controlId).ClientID + "').onclick=function(){" + action + "return false;};";
        }
    }
}

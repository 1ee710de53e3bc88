using System.Web;
using System.Web.UI;
using System.Web.UI.Design;

namespace Serf
{
    // Goal:  When the Ezine Control is dragged onto a page, display an image.

	public class SerfEzineDesigner : ControlDesigner
	{
		/// <summary>
		/// Returns a fixed preview for the design surface instead of running Render, which needs a
		/// live request and database.
		/// </summary>
		public override string GetDesignTimeHtml()
		{
// ensures that the Serf.config file for this package exists
Utility util = new Utility();
// Creating a skeletal Serf.config first lets the property editor find a file to read.
util.CreateForDesignerSkeletalSerfConfigIfSerfConfigDoesNotExist();

			string html = "<table border=1 cellspacing=0 cellpadding=7 width=\"100%\" bgcolor=\"#F0F8FF\"><tr><td><img src=\"Ezine.bmp\">&nbsp;<b>Serf Ezine</b> displays the electronic magazine identified by the property EzineID.</td></tr></table>";

			return html;

		}

	}

}

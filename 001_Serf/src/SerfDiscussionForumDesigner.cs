using System.Web;
using System.Web.UI;
using System.Web.UI.Design;

namespace Serf
{
    // Goal:  When the Discussion Forum Control is dragged onto a page, display an image.

	public class SerfDiscussionForumDesigner : ControlDesigner
	{
		/// <summary>
		/// Shows a fixed preview on the design surface instead of calling Render, which needs a
		/// live request.
		/// </summary>
		public override string GetDesignTimeHtml()
		{
// ensures that the Serf.config file for this package exists
Utility util = new Utility();
// Creating a skeletal Serf.config first gives the property editor a file to read.
util.CreateForDesignerSkeletalSerfConfigIfSerfConfigDoesNotExist();

			string html = "<table border=1 cellspacing=0 cellpadding=7 width=\"100%\" bgcolor=\"#F0F8FF\"><tr><td><img src=\"DiscussionForum.bmp\">&nbsp;<b>Serf Discussion Forum</b> displays the discussion forum identified by the property ForumID.</td></tr></table>";

			return html;

		}

	}

}

/*
 * Renders the body of a Serf page by passing the request to Utility.ProcessSerfRequest and then
 * writing the HTML strings it leaves in the parameters table under "RBAL" straight to the HTTP
 * response. Each render takes a fresh number from the shared request counter. That number tags
 * trace messages and is the key for removing this request's entries from four shared tables at the
 * end. When processing sets "ServedLocalFile", rendering stops before any HTML, history or
 * cleanup. The designer class only supplies a fixed placeholder table for the design surface.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Collections;

namespace Serf
{
	[
		ToolboxData("<{0}:BodyWriter runat=server></{0}:BodyWriter>"),
		Description("Serf body writer control. Displays the body of Serf pages."),
		Designer(typeof(Serf.SerfBodyWriterDesigner))
	]
	public class BodyWriter : Control
	{	
		//render() is where all the action of displaying a serf module happens
		protected override void Render(HtmlTextWriter output)
		{			
			HttpRequest request = Context.Request;			
			HttpResponse response = Context.Response;
			
			Hashtable parameters = new Hashtable();
			string text;

			// The pre-increment gives the first request the number 1. Storing it as
			// "RequestCounter" lets later trace calls read it from the parameters.
			int myRequestNumber = ++c.iRequestCounter;
			parameters.Add("RequestCounter",myRequestNumber);
			Utility u = new Utility();
			
			if (c.bSystemTrace)
			{
				string logme = "Request " + myRequestNumber + " began at " + DateTime.Now.ToLongTimeString(); 
				u.WriteTraceMessage(logme,parameters);
			}
			
			//process the request
			
			u.ProcessSerfRequest(Context,myRequestNumber,parameters);
			// Returning here skips the HTML output, the history logging and the removal of this
			// request's entries from the shared tables.
			if (parameters.ContainsKey("ServedLocalFile"))
			{
				if (c.bSystemTrace)
				{
					string logme = "Request " + myRequestNumber + " finished serving local file at " + DateTime.Now.ToLongTimeString(); 
					u.WriteTraceMessage(logme,parameters);
				}
				return;
			}
			
			if (c.bSystemTrace)
			{
				string logme = "Request " + myRequestNumber + " started outputting at " + DateTime.Now.ToLongTimeString(); 
				u.WriteTraceMessage(logme,parameters);
			}

			//write the response array to the web page
			
			ArrayList responseBackAL = (ArrayList)parameters["RBAL"];
			History h = new History();
			// History is logged before the session-ID step runs over responseBackAL.
			h.logThisRequestIntoHistory(parameters,responseBackAL);

			if (c.iAuthentication == c.AUTHENTICATEbySESSIONIDinURL)
			{
				u.PutSessionIDintoSerfDefaultURL(parameters,responseBackAL);
			}

			for (int i=0;i<responseBackAL.Count;++i)
			{
				text = (string)responseBackAL[i];
				response.Write(text);
			}
			
			string onloader = (string)parameters["Onload"];
			// Only a non-empty "Onload" value produces a script. Its hex codes are decoded and it
			// becomes the body of bodyOnload, which is assigned to window.onload so it runs after
			// the page loads.
			if (onloader != null && onloader.CompareTo("") != 0)
			{
				text = "<script type=\"text/javascript\">\r";
				response.Write(text);
				text = "window.onload = bodyOnload;\r";
				response.Write(text);
				text = "function bodyOnload()\r";
				text += "{\r";
				text += u.ConvertHtmlHexCodesToChars(onloader,false);
				text += ";}\r";
				response.Write(text);
				text = "</script>\r";
				response.Write(text);
			}

			//clean up after this command:

			c.currentCommandProcessingHashtable.Remove(myRequestNumber.ToString()); 
			c.currentCommandUrlSourceHashtable.Remove(myRequestNumber.ToString()); 
			c.currentCommandProcessingTimestampHashtable.Remove(myRequestNumber.ToString());
			c.currentCommandThreadIDHashtable.Remove(myRequestNumber.ToString());

			responseBackAL.Clear();
			
			if (c.bSystemTrace)
			{
				string logme = "Request " + myRequestNumber + " finished at " + DateTime.Now.ToLongTimeString(); 
				u.WriteTraceMessage(logme,parameters);
			}

			parameters.Clear();
		}
	}
	public class SerfBodyWriterDesigner : System.Web.UI.Design.ControlDesigner
	{
		public override string GetDesignTimeHtml()
		{
			Utility u = new Utility();
			u.CreateForDesignerSkeletalSerfConfigIfSerfConfigDoesNotExist();
			string designerContent = "<table border=1 cellspacing=0 cellpadding=7 width=\"100%\" bgcolor=\"#F0F8FF\">"
				+ "<tr>"
				+ "<td>"
				+ "<img src=\"BodyWriter.bmp\">&nbsp;"
				+ "<b>Serf Body</b> displays the body of Serf generated Web pages. The content is determined at runtime by the user's state in the Serf database."
				+ "</td>"
				+ "</tr>"
				+ "</table>";

			return designerContent;
		}
	}
}

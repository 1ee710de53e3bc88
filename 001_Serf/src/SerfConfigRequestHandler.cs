using System;
using System.Web;

namespace Serf
{
	//<summary>
	//The SerfConfigRequestHandler class is a Serf Web server element that refuses to serve the files it handles
	//and answers with an access denied page.
	//</summary>
	public class SerfConfigRequestHandler : IHttpHandler
	{
		/// <summary>
		/// Writes only the denial page and never reads the request, so every path mapped to this
		/// handler gets the same response.
		/// </summary>
		public void ProcessRequest(HttpContext context)
		{
			HttpRequest request = context.Request;
			HttpResponse response = context.Response;

			//write an access denied page to the client
			String S = "\r<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0 Transitional//EN\" >\r";
			response.Write(S);
			S = "<html><head>\r";
			response.Write(S);
			S = "     <meta name=\"GENERATOR\" Content=\"Serf 4.0\">\r";
			response.Write(S);
			S = "     <meta name=\"CODE_LANGUAGE\" Content=\"C#\">\r";
			response.Write(S);
			S = "     <meta name=\"vs_defaultClientScript\" content=\"JavaScript (ECMAScript)\">\r";
			response.Write(S);
			S = "     <meta name=\"vs_targetSchema\" content=\"http://schemas.microsoft.com/intellisense/ie5\">\r";
			response.Write(S);
			S = "</head><body>\r";
			response.Write(S);
			S = "<h1>Access Denied</h1>\r";
			response.Write(S);
			S = "The system is forbidden from serving this file.\r";
			response.Write(S);
			S = "</body></html>";
			response.Write(S);
		}	

	
		public bool IsReusable
		{
			// False makes ASP.NET create a new handler instance for each request.
			get{return false;}
		}
	}
}

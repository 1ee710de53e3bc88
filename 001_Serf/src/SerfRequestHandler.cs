using SerfConfiguration = Serf.c;
using System;
using System.Web;
using System.Collections;

namespace Serf
{
	//<summary>
	//The SerfRequestHandler class is a Serf Web server element. It processes the command in the request
	//and writes the resulting HTML page to the client.
	//</summary>

	public class SerfRequestHandler : IHttpHandler
	{
		public void ProcessRequest(HttpContext context)
		{
			HttpRequest request = context.Request;
			HttpResponse response = context.Response;

			//provide shared hashtable for communication during request processing
			Hashtable exchHashtable = new Hashtable();

			// Interlocked keeps the counter unique across concurrent requests. The value, as a
			// string, keys this request's entries in the shared current-command tables; for
			// example, request 42 is stored under "42".
			int iRqstCt = System.Threading.Interlocked.Increment(ref SerfConfiguration.iRequestCounter);
			exchHashtable.Add("RequestCounter",iRqstCt);
			Utility serfUt = new Utility();
			
			if (SerfConfiguration.bSystemTrace)
			{
				String msg = "Request "+iRqstCt+" began at "+System.DateTime.Now.ToLongTimeString();
				serfUt.WriteTraceMessage(msg,exchHashtable);
			}

			//process the command in the url, or set up Web page to be returned to client
			serfUt.ProcessSerfRequest(
				context,
				iRqstCt,
				exchHashtable
				);

			//local file requests are served up without any further processing
			if (exchHashtable.ContainsKey("ServedLocalFile"))
			{
				if (SerfConfiguration.bSystemTrace)
				{
					String msg = "Request "+iRqstCt+" finished serving local file at "+System.DateTime.Now.ToLongTimeString();
					serfUt.WriteTraceMessage(msg,exchHashtable);
				}
				// ProcessSerfRequest has already written the file, so no HTML wrapper is added.
				return;
			}

			//continuing with response processing
			if (SerfConfiguration.bSystemTrace)
			{
				String msg = "Request "+iRqstCt+" started outputting at "+System.DateTime.Now.ToLongTimeString();
				serfUt.WriteTraceMessage(msg,exchHashtable);
			}
			
			//write the response to the client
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

			//write the response head lines that are in the request hashtable now
			ArrayList rhal = (ArrayList)exchHashtable["RHAL"];
			// Unless a local file was served, ProcessSerfRequest must have stored RHAL and RBAL as
			// ArrayLists, or these loops throw. RHAL lines go inside the head, before it is
			// closed.
			for (int i = 0; i<rhal.Count; i++)
			{
				S = (String)rhal[i];
				response.Write(S);
			}
			
			//log this request into history
			ArrayList bodyArrayList = (ArrayList)exchHashtable["RBAL"];
			// History receives the body list before it is written out and cleared below.
			History his = new History();
			his.logThisRequestIntoHistory(exchHashtable,bodyArrayList);

			S = "</head><body>\r";
			response.Write(S);
			
			//write out the body content
			for (int i = 0; i<bodyArrayList.Count; i++)
			{
				S = (String)bodyArrayList[i];
				response.Write(S);
			}

			S = "</body></html>";
			response.Write(S);
		
			//remove this request's command from the list of current commands being processed
			SerfConfiguration.currentCommandProcessingHashtable.Remove(iRqstCt.ToString());
			SerfConfiguration.currentCommandUrlSourceHashtable.Remove(iRqstCt.ToString());
			SerfConfiguration.currentCommandProcessingTimestampHashtable.Remove(iRqstCt.ToString());
			SerfConfiguration.currentCommandThreadIDHashtable.Remove(iRqstCt.ToString());
		
			rhal.Clear();
			bodyArrayList.Clear();
			
			if (SerfConfiguration.bSystemTrace)
			{
				String msg = "Request "+iRqstCt+" finished at "+System.DateTime.Now.ToLongTimeString();
				serfUt.WriteTraceMessage(msg,exchHashtable);
			}
			exchHashtable.Clear();
		}
	
		public bool IsReusable
		{
			// False makes ASP.NET create a new handler instance for each request.
			get{return false;}
		}
	}
}

/*
 * Builds the HTML body of a chat-room page by appending fragments in order to
 * responseBodyArrayList through helpers inherited from Utility. The channel is taken from the
 * "Command" entry of userHash by dropping its first four characters. A command too short to carry
 * a channel gets an error message and nothing else. Otherwise the page gets a heading, a framed
 * block of usage instructions, centered Java applet markup that joins that channel on an external
 * chat server, and the user's options.
 */
using constants = Serf.c;
namespace Serf {
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Microsoft.Win32;
    using System.Drawing.Imaging;
    using System.Collections;

    public class SerfChat : Utility {
        public SerfChat()
        {
        }

        /// <summary>
        /// userHash supplies the command and is passed to every helper; responseBodyArrayList
        /// collects the output, so the call order is the page order.
        /// </summary>
        public void chat(Hashtable userHash, ArrayList responseBodyArrayList) {
            string channel = null;

            string command = (string)userHash["Command"];
            // A length of 4 or less leaves no character after the four-character prefix, so the
            // error path returns before any chat markup is written.
            if(command.Length < 5) {	//i.e., if no channel follows "Chat"
                AppendHtmlTotalFeedbackMessage(
                    "Chatroom Command Invalid",
                    "The chatroom command does not have the format", "Chat<i>Channel</i> where <i>channel</i> is the channel", "of your chatroom on the Parachat network.", "",
                    userHash, responseBodyArrayList);

                return;
            }
            else {
                // The first four characters are dropped without checking what they are:
                // "ChatLobby" gives "Lobby", and a five-character command gives a one-character
                // channel.
                channel = command.Substring(4);
            }

            // The channel comes from the request, so it is HTML-encoded before being put into the
            // heading: "A&B" becomes "A&amp;B".
            string h1strng = HttpUtility.HtmlEncode(channel) + " Chatroom";
            AppendHtmlHeading(h1strng, true, false, 2, userHash, responseBodyArrayList);

            // The frame opened here wraps the instruction lines and must be closed by
            // ConcludeHtmlGenericFieldFrame before the applet markup follows.
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            AppendHtmlText("", constants.SCREENTEXTCOLOR, userHash,
                "If your Web browser is Java enabled, you can scroll down to find a chat window", true, responseBodyArrayList);
            AppendHtmlText("", constants.SCREENTEXTCOLOR, userHash,
                "on your screen.  This chat window was provided courtesy of <a href=\"http://www.parachat.com\">ParaChat</a>.", true, responseBodyArrayList);
            AppendHtmlText("", constants.SCREENTEXTCOLOR, userHash,
                "<br>To chat, click once in the Nickname field, type a name, then click", true, responseBodyArrayList);
            AppendHtmlText("", constants.SCREENTEXTCOLOR, userHash,
                "the \"OK, Connect\" button.  A chat field will appear saying \"Type here.\"", true, responseBodyArrayList);
            AppendHtmlText("", constants.SCREENTEXTCOLOR, userHash,
                "<br>Click once inside the chat field to position your cursor there,", true, responseBodyArrayList);
            AppendHtmlText("", constants.SCREENTEXTCOLOR, userHash,
                "and begin typing.  You must press the Enter key after each line you type,", true, responseBodyArrayList);
            AppendHtmlText("", constants.SCREENTEXTCOLOR, userHash,
                "in order for the other people in the chatroom to see what you said.", true, responseBodyArrayList);
            AppendHtmlText("", constants.SCREENTEXTCOLOR, userHash,
                "<br>If you want to enlarge the chat window, click the Float button;", true, responseBodyArrayList);
            AppendHtmlText("", constants.SCREENTEXTCOLOR, userHash,
                "then you can click and drag the window frame to size it as you wish.", true, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);

            AppendHtmlCenterStartTag(responseBodyArrayList);

            // The applet tag is written in several fragments, all passing false where the
            // instruction lines pass true.
            AppendHtmlText("", constants.SCREENTEXTCOLOR, userHash, "<applet codebase=\"http://parachat.webpage.com/classes/\"", false, responseBodyArrayList);
            AppendHtmlText("", constants.SCREENTEXTCOLOR, userHash, "code=\"ParaChat.class\"", false, responseBodyArrayList);
            AppendHtmlText("", constants.SCREENTEXTCOLOR, userHash, "archive=\"pchat.zip\" width=\"600\" height=\"350\">", false, responseBodyArrayList);
            AppendHtmlText("", constants.SCREENTEXTCOLOR, userHash, "<param name=\"ServerName\" value=\"parachat.webpage.com\">", false, responseBodyArrayList);
            AppendHtmlText("", constants.SCREENTEXTCOLOR, userHash, "<param name=\"ServerPort\" value=\"7779\">", false, responseBodyArrayList);
            // The encoded channel, prefixed with '#', is the value of the applet's Channel
            // parameter.
            h1strng = "<param name=\"Channel\" value=\"#" + HttpUtility.HtmlEncode(channel) + "\">";
            AppendHtmlText("", constants.SCREENTEXTCOLOR, userHash, h1strng, false, responseBodyArrayList);
            // Browsers show this text, which sits inside the applet element, only when they cannot
            // run the applet.
            AppendHtmlText("", constants.SCREENTEXTCOLOR, userHash, "Sorry, your browser is not Java enabled, you will not be able to chat.", false, responseBodyArrayList);
            AppendHtmlText("", constants.SCREENTEXTCOLOR, userHash, "</applet>", false, responseBodyArrayList);

            // Closes the centering opened before the applet, so the options that follow are not
            // inside it.
            AppendHtmlCenterStopTag(responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, constants.bCenteringDueToSidebar, responseBodyArrayList);
        }
    }
}

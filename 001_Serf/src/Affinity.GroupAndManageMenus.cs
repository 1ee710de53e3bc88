using static Serf.c;
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.Mail;

namespace Serf {
/// <summary>
/// <para>Affinity WWW Discussion, Library, Email, E-zine and Personal
/// Publishing clusters.</para>
/// </summary>
public partial class Affinity : Utility {

      //***********************************************************************
      public void
      DisplayCurrentAffinityGenericWhatToDoMenu
            (    int iDisplayMode,
                 Hashtable userHash,
                 ArrayList responseBodyArrayList
            ){
    
      // The current affinity's id, converted to a string, is what the library, email and ezine
      // disable checks below test against.
      int theAffinity = GetIDofCurrentAffinity(
         userHash, responseBodyArrayList);
      String alias = (String) userHash["Command"];
      int affinityID = (int) userHash["ID"];
      // The access level read from "Type" is passed to every privilege check and is compared with
      // 1 for the cluster management link.
      int accessLevel = (int) userHash["Type"];

      String menuLinks = "";
 
      String iconLink = "";
      String iconAltText = "";

      // These four lists run in parallel: entry i in each belongs to the same menu item. Every
      // block must add to all four in the same order, or the grid pairs icons and labels with the
      // wrong command.
      ArrayList whatCommands = new ArrayList();
      ArrayList whatMessages = new ArrayList();
      ArrayList whatIcons = new ArrayList();
      ArrayList whatAltText = new ArrayList();
      bool UserBelongsToMoreAffinities;

      // An item is added only when RefuseAccessBasedOnRole returns false. The order of these
      // blocks is the order in which items appear in both display modes.
      if(!RefuseAccessBasedOnRole
               (PRIVILEGE_READ_TOPIC_IN_AFFINITY_DISCUSSION,
                 accessLevel,false,
                 userHash,responseBodyArrayList)){
         whatCommands.Add("EnterAffinityDiscussions");
         whatMessages.Add("Enter a Discussion");
         iconLink = (String) userHash["DiscussionIcon"];
         // A Hashtable returns null for a missing key, so a missing icon setting becomes an empty
         // string and the icon list always holds strings.
         if(iconLink==null) iconLink="";
         whatIcons.Add(iconLink);
         // The alt-text list stores this name rather than display text. AppendAltTextTag receives
         // it together with userHash when the grid is drawn.
         whatAltText.Add("DiscussionIconAltText");
      }

      // Libraries need both the privilege and libraries not being disabled for this affinity.
      // Because && short-circuits, the disable check runs only when the privilege is granted.
      if(!RefuseAccessBasedOnRole
                 (PRIVILEGE_LIST_CONTENTS_OF_LIBRARY,
                          accessLevel,false,
                          userHash,responseBodyArrayList) &&
         !DoWeDisableLibrariesInThisAffinity(theAffinity.ToString(),userHash)){
         whatCommands.Add("EnterAffinityLibraries");
         whatMessages.Add("Enter a Library");
         iconLink = (String) userHash["LibraryIcon"];
         if(iconLink==null) iconLink="";
         whatIcons.Add(iconLink);
         whatAltText.Add("LibraryIconAltText");
      }

      // Email follows the same rule: the privilege to view the email grid, and email not disabled
      // for this affinity.
      if(!RefuseAccessBasedOnRole
                 (PRIVILEGE_VIEW_AFFINITY_EMAIL_GRID,
                          accessLevel,false,
                          userHash,responseBodyArrayList) &&
          !DoWeDisableEmailInThisAffinity(theAffinity.ToString(),userHash)){
         whatCommands.Add("EnterAffinityEmail");
         whatMessages.Add("E-mail Services");
         iconLink = (String) userHash["MailIcon"];
         if(iconLink==null) iconLink="";
         whatIcons.Add(iconLink); 
         whatAltText.Add("MailIconAltText");
      }

      // Ezines are gated by the download privilege plus the per-affinity disable check, and are
      // labelled as newsletters.
      if(!RefuseAccessBasedOnRole
                 (PRIVILEGE_DOWNLOAD_DOCUMENT_FROM_EZINE,
                          accessLevel,false,
                          userHash,responseBodyArrayList) &&
           !DoWeDisableEzinesInThisAffinity(theAffinity.ToString(),userHash)){
         whatCommands.Add("EnterAffinityEzines");
         whatMessages.Add("Read a Newsletter");
         iconLink = (String) userHash["NewsletterIcon"];
         if(iconLink==null) iconLink="";
         whatIcons.Add(iconLink);
         whatAltText.Add("NewsletterIconAltText");
      }

      // The "Enter Another Group" link depends only on membership in more than the current
      // affinity, not on any privilege.
      UserBelongsToMoreAffinities =
              UserBelongsToMoreAffinitiesThanTheCurrentAffinity(
                 userHash,responseBodyArrayList);

      if(UserBelongsToMoreAffinities){
         whatCommands.Add("EnterAffinity");
         whatMessages.Add("Enter Another Group");
         iconLink = (String) userHash["AffinityIcon"];
         if(iconLink==null) iconLink="";
         whatIcons.Add(iconLink);
         whatAltText.Add("AffinityIconAltText");
      }

      // The management link appears if any one of seven management privileges is granted. The ||
      // chain stops at the first privilege that is not refused, so later checks may not run.
      if(     (!RefuseAccessBasedOnRole
                     (PRIVILEGE_CREATE_AFFINITIES_IN_THIS_CLUSTER,
                              accessLevel,false,
                              userHash,responseBodyArrayList)) ||
              (!RefuseAccessBasedOnRole(
                     PRIVILEGE_DELETE_AFFINITIES_IN_THIS_CLUSTER,
                              accessLevel, false,userHash,
                              responseBodyArrayList)) ||
              (!RefuseAccessBasedOnRole(
                     PRIVILEGE_RECONFIGURE_AFFINITIES_IN_THIS_CLUSTER,
                              accessLevel,false, userHash,
                              responseBodyArrayList)) ||
              (!RefuseAccessBasedOnRole(
                     PRIVILEGE_SUBSCRIBE_USERS_TO_AFFINITY_AND_ASSIGN_ROLES,
                              accessLevel,false, userHash,
                              responseBodyArrayList)) ||
              (!RefuseAccessBasedOnRole (PRIVILEGE_CREATE_DISCUSSION_IN_AFFINITY, 
                              accessLevel, false,userHash,
                              responseBodyArrayList)) ||
              (!RefuseAccessBasedOnRole(
                                 PRIVILEGE_EDIT_AFFINITY_PAGE_HEADERS,
                                 accessLevel,false,
                                 userHash,responseBodyArrayList)) ||
              (!RefuseAccessBasedOnRole(
                                 PRIVILEGE_DELETE_DISCUSSION_FROM_AFFINITY,
                                 accessLevel,false,
                                 userHash,responseBodyArrayList))){

             whatCommands.Add("ManageAffinity");
             whatMessages.Add("Group Management");
             iconLink = (String) userHash["ManageIcon"];
             if(iconLink==null) iconLink="";
             whatIcons.Add(iconLink);
             whatAltText.Add("ManageIconAltText"); 
      }

      //**********************************************************************
      // add cluster manage link if we are a sysadmin

      if(accessLevel==1){
         // The cluster management item reuses the group management icon and its alt-text name.
         whatCommands.Add("AffinityClusters");
         whatMessages.Add("Affinity Cluster Management");
         iconLink = (String) userHash["ManageIcon"];
         if(iconLink==null) iconLink="";
         whatIcons.Add(iconLink);
         whatAltText.Add("ManageIconAltText");
      }

     // With no items, nothing at all is written, not even an empty table. A display mode matching
     // neither constant also writes nothing.
     if(whatCommands.Count>0){

//__________________________________________________________________________
// do double table lister AKA the grid of links
       if(iDisplayMode==AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN){

           if(whatCommands.Count>0){
                     // begin table
                     
               BeginHtmlTableWithStyle("AffinityPrivilegeLinksTable",
                                userHash,responseBodyArrayList);
               BeginHtmlRowWithStyle("AffinityPrivilegeLinksTable",
                                userHash,responseBodyArrayList);

               // Each item takes two cells, an icon cell and a label cell, and two items share a
               // row. The second item is mirrored, so a full row reads icon A, label A, label B,
               // icon B. With three items, row one holds A and B, and row two holds icon C and
               // label C before the final row close.
               int cols = 2;
               int col = 0;

               for(int i=0; i<whatCommands.Count; i++){
                  
                  // First item of a row: write its icon cell here, then leave a label cell open
                  // for the shared label code below.
                  if(col==0){
                    BeginHtmlColumnWithStyle("AffinityPrivilegeLinksTableRight",
                                userHash,responseBodyArrayList);

                    // The icon is wrapped in the same link as the label, so clicking either one
                    // runs the same command.
                    menuLinks = "<a class=\"AffinityPrivilegeLinksTable\" href=\"" +
                               sMyIPAddress + "/Default.aspx?" +
	                           (String) whatCommands[i] + "\">" +
                               "<img src=\"";

                    iconLink = (String) whatIcons[i];
                    iconAltText = (String) whatAltText[i];

                    // Icon paths that do not start with "http" are treated as relative and
                    // prefixed with sBellafenWebDirectoryURL. No separator is inserted, so
                    // "icons/x.gif" is appended directly after the directory value. Paths starting
                    // with "http" are used as they are.
                    if(    (iconLink!=null) &&
                           (!iconLink.StartsWith("http"))){
                         menuLinks += sBellafenWebDirectoryURL;
                     }

                    menuLinks +=   iconLink +
                                           "\" border=0";

                    // The alt text is added before ">" closes the img tag, so whatever
                    // AppendAltTextTag adds ends up inside the img element.
                    menuLinks = AppendAltTextTag(menuLinks,iconAltText,userHash);

                    menuLinks +=  ">" +
                                           "</a>";
                    AppendHtmlText("", 
                               SCREENTEXTCOLOR,userHash,
                               menuLinks,false,responseBodyArrayList);

                    ConcludeHtmlColumnWithStyle(userHash,responseBodyArrayList);

                    // This cell stays open. The label link written after this if/else fills it.
                    BeginHtmlColumnWithStyle("AffinityPrivilegeLinksTableLeft",
                                userHash,responseBodyArrayList);
                  }
                  else{
                     // Second item of a row: its label comes first, in a right-styled cell, and
                     // its icon follows.
                     BeginHtmlColumnWithStyle("AffinityPrivilegeLinksTableRight",
                                userHash,responseBodyArrayList);
                  }

                      // The label link is written into whichever cell is currently open: the left
                      // cell opened for a first item, or the right cell opened for a second item.
                      menuLinks = "<a class=\"AffinityPrivilegeLinksTable\" href=\""+
                               sMyIPAddress + "/Default.aspx?" +
	                           (String) whatCommands[i] + "\">" +
                               (String) whatMessages[i] +
                           "</a>";
                    AppendHtmlText("", 
                               SCREENTEXTCOLOR,userHash,
                               menuLinks,false,responseBodyArrayList);

                  // Only for the second item: close its label cell and add its icon cell after it,
                  // which completes the mirrored layout.
                  if(col==1){

                    ConcludeHtmlColumnWithStyle(userHash,responseBodyArrayList);
 
                    BeginHtmlColumnWithStyle("AffinityPrivilegeLinksTableLeft",
                                userHash,responseBodyArrayList);

                    menuLinks = "<a class=\"AffinityPrivilegeLinksTable\" href=\"" +
                               sMyIPAddress + "/Default.aspx?" +
	                           (String) whatCommands[i] + "\">" +
                               "<img src=\"";

                    iconLink = (String) whatIcons[i];
                    iconAltText = (String) whatAltText[i];

                    if(    (iconLink!=null) &&
                           (!iconLink.StartsWith("http"))){
                         menuLinks += sBellafenWebDirectoryURL;
                     }

                    menuLinks +=   iconLink +
                                           "\" border=0";
                    menuLinks = AppendAltTextTag(menuLinks,iconAltText,userHash);

                    menuLinks +=  ">" +
                                           "</a>";
                    AppendHtmlText("", 
                               SCREENTEXTCOLOR,userHash,
                               menuLinks,false,responseBodyArrayList);
                   }

                  // col is advanced before the row check. The cell closed here is the label cell
                  // for a first item, or the icon cell for a second item.
                  col++;
                  ConcludeHtmlColumnWithStyle(userHash,responseBodyArrayList);

                  // After two items the row is closed and a new one opened right away. With an
                  // even item count, the loop therefore ends with a freshly opened row that holds
                  // no cells.
                  if(col==cols){
                      col = 0;
                      ConcludeHtmlRowWithStyle(userHash,responseBodyArrayList);
                      BeginHtmlRowWithStyle("AffinityPrivilegeLinksTable",
                                userHash,responseBodyArrayList);
                  }
               }

               // Closes the last row opened in the loop, whether partly filled or empty, and then
               // the table.
               ConcludeHtmlRowWithStyle(userHash,responseBodyArrayList);
               ConcludeHtmlTableWithStyle(userHash,responseBodyArrayList);
            }
       }
//__________________________________________________________________________
// do single-column lister AKA unordered list
       else if(iDisplayMode==AFFINITY_MENU_DISPLAY_AS_LIST){ 

           // List mode wraps a single unordered list in a one-cell table. Only commands and labels
           // are used; the icon and alt-text lists are ignored here.
           BeginHtmlTableWithStyle("AffinityUnorderedListFrame",
                      userHash,responseBodyArrayList);
           BeginHtmlRowWithStyle("AffinityUnorderedListFrame",
                      userHash,responseBodyArrayList);
            
           BeginHtmlColumnWithStyle("AffinityUnorderedListFrame",
                      userHash,responseBodyArrayList);

           BeginHtmlUnorderedListWithStyle("AffinityUnorderedList",
                                userHash,responseBodyArrayList);

           for(int i=0; i<whatCommands.Count; i++){

           	  // Each list item is a plain text link to Default.aspx with the command as the query
           	  // string.
           	  menuLinks = "<li><a class=\"AffinityUnorderedList\" href=\"" +
                               sMyIPAddress + "/Default.aspx?" +
	                           (String) whatCommands[i] + "\">" +
                               (String) whatMessages[i] +
                           "</a></li>";

     		  AppendHtmlText("", 
                           SCREENTEXTCOLOR,userHash,
                           menuLinks,false,responseBodyArrayList);
           }

           EndHtmlUnorderedListWithStyle("AffinityUnordered",userHash,responseBodyArrayList);

           // The cell, row and table are closed in reverse of the order they were opened.
           ConcludeHtmlColumnWithStyle(userHash,responseBodyArrayList);
           ConcludeHtmlRowWithStyle(userHash,responseBodyArrayList);
           ConcludeHtmlTableWithStyle(userHash,responseBodyArrayList);
       }
    }
  }

    //***********************************************************************
    public void DisplayManageAffinityMenu(
                        Hashtable userHash,
    			ArrayList responseBodyArrayList){

               // The heading text stays empty unless a cluster is found, and an empty text
               // suppresses the heading below.
               String theAffinityClusterConfigMessage = "";
               // A return of -1 means there is no current cluster, so the title lookup is skipped.
               int clusterID = GetIDofCurrentAffinityCluster(userHash,
                                          responseBodyArrayList);
 
               if(clusterID!=-1){
                  theAffinityClusterConfigMessage = GetAffinityClusterTitle(
                             clusterID.ToString(), userHash, responseBodyArrayList);
               } 

               // Opens the outer bounding table. The closing sequence at the end of this method
               // ends it.
               BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash,
                                          responseBodyArrayList);

               if(theAffinityClusterConfigMessage.Length>0){
                  AppendHtmlHeadingWithStyle (
                             theAffinityClusterConfigMessage,1,
                             "AffinityBoundingTable",userHash,
                             responseBodyArrayList );
               }
               
             	// The dialog table and its inner table are opened here and are closed, innermost
             	// first, by the matching Conclude…RowAndColumn calls after the branch below.
             	BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash,
                                      responseBodyArrayList);

               BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash,
                                      responseBodyArrayList);

               // The "Group Management" heading is plain markup in the first inner cell.
               String theText = "<span class=\"AffinityHeading3\">" +
                                    "Group Management" +
                                    "</span>";
               AppendHtmlText("", SCREENTEXTCOLOR,userHash,
                                  theText,false,responseBodyArrayList);

               // Closing the heading row here keeps the intro text and the menus in rows of their
               // own.
               ConcludeHtmlColumnWithStyle(userHash,responseBodyArrayList);
               ConcludeHtmlRowWithStyle(userHash,responseBodyArrayList);

               //************************************************************
               // What is an affinity? Opening text.
               
               BeginHtmlRowWithStyle("AffinityDialogInnerTable",userHash,responseBodyArrayList);
               BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft",userHash,responseBodyArrayList);


            // UserLevel comes from "Level", separate from the "Type" value used for privilege
            // checks. Here it only decides whether the style editor link is shown.
            int UserLevel = (int) userHash["Level"];

            theText =
                 "Affinities are clusters of collaboration services" +
                 " that include discussion forums, document sharing," +
                 " e-mail, and electronic magazines." +
                 " Authors can create affinities and assign" +
                 " permissions that enable end users to participate" +
                 " as readers, contributors, moderators, or administrators.";

               AppendHtmlText("", SCREENTEXTCOLOR,userHash,
	                          theText,false,responseBodyArrayList);

            // Link into the Affinities section of the style editor. It is embedded in the text
            // only for users at level 3 or below.
            String AffinityManageMessage =
                 "<a class=\"AffinityDialogInnerTable\" href=\"" +
                 sMyIPAddress + "/Default.aspx?EditStyle#Affinities\">affinity</a>";

            // A null, empty or "0" cluster selection all count as "no cluster selected".
            String AffinityClusterSelection = (String)
                 userHash["AffinityCluster"];

            if( (AffinityClusterSelection==null) ||
                AffinityClusterSelection.Equals("")
                || AffinityClusterSelection.Equals("0")){

                // Both branches give the same explanation. The only difference is that levels 3
                // and below get "affinity" as a clickable style editor link.
                if(UserLevel<= 3){
                 theText =
                 "<p>Affinities are contained in clusters" +
                 " created by the sysadmin. The sysadmin can create" +
                 " one or more affinity clusters for use by the instructor, who" +
                 " uses the " + AffinityManageMessage +
                 " settings in the style editor to select a cluster. ";

                theText +=
                 "<p>At the moment, no cluster has been selected in" +
                 " the affinity section of the style editor. Therefore," +
                 " no affinity options are available to you now.";
                }
                else{
                 theText =
                 "<p>Affinities are contained in clusters" +
                 " created by the sysadmin. The sysadmin can create" +
                 " one or more affinity clusters for use by the instructor, who" +
                 " uses the affinity settings in the style editor to select a" +
                 " cluster. ";

                theText +=
                 "<p>At the moment, no cluster has been selected in" +
                 " the affinity section of the style editor. Therefore," +
                 " no affinity options are available to you now.";
                }

                // With no cluster selected, neither menu is rendered. The inner row and cell
                // opened for the intro text are still open when the closing sequence runs.
                AppendHtmlText("", SCREENTEXTCOLOR,userHash,
	                          theText,false,responseBodyArrayList);
            }
            else{

                // A cluster is selected, so the intro leads into the option menus.
                theText =
                 "<p>Printed below are the options you can use to create" +
                 " and modify the affinities";

                // Levels 3 and below are shown the cluster title and the style editor link. Others
                // get the sentence ended with a period.
                if(UserLevel<= 3){
                      theText = theText + 
                 " in the cluster named" +
                 " <span class=\"AffinityColor\">" + theAffinityClusterConfigMessage + "</span>, which" +
                 " is the cluster defined in the " + AffinityManageMessage +
                 " section of your style editor.";
                 }

                 else{
                  theText = theText + ".";
                 }

                 // A trailing non-breaking-space paragraph adds vertical room before the menus.
                 theText = theText +
                 "<p>&nbsp;";

                 AppendHtmlText("", SCREENTEXTCOLOR,userHash,
	                          theText,false,responseBodyArrayList);

                // Ends the intro row so each menu gets its own inner row.
                ConcludeHtmlColumnWithStyle(userHash,responseBodyArrayList);
                ConcludeHtmlRowWithStyle(userHash,responseBodyArrayList);

               BeginHtmlRowWithStyle("AffinityDialogInnerTable",userHash,responseBodyArrayList);
               BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter",userHash,responseBodyArrayList);

               // The management menu is called with bPrintEmptyMessage true, so a user without any
               // management privilege sees an explanation instead of a blank cell.
               DisplayManageAffinityGenericWhatToDoMenu (
                        true,userHash,responseBodyArrayList);

               ConcludeHtmlColumnWithStyle(userHash,responseBodyArrayList);
               ConcludeHtmlRowWithStyle(userHash,responseBodyArrayList);

               BeginHtmlRowWithStyle("AffinityDialogInnerTable",userHash,responseBodyArrayList);
               BeginHtmlColumnWithStyle("AffinityDialogInnerLeft",userHash,responseBodyArrayList);

               // The group's own menu follows as the two-column icon grid. Its row and cell stay
               // open for the closing sequence, just like the intro cell in the other branch.
               DisplayCurrentAffinityGenericWhatToDoMenu (
                        AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN,userHash,
                        responseBodyArrayList);

            }

               // Closing runs innermost first: inner dialog table, dialog table, then the bounding
               // table's current cell and row.
               ConcludeHtmlAffinityDialogInnerTableRowAndColumn(
                           userHash,responseBodyArrayList);
               ConcludeHtmlAffinityDialogTableRowAndColumn(userHash,
                           responseBodyArrayList);
               ConcludeHtmlColumnWithStyle(userHash,responseBodyArrayList);
               ConcludeHtmlRowWithStyle(userHash,responseBodyArrayList);

               // A new bounding row and cell are opened and then ended through
               // ConcludeHtmlAffinityBoundingTableRowAndColumn, which closes the outer table
               // structure.
               BeginHtmlRowWithStyle("AffinityBoundingTable",userHash,responseBodyArrayList);
               BeginHtmlColumnWithStyle("AffinityBoundingTableLeft",userHash,responseBodyArrayList);

               ConcludeHtmlAffinityBoundingTableRowAndColumn(
                                userHash,responseBodyArrayList);   

               // The user type and level options are appended after all the affinity tables have
               // been closed.
               AppendHtmlOptionsForUserTypeAndLevel(true,true,userHash,bCenteringDueToSidebar,
                                responseBodyArrayList);
             
	}

      //***********************************************************************
      public void
      DisplayManageAffinityGenericWhatToDoMenu
            (    bool bPrintEmptyMessage,
                 Hashtable userHash,
                 ArrayList responseBodyArrayList
            ){
    
      int affinityID  = (int) userHash["ID"];
      // Every privilege check in this menu uses this access level.
      int accessLevel = (int) userHash["Type"];

      String whatsUp = "";

      // Parallel command and label lists. This menu has no icons, so two lists are enough.
      ArrayList whatCommands = new ArrayList();
      ArrayList whatMessages = new ArrayList();

      // Each passing check adds one item, up to 22 in total, in a fixed order. Several privileges
      // gate more than one item.
      if(!RefuseAccessBasedOnRole
                 (PRIVILEGE_LIST_AFFINITIES_IN_THIS_CLUSTER,
                            accessLevel,false,userHash,responseBodyArrayList)){
         whatCommands.Add("ListAffinities");
         whatMessages.Add("List the Groups");
      }

      // Create, delete and reconfigure each have their own privilege in the cluster.
      if(!RefuseAccessBasedOnRole
                 (PRIVILEGE_CREATE_AFFINITIES_IN_THIS_CLUSTER,
                          accessLevel,false,userHash,responseBodyArrayList)){
         whatCommands.Add("CreateAffinity");
         whatMessages.Add("Create a Group");
      }
      
      if(!RefuseAccessBasedOnRole
                 (PRIVILEGE_DELETE_AFFINITIES_IN_THIS_CLUSTER,
                          accessLevel,false,userHash,responseBodyArrayList)){
         whatCommands.Add("DeleteAffinity");
         whatMessages.Add("Delete a Group");
      }
      
      if(!RefuseAccessBasedOnRole
                 (PRIVILEGE_RECONFIGURE_AFFINITIES_IN_THIS_CLUSTER,
                          accessLevel,false,userHash,responseBodyArrayList)){
         whatCommands.Add("ReconfigureAffinity");
         whatMessages.Add("Reconfigure a Group");
      }

      // PRIVILEGE_EDIT_AFFINITY_PAGE_HEADERS gates three items: this group welcome, the discussion
      // welcome and the community welcome.
      if(!RefuseAccessBasedOnRole
                 (PRIVILEGE_EDIT_AFFINITY_PAGE_HEADERS,
                 accessLevel,false,userHash,responseBodyArrayList)){
           whatCommands.Add("EditAffinityWelcome");
           whatMessages.Add("Edit a Group's Welcome");
      }

      if(!RefuseAccessBasedOnRole
                 (PRIVILEGE_SUBSCRIBE_USERS_TO_AFFINITY_AND_ASSIGN_ROLES,
                          accessLevel,false,userHash,responseBodyArrayList)){
        whatCommands.Add("AssignAffinityRoles");
        whatMessages.Add("Assign/Unassign a Person a Role");
      }

      // Creating a discussion and renaming one both depend on
      // PRIVILEGE_CREATE_DISCUSSION_IN_AFFINITY. Deleting one has its own privilege.
      if(!RefuseAccessBasedOnRole (PRIVILEGE_CREATE_DISCUSSION_IN_AFFINITY, 
                          accessLevel, false,userHash,responseBodyArrayList)){
               whatCommands.Add("CreateAffinityDiscussion");
               whatMessages.Add("Create a Discussion");
      }

      if(!RefuseAccessBasedOnRole
                 (PRIVILEGE_DELETE_DISCUSSION_FROM_AFFINITY,
                          accessLevel,false,userHash,responseBodyArrayList)){
               whatCommands.Add("DeleteAffinityDiscussion");
               whatMessages.Add("Delete a Discussion");
      }

      // Rename reuses the create privilege, so anyone who can create a discussion can also rename
      // one.
      if(!RefuseAccessBasedOnRole
                 (PRIVILEGE_CREATE_DISCUSSION_IN_AFFINITY,
                          accessLevel,false,userHash,responseBodyArrayList)){
               whatCommands.Add("RenameAffinityDiscussion");
               whatMessages.Add("Rename a Discussion");
      }

      if(!RefuseAccessBasedOnRole
                 (PRIVILEGE_EDIT_AFFINITY_PAGE_HEADERS,
                 accessLevel,false,userHash,responseBodyArrayList)){
           whatCommands.Add("EditDiscussionWelcome");
           whatMessages.Add("Edit a Discussion's Welcome");
      }

      // Libraries follow the same pattern: create and rename share the create privilege, and
      // delete is separate.
      if(!RefuseAccessBasedOnRole
                 (PRIVILEGE_CREATE_LIBRARY_IN_AFFINITY,
                          accessLevel,false,userHash,responseBodyArrayList)){
               whatCommands.Add("CreateAffinityLibrary");
               whatMessages.Add("Create a Library");
      }

      if(!RefuseAccessBasedOnRole
                 (PRIVILEGE_DELETE_LIBRARY_IN_AFFINITY,
                          accessLevel,false,userHash,responseBodyArrayList)){
               whatCommands.Add("DeleteAffinityLibrary");
               whatMessages.Add("Delete a Library");
      }

      // Rename a library is gated by the library create privilege.
      if(!RefuseAccessBasedOnRole
                 (PRIVILEGE_CREATE_LIBRARY_IN_AFFINITY,
                  accessLevel,false,userHash,responseBodyArrayList)){
               whatCommands.Add("RenameAffinityLibrary");
               whatMessages.Add("Rename a Library");
      }

      // Ezines follow the same pattern: create and rename share the create privilege, and delete
      // is separate.
      if(!RefuseAccessBasedOnRole
                 (PRIVILEGE_CREATE_EZINE_IN_AFFINITY,
                          accessLevel,false,userHash,responseBodyArrayList)){
               whatCommands.Add("CreateAffinityEzine");
               whatMessages.Add("Create an Ezine");
      }

      if(!RefuseAccessBasedOnRole
                 (PRIVILEGE_DELETE_EZINE_IN_AFFINITY,
                          accessLevel,false,userHash,responseBodyArrayList)){
               whatCommands.Add("DeleteAffinityEzine");
               whatMessages.Add("Delete an Ezine");
      }

      // Rename an ezine is gated by the ezine create privilege.
      if(!RefuseAccessBasedOnRole(PRIVILEGE_CREATE_EZINE_IN_AFFINITY,
                          accessLevel,false,userHash,responseBodyArrayList)){
               whatCommands.Add("RenameAffinityEzine");
               whatMessages.Add("Rename an Ezine");
      }

      // Community create, delete and rename, the enter-communities welcome and usage reports are
      // all gated by PRIVILEGE_RECONFIGURE_AFFINITIES_IN_THIS_CLUSTER. A user with that privilege
      // gets all five.
      if(!RefuseAccessBasedOnRole(PRIVILEGE_RECONFIGURE_AFFINITIES_IN_THIS_CLUSTER,
                          accessLevel,false,userHash,responseBodyArrayList)){
               whatCommands.Add("CreateAffinityCommunity");
               whatMessages.Add("Create a Community");
      }

      if(!RefuseAccessBasedOnRole(PRIVILEGE_RECONFIGURE_AFFINITIES_IN_THIS_CLUSTER,
                          accessLevel,false,userHash,responseBodyArrayList)){
               whatCommands.Add("DeleteAffinityCommunity");
               whatMessages.Add("Delete a Community");
      }

      if(!RefuseAccessBasedOnRole(PRIVILEGE_RECONFIGURE_AFFINITIES_IN_THIS_CLUSTER,
                          accessLevel,false,userHash,responseBodyArrayList)){
               whatCommands.Add("RenameAffinityCommunity");
               whatMessages.Add("Rename a Community");
      }

      // The community welcome uses the page-header privilege, not the reconfigure privilege.
      if(!RefuseAccessBasedOnRole
                 (PRIVILEGE_EDIT_AFFINITY_PAGE_HEADERS,
                  accessLevel,false,userHash,responseBodyArrayList)){
               whatCommands.Add("EditAffinityCommunityWelcome");
               whatMessages.Add("Edit a Community's Welcome");
      }

      if(!RefuseAccessBasedOnRole(PRIVILEGE_RECONFIGURE_AFFINITIES_IN_THIS_CLUSTER,
                          accessLevel,false,userHash,responseBodyArrayList)){
               whatCommands.Add("EditEnterCommunitiesWelcome");
               whatMessages.Add("Edit the Enter Communities Welcome");
      }

      // Usage reports are also gated by the reconfigure privilege.
      if(!RefuseAccessBasedOnRole(PRIVILEGE_RECONFIGURE_AFFINITIES_IN_THIS_CLUSTER,
                          accessLevel,false,userHash,responseBodyArrayList)){
               whatCommands.Add("ViewUsageReportsOnThisChannel");
               whatMessages.Add("View Usage Reports");
      }

      // With no items, the method returns without writing a table. The explanatory message appears
      // only when the caller asks for it.
      if(whatCommands.Count==0){

         if(bPrintEmptyMessage){
            whatsUp =
              "You do not have any management privileges in this group. " +
              "If you think you should, please contact your system administrator.";

            AppendHtmlText("", SCREENTEXTCOLOR,userHash,
					      whatsUp,
                          false,responseBodyArrayList);
         }
         return;
      }

      else{

             // A transparent spacer is written before the table, so it appears only when there is
             // something to list.
             AppendHtmlTransparentSpacer(7,userHash,responseBodyArrayList);

             // The flag starts false, so rows 1, 3, 5… use AffinityListerTableCenter and rows 2,
             // 4, 6… use the striped style.
             bool useCenterStriping=false;
             BeginHtmlTableWithStyle("AffinityListerTable",
                          userHash,responseBodyArrayList);
        // Each command gets a row with a single centered cell.
        for(int i=0; i<whatCommands.Count; i++){

             BeginHtmlRowWithStyle("AffinityListerTable",
                          userHash,responseBodyArrayList);

			if(useCenterStriping){
				 BeginHtmlColumnWithStyle("AffinityListerTableCenterStriped",
                                     userHash,responseBodyArrayList);

				 useCenterStriping=false;
			}

			else{
                 BeginHtmlColumnWithStyle("AffinityListerTableCenter",
                                     userHash,responseBodyArrayList);
				 useCenterStriping=true;
			}

              String whichCommand = (String) whatCommands[i];
              String whichMessage = (String) whatMessages[i];

              // Every item links to Default.aspx with the command as the whole query string.
              whatsUp = "<a class=\"AffinityListerTable\" href=\"" +
                               sMyIPAddress + "/Default.aspx?" +
                               whichCommand + "\">" +
                               whichMessage +
                  "</a>";

              AppendHtmlText("", SCREENTEXTCOLOR,userHash,
                             whatsUp,false,responseBodyArrayList);

              ConcludeHtmlColumnWithStyle(userHash,responseBodyArrayList);

              ConcludeHtmlRowWithStyle(userHash,responseBodyArrayList);
        }

           // The table is closed after the loop. Each row and cell was already closed inside it.
           ConcludeHtmlTableWithStyle(userHash,responseBodyArrayList);
      }
  }
  //***********************************************************************
  public void
  DisplayCurrentDiscussionGenericWhatToDoMenu(
            Hashtable userHash,
            ArrayList responseBodyArrayList
            ){
    
      // Only the presence of the "SerfControl" key matters here; its value is never read. When
      // present, links post back instead of navigating to Default.aspx.
      bool isEnter = false;
      if(userHash.ContainsKey("SerfControl")){
         isEnter=true;
      }

      int affinityID  = (int) userHash["ID"];
      // Every discussion privilege check uses the access level from "Type".
      int accessLevel = (int) userHash["Type"];
      String whatsUp = "";

      ArrayList whatCommands = new ArrayList();
      ArrayList whatMessages = new ArrayList();

      // Up to five items, in this order: list, start topic, sort by date, sort by author, search.
      if(!RefuseAccessBasedOnRole
                 (PRIVILEGE_LIST_TOPICS_IN_AFFINITY_DISCUSSION,
                 accessLevel,false,userHash,responseBodyArrayList)){
         whatCommands.Add("ListDiscussionTopics");
         whatMessages.Add("List the Topics");
      }

      if(!RefuseAccessBasedOnRole
                 (PRIVILEGE_BEGIN_TOPIC_IN_AFFINITY_DISCUSSION,
                          accessLevel,false,
                          userHash,responseBodyArrayList)){
         whatCommands.Add("StartDiscussionThread");
         whatMessages.Add("Start a New Topic");
      }

      if(!RefuseAccessBasedOnRole
                 (PRIVILEGE_SORT_MESSAGES_BY_DATE_IN_AFFINITY_DISCUSSION,
                          accessLevel,false,
                          userHash,responseBodyArrayList)){
         whatCommands.Add("SortDiscussionByDate");
         whatMessages.Add("Sort the Messages by Date");
      }

      if(!RefuseAccessBasedOnRole
                 (PRIVILEGE_SORT_MESSAGES_BY_AUTHOR_IN_AFFINITY_DISCUSSION,
                          accessLevel,false,
                          userHash,responseBodyArrayList)){
         whatCommands.Add("SortDiscussionByAuthor");
         whatMessages.Add("Sort the Messages by Author");
      }

      if(!RefuseAccessBasedOnRole
                 (PRIVILEGE_SEARCH_AFFINITY_DISCUSSIONS,
                          accessLevel,false,
                          userHash,responseBodyArrayList)){
         whatCommands.Add("SearchDiscussion");
         whatMessages.Add("Search the Discussion");
      }

      // With no granted items, nothing is written at all. Unlike the management menu, there is no
      // fallback message.
      if(whatCommands.Count>0){

        // Literal center tags are written around the table, as separate text outside the styled
        // table helpers.
        AppendHtmlText("", SCREENTEXTCOLOR,userHash,
                          "<center>",false,responseBodyArrayList);

             // The same alternating stripe as the management menu: the first row is unstriped.
             bool useCenterStriping=false;
             BeginHtmlTableWithStyle("AffinityListerTable",
                          userHash,responseBodyArrayList);
		for(int i=0; i<whatCommands.Count; i++){
             
		    BeginHtmlRowWithStyle("AffinityListerTable",
                    userHash,responseBodyArrayList);

			if(useCenterStriping){
				 BeginHtmlColumnWithStyle("AffinityListerTableCenterStriped",
                                     userHash,responseBodyArrayList);
				 useCenterStriping=false;
			}

			else{
                 BeginHtmlColumnWithStyle("AffinityListerTableCenter",
                                     userHash,responseBodyArrayList);
				 useCenterStriping=true;
			}

            String whichCommand = (String) whatCommands[i];
            String whichMessage = (String) whatMessages[i];

            // In postback mode the link calls ASP.NET's __doPostBack with UniqueID as the event
            // target and the command as the argument. For example, UniqueID "x1" and
            // "SearchDiscussion" give href="javascript:__doPostBack('x1','SearchDiscussion')" with
            // name="x1".
            if(isEnter){
               // UniqueID is read from userHash only in postback mode, so it has to be present
               // whenever "SerfControl" is.
               String theUniqueID = (String) userHash["UniqueID"];
               whatsUp = "<a class=\"AffinityListerTable\" href=\"javascript:" +
                            "__doPostBack('" + theUniqueID + "','" + whichCommand + "')\" name=\"" + theUniqueID + "\">" + whichMessage + "</a>";
                }
                else{
                // Without "SerfControl", links navigate to Default.aspx exactly as the other menus
                // do.
                whatsUp = "<a class=\"AffinityListerTable\" href=\"" +
                               sMyIPAddress + "/Default.aspx?" +
                               whichCommand + "\">" +
                               whichMessage +
                  "</a>";
                }

                // This call passes true as its last argument, where every other AppendHtmlText
                // call in these menus passes false.
                AppendHtmlText("", SCREENTEXTCOLOR,userHash,
                             whatsUp,true,responseBodyArrayList);

                ConcludeHtmlColumnWithStyle(userHash,responseBodyArrayList);
          
                ConcludeHtmlRowWithStyle(userHash,responseBodyArrayList);
         }

          ConcludeHtmlTableWithStyle(userHash,responseBodyArrayList);

        // Closes the center wrapper opened before the table.
        AppendHtmlText("", SCREENTEXTCOLOR,userHash,
                          "</center>",false,responseBodyArrayList);
      }

 }
}

}

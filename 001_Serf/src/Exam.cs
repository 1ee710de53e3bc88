/*
 * Loads module, section and progress settings from the Modules, Pools, ModuleIndex and
 * ModuleStatus tables and copies them into the per-user userHash under fixed key names. The two
 * fillHashWithModule… methods first look in the shared c.moduleHashHash table under keys such as
 * "Module5" or "Module5Section2", rebuild the entry from the database on a miss, and then copy
 * every cached value into userHash. fillHashWithModuleSectionParameters also sorts the section's
 * pool items by category into paired ID and weight lists, then uses each weight as a code that
 * suppresses or repositions a default page part before registering the item.
 * fillHashWithModuleStatusValues reads the user's saved position in the course, or writes -1 into
 * every status key when there is none. getNumberOfSectionsInModule and GetModuleType are small
 * lookups used while building the cached entries.
 */
using System;
using System.Data.SqlClient;
using System.Collections;
using System.Diagnostics;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Serf
{
	public partial class Exam : Utility
	{
		public Exam()
		{
		}

		/****************************************************************************
		 * 
		 * Method: fillHashWithModuleParameters
		 * 
		 * Sets user hash with information and returns 
		 * true is success or false is fails.
		 ***************************************************************************/
		public bool fillHashWithModuleParameters(int iModuleID, 
			Hashtable userHash)
		{

		// Turn moduleID into string in order to pass it into hash key name.
			string sModuleID = "Module" + iModuleID;

		// cache work
			Hashtable moduleHash = (Hashtable)c.moduleHashHash[sModuleID];

			// A cached table that exists but holds no keys counts as a miss as well, so it is
			// refilled from the database instead of being copied out empty.
			if ((moduleHash == null) || (moduleHash.Count == 0))
			{
				// An empty cached table is reused and filled in place; only a missing one gets a
				// new Hashtable. Either way, the object is stored again under the same key at the
				// end of this branch.
				if (moduleHash== null)
				{
					moduleHash = new Hashtable();
				}

				//--------------------------------
				// Count the module's sections,
				// so lumpsize alg will work
				//--------------------------------

				// Cast integer into strong (cast not allowed here)
				string sModID = "" + iModuleID;

				// Counts only the rows with Section above 1. For a module with sections 1, 2 and 3
				// this gives 2, which is stored as ModuleNumberOfSections.
				int iSectionCount =
				  getNumberOfSectionsInModule(sModID, userHash);
			
				// Add throws ArgumentException on a key that is already present. Each key is
				// therefore added once, into a table that is either new or known to be empty.
				moduleHash.Add("ModuleNumberOfSections", iSectionCount);

				//-----------------------------------
				// Fill hash with values from DB
				//-----------------------------------

				int iInt = 0;
				string strTemp = "";

				// Module-wide settings are taken from the row for section 1 only. Later sections
				// of the same module are read by fillHashWithModuleSectionParameters.
				string sqlCmdSb = "Select * from Modules " +
						"where ModuleID = " + iModuleID +
						" and Section = 1";
				// Every query in this file is built by concatenating integers into the SQL text
				// and sent through SubmitSqlExecuteReader, which returns an open SqlDataReader.
				SqlDataReader dr =
					SubmitSqlExecuteReader(sqlCmdSb, true, userHash);


				//------------------------------------------
				// Return if no record meaning that no such
				// module exists.   Or no problem if DB
				// failed.
				//------------------------------------------

				if (! dr.Read())
				{
					// A missing row ends the method before anything is cached or copied, so
					// userHash keeps whatever module keys it had and the next call queries the
					// database again.
					if (dr != null)
					{
						dr.Close();
					}
					// false means the module's section 1 row was not found.
					return false;
				}

				//--------------
				// SectionWeight
				//--------------

				iInt = (int)dr["Weight"];
				// The (int) cast unboxes the column value, so it only succeeds when the column
				// holds a non-null int; DBNull makes it throw InvalidCastException.
				moduleHash.Add("ModuleWeight", iInt);

				//--------------
				// SectionTitle
				//--------------

				strTemp = (string)dr["Title"];
				// A (string) cast yields null only for a real null, not for DBNull, so this branch
				// turns a null into "" and trims anything else.
				if (strTemp != null)
				{
					strTemp = strTemp.Trim();
				}
				else
				{
					strTemp = "";
				}
				// The title is stored trimmed, so callers never see padding from a fixed-width
				// column.
				moduleHash.Add("ModuleTitle", strTemp);
	
				//--------------
				// Criterion for achieving module status
				//--------------

				iInt = (int)dr["Criterion"];
				// Criterion, Retries, Format, Triggering, Mode, DelayDays and AheadDays all follow
				// the same pattern: an int column unboxed and stored under a "Module" prefixed
				// key.
				moduleHash.Add("ModuleCriterion", iInt);

				//--------------
				// Module retries
				//--------------

				iInt = (int)dr["Retries"];
				moduleHash.Add("ModuleRetries", iInt);

				//--------------
				// Module format
				//--------------

				iInt = (int)dr["Format"];
				moduleHash.Add("ModuleFormat", iInt);

				//--------------
				// Module triggering
				//--------------

				iInt = (int)dr["Triggering"];
				moduleHash.Add("ModuleTriggering", iInt);

				//--------------
				// Module mode
				//--------------

				iInt = (int)dr["Mode"];
				moduleHash.Add("ModuleMode", iInt);

				//--------------
				// Module delay days
				//--------------

				iInt = (int)dr["DelayDays"];
				moduleHash.Add("ModuleDelayDays", iInt);

				//--------------
				// Module ahead days
				//--------------

				iInt = (int)dr["AheadDays"];
				moduleHash.Add("ModuleAheadDays", iInt);

				//--------------
				// Reviewing
				//--------------

				iInt = (short)dr["Reviewing"];
				// Reviewing is unboxed as short, so the column must hold a smallint. Widening it
				// into iInt makes the cache hold an int, which is what the (int) cast at 280
				// expects.
				moduleHash.Add("ModuleReviewing", iInt);

				// The first reader is closed before dr is reassigned to the section-count query.
				dr.Close();

	// moduleID
				moduleHash.Add("ModuleID", iModuleID);
			
				//-----------------------------------
				// Determine the count of sections
				// in this module
				//-----------------------------------	

				int iCount = -1;
		
				// This query selects every row of the module, including section 1, unlike the
				// Section > 1 filter in getNumberOfSectionsInModule.
				sqlCmdSb = "Select Section from Modules " +
						"where ModuleID = " + iModuleID;

				dr = SubmitSqlExecuteReader(sqlCmdSb, true, userHash);
				if (dr == null)
				{
					// On this early return the partly built moduleHash is never placed in the
					// cache, so the next call starts the miss path again.
					return false;
				}
				while (dr.Read())
				{
					// iCount starts at -1, so the stored value is the row count minus one. Rows
					// for sections 1, 2, 3 and 4 give 3, matching what getNumberOfSectionsInModule
					// returns when each section has one row.
					iCount++;
				}
				dr.Close();

				// ModuleSectionCount and ModuleNumberOfSections come from different queries and
				// are kept under separate keys.
				moduleHash.Add("ModuleSectionCount", iCount);


			// cache work
				c.moduleHashHash.Remove(sModuleID);
				// Removing first lets the entry be replaced without Add throwing; Remove on a
				// missing key does nothing.
				c.moduleHashHash.Add(sModuleID, moduleHash);
			} // if cache miss occurred

			//---------------------------------
			// Set user hash with constants
			//---------------------------------

			//--------
			// Weight
			//--------

			userHash.Remove("ModuleWeight");
			// Each userHash key is removed before it is added so repeated calls overwrite earlier
			// values instead of throwing. Every cast below unboxes a value stored on the miss
			// path, so the types here must match what was added there.
			userHash.Add("ModuleWeight",
				 (int)moduleHash["ModuleWeight"]);

			//--------
			// Title
			//--------

			userHash.Remove("ModuleTitle");
			userHash.Add("ModuleTitle",
				 (string)moduleHash["ModuleTitle"]);

			//--------
			// Criterion
			//--------

			userHash.Remove("ModuleCriterion");
			userHash.Add("ModuleCriterion",
				 (int)moduleHash["ModuleCriterion"]);

			//--------
			// Retries
			//--------

			userHash.Remove("ModuleRetries");
			userHash.Add("ModuleRetries",
				 (int)moduleHash["ModuleRetries"]);

			//--------
			// Format
			//--------

			userHash.Remove("ModuleFormat");
			userHash.Add("ModuleFormat",
				 (int)moduleHash["ModuleFormat"]);

			//--------
			// Triggering
			//--------

			userHash.Remove("ModuleTriggering");
			userHash.Add("ModuleTriggering",
				 (int)moduleHash["ModuleTriggering"]);

			//--------
			// Mode
			//--------

			userHash.Remove("ModuleMode");
			userHash.Add("ModuleMode",
				 (int)moduleHash["ModuleMode"]);

			//--------
			// DelayDays
			//--------

			userHash.Remove("ModuleDelayDays");
			userHash.Add("ModuleDelayDays",
				 (int)moduleHash["ModuleDelayDays"]);

			//--------
			// AheadDays
			//--------

			userHash.Remove("ModuleAheadDays");
			userHash.Add("ModuleAheadDays",
				 (int)moduleHash["ModuleAheadDays"]);

			//--------
			// Reviewing
			//--------

			userHash.Remove("ModuleReviewing");
			userHash.Add("ModuleReviewing",
				 (int)moduleHash["ModuleReviewing"]);

			//--------
			// ModuleID
			//--------

			userHash.Remove("ModuleID");
			userHash.Add("ModuleID",
				 (int)moduleHash["ModuleID"]);

			//----------------------
			// Section Count
			//----------------------

			userHash.Remove("ModuleSectionCount");
			userHash.Add("ModuleSectionCount",
				 (int)moduleHash["ModuleSectionCount"]);

			//------------------------
			// Number of sections
			//------------------------

			userHash.Remove("ModuleNumberOfSections");
			userHash.Add("ModuleNumberOfSections",
				 (int)moduleHash["ModuleNumberOfSections"]);

			// true is returned both on a cache hit and after a successful rebuild.
			return true;

		} // End of fillHashWithModuleParameters


		/*****************************************************
		 * 
		 *
		 * Method: fillHashWithModuleSectionParameters
		 * 
		 *
		 ****************************************************/
		public bool fillHashWithModuleSectionParameters(int iModuleID,
			int iSection,
			Hashtable userHash,
			System.Collections.ArrayList responseBodyArrayList)
		{

			// One Item instance serves every matching pool item in the loop below.
			var itm = new Item();


		// Turn moduleID & section into string in order to pass it into hash key name.
			string sModuleSection = "Module" + iModuleID +
						"Section" + iSection;

		// cache work
			Hashtable moduleHash = (Hashtable)c.moduleHashHash[sModuleSection];

			// The twelve lists are declared outside the miss branch because they are either built
			// from the database or read back from the cached table at 991, and both paths end in
			// the same placement loops.
			ArrayList controlPanelItemIdArrayList, controlPanelWeightArrayList,
				menuBarItemIdArrayList, menuBarWeightArrayList,
				trailerItemIdArrayList, trailerWeightArrayList,
				leftSidebarItemIdArrayList, leftSidebarWeightArrayList,
				rightSidebarItemIdArrayList, rightSidebarWeightArrayList,
				bannerItemIdArrayList, bannerWeightArrayList;

			// Section entries share c.moduleHashHash with module entries; the extra "Section" part
			// of the key keeps "Module5Section2" apart from "Module5".
			if ((moduleHash == null) || (moduleHash.Count == 0))
			{
				// As in fillHashWithModuleParameters, an empty cached table is refilled in place
				// rather than replaced.
				if (moduleHash== null)
				{
					moduleHash = new Hashtable();
				}

				//---------------------------------
				// Put module type in hash
				// would have been nice in
				// fillHashWithModuleParameters, but
				// we don't know the input parameter for that yet.
				//---------------------------------

				// Cast integer into strong (cast not allowed here)
				string sModID = "" + iModuleID;
				// GetModuleType returns -1 when the ModuleIndex row is missing, and that -1 is
				// cached like any other value.
				int iTypeOfModule = GetModuleType(sModID, userHash);
				moduleHash.Add("ModuleType",
					 iTypeOfModule);

				//-----------------------------------
				// Fill hash with values from DB
				//-----------------------------------

				int iInt = 0;
				int iLength = 0;
				string strTemp = "";

				// Reads the row for exactly the requested section, including section 1, which also
				// carries the module-wide settings read earlier.
				string sqlCmdSb = "Select * from Modules " +
					"where ModuleID = " + iModuleID +
					" and Section = " + iSection;

				SqlDataReader dr =
					SubmitSqlExecuteReader(sqlCmdSb, true, userHash);


				//------------------------------------------
				// Return if no record meaning that no such
				// module exists.   Or no problem if DB
				// failed.
				//------------------------------------------

				if (! dr.Read())
				{
					// No section row means false, with no cache entry made and userHash unchanged.
					if (dr != null)
					{
						dr.Close();
					}
					// The caller cannot tell a missing section from a missing module; both return
					// false.
					return false;
				}

				//--------------
				// Weight
				//--------------

				iInt = (int)dr["Weight"];
				// Section keys carry a "Section" prefix so they sit alongside the "Module" keys in
				// the same userHash without clashing.
				moduleHash.Add("SectionWeight", iInt);

				//--------------
				// Title
				//--------------

				strTemp = dr["Title"] as string;
				// as string yields null for DBNull as well as for a null value, so a NULL title is
				// stored as "" rather than throwing.
				if (strTemp != null)
				{
					strTemp = strTemp.Trim();
				}
				else
				{
					strTemp = "";
				}
				moduleHash.Add("SectionTitle", strTemp);

				//--------------
				// Foreward
				//--------------

				strTemp = dr["Foreward"] as string;
				if (strTemp != null)
				{
					strTemp = strTemp.Trim();
				}
				else
				{
					strTemp = "";
				}
				// Foreward, Afterward, FailedLink and PassedLink are all text columns normalised
				// the same way: trimmed when present, "" when NULL.
				moduleHash.Add("SectionForeward", strTemp);

				//--------------
				// Afterward
				//--------------

				strTemp = dr["Afterward"] as string;
				if (strTemp != null)
				{
					strTemp = strTemp.Trim();
				}
				else
				{
					strTemp = "";
				}
				moduleHash.Add("SectionAfterward", strTemp);

				//--------------
				// Pool ID
				//--------------

				iInt = (int)dr["PoolID"];
				// The pool ID is also needed below to query the Pools table for this section's
				// items.
				moduleHash.Add("SectionPoolID", iInt);

				//--------------
				// Generation (domain generation number)
				//--------------

				iInt = (int)dr["Generation"];
				moduleHash.Add("SectionGeneration", iInt);

				//--------------
				// Length
				//--------------

				iInt = (int)dr["Length"];
				// Length is held back instead of being cached right away, because a value of 0 is
				// resolved against the pool size once that is known.
				iLength = iInt;

				//--------------
				// Competency
				//--------------

				iInt = (int)dr["Competency"];
				moduleHash.Add("SectionCompetency", iInt);

				//--------------
				// Criterion
				//--------------

				iInt = (int)dr["Criterion"];
				moduleHash.Add("SectionCriterion", iInt);

				//--------------
				// Origin
				//--------------

				iInt = (int)dr["Origin"];
				moduleHash.Add("SectionOrigin", iInt);

				//--------------
				// Scoring
				//--------------

				iInt = (int)dr["Scoring"];
				moduleHash.Add("SectionScoring", iInt);

				//--------------
				// FeedbackMode
				//--------------

				iInt = (int)dr["FeedbackMode"];
				moduleHash.Add("SectionFeedbackMode", iInt);

				//--------------
				// TimeLimit
				//--------------

				iInt = (int)dr["TimeLimit"];
				moduleHash.Add("SectionTimeLimit", iInt);

				//----------------------------
				// Failed link
				//--------------

				strTemp = dr["FailedLink"] as string;
				if (strTemp != null)
				{
					strTemp = strTemp.Trim();
				}
				else
				{
					strTemp = "";
				}
				moduleHash.Add("SectionFailedLink", strTemp);

				//--------------
				// Passed link
				//--------------

				strTemp = dr["PassedLink"] as string;
				if (strTemp != null)
				{
					strTemp = strTemp.Trim();
				}
				else
				{
					strTemp = "";
				}
				moduleHash.Add("SectionPassedLink", strTemp);

				//--------------
				// Skipping
				//--------------

				iInt = (short)dr["Skipping"];
				// Skipping and Changing are smallint columns, unboxed as short and widened to int
				// like Reviewing in the module method.
				moduleHash.Add("SectionSkipping", iInt);

				//--------------
				// Changing
				//--------------

				iInt = (short)dr["Changing"];
				moduleHash.Add("SectionChanging", iInt);

				// The section row reader is closed before dr is reused for the pool query.
				dr.Close();

				//---------------------------------
				// Get item count of the pool
				//---------------------------------

				int iPoolID =
				  (int)moduleHash["SectionPoolID"];
				
				//---------------------------------
				// Get items and weights from pool
				//---------------------------------

				ArrayList itemArrayList =
					new ArrayList();
				ArrayList weightArrayList =
					new ArrayList();

				int iPoolSize = 0;

				// Each Pools row gives one item ID and its weight. Both are appended in reader
				// order, so itemArrayList and weightArrayList stay parallel by index.
				sqlCmdSb = "Select ItemID, Weight from Pools " +
					"where PoolID = " + iPoolID;

				dr = SubmitSqlExecuteReader(sqlCmdSb, true, userHash);
				// An empty pool leaves iPoolSize at 0 and both lists empty.
				if (! dr.Read())
				{
					iPoolSize = 0;
					if (dr != null)
					{
						dr.Close();
					}
				}
				else
				{
					bool bWhileControl = true;

					// The first row was already consumed by the Read in the if test, so the loop
					// handles the current row before calling Read again. Reading first would skip
					// the first pool item.
					while (bWhileControl)
					{
							//-----------------
							// ItemID
							//------------------

						iInt = (int)dr["ItemID"];
						itemArrayList.Add(iInt);

							//------------------
							// Weight
							//------------------

						iInt = (int)dr["Weight"];
						weightArrayList.Add(iInt);

						iPoolSize++;


						// Read returns false after the last row, which ends the loop.
						bWhileControl = dr.Read();
					} // while(bWhileControl)

					dr.Close();
				} // else

			//--------------
			// PoolSize
			//--------------

				moduleHash.Add("PoolSize", iPoolSize);

			//--------------
			// Length (number of items in the section)
			//--------------

				if (iLength == 0)
				{
					// A Length of 0 means the whole pool: a pool of 12 items with Length 0 gives
					// SectionLength 12, while Length 5 gives 5 regardless of pool size.
					moduleHash.Add("SectionLength", iPoolSize);
				}
				else
				{
					moduleHash.Add("SectionLength", iLength);
				}

				// Fresh lists are made on every miss, and these same objects are then stored in
				// the cache.
				controlPanelItemIdArrayList =
					new ArrayList();
				controlPanelWeightArrayList =
					new ArrayList();
				menuBarItemIdArrayList =
					new ArrayList();
				menuBarWeightArrayList =
					new ArrayList();
				trailerItemIdArrayList =
					new ArrayList();
				trailerWeightArrayList =
					new ArrayList();

				leftSidebarItemIdArrayList =
					new ArrayList();
				leftSidebarWeightArrayList =
					new ArrayList();
				rightSidebarItemIdArrayList =
					new ArrayList();
				rightSidebarWeightArrayList =
					new ArrayList();
				bannerItemIdArrayList =
					new ArrayList();
				bannerWeightArrayList =
					new ArrayList();

				// This counts the pool items whose category passes the filter below.
				int iItemsNonPresentingInSection = 0;

				if (itemArrayList.Count > 0)
				{

			//---------------------------------------
			// Iterate through the items
			//---------------------------------------
					for(int i = 0; i < itemArrayList.Count; i++)
					{
						//---------------------------------------
						// Get itemID in the $i position
						//---------------------------------------

						int iItemID = (int)itemArrayList[i];
						// Weight comes from the same index as the ID, which holds because both
						// lists were filled row by row together.
						int iItemWeight = (int)weightArrayList[i];

						//---------------------------------------
						// Get items info from DB
						//---------------------------------------

						int iItemCategory =
						  GetItemCategory(iItemID.ToString(), userHash);


				//===================================
				// Only proceed if item is an MPI panel or
				// a C panel
				//===================================

						if ((iItemCategory == 24) ||
							(iItemCategory == 25) ||
							(iItemCategory == 26) ||
							(iItemCategory == 27) ||
							(iItemCategory == c.ITEM_LEFT_SIDEBAR) ||
							(iItemCategory == c.ITEM_RIGHT_SIDEBAR) ||
							(iItemCategory == 30))
						{
							// Each item in the listed categories is counted and has its entries
							// collected. Category 30 passes the filter but matches none of the
							// branches at 739, so it is counted without being placed in any list.
							iItemsNonPresentingInSection++;

							//----------------------
							// Lists for each itemType
							//----------------------

							ArrayList
							   alScriptLines_array = new ArrayList(),
							   alVarNameName_array = new ArrayList(),
							   alVarNameValue_array = new ArrayList(),
							   alCorrectAnswer_array = new ArrayList(),
							   score_results = new ArrayList(),
							   score_total_wt = new ArrayList();

							//---------------------------------------
							// If no item in presentation agent.
							//---------------------------------------

							if (iItemID.ToString().Length == 0)
							   {
							   var itNull = "ItemID is null in fillHashWithModuleSectionParameters().";

							WriteMessageToEventLog("Serf",
							   "Application",  
							   itNull,
							   EventLogEntryType.Error,
							   c.EVENT_LOG_null_itemID);

							} // If no item in presentation agent.

							//---------------------------------------
							// Get scriptlines, etc.
							//---------------------------------------

							itm.collectItemEntriesIntoArrayLists(
							        iItemID.ToString(),
									alScriptLines_array,
									alVarNameName_array,
									alVarNameValue_array,
									alCorrectAnswer_array,
									score_results,
									score_total_wt, userHash, responseBodyArrayList);

							// Items go into paired ID and weight lists by category: 24 to control
							// panel, 25 to menu bar, 26 to banner, 27 to trailer, and the two
							// sidebar constants to their sides. Adding to both lists at once keeps
							// each pair aligned by index.
							if(iItemCategory == 24)
							   {
							        controlPanelItemIdArrayList.Add(iItemID);
							        controlPanelWeightArrayList.Add(iItemWeight);
							   }
							else if(iItemCategory == 25)
							   {
							        menuBarItemIdArrayList.Add(iItemID);
							        menuBarWeightArrayList.Add(iItemWeight);
							   }
							else if(iItemCategory == 26)
							   {
								   bannerItemIdArrayList.Add(iItemID);
								   bannerWeightArrayList.Add(iItemWeight);
							   }
							else if(iItemCategory == 27)
							   {
							        trailerItemIdArrayList.Add(iItemID);
							        trailerWeightArrayList.Add(iItemWeight);
							   }
							else if(iItemCategory == c.ITEM_LEFT_SIDEBAR)
							   {
							        leftSidebarItemIdArrayList.Add(iItemID);
							        leftSidebarWeightArrayList.Add(iItemWeight);
							   }
							else if(iItemCategory == c.ITEM_RIGHT_SIDEBAR)
							   {
							        rightSidebarItemIdArrayList.Add(iItemID);
							        rightSidebarWeightArrayList.Add(iItemWeight);
							   }
							} // if item is not normal

					} // for(int i = 0; i < sizeof...
				} // if(sizeof...

				// The count is cached with the section so cache hits report it without walking the
				// pool again.
				moduleHash.Add(
				 "SectionItemsNonPresenting",
				 iItemsNonPresentingInSection);

				// The lists themselves are stored in the cache, so later hits get these same
				// ArrayList objects back.
				moduleHash.Add(
				  "ControlPanelItemIdArrayList",
				   controlPanelItemIdArrayList);
				moduleHash.Add(
				  "ControlPanelWeightArrayList",
				  controlPanelWeightArrayList);

				moduleHash.Add(
				  "MenuBarItemIdArrayList",
				   menuBarItemIdArrayList);
				moduleHash.Add(
				  "MenuBarWeightArrayList",
				  menuBarWeightArrayList);

				moduleHash.Add(
				  "BannerItemIdArrayList",
				   bannerItemIdArrayList);
				moduleHash.Add(
				  "BannerWeightArrayList",
				  bannerWeightArrayList);

				moduleHash.Add(
				  "TrailerItemIdArrayList",
				   trailerItemIdArrayList);
				moduleHash.Add(
				  "TrailerWeightArrayList",
				  trailerWeightArrayList);

				moduleHash.Add(
				  "LeftSidebarItemIdArrayList",
				   leftSidebarItemIdArrayList);
				moduleHash.Add(
				  "LeftSidebarWeightArrayList",
				  leftSidebarWeightArrayList);

				moduleHash.Add(
				  "RightSidebarItemIdArrayList",
				   rightSidebarItemIdArrayList);
				moduleHash.Add(
				  "RightSidebarWeightArrayList",
				  rightSidebarWeightArrayList);

			// cache work
				c.moduleHashHash.Remove(sModuleSection);
				// Same replace-by-remove pattern as in the module method, keyed by module and
				// section together.
				c.moduleHashHash.Add(sModuleSection, moduleHash);

			} // if cache miss occurs


			//---------------------------------
			// Set user hash with constants
			//---------------------------------

			//--------
			// ModuleType
			//--------

			userHash.Remove("ModuleType");
			// From here both the hit and miss paths copy the cached values into userHash, using
			// the same remove-then-add pattern so repeated calls overwrite.
			userHash.Add("ModuleType",
				 (int)moduleHash["ModuleType"]);

			//--------
			// Weight
			//--------

			userHash.Remove("SectionWeight");
			userHash.Add("SectionWeight",
				 (int)moduleHash["SectionWeight"]);

			//--------
			// Title
			//--------

			userHash.Remove("SectionTitle");
			userHash.Add("SectionTitle",
				 (string)moduleHash["SectionTitle"]);

			//--------
			// Foreward
			//--------

			userHash.Remove("SectionForeward");
			userHash.Add("SectionForeward",
				 (string)moduleHash["SectionForeward"]);

			//--------
			// Afterward
			//--------

			userHash.Remove("SectionAfterward");
			userHash.Add("SectionAfterward",
				 (string)moduleHash["SectionAfterward"]);

			//---------------------------
			// Pool ID of section items
			//---------------------------

			userHash.Remove("SectionPoolID");
			userHash.Add("SectionPoolID",
				 (int)moduleHash["SectionPoolID"]);

			//--------
			// Generation
			//--------

			userHash.Remove("SectionGeneration");
			userHash.Add("SectionGeneration",
				 (int)moduleHash["SectionGeneration"]);

			//--------
			// Competency
			//--------

			userHash.Remove("SectionCompetency");
			userHash.Add("SectionCompetency",
				 (int)moduleHash["SectionCompetency"]);

			//--------
			// Criterion
			//--------

			userHash.Remove("SectionCriterion");
			userHash.Add("SectionCriterion",
				 (int)moduleHash["SectionCriterion"]);

			//--------
			// Origin
			//--------

			userHash.Remove("SectionOrigin");
			userHash.Add("SectionOrigin",
				 (int)moduleHash["SectionOrigin"]);

			//--------
			// Scoring
			//--------

			userHash.Remove("SectionScoring");
			userHash.Add("SectionScoring",
				 (int)moduleHash["SectionScoring"]);

			//--------
			// FeedbackMode
			//--------

			userHash.Remove("SectionFeedbackMode");
			userHash.Add("SectionFeedbackMode",
				 (int)moduleHash["SectionFeedbackMode"]);

			//--------
			// TimeLimit
			//--------

			userHash.Remove("SectionTimeLimit");
			userHash.Add("SectionTimeLimit",
				 (int)moduleHash["SectionTimeLimit"]);

			//--------
			// FailedLink
			//--------

			userHash.Remove("SectionFailedLink");
			userHash.Add("SectionFailedLink",
				 (string)moduleHash["SectionFailedLink"]);

			//--------
			// PassedLink
			//--------

			userHash.Remove("SectionPassedLink");
			userHash.Add("SectionPassedLink",
				 (string)moduleHash["SectionPassedLink"]);

			//--------
			// Skipping
			//--------

			userHash.Remove("SectionSkipping");
			userHash.Add("SectionSkipping",
				 (int)moduleHash["SectionSkipping"]);

			//--------
			// Changing
			//--------

			userHash.Remove("SectionChanging");
			userHash.Add("SectionChanging",
				 (int)moduleHash["SectionChanging"]);

			//--------
			// PoolSize
			//--------

			userHash.Remove("PoolSize");
			userHash.Add("PoolSize",
				 (int)moduleHash["PoolSize"]);

			//--------
			// Length of section in number of items to present
			//--------

			userHash.Remove("SectionLength");
			// SectionLength here is already resolved: either the row's Length or the pool size
			// when Length was 0.
			userHash.Add("SectionLength",
				 (int)moduleHash["SectionLength"]);

			//-------------------------------------
			// Number of Items not presenting in this module
			//-------------------------------------

			userHash.Remove("SectionItemsNonPresenting");
			userHash.Add("SectionItemsNonPresenting",
				 (int)moduleHash["SectionItemsNonPresenting"]);

			// The lists are read back from the cached table on both paths, so the placement code
			// below runs the same way on a hit as after a rebuild.
			controlPanelItemIdArrayList =
				 (ArrayList)moduleHash["ControlPanelItemIdArrayList"];

			controlPanelWeightArrayList =
				 (ArrayList)moduleHash["ControlPanelWeightArrayList"];

			menuBarItemIdArrayList =
				 (ArrayList)moduleHash["MenuBarItemIdArrayList"];

			menuBarWeightArrayList =
				 (ArrayList)moduleHash["MenuBarWeightArrayList"];

			trailerItemIdArrayList =
				 (ArrayList)moduleHash["TrailerItemIdArrayList"];

			trailerWeightArrayList =
				 (ArrayList)moduleHash["TrailerWeightArrayList"];

			leftSidebarItemIdArrayList =
				 (ArrayList)moduleHash["LeftSidebarItemIdArrayList"];

			leftSidebarWeightArrayList =
				 (ArrayList)moduleHash["LeftSidebarWeightArrayList"];

			rightSidebarItemIdArrayList =
				 (ArrayList)moduleHash["RightSidebarItemIdArrayList"];

			rightSidebarWeightArrayList =
				 (ArrayList)moduleHash["RightSidebarWeightArrayList"];

			bannerItemIdArrayList =
				 (ArrayList)moduleHash["BannerItemIdArrayList"];

			bannerWeightArrayList =
				 (ArrayList)moduleHash["BannerWeightArrayList"];

			// The null check covers a cached table that lacks the list key, since a missing key
			// reads as null.
			if((controlPanelItemIdArrayList != null) &&
				(controlPanelItemIdArrayList.Count > 0))
			{
				for(int i = 0; i < controlPanelItemIdArrayList.Count; i++)
					{
						int iItemID = (int)controlPanelItemIdArrayList[i];
						// The weight from Pools is used as a placement code. Anything below 2,
						// including 0 and negative values, suppresses the default; 2 puts the
						// default below, 3 puts it above, and values over 3 leave the default
						// alone.
						int iParam = (int)controlPanelWeightArrayList[i];

					// FYI, default is by passed in sgml parameter
					// so that no action is taken (leave it be).
					// 1. disable 2. below default 3. above default

						if(iParam < 2)
						{
							SuppressDefaultControlPanel(userHash);
						}
						else if(iParam == 2)
						{
							PositionDefaultControlPanelBelow(userHash);
						}
						else if(iParam == 3)
						{
							PositionDefaultControlPanelAbove(userHash);
						}
						// The item is registered whatever its code, after the default has been
						// adjusted. Items are registered in pool reader order, so a weight 1 item
						// followed by a weight 3 item first suppresses and then positions above.
						AddPanelToControlPanelArrayList(
							iItemID.ToString(), userHash);

					} // for (int...
			} // if ((controlPanelItemIdArrayList != null)...

			// Menu bar items follow the same code scheme: below 2 suppresses, 2 below, 3 above,
			// and every item is added.
			if((menuBarItemIdArrayList != null) &&
				(menuBarItemIdArrayList.Count > 0))
			{
				for(int i = 0; i < menuBarItemIdArrayList.Count; i++)
					{
						int iItemID = (int)menuBarItemIdArrayList[i];
						int iParam = (int)menuBarWeightArrayList[i];

					// FYI, default is by passed in sgml parameter
					// so that no action is taken (left be).
					// 1. disable 2. below default 3. above default

						if(iParam < 2)
						{
							SuppressDefaultMenuBar(userHash);
						}
						else if(iParam == 2)
						{
							PositionDefaultMenuBarBelow(userHash);
						}
						else if(iParam == 3)
						{
							PositionDefaultMenuBarAbove(userHash);
						}
						AddMenuBarToMenuBarArrayList(
							iItemID.ToString(), userHash);

					} // for (int...
			} // if ((menuBarItemIdArrayList != null)...

			// Banner items use the same placement codes and are registered in list order.
			if((bannerItemIdArrayList != null) &&
				(bannerItemIdArrayList.Count > 0))
			{
				for(int i = 0; i < bannerItemIdArrayList.Count; i++)
					{
						int iItemID = (int)bannerItemIdArrayList[i];
						int iParam = (int)bannerWeightArrayList[i];

					// FYI, default is by passed in sgml parameter
					// so that no action is taken (left be).
					// 1. disable 2. below default 3. above default

						if(iParam < 2)
						{
							SuppressDefaultBanner(userHash);
						}
						else if(iParam == 2)
						{
							PositionDefaultBannerBelow(userHash);
						}
						else if(iParam == 3)
						{
							PositionDefaultBannerAbove(userHash);
						}
						AddBannerToBannerArrayList(
							iItemID.ToString(), userHash);

					} // for (int...
			} // if ((bannerItemIdArrayList != null)...

			// Trailer items use the same placement codes and are registered in list order.
			if((trailerItemIdArrayList != null) &&
				(trailerItemIdArrayList.Count > 0))
			{
				for(int i = 0; i < trailerItemIdArrayList.Count; i++)
					{
						int iItemID = (int)trailerItemIdArrayList[i];
						int iParam = (int)trailerWeightArrayList[i];

					// FYI, default is by passed in sgml parameter
					// so that no action is taken (left be).
					// 1. disable 2. below default 3. above default

						if(iParam < 2)
						{
							SuppressDefaultTrailer(userHash);
						}
						else if(iParam == 2)
						{
							PositionDefaultTrailerBelow(userHash);
						}
						else if(iParam == 3)
						{
							PositionDefaultTrailerAbove(userHash);
						}
						AddTrailerToTrailerArrayList(
							iItemID.ToString(), userHash);

					} // for (int...
			} // if ((trailerItemIdArrayList != null)...


			// Left sidebar items use the same placement codes; the lists were filled from items
			// whose category equals c.ITEM_LEFT_SIDEBAR.
			if((leftSidebarItemIdArrayList != null) &&
				(leftSidebarItemIdArrayList.Count > 0))
			{
				for(int i = 0; i < leftSidebarItemIdArrayList.Count; i++)
					{
						int iItemID = (int)leftSidebarItemIdArrayList[i];
						int iParam = (int)leftSidebarWeightArrayList[i];

					// FYI, default is by passed in sgml parameter
					// so that no action is taken (left be).
					// 1. disable 2. below default 3. above default

						if(iParam < 2)
						{
							SuppressDefaultLeftSidebar(userHash);
						}
						else if(iParam == 2)
						{
							PositionDefaultLeftSidebarBelow(userHash);
						}
						else if(iParam == 3)
						{
							PositionDefaultLeftSidebarAbove(userHash);
						}
						AddLeftSidebarToLeftSidebarArrayList(
							iItemID.ToString(), userHash);

					} // for (int...
			} // if ((leftSidebarItemIdArrayList != null)...

			// Right sidebar items use the same placement codes; the lists were filled from items
			// whose category equals c.ITEM_RIGHT_SIDEBAR.
			if((rightSidebarItemIdArrayList != null) &&
				(rightSidebarItemIdArrayList.Count > 0))
			{
				for(int i = 0; i < rightSidebarItemIdArrayList.Count; i++)
					{
						int iItemID = (int)rightSidebarItemIdArrayList[i];
						int iParam = (int)rightSidebarWeightArrayList[i];

					// FYI, default is by passed in sgml parameter
					// so that no action is taken (left be).
					// 1. disable 2. below default 3. above default

						if(iParam < 2)
						{
							SuppressDefaultRightSidebar(userHash);
						}
						else if(iParam == 2)
						{
							PositionDefaultRightSidebarBelow(userHash);
						}
						else if(iParam == 3)
						{
							PositionDefaultRightSidebarAbove(userHash);
						}
						AddRightSidebarToRightSidebarArrayList(
							iItemID.ToString(), userHash);

					} // for (int...
			} // if ((rightSidebarItemIdArrayList != null)...

			// Once the section row exists this returns true, even when the pool is empty and no
			// items were placed.
			return true;

		} // End of fillHashWithModuleSectionParameters



		/*****************************************************************************
		 * 
		 *
		 * Method: fillHashWithModuleStatusValues
		 * 
		 *
		 ****************************************************************************/
		public bool fillHashWithModuleStatusValues(Hashtable userHash)
		{

			// Stays false unless a status row with a positive UserID is found.
			bool bRetVal = false;
			string sStr = "";
			string sqlCmdSb = "";

			//---------------------------
			// Get user and course identrification
			//---------------------------

			int iUserID =
				(int)userHash["ID"];
			// userHash must already hold "ID" and "Course" as boxed ints. Unboxing a missing key
			// (null) throws NullReferenceException, and a value of another type throws
			// InvalidCastException.
			int iCourseID =
				(int)userHash["Course"];

			int iRecordUserID = 0;
			int iLaunchMode = 0;
			int iMode = 0;
			int iEventID = 0;
			int iReturnToID = 0;
			int iModuleID = 0;
			int iSection = 0;
			int iPoolID = 0;
			int iItem = 0;
			int iPhase = 0;
			// -1 marks a begin time that is absent or blank in the record.
			long lModuleBegan = -1;
			long lSectionBegan = -1;
			long lItemBegan = -1;
			int iTry = 0;
			int iRound = 0;
			int iCombinedPoints = 0;
			int iCombinedWeights = 0;

			//---------------------------
			// Select from DB
			//---------------------------

			sqlCmdSb = "Select * from ModuleStatus " +
				" where UserID = " +
				iUserID + " and CourseID = " + iCourseID;
			// Only the first row returned for this user and course is read; any further rows are
			// ignored.
			SqlDataReader dr =
				SubmitSqlExecuteReader(sqlCmdSb, true, userHash);

			//==============================
			// If no record then not found
			//==============================

			if (dr.Read())
			{

			//------------------------
			// Get values
			//------------------------


			//--------------
			// UserID
			//--------------

				iRecordUserID = (int)dr["UserID"];

			//--------------
			// LaunchMode
			//--------------

				iLaunchMode = (int)dr["LaunchMode"];

			//--------------
			// Mode
			//--------------

				iMode = (int)dr["Mode"];

			//--------------
			// ReturnToEventID
			//--------------

				iReturnToID = (int)dr["ReturnToID"];

			//--------------
			// EventID
			//--------------

				iEventID = (int)dr["EventID"];

			//--------------
			// ModuleID
			//--------------

				iModuleID = (int)dr["ModuleID"];

			//--------------
			// Section
			//--------------

				iSection = (int)dr["Section"];

			//--------------
			// PoolID
			//--------------

				iPoolID = (int)dr["PoolID"];

			//--------------
			// Item
			//--------------

				iItem = (int)dr["Item"];

			//--------------
			// Phase
			//--------------

				iPhase = (int)dr["Phase"];


			//-------------------------------------------
			// Module began date time
			//-------------------------------------------

				sStr = dr["ModuleBegan"] as string;
				// The begin times are stored as text. as string maps DBNull to null, surrounding
				// spaces are trimmed, and a non-empty value is parsed with Convert.ToInt64, so "
				// 1234 " gives 1234 and non-numeric text throws FormatException.
				if(sStr != null)
				{
					sStr = sStr.Trim();
				}
				else
				{
					sStr = "";
				}
				if (sStr.Length > 0)
				{
					lModuleBegan = System.Convert.ToInt64(sStr);
				}

			//-------------------------------------------
			// Section began date time
			//-------------------------------------------

				sStr = dr["SectionBegan"] as string;
				if(sStr != null)
				{
					sStr = sStr.Trim();
				}
				else
				{
					sStr = "";
				}
				if (sStr.Length > 0)
				{
					lSectionBegan = System.Convert.ToInt64(sStr);
				}


			//-------------------------------------------
			// Item began date time
			//-------------------------------------------

				sStr = dr["ItemBegan"] as string;
				if(sStr != null)
				{
					sStr = sStr.Trim();
				}
				else
				{
					sStr = "";
				}
				if (sStr.Length > 0)
				{
					lItemBegan = System.Convert.ToInt64(sStr);
				}

			//--------------
			// Try
			//--------------

				iTry = (int)dr["ModuleTry"];

			//--------------
			// Round
			//--------------

				iRound = (int)dr["Round"];

			//--------------
			// Combined points
			//--------------

				if(dr["CombinedPoints"] != System.DBNull.Value)
				{
					// A NULL CombinedPoints leaves the value at 0 instead of failing the unboxing
					// cast.
					iCombinedPoints =
						(int)dr["CombinedPoints"];
				}

			//--------------
			// Combined weights
			//--------------

				if(dr["CombinedWeights"] != System.DBNull.Value)
				{
					// Likewise, a NULL CombinedWeights stays 0 in the found-record branch.
					iCombinedWeights =
						(int)dr["CombinedWeights"];
				}

		} // if(dr.Read())

		//------------------------
		// Close connection and data reader
		//------------------------

			if (dr != null)
			{
				// The reader is closed whether or not a row was read.
				dr.Close();
			}

			//------------------------
			// Is there a record?
			//------------------------

			if(iRecordUserID > 0)
			{

			//---------------------------
			// Put recordset in user hash
			//---------------------------

			//-------------
			// LaunchMode
			//------------

				userHash.Remove("ModuleLaunchMode");
				// A row counts as found only when its UserID is above 0. A row with UserID 0 or
				// below falls into the else branch like a missing one.
				userHash.Add("ModuleLaunchMode", iLaunchMode);

			//-------------
			// Mode
			//------------

				userHash.Remove("ModuleMode");
				userHash.Add("ModuleMode", iMode);

			//-------------
			// ReturnToEventID
			//------------

				userHash.Remove("ModuleReturnToEventID");
				userHash.Add("ModuleReturnToEventID", iReturnToID);

			//-------------
			// EventID
			//------------

				userHash.Remove("ModuleEventID");
				userHash.Add("ModuleEventID", iEventID);

			//-------------
			// ModuleID
			//------------

				userHash.Remove("ModuleID");
				userHash.Add("ModuleID", iModuleID);

			//-------------
			// Section
			//------------

				userHash.Remove("ModuleSection");
				userHash.Add("ModuleSection", iSection);

			//-------------
			// PoolID
			//------------

				userHash.Remove("ModulePoolID");
				userHash.Add("ModulePoolID", iPoolID);

			//-------------
			// Item
			//------------

				userHash.Remove("ModuleItem");
				userHash.Add("ModuleItem", iItem);

			//-------------
			// Phase
			//------------

				userHash.Remove("ModulePhase");
				userHash.Add("ModulePhase", iPhase);

			//-------------
			// Module began date time
			//------------

				userHash.Remove("ModuleBegan");
				// The three began values are boxed as long, unlike the int values around them, so
				// readers of these keys must unbox to long.
				userHash.Add("ModuleBegan", lModuleBegan);

			//-------------
			// Section began date time
			//------------

				userHash.Remove("ModuleSectionBegan");
				userHash.Add("ModuleSectionBegan", lSectionBegan);

			//-------------
			// Item began date time
			//------------

				userHash.Remove("ModuleItemBegan");
				userHash.Add("ModuleItemBegan", lItemBegan);

			//-------------
			// Try
			//------------

				userHash.Remove("ModuleTry");
				userHash.Add("ModuleTry", iTry);

			//-------------
			// Round
			//------------

				userHash.Remove("ModuleRound");
				userHash.Add("ModuleRound", iRound);

			//-------------
			// Combined points
			//------------

				userHash.Remove("ModuleCombinedPoints");
				userHash.Add("ModuleCombinedPoints", iCombinedPoints);

			//-------------
			// Combined weights
			//------------

				userHash.Remove("ModuleCombinedWeights");
				userHash.Add("ModuleCombinedWeights",
			 			iCombinedWeights);

				// Only this branch sets the return value to true.
				bRetVal = true;
			}
			else // is a new record
			{
				// lInt is a long so the began keys are boxed as long here too, keeping their type
				// the same whether or not a record exists.
				long lInt = -1;

			//-------------
			// LaunchMode
			//------------

				userHash.Remove("ModuleLaunchMode");
				// Every status key is written with -1, so later code finds all keys present and
				// can test for -1 instead of checking for absence.
				userHash.Add("ModuleLaunchMode", -1);

			//-------------
			// Mode
			//------------

				userHash.Remove("ModuleMode");
				userHash.Add("ModuleMode", -1);

			//-------------
			// ReturnToEventID
			//------------

				userHash.Remove("ModuleReturnToEventID");
				userHash.Add("ModuleReturnToEventID", -1);


			//-------------
			// EventID
			//------------

				userHash.Remove("ModuleEventID");
				userHash.Add("ModuleEventID", -1);

			//-------------
			// ModuleID
			//------------

				userHash.Remove("ModuleID");
				userHash.Add("ModuleID", -1);

			//-------------
			// Section
			//------------

				userHash.Remove("ModuleSection");
				userHash.Add("ModuleSection", -1);

			//-------------
			// PoolID
			//------------

				userHash.Remove("ModulePoolID");
				userHash.Add("ModulePoolID", -1);

			//-------------
			// Item
			//------------

				userHash.Remove("ModuleItem");
				userHash.Add("ModuleItem", -1);

			//-------------
			// Phase
			//------------

				userHash.Remove("ModulePhase");
				userHash.Add("ModulePhase", -1);

			//-------------
			// Module began date time
			//------------

				userHash.Remove("ModuleBegan");
				userHash.Add("ModuleBegan", lInt);

			//-------------
			// Section began date time
			//------------

				userHash.Remove("ModuleSectionBegan");
				userHash.Add("ModuleSectionBegan", lInt);

			//-------------
			// Item began date time
			//------------

				userHash.Remove("ModuleItemBegan");
				userHash.Add("ModuleItemBegan", lInt);

			//-------------
			// Try
			//------------

				userHash.Remove("ModuleTry");
				userHash.Add("ModuleTry", -1);

			//-------------
			// Round
			//------------

				userHash.Remove("ModuleRound");
				userHash.Add("ModuleRound", -1);

			//-------------
			// Combined points
			//------------

				userHash.Remove("ModuleCombinedPoints");
				userHash.Add("ModuleCombinedPoints", -1);

			//-------------
			// Combined weights
			//------------

				userHash.Remove("ModuleCombinedWeights");
				userHash.Add("ModuleCombinedWeights",
					 -1);



			} // else is a new record

			// false tells the caller there is no usable saved position; userHash still holds the
			// -1 defaults.
			return bRetVal;

		} // end of fillHashWithModuleStatusValues



		/*****************************************************************
		 * 
		 *
		 * Method: getNumberOfSectionsInModule
		 * 
		 *
		 ***************************************************************/
		public int getNumberOfSectionsInModule(string sModuleID,
				Hashtable userHash)
		{

			// 0 is returned for an unparsable ID, for a module with no sections above 1, and for a
			// failed query.
			int iCount = 0;

			int iModuleNumber;
			// From fillHashWithModuleParameters the ID is always built from an int, so parsing
			// succeeds there; the check matters only for other callers.
			if (! int.TryParse(sModuleID, out iModuleNumber))
			{
				return iCount;
			}
		
			// Section 1 is excluded, so sections 1, 2, 3 and 4 give a count of 3.
			string sqlCmdSb =
				"Select * from Modules " +
				"where ModuleID = " + iModuleNumber +
				" and Section > 1";

			SqlDataReader dr =
				SubmitSqlExecuteReader(sqlCmdSb, true, userHash);
			// The first Read both tests for any row and moves onto it, so that row is counted at
			// 1725 before the loop reads the rest.
			if (! dr.Read())
			{
				if (dr != null)
				{
					dr.Close();
				}
				return iCount;
			}

			iCount++;

			while (dr.Read())
			{
				iCount++;
			}

			dr.Close();

			return iCount;

		} //End of getNumberOfSectionsInModule




		/*****************************************************************************
		 * 
		 *
		 *
		 * Method: GetModuleType  Returns the module's type
		 * 
		 *
		 ***************************************************************************/
		public int GetModuleType(string sModuleID,
								Hashtable userHash)
		{

			// -1 is returned when the ID does not parse or no ModuleIndex row exists.
			int iRetVal = -1;

			int iModuleNumber;
			if (! int.TryParse(sModuleID, out iModuleNumber))
			{
				return iRetVal;
			}

			string sqlCmdSb = "" +
			  "Select ModuleType from ModuleIndex " +
			  "where ModuleID = " + iModuleNumber;

			// SubmitSqlExecuteScalar takes the first column of the first row; a query with no rows
			// yields null, which keeps the -1.
			object obj = SubmitSqlExecuteScalar(
			      sqlCmdSb,
				  userHash);

			if(obj != null)
			{
				// The unboxing cast requires ModuleType to be stored as an int column.
				iRetVal = (int)obj;
			}

			return iRetVal;

		} // end of GetModuleType



	} // End of Class Exam
}

using System;
using System.Collections;
using System.Data.SqlClient;
using System.Drawing.Imaging;

namespace Serf
{
/// <summary>
/// Time zone selection, display names and hour adjustments for users.
/// </summary>
// ****************************************************************

public class TimeZone : Utility
{
	int iTimeZone;		
	string sTimeZoneName;
	int iHourValueShifter, iMinuteValueShifter;  //These variable contains the adjustments to make to the Hour  and Minutes (when Minutes can be adjusted) values obtained from the Server's clock (This.Now). The are useful when 
	                                             //we will have timezones which are basically "Hours and Minutes" different from the GMT timezone.            

	// Constructor 
	// **********    
	public TimeZone()
	{
		// Zone 0 is server local time, and both shifters start at no adjustment.
		iTimeZone = 0;                             
		iHourValueShifter = 0;
		iMinuteValueShifter = 0;
	}

	

	/// <summary>
	/// This constructor, that creates the Timezone object from the timezone KEY has been added since tranlations needs to lookup Timezones by key (and not object prop.) as well. 
	/// </summary>
    public TimeZone(int iTimeZoneKey)
    {

        // Only the key is set. The shifters stay at their default of 0 until the getters compute
        // them.
        iTimeZone = iTimeZoneKey;

    } //end constructor

    /// <summary>
    /// This method appends on the html string a drop down menu representing all the time zones possible on SERF
    /// </summary>
    public void AppendHtmlDropDownMenuOfTimeZones(string sName, int iSize, string sSelectorComp, Hashtable userHash, ArrayList responseBodyArrayList)
    {
        //Convert sSelectorComponent in toe integer iSelectedOption :
        int iSelectedOption = System.Convert.ToInt32(sSelectorComp);
        // Convert.ToInt32 turns a null selector into 0, so server local time is preselected.
        // Non-numeric text throws.
        bool bSelected = false;

        BeginHtmlDropdownMenu(sName, iSize, responseBodyArrayList);
        //Loop through all the time zone values: 
        for (int i = 0; i <= c.TIMEZONE_iNumberOfZones; i++)
        {
            bSelected = false;
            if (i == iSelectedOption)
            { bSelected = true; }
            // The loop bound is inclusive, so keys 0 to TIMEZONE_iNumberOfZones give that many
            // options plus one. A key matching no constant is listed as "Server Local Time".
            TimeZone tempTimeZone = new TimeZone(i);
            AppendHtmlDropdownMenu(i.ToString(), tempTimeZone.getFullDisplayName(), bSelected, responseBodyArrayList);
        }

        ConcludeHtmlDropdownMenu(responseBodyArrayList);

    }

    

    /// <summary>
    /// This function matches the object's time zone value and returns the PROPER NAME of the timezone for a full name display into the USER PREFERENCES screen. 
    /// </summary>    
	public string getFullDisplayName()
	{
		// Key 0 and any key without a branch both display as server local time.
		if (iTimeZone == 0)
			{ return "Server Local Time";}
		else if  (iTimeZone == c.TIMEZONE_EasternTime_USandCanada)       
			{ return "Eastern Time (US & Canada)"; }   
	    else if (iTimeZone == c.TIMEZONE_Indiana_East)
			{ return "Indiana Time (East)"; }   
	    else if  (iTimeZone == c.TIMEZONE_CentralTime_USandCanada)
			{ return "Central Time (US & Canada)"; } 
	    else if (iTimeZone == c.TIMEZONE_MountainTime_USandCanada)
			{ return "Mountain Time (US & Canada)"; }
	    else if (iTimeZone == c.TIMEZONE_Arizona)
			{ return "Arizona Time"; }
	    else if (iTimeZone == c.TIMEZONE_PacificTime_USandCanadaTijuana)
			{ return "Pacific Time (US & Canada); Tijuana"; }
   	    else if (iTimeZone == c.TIMEZONE_Alaska)
			{ return "Alaska Time"; }
		else if (iTimeZone == c.TIMEZONE_Hawaii)
			{ return "Hawaii Time"; }
		else if (iTimeZone == c.TIMEZONE_GMTGreenwichMeanTime_DublinEdinburghLisbonLondon)
			{ return "GMT Greenwich Mean Time"; }
		else if (iTimeZone == c.TIMEZONE_Korea)
			{ return "Seoul Time"; }
		else if (iTimeZone == c.TIMEZONE_Tokyo)
			{ return "Osaka, Sapporo, Tokyo Time"; }
		else return "Server Local Time";     // Just like the System.Now property.		
	}

    /// <summary>
    /// This function matches the object's time zone value and returns the PROPER NAME of the timezone for a shorter display 
       /// into the USER PREFERENCES screen. 
    /// </summary>    
    public string getBriefDisplayName()
    {
        // The brief names follow the same key order as getFullDisplayName, and unmatched keys fall
        // back the same way.
        if (iTimeZone == 0)
        { return "Server Time"; }
        else if (iTimeZone == c.TIMEZONE_EasternTime_USandCanada)
        { return "Eastern Time"; }
        else if (iTimeZone == c.TIMEZONE_Indiana_East)
        { return "Indiana Time (East)"; }
        else if (iTimeZone == c.TIMEZONE_CentralTime_USandCanada)
        { return "Central Time"; }
        else if (iTimeZone == c.TIMEZONE_MountainTime_USandCanada)
        { return "Mountain Time"; }
        else if (iTimeZone == c.TIMEZONE_Arizona)
        { return "Arizona Time"; }
        else if (iTimeZone == c.TIMEZONE_PacificTime_USandCanadaTijuana)
        { return "Pacific Time"; }
        else if (iTimeZone == c.TIMEZONE_Alaska)
        { return "Alaska Time"; }
        else if (iTimeZone == c.TIMEZONE_Hawaii)
        { return "Hawaii Time"; }
        else if (iTimeZone == c.TIMEZONE_GMTGreenwichMeanTime_DublinEdinburghLisbonLondon)
        { return "Greenwich Mean Time"; }
        else if (iTimeZone == c.TIMEZONE_Korea)
        { return "Seoul Time"; }
        else if (iTimeZone == c.TIMEZONE_Tokyo)
        { return "Tokyo Time"; }

        return "Server Time";     // Just like the System.Now property.		
    }


	/// <summary>
	/// This function calculates the Hour shifter for the given TimeZone object: 
	/// For instance, the TimeZone object - if named Eastern Time (US & Canada), implies that the
	/// local time is 5 hours earlier than the GMT/UTC universal standard time.
	/// </summary>
	public int getHourValueShifter() 
	{ 

		this.iHourValueShifter = 0; 
		
		//We must get the difference between the GMT time on our machine with respect to Local server time: 
		System.DateTime tempDateTimeVariable;  
		tempDateTimeVariable = System.DateTime.Now;
		
		// Here, we are first getting the CurrentTime on this machine, in Local server time, and converting it to GMT, and then subtracting the GMT hour.         
		int iGMTHourDifference;
		System.DateTime tempDateTimeVariable2 = tempDateTimeVariable.ToUniversalTime();           
		// This is UTC minus local, in whole hours. A server at UTC-5 with local 07:00 and UTC
		// 12:00 gives +5. The int cast truncates half-hour offsets, so UTC+5:30 gives -5.
		iGMTHourDifference  = (int)(tempDateTimeVariable2 - tempDateTimeVariable).TotalHours;
		
		// The offsets are fixed standard-time values. On a UTC-5 server, Eastern gives 5 - 5 = 0,
		// and Korea gives 5 + 9 = 14 hours to add to the server hour.
		if(this.iTimeZone == c.TIMEZONE_EasternTime_USandCanada)       
			{ this.iHourValueShifter = iGMTHourDifference - 5; }	
		else if(this.iTimeZone == c.TIMEZONE_Indiana_East)
			{ this.iHourValueShifter = iGMTHourDifference - 5; }
		else if(this.iTimeZone == c.TIMEZONE_CentralTime_USandCanada)
			{ this.iHourValueShifter = iGMTHourDifference - 6; }
		else if(this.iTimeZone == c.TIMEZONE_MountainTime_USandCanada)
			{this.iHourValueShifter = iGMTHourDifference - 7; }	
		else if(this.iTimeZone == c.TIMEZONE_Arizona)
			{this.iHourValueShifter = iGMTHourDifference - 7; }			
		else if(this.iTimeZone == c.TIMEZONE_PacificTime_USandCanadaTijuana)
			{this.iHourValueShifter = iGMTHourDifference - 8; }	
		else if(this.iTimeZone == c.TIMEZONE_Alaska)
			{this.iHourValueShifter = iGMTHourDifference - 9; }	
		else if(this.iTimeZone == c.TIMEZONE_Hawaii)
			{this.iHourValueShifter = iGMTHourDifference - 10; }	
		else if(this.iTimeZone == c.TIMEZONE_GMTGreenwichMeanTime_DublinEdinburghLisbonLondon)
			{this.iHourValueShifter = iGMTHourDifference; }	
		else if(this.iTimeZone == c.TIMEZONE_Korea)
			{this.iHourValueShifter = iGMTHourDifference + 9; }	
		else if(this.iTimeZone == c.TIMEZONE_Tokyo)
			{this.iHourValueShifter = iGMTHourDifference + 9; }

		// Zone 0 and unmatched zones return 0, leaving the server hour unchanged. The result is
		// also kept in the field.
		return this.iHourValueShifter;
		
	}
	
	/// <summary>
	/// This function calculates the Minute shifter for the given TimeZone object
	/// </summary>
    public int getMinuteValueShifter()
	{
		
		// No zone has a minute offset, so this always returns 0.
		this.iMinuteValueShifter = 0;

		return this.iMinuteValueShifter;
		
	}

}   // class TimeZone

}  // namespace Serf




///////////////////////////////////////////////////////////

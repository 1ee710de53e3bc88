/*
 * Reads per-affinity feature switches from the AffinityProperties table, and checks whether a
 * threaded forum post is at the top level. Each affinity check parses the ID, runs one scalar
 * query through the inherited SubmitSqlExecuteScalar with the caller's userHash, and returns true
 * only for a setting of "Yes". A non-numeric ID or a missing row gives false.
 */
namespace Serf
{ //begin namespace

public partial class Affinity : Utility
{ //begin class

/// <summary>
/// Returns true only when the auto-launch sole group property is "Yes". The three checks below
/// differ from this one only in the property constant they query.
/// </summary>
private bool DoWeLaunchSoleGroupInThisAffinity( string sAffinityID, System.Collections.Hashtable userHash )
{   //begin DoWeLaunchSoleGroupInThisAffinity()
    bool doWeLaunch = false;
    int iAffinityID;
    // A non-numeric ID returns false without touching the database, and only the parsed int, not
    // the raw string, is put into the SQL.
    if( !int.TryParse( sAffinityID, out iAffinityID ) )
        return doWeLaunch;
    string sql = "select setting from AffinityProperties where AffinityID = " + iAffinityID + " and PropertyID = " + c.AFFINITY_PROPERTY_AUTOLAUNCH_SOLE_GROUP;
    object autolaunch = SubmitSqlExecuteScalar( sql, userHash );
    // Object Equals against "Yes" is a case-sensitive string match, so "yes" or a non-string value
    // gives false, as does a null result when no row matches.
    if( (autolaunch != null) && (autolaunch.Equals( "Yes" )) )
        doWeLaunch = true;
    return doWeLaunch;
} //end DoWeLaunchSoleGroupInThisAffinity()



private bool DoWeDisableLibrariesInThisAffinity( string sAffinityID, System.Collections.Hashtable userHash )
{   //begin DoWeDisableLibrariesInThisAffinity()
    bool doWeDisable = false;
    int iAffinityID;
    if( !int.TryParse( sAffinityID, out iAffinityID ) )
        return doWeDisable;
    string sql = "select setting from AffinityProperties where AffinityID = " + iAffinityID + " and PropertyID = " + c.AFFINITY_PROPERTY_DISABLE_LIBRARIES;
    object disable = SubmitSqlExecuteScalar( sql, userHash );
    if( (disable != null) && (disable.Equals( "Yes" )) )
        doWeDisable = true;
    return doWeDisable;
} //end DoWeDisableLibrariesInThisAffinity()



private bool DoWeDisableEzinesInThisAffinity( string sAffinityID, System.Collections.Hashtable userHash )
{   //begin DoWeDisableEzinesInThisAffinity()
    bool doWeDisable = false;
    int iAffinityID;
    if( !int.TryParse( sAffinityID, out iAffinityID ) )
        return doWeDisable;
    string sql = "select setting from AffinityProperties where AffinityID = " + iAffinityID + " and PropertyID = " + c.AFFINITY_PROPERTY_DISABLE_EZINES;
    object disable = SubmitSqlExecuteScalar( sql, userHash );
    if( (disable != null) && (disable.Equals( "Yes" )) )
        doWeDisable = true;
    return doWeDisable;
} //end DoWeDisableEzinesInThisAffinity()



private bool DoWeDisableEmailInThisAffinity( string sAffinityID, System.Collections.Hashtable userHash )
{   //begin DoWeDisableEmailInThisAffinity()
    bool doWeDisable = false;
    int iAffinityID;
    if( !int.TryParse( sAffinityID, out iAffinityID ) )
        return doWeDisable;
    string sql = "select setting from AffinityProperties where AffinityID = " + iAffinityID + " and PropertyID = " + c.AFFINITY_PROPERTY_DISABLE_EMAIL;
    object disable = SubmitSqlExecuteScalar( sql, userHash );
    if( (disable != null) && (disable.Equals( "Yes" )) )
        doWeDisable = true;
    return doWeDisable;
} //end DoWeDisableEmailInThisAffinity()




/// <summary>
/// A PostLevel of 1 marks a topic, and any other level or no matching row gives false. The result
/// is unboxed to int, so the column must hold an int.
/// </summary>
private bool PostIsTopicNotSubtopic( int iPostID, int iCurrentThreadedForumID, System.Collections.Hashtable userHash )
{   //begin PostIsTopicNotSubtopic()
    bool isTopic = false;
    string sql = "select PostLevel from ThreadedForumMessages where PostID = " + iPostID;
    object level = SubmitSqlExecuteScalar( sql, userHash );
    if( (level != null) && ((int)level == 1) )
        isTopic = true;
    return isTopic;
} //end PostIsTopicNotSubtopic()

}  //end class

}  //end namespace

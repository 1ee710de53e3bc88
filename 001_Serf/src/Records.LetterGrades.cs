using System;
using System.Collections;
using System.Data.SqlClient;
using System.ComponentModel.Design;
using System.IO.Compression;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Serf
{
    public partial class Records : Utility
    { // foundational, generic utility methods, which also have manageability benefits
        /**********************************************/
        /** computePointsForGrade functions ***********/
        /**********************************************/
        /* Parameters:
     *      sGrade - the grade for which to compute the point value.
     * Returns:
     *      The point value for the grade, as an integer.
     * Notes:
     *      Here, the grade can either be a letter grade, or a percent in the form of a string.
     *      When the grade is a letter grade, the percent to which the letter grade corresponds
     *      is taken as the grade's point value. If it is a percent in string form, the
     *      corresponding Int32 value is returned. If an error condition is found, a value of
     *      -1 is returned.
     */
        public int computePointsForGrade(string sGrade, System.Collections.Hashtable userHash)
        { // method body begins
            // get all the letter grades and their percent equivalents into their own local variables
            string sAPlus = (string)userHash["A+GradeSub"];
            string sA = (string)userHash["AGradeSub"];
            string sAMinus = (string)userHash["A-GradeSub"];
            string sBPlus = (string)userHash["B+GradeSub"];
            string sB = (string)userHash["BGradeSub"];
            string sBMinus = (string)userHash["B-GradeSub"];
            string sCPlus = (string)userHash["C+GradeSub"];
            string sC = (string)userHash["CGradeSub"];
            string sCMinus = (string)userHash["C-GradeSub"];
            string sDPlus = (string)userHash["D+GradeSub"];
            string sD = (string)userHash["DGradeSub"];
            string sDMinus = (string)userHash["D-GradeSub"];
            string sF = (string)userHash["FGradeSub"];
            string sIncomplete = (string)userHash["IGradeSub"];
            //
            string sAPlusPercent = (string)userHash["A+GradePercent"];
            string sAPercent = (string)userHash["AGradePercent"];
            string sAMinusPercent = (string)userHash["A-GradePercent"];
            string sBPlusPercent = (string)userHash["B+GradePercent"];
            string sBPercent = (string)userHash["BGradePercent"];
            string sBMinusPercent = (string)userHash["B-GradePercent"];
            string sCPlusPercent = (string)userHash["C+GradePercent"];
            string sCPercent = (string)userHash["CGradePercent"];
            string sCMinusPercent = (string)userHash["C-GradePercent"];
            string sDPlusPercent = (string)userHash["D+GradePercent"];
            string sDPercent = (string)userHash["DGradePercent"];
            string sDMinusPercent = (string)userHash["D-GradePercent"];
            string sFPercent = (string)userHash["FGradePercent"];

            //
            // Now that we have all grades and percentages in variables, we can go to work normalizing the method's
            // parameter sGrade.
            string sNewGrade = sGrade;
            string sNewAPlus = "A+";
            // A blank or missing setting keeps the standard letter. The text "null", in any case,
            // turns the grade off by setting its name to null. Any other text renames the grade.
            if (sAPlus != null && sAPlus.CompareTo("") != 0)
            { // admin specified an equivalency for A+
                if (sAPlus.ToLower().CompareTo("null") == 0)
                    sNewAPlus = null;
                else
                    sNewAPlus = sAPlus;
                // The incoming grade is matched against the standard letter, not the admin's name.
                // So "A+" is translated into the admin's name before the lookups below.
                if (sGrade.Equals("A+"))
                    sNewGrade = sNewAPlus;
            } // admin specified an equivalency for A+
            string sNewA = "A";
            if (sA != null && sA.CompareTo("") != 0)
            { // admin specified an equivalency for A
                if (sA.ToLower().CompareTo("null") == 0)
                    sNewA = null;
                else
                    sNewA = sA;
                if (sGrade.Equals("A"))
                    sNewGrade = sNewA;
            } // admin specified an equivalency for A
            string sNewAMinus = "A-";
            if (sAMinus != null && sAMinus.CompareTo("") != 0)
            { // admin specified an equivalency for A-
                if (sAMinus.ToLower().CompareTo("null") == 0)
                    sNewAMinus = null;
                else
                    sNewAMinus = sAMinus;
                if (sGrade.Equals("A-"))
                    sNewGrade = sNewAMinus;
            } // admin specified an equivalency for A-
            string sNewBPlus = "B+";
            if (sBPlus != null && sBPlus.CompareTo("") != 0)
            { // admin specified an equivalency for B+
                if (sBPlus.ToLower().CompareTo("null") == 0)
                    sNewBPlus = null;
                else
                    sNewBPlus = sBPlus;
                if (sGrade.Equals("B+"))
                    sNewGrade = sNewBPlus;
            } // admin specified an equivalency for B+
            string sNewB = "B";
            if (sB != null && sB.CompareTo("") != 0)
            { // admin specified an equivalency for B
                if (sB.ToLower().CompareTo("null") == 0)
                    sNewB = null;
                else
                    sNewB = sB;
                if (sGrade.Equals("B"))
                    sNewGrade = sNewB;
            } // admin specified an equivalency for B
            string sNewBMinus = "B-";
            if (sBMinus != null && sBMinus.CompareTo("") != 0)
            { // admin specified an equivalency for B-
                if (sBMinus.ToLower().CompareTo("null") == 0)
                    sNewBMinus = null;
                else
                    sNewBMinus = sBMinus;
                if (sGrade.Equals("B-"))
                    sNewGrade = sNewBMinus;
            } // admin specified an equivalency for B-
            string sNewCPlus = "C+";
            if (sCPlus != null && sCPlus.CompareTo("") != 0)
            { // admin specified an equivalency for C+
                if (sCPlus.ToLower().CompareTo("null") == 0)
                    sNewCPlus = null;
                else
                    sNewCPlus = sCPlus;
                if (sGrade.Equals("C+"))
                    sNewGrade = sNewCPlus;
            } // admin specified an equivalency for C+
            string sNewC = "C";
            if (sC != null && sC.CompareTo("") != 0)
            { // admin specified an equivalency for C
                if (sC.ToLower().CompareTo("null") == 0)
                    sNewC = null;
                else
                    sNewC = sC;
                if (sGrade.Equals("C"))
                    sNewGrade = sNewC;
            } // admin specified an equivalency for C
            string sNewCMinus = "C-";
            if (sCMinus != null && sCMinus.CompareTo("") != 0)
            { // admin specified an equivalency for C-
                if (sCMinus.ToLower().CompareTo("null") == 0)
                    sNewCMinus = null;
                else
                    sNewCMinus = sCMinus;
                if (sGrade.Equals("C-"))
                    sNewGrade = sNewCMinus;
            } // admin specified an equivalency for C-
            string sNewDPlus = "D+";
            if (sDPlus != null && sDPlus.CompareTo("") != 0)
            { // admin specified an equivalency for D+
                if (sDPlus.ToLower().CompareTo("null") == 0)
                    sNewDPlus = null;
                else
                    sNewDPlus = sDPlus;
                if (sGrade.Equals("D+"))
                    sNewGrade = sNewDPlus;
            } // admin specified an equivalency for D+
            string sNewD = "D";
            if (sD != null && sD.CompareTo("") != 0)
            { // admin specified an equivalency for D
                if (sD.ToLower().CompareTo("null") == 0)
                    sNewD = null;
                else
                    sNewD = sD;
                if (sGrade.Equals("D"))
                    sNewGrade = sNewD;
            } // admin specified an equivalency for D
            string sNewDMinus = "D-";
            if (sDMinus != null && sDMinus.CompareTo("") != 0)
            { // admin specified an equivalency for D-
                if (sDMinus.ToLower().CompareTo("null") == 0)
                    sNewDMinus = null;
                else
                    sNewDMinus = sDMinus;
                if (sGrade.Equals("D-"))
                    sNewGrade = sNewDMinus;
            } // admin specified an equivalency for D-
            string sNewF = "F";
            if (sF != null && sF.CompareTo("") != 0)
            { // admin specified an equivalency for F
                if (sF.ToLower().CompareTo("null") == 0)
                    sNewF = null;
                else
                    sNewF = sF;
                if (sGrade.Equals("F"))
                    sNewGrade = sNewF;
            } // admin specified an equivalency for F
            string sNewIncomplete = "I";
            if (sIncomplete != null && sIncomplete.CompareTo("") != 0)
            { // admin specified an equivalency for I
                if (sIncomplete.ToLower().CompareTo("null") == 0)
                    sNewIncomplete = null;
                else
                    sNewIncomplete = sIncomplete;
                if (sGrade.Equals("I"))
                    sNewGrade = sNewIncomplete;
            } // admin specified an equivalency for I
            /******************************************/
            /*** Grades, and their point values, are  */
            /* all normalized, and in variables.    ***/
            /******************************************/
            //
            // get all the grade percentages into integer equivalents
            int iAPlusPercent = 100;
            // Each percent keeps its built-in default when the setting is missing or blank.
            // Convert.ToInt32 throws on a setting that is not a whole number.
            if (sAPlusPercent != null && sAPlusPercent.CompareTo("") != 0)
                iAPlusPercent = Convert.ToInt32(sAPlusPercent);

            int iAPercent = 96;
            if (sAPercent != null && sAPercent.CompareTo("") != 0)
                iAPercent = Convert.ToInt32(sAPercent);

            int iAMinusPercent = 93;
            if (sAMinusPercent != null && sAMinusPercent.CompareTo("") != 0)
                iAMinusPercent = Convert.ToInt32(sAMinusPercent);

            int iBPlusPercent = 89;
            if (sBPlusPercent != null && sBPlusPercent.CompareTo("") != 0)
                iBPlusPercent = Convert.ToInt32(sBPlusPercent);

            int iBPercent = 86;
            if (sBPercent != null && sBPercent.CompareTo("") != 0)
                iBPercent = Convert.ToInt32(sBPercent);

            int iBMinusPercent = 83;
            if (sBMinusPercent != null && sBMinusPercent.CompareTo("") != 0)
                iBMinusPercent = Convert.ToInt32(sBMinusPercent);

            int iCPlusPercent = 79;
            if (sCPlusPercent != null && sCPlusPercent.CompareTo("") != 0)
                iCPlusPercent = Convert.ToInt32(sCPlusPercent);

            int iCPercent = 76;
            if (sCPercent != null && sCPercent.CompareTo("") != 0)
                iCPercent = Convert.ToInt32(sCPercent);

            int iCMinusPercent = 73;
            if (sCMinusPercent != null && sCMinusPercent.CompareTo("") != 0)
                iCMinusPercent = Convert.ToInt32(sCMinusPercent);

            int iDPlusPercent = 69;
            if (sDPlusPercent != null && sDPlusPercent.CompareTo("") != 0)
                iDPlusPercent = Convert.ToInt32(sDPlusPercent);

            int iDPercent = 66;
            if (sDPercent != null && sDPercent.CompareTo("") != 0)
                iDPercent = Convert.ToInt32(sDPercent);

            int iDMinusPercent = 63;
            if (sDMinusPercent != null && sDMinusPercent.CompareTo("") != 0)
                iDMinusPercent = Convert.ToInt32(sDMinusPercent);

            int iFPercent = 59;
            if (sFPercent != null && sFPercent.CompareTo("") != 0)
                iFPercent = Convert.ToInt32(sFPercent);

            // A grade that the admin turned off has no point value, so it is an error condition.
            if (sNewGrade == null)
                return -1;
            // if the grade is a letter grade, return its percent as its point value, using the int variables holding the letter grades' percents
            if (sNewGrade.CompareTo(sNewAPlus) == 0)
                return iAPlusPercent;
            if (sNewGrade.CompareTo(sNewA) == 0)
                return iAPercent;
            if (sNewGrade.CompareTo(sNewAMinus) == 0)
                return iAMinusPercent;
            if (sNewGrade.CompareTo(sNewBPlus) == 0)
                return iBPlusPercent;
            if (sNewGrade.CompareTo(sNewB) == 0)
                return iBPercent;
            if (sNewGrade.CompareTo(sNewBMinus) == 0)
                return iBMinusPercent;
            if (sNewGrade.CompareTo(sNewCPlus) == 0)
                return iCPlusPercent;
            if (sNewGrade.CompareTo(sNewC) == 0)
                return iCPercent;
            if (sNewGrade.CompareTo(sNewCMinus) == 0)
                return iCMinusPercent;
            if (sNewGrade.CompareTo(sNewDPlus) == 0)
                return iDPlusPercent;
            if (sNewGrade.CompareTo(sNewD) == 0)
                return iDPercent;
            if (sNewGrade.CompareTo(sNewDMinus) == 0)
                return iDMinusPercent;
            if (sNewGrade.CompareTo(sNewF) == 0)
                return iFPercent;
            // Incomplete and an empty grade both count as zero points and not as an error.
            if (sNewGrade.CompareTo(sNewIncomplete) == 0)
                return 0;
            if (sNewGrade.CompareTo("") == 0)
                return 0;
            //
            // Otherwise, sGrade is not a valid letter grade, so return its percent as its point value,
            // as long as it is a valid Int32, and between 0 and 100, inclusive. If not, -1 is returned, noting a point value error exists.
            int iGrade = -1;
            // The fallback parses the original sGrade, not the renamed one. Text that is neither a
            // known grade name nor an integer gives -1.
            try { iGrade = Convert.ToInt32(sGrade); } catch { return -1; }
            // Only 0 to 100 inclusive is accepted; 101 or -5 gives -1 just as unparsable text
            // does.
            if (iGrade < 0 || iGrade > 100)
                return -1;
            //
            // It appears we have a valid Int32 percent string, having iGrade as its value.
            return iGrade;
        } // method body ends


        /**********************************************/
        /** computeLetterGrade functions **************/
        /**********************************************/
        /* Parameters:
         *      iCombinedWeight - total points available for Student, or Pool, or Class
         *      iCombinedPoints - total points realized by Student, or Pool, or Class
         *      userHash - holds the admin's grade names and grade percents
         * Returns:
         *      The letter grade for the grade, as a String.
         * Note:
         *      This method and the method computePointsForGrade(String sGrade) are inverses of each other.
         */
        public string computeLetterGrade(int iCombinedWeight, int iCombinedPoints, System.Collections.Hashtable userHash)
        { // method body begins
            //
            // If iCombinedWeight is zero, just return "I"
            if (iCombinedWeight == 0)
                return "I";
            //
            // get all the letter grades and their percent equivalents into their own local variables
            string sAPlus = (string)userHash["A+GradeSub"];
            string sA = (string)userHash["AGradeSub"];
            string sAMinus = (string)userHash["A-GradeSub"];
            string sBPlus = (string)userHash["B+GradeSub"];
            string sB = (string)userHash["BGradeSub"];
            string sBMinus = (string)userHash["B-GradeSub"];
            string sCPlus = (string)userHash["C+GradeSub"];
            string sC = (string)userHash["CGradeSub"];
            string sCMinus = (string)userHash["C-GradeSub"];
            string sDPlus = (string)userHash["D+GradeSub"];
            string sD = (string)userHash["DGradeSub"];
            string sDMinus = (string)userHash["D-GradeSub"];
            string sF = (string)userHash["FGradeSub"];
            //
            string sAPlusPercent = (string)userHash["A+GradePercent"];
            string sAPercent = (string)userHash["AGradePercent"];
            string sAMinusPercent = (string)userHash["A-GradePercent"];
            string sBPlusPercent = (string)userHash["B+GradePercent"];
            string sBPercent = (string)userHash["BGradePercent"];
            string sBMinusPercent = (string)userHash["B-GradePercent"];
            string sCPlusPercent = (string)userHash["C+GradePercent"];
            string sCPercent = (string)userHash["CGradePercent"];
            string sCMinusPercent = (string)userHash["C-GradePercent"];
            string sDPlusPercent = (string)userHash["D+GradePercent"];
            string sDPercent = (string)userHash["DGradePercent"];
            string sDMinusPercent = (string)userHash["D-GradePercent"];
            string sFPercent = (string)userHash["FGradePercent"];

            //
            //
            // Now that we have all grades and percentages in variables, we can go to work.
            string sNewAPlus = "A+";
            // The same rules as in computePointsForGrade: blank keeps the letter, "null" turns the
            // grade off, and other text renames it. The two methods must read the same keys and
            // defaults to stay inverses.
            if (sAPlus != null && sAPlus.CompareTo("") != 0)
            { // admin specified an equivalency for A-Plus
                if (sAPlus.ToLower().CompareTo("null") == 0)
                    sNewAPlus = null;
                else
                    sNewAPlus = sAPlus;
            } // admin specified an equivalency for A+
            string sNewA = "A";
            if (sA != null && sA.CompareTo("") != 0)
            { // admin specified an equivalency for A
                if (sA.ToLower().CompareTo("null") == 0)
                    sNewA = null;
                else
                    sNewA = sA;
            } // admin specified an equivalency for A
            string sNewAMinus = "A-";
            if (sAMinus != null && sAMinus.CompareTo("") != 0)
            { // admin specified an equivalency for A-
                if (sAMinus.ToLower().CompareTo("null") == 0)
                    sNewAMinus = null;
                else
                    sNewAMinus = sAMinus;
            } // admin specified an equivalency for A-
            string sNewBPlus = "B+";
            if (sBPlus != null && sBPlus.CompareTo("") != 0)
            { // admin specified an equivalency for B-Plus
                if (sBPlus.ToLower().CompareTo("null") == 0)
                    sNewBPlus = null;
                else
                    sNewBPlus = sBPlus;
            } // admin specified an equivalency for B+
            string sNewB = "B";
            if (sB != null && sB.CompareTo("") != 0)
            { // admin specified an equivalency for B
                if (sB.ToLower().CompareTo("null") == 0)
                    sNewB = null;
                else
                    sNewB = sB;
            } // admin specified an equivalency for B
            string sNewBMinus = "B-";
            if (sBMinus != null && sBMinus.CompareTo("") != 0)
            { // admin specified an equivalency for B-
                if (sBMinus.ToLower().CompareTo("null") == 0)
                    sNewBMinus = null;
                else
                    sNewBMinus = sBMinus;
            } // admin specified an equivalency for B-
            string sNewCPlus = "C+";
            if (sCPlus != null && sCPlus.CompareTo("") != 0)
            { // admin specified an equivalency for C+
                if (sCPlus.ToLower().CompareTo("null") == 0)
                    sNewCPlus = null;
                else
                    sNewCPlus = sCPlus;
            } // admin specified an equivalency for C+
            string sNewC = "C";
            if (sC != null && sC.CompareTo("") != 0)
            { // admin specified an equivalency for C
                if (sC.ToLower().CompareTo("null") == 0)
                    sNewC = null;
                else
                    sNewC = sC;
            } // admin specified an equivalency for C
            string sNewCMinus = "C-";
            if (sCMinus != null && sCMinus.CompareTo("") != 0)
            { // admin specified an equivalency for C-
                if (sCMinus.ToLower().CompareTo("null") == 0)
                    sNewCMinus = null;
                else
                    sNewCMinus = sCMinus;
            } // admin specified an equivalency for C-
            string sNewDPlus = "D+";
            if (sDPlus != null && sDPlus.CompareTo("") != 0)
            { // admin specified an equivalency for D+
                if (sDPlus.ToLower().CompareTo("null") == 0)
                    sNewDPlus = null;
                else
                    sNewDPlus = sDPlus;
            } // admin specified an equivalency for D+
            string sNewD = "D";
            if (sD != null && sD.CompareTo("") != 0)
            { // admin specified an equivalency for D
                if (sD.ToLower().CompareTo("null") == 0)
                    sNewD = null;
                else
                    sNewD = sD;
            } // admin specified an equivalency for D
            string sNewDMinus = "D-";
            if (sDMinus != null && sDMinus.CompareTo("") != 0)
            { // admin specified an equivalency for D-
                if (sDMinus.ToLower().CompareTo("null") == 0)
                    sNewDMinus = null;
                else
                    sNewDMinus = sDMinus;
            } // admin specified an equivalency for D-
            string sNewF = "F";
            if (sF != null && sF.CompareTo("") != 0)
            { // admin specified an equivalency for F
                if (sF.ToLower().CompareTo("null") == 0)
                    sNewF = null;
                else
                    sNewF = sF;
            } // admin specified an equivalency for F
            /******************************************/
            /*** Possibly customized grades following */
            /* are all normalized, in variables.    ***/
            /******************************************/
            //
            // Now get all the grade percentages into integer equivalents.
            int iAPlusPercent = 100;
            // These defaults must match those in computePointsForGrade, or a letter and its
            // percent will not round-trip.
            if (sAPlusPercent != null && sAPlusPercent.CompareTo("") != 0)
                iAPlusPercent = Convert.ToInt32(sAPlusPercent);
            int iAPercent = 96;
            if (sAPercent != null && sAPercent.CompareTo("") != 0)
                iAPercent = Convert.ToInt32(sAPercent);
            int iAMinusPercent = 93;
            if (sAMinusPercent != null && sAMinusPercent.CompareTo("") != 0)
                iAMinusPercent = Convert.ToInt32(sAMinusPercent);
            int iBPlusPercent = 89;
            if (sBPlusPercent != null && sBPlusPercent.CompareTo("") != 0)
                iBPlusPercent = Convert.ToInt32(sBPlusPercent);
            int iBPercent = 86;
            if (sBPercent != null && sBPercent.CompareTo("") != 0)
                iBPercent = Convert.ToInt32(sBPercent);
            int iBMinusPercent = 83;
            if (sBMinusPercent != null && sBMinusPercent.CompareTo("") != 0)
                iBMinusPercent = Convert.ToInt32(sBMinusPercent);
            int iCPlusPercent = 79;
            if (sCPlusPercent != null && sCPlusPercent.CompareTo("") != 0)
                iCPlusPercent = Convert.ToInt32(sCPlusPercent);
            int iCPercent = 76;
            if (sCPercent != null && sCPercent.CompareTo("") != 0)
                iCPercent = Convert.ToInt32(sCPercent);
            int iCMinusPercent = 73;
            if (sCMinusPercent != null && sCMinusPercent.CompareTo("") != 0)
                iCMinusPercent = Convert.ToInt32(sCMinusPercent);
            int iDPlusPercent = 69;
            if (sDPlusPercent != null && sDPlusPercent.CompareTo("") != 0)
                iDPlusPercent = Convert.ToInt32(sDPlusPercent);
            int iDPercent = 66;
            if (sDPercent != null && sDPercent.CompareTo("") != 0)
                iDPercent = Convert.ToInt32(sDPercent);
            int iDMinusPercent = 63;
            if (sDMinusPercent != null && sDMinusPercent.CompareTo("") != 0)
                iDMinusPercent = Convert.ToInt32(sDMinusPercent);
            int iFPercent = 59;
            if (sFPercent != null && sFPercent.CompareTo("") != 0)
                iFPercent = Convert.ToInt32(sFPercent);
            //
            // prepare an ArrayList each to receive the grade names, along with accompanying ArrayList to receive the grade percentages
            ArrayList arrayListGradeNames = new ArrayList();
            ArrayList arrayListGradePercents = new ArrayList();
            //
            // insert grade names and grade percents into their respective arrayLists, keeping sort order
            insertGradeNameAndPercentIntoGradeAssignArrayLists(iAPlusPercent, sNewAPlus, arrayListGradeNames, arrayListGradePercents);
            insertGradeNameAndPercentIntoGradeAssignArrayLists(iAPercent, sNewA, arrayListGradeNames, arrayListGradePercents);
            insertGradeNameAndPercentIntoGradeAssignArrayLists(iAMinusPercent, sNewAMinus, arrayListGradeNames, arrayListGradePercents);
            insertGradeNameAndPercentIntoGradeAssignArrayLists(iBPlusPercent, sNewBPlus, arrayListGradeNames, arrayListGradePercents);
            insertGradeNameAndPercentIntoGradeAssignArrayLists(iBPercent, sNewB, arrayListGradeNames, arrayListGradePercents);
            insertGradeNameAndPercentIntoGradeAssignArrayLists(iBMinusPercent, sNewBMinus, arrayListGradeNames, arrayListGradePercents);
            insertGradeNameAndPercentIntoGradeAssignArrayLists(iCPlusPercent, sNewCPlus, arrayListGradeNames, arrayListGradePercents);
            insertGradeNameAndPercentIntoGradeAssignArrayLists(iCPercent, sNewC, arrayListGradeNames, arrayListGradePercents);
            insertGradeNameAndPercentIntoGradeAssignArrayLists(iCMinusPercent, sNewCMinus, arrayListGradeNames, arrayListGradePercents);
            insertGradeNameAndPercentIntoGradeAssignArrayLists(iDPlusPercent, sNewDPlus, arrayListGradeNames, arrayListGradePercents);
            insertGradeNameAndPercentIntoGradeAssignArrayLists(iDPercent, sNewD, arrayListGradeNames, arrayListGradePercents);
            insertGradeNameAndPercentIntoGradeAssignArrayLists(iDMinusPercent, sNewDMinus, arrayListGradeNames, arrayListGradePercents);
            insertGradeNameAndPercentIntoGradeAssignArrayLists(iFPercent, sNewF, arrayListGradeNames, arrayListGradePercents);
            // grades the admin turned off have a null name, so take them out of both lists
            int iNullNamePtr;
            while ((iNullNamePtr = arrayListGradeNames.IndexOf(null)) >= 0)
            {
                arrayListGradeNames.RemoveAt(iNullNamePtr);
                arrayListGradePercents.RemoveAt(iNullNamePtr);
            }
            //
            // Determine the letter grade to associate with iCombinedWeight and iCombinedPoints
            string sNewGrade = "";
            // The start values of -1 are always overwritten before they are read.
            int iConsecutiveHighPercent = -1;
            int iConsecutiveLowPercent = -1;
            float fCombinedWeight = (float)iCombinedWeight;
            float fCombinedPoints = (float)iCombinedPoints;
            // Callers sum each grade's percent times its weight into the points, so the ratio is
            // the percent, e.g. 90 percent on a weight of 50 gives 4500 points and 90, which the
            // helper then trims into iPercent.
            float fPercent = fCombinedPoints / fCombinedWeight;
            int iPercent = TrimFloatIntoIntegerByDroppingDecimalPlaces(fPercent);
            //
            // Go through arrayLists backwards, looking for at least 2 in a row, such that lowerPercent gets position, and Percent <= higherPercent
            for (int iArrPtr = arrayListGradeNames.Count - 1; iArrPtr >= 1; iArrPtr--)
            { // arrayLists loop
                iConsecutiveHighPercent = (int)arrayListGradePercents[iArrPtr];
                iConsecutiveLowPercent = (int)arrayListGradePercents[iArrPtr - 1];
                if (iPercent > iConsecutiveLowPercent)
                { // Percent is determined by this pair of consecutive percents
                    sNewGrade = (String)arrayListGradeNames[iArrPtr];
                    return sNewGrade;
                } // Percent is determined by this pair of consecutive percents
            } // arrayLists loop
            // If this point is reached, it could still be the first two (arrayLists zero), so test for
            // it, before returning "F"
            iConsecutiveHighPercent = (int)arrayListGradePercents[0];
            float fConsecutiveHighPercent = (float)iConsecutiveHighPercent;
            if (fPercent <= fConsecutiveHighPercent)
            { // Percent is determined by these percents
                sNewGrade = (String)arrayListGradeNames[0];
                return sNewGrade;
            } // Percent is determined by these percents
            //
            // There is nothing left to test, so return the F grade, because none of the conditional clauses were satisfied
            return sNewF;
        } // method body ends



        /******************************************************/
        /** insertGradeNameAndPercentIntoGradeAssignArrayLists
         * The point of this method is to receive the admin-customized grade names
         * and percentages, and insert them in two corresponding ArrayLists,
         * with all coordinated, and sorted by ascending percent.
         *
         * note:
         * The first grade of "A+" goes at the end of the arrayLists, instead of at the top,
         * because later we traverse the arrayLists backwards
         * when we determine the letter grade to use when calculating a Student's grade at an Assignment.
         */
        public void insertGradeNameAndPercentIntoGradeAssignArrayLists(int iRealPercent, string sRealGradeName, System.Collections.ArrayList gradeNameArrayList, System.Collections.ArrayList gradePercentArrayList)
        { // method body begins
            for (int iArrPtr = 0; iArrPtr < gradeNameArrayList.Count; iArrPtr++)
            { // loop sees where in arrayLists the current grade should be inserted, due to sorting.
                int iGradePercentEquivalent = (int)(gradePercentArrayList[iArrPtr]);
                // Using <= puts a new value in front of any equal percent already present. That
                // keeps ascending order and places ties by reverse arrival.
                if (iRealPercent <= iGradePercentEquivalent)
                { // method body inserts the new values in their respective lists appropriately
                    // Both lists take the insert at the same index, so a name and its percent stay
                    // paired by position. Callers must pass lists that are already paired and
                    // sorted.
                    gradePercentArrayList.Insert(iArrPtr, iRealPercent);
                    gradeNameArrayList.Insert(iArrPtr, sRealGradeName);
                    return;
                } // method body inserts the new values in their respective lists appropriately
            } // loop sees where in arrayLists the current grade should be inserted, due to sorting
            // end of the arrayLists has been arrived at without success, so insert new values at end of arrayLists.
            gradePercentArrayList.Add(iRealPercent);
            gradeNameArrayList.Add(sRealGradeName);
        } // method body ends


        /******************************************************/
        /** hasUserMarkedEventDone
         * Looks up the event in the user's records ArrayLists, and tells
         * whether its tracking value marks the event as done.
         */
        public bool hasUserMarkedEventDone(int iEventID, System.Collections.ArrayList recordsEventIDArrayList, System.Collections.ArrayList recordsTrackingArrayList)
        { // method body begins
            // The two lists are parallel: the tracking value for an event sits at the same index
            // as its ID.
            bool bDoneSearching = false;
            bool bMarkedDone = false;
            int iArrPtr = 0;
            while (!bDoneSearching)
            { // loop searches the records for the event
                if (iArrPtr >= recordsEventIDArrayList.Count)
                    bDoneSearching = true;
                else
                {
                    int iRecordEventID = (int)recordsEventIDArrayList[iArrPtr];
                    // Only the first record with this EventID is examined; later duplicates are
                    // ignored.
                    if (iRecordEventID == iEventID)
                    { // event found, so check its tracking value
                        int iTracking = (int)recordsTrackingArrayList[iArrPtr];
                        // Only a tracking value of exactly 1 counts as done. Any other value, or
                        // no record at all (including empty lists), gives false.
                        if (iTracking == 1)
                            bMarkedDone = true;
                        bDoneSearching = true;
                    } // event found, so check its tracking value
                    else
                        iArrPtr++;
                }
            } // loop searches the records for the event
            return bMarkedDone;
        } // method body ends


        public void appendHtmlIndividualGradesTableHeadings(int intStudentUserID, int intStudentCourseID, int intStudentSyllabusID, System.Collections.Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
        { // method body begins
            string sTempo = "";
            BeginHtmlTableRow(responseBodyArrayList);
            // Each cell gets the same 2,2 arguments and a width given as a string; the widths here
            // add up to 500.
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "140");
            // A user ID of 0 shows plain headings. Any other ID makes the Assignment and Due Date
            // headings into links that reload the personal grades page, each with its own query.
            if (intStudentUserID == 0)
                sTempo = "Assignment";
            else
                sTempo = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?PersonalGrades\">Assignment</a>";
            AppendHtmlReversedLabel(sTempo, true, -1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "70");
            AppendHtmlReversedLabel("Grade", true, -1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "70");
            AppendHtmlReversedLabel("Weight", true, -1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "70");
            AppendHtmlReversedLabel("% of Final", true, -1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "125");
            AppendHtmlReversedLabel("Submitted", true, -1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "125");
            if (intStudentUserID == 0)
                sTempo = "Due Date";
            else
                sTempo = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?PersonalGradesDDS\">Due Date</a>";
            AppendHtmlReversedLabel(sTempo, true, -1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
        } // method body ends

        /****************************************************************/
        /** appendHtmlClassGradesTableHeadings
         * The subroutine of appendDirections2FacultyAssignGradesPge formats the
         * various table heading items, all in one place, per instructor's grading mode.
         * It is called each time a new TABLE designed to accompany an Assignment's grade
         * items is created.
         */
        public void appendHtmlClassGradesTableHeadings(int iGradingMode, bool bGradeByPoints, System.Collections.Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
        { // method body begins


            string sHeading = "";

            BeginHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableHeader(responseBodyArrayList, "RealName", 2, 2);
            AppendHtmlReversedLabel("Student Name", true, -1, userHash, responseBodyArrayList);
            ConcludeHtmlTableHeader(responseBodyArrayList);

            BeginHtmlTableHeader(responseBodyArrayList, "UserName", 2, 2);
            AppendHtmlReversedLabel("User Name", true, -1, userHash, responseBodyArrayList);
            ConcludeHtmlTableHeader(responseBodyArrayList);


            BeginHtmlTableHeader(responseBodyArrayList, "Pending", 2, 2);
            // Modes 1, 2 and 3 each set their own label. Any other mode leaves the heading as an
            // empty label.
            if (iGradingMode == 1)
                sHeading = "Pending";
            else if (iGradingMode == 2)
                sHeading = "Grade";
            else if (iGradingMode == 3)
                sHeading = "Tracking";
            AppendHtmlReversedLabel(sHeading, true, -1, userHash, responseBodyArrayList);
            ConcludeHtmlTableHeader(responseBodyArrayList);

            // Only mode 1 adds the extra columns. Modes 2 and 3 end the row after three headings.
            if (iGradingMode == 1)
            { // In pending mode, also have graded, points, average, percent, and final
                BeginHtmlTableHeader(responseBodyArrayList, "GradedSoFar", 2, 2);
                AppendHtmlReversedLabel("Graded", true, -1, userHash, responseBodyArrayList);
                ConcludeHtmlTableHeader(responseBodyArrayList);

                // The Points column appears only when grading by points, so the column count in
                // mode 1 is either seven or eight.
                if (bGradeByPoints == true)
                { // student submits points earned
                    BeginHtmlTableHeader(responseBodyArrayList, "Points", 2, 2);
                    AppendHtmlReversedLabel("Points", true, -1, userHash, responseBodyArrayList);
                    ConcludeHtmlTableHeader(responseBodyArrayList);
                } // student submits points earned

                BeginHtmlTableHeader(responseBodyArrayList, "Average", 2, 2);
                AppendHtmlReversedLabel("Average", true, -1, userHash, responseBodyArrayList);
                ConcludeHtmlTableHeader(responseBodyArrayList);

                BeginHtmlTableHeader(responseBodyArrayList, "Percent", 2, 2);
                AppendHtmlReversedLabel("Percent", true, -1, userHash, responseBodyArrayList);
                ConcludeHtmlTableHeader(responseBodyArrayList);

                BeginHtmlTableHeader(responseBodyArrayList, "Final", 2, 2);
                AppendHtmlReversedLabel("Final", true, -1, userHash, responseBodyArrayList);
                ConcludeHtmlTableHeader(responseBodyArrayList);

                BeginHtmlTableHeader(responseBodyArrayList, "Comments", 2, 2);
                AppendHtmlReversedLabel("Comments", true, -1, userHash, responseBodyArrayList);
                ConcludeHtmlTableHeader(responseBodyArrayList);

            } // In pending mode, also have graded, points, average, percent, and final

            ConcludeHtmlTableRow(responseBodyArrayList);
        } // method body ends


        /***********************************************
         * getGradeForEvent
         * The subroutine of appendHtmlIndividualGradesTable2Faculty gets the grade
         * for a specified User ID, course ID, syllabus ID, and event ID.
         */
        public string getGradeForEvent(string sEventID, int intUserID, int intCourseID, int intSyllabusID, System.Collections.Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
        { // method body begins
            string sGrade = null;
            int intEventID;
            // A non-numeric event ID returns null at once. Only the parsed integer goes into the
            // query text.
            if (!Int32.TryParse(sEventID, out intEventID))
                return sGrade;
            // Rows sort by the length of DateTime and then by DateTime itself, and the loop below
            // keeps the last row. So the grade kept is the one from the row sorted last.
            string sSelectGrade = "" +
                "Select Grade from Records where UserID = " + intUserID +
                " and CourseID = " + intCourseID +
                " and SyllabusID = " + intSyllabusID +
                " and EventID = " + intEventID +
                " order by datalength(DateTime), DateTime";

            // finished building query, so submit it to DB
            SqlDataReader SDReader = SubmitSqlExecuteReader(sSelectGrade, true, userHash);
            // A null reader or no matching rows leaves sGrade null. Callers can tell that apart
            // from an empty grade, which comes back as "".
            if (SDReader != null)
            { // query succeeded
                while (SDReader.Read())
                { // loop keeps the last (most recent) grade value
                    sGrade = SDReader["Grade"] as string;
                    // A stored null becomes "" and other grades are trimmed, so a null result
                    // means only that no row was read.
                    if (sGrade != null)
                        sGrade = sGrade.Trim();
                    else
                        sGrade = "";
                } // loop keeps the last (most recent) grade value
                // The reader is closed only after every row has been read, since the loop depends
                // on the last row.
                SDReader.Close();
            } // query succeeded

            return sGrade;
        } // method body ends


        /**********************************************/
        /** collectAssignmentsIntoArrayLists
         * This function starts with a Syllabus in which there is a batch of interactions,
         * and fills the given ArrayLists with the interactions that are gradebook assignments,
         * leaving out those with zero weight where the settings ask for it.
         */
        public bool collectAssignmentsIntoArrayLists(int intSyllabusID, System.Collections.ArrayList assignmentEventIDArrayList, System.Collections.ArrayList assignmentEventTypeArrayList, System.Collections.ArrayList assignmentHeadingArrayList, System.Collections.ArrayList assignmentTextArrayList, System.Collections.ArrayList assignmentWeightArrayList, System.Collections.Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
        { // method body begins
            HttpContext context = (HttpContext)userHash["HttpContext"];

            string sQuery = "";
            int iWeight = -1;
            int iHeadingNumber = -1;

            ArrayList allSyllabusEventIDArrayList = new ArrayList();
            ArrayList allSyllabusDeterminingSyllabusOutcomeArrayList = new ArrayList();
            //
            int iDeterminingSyllabusOutcomeID = -1;
            int iSyllabusOutcomeEventID = -1;
            //
            ArrayList syllabusEventIDArrayList = null;
            ArrayList syllabusEventTypeArrayList = null;
            ArrayList syllabusEventHeadingArrayList = null;
            ArrayList syllabusEventTrackingArrayList = null;
            ArrayList syllabusEventWeightArrayList = null;
            ArrayList syllabusEventDeadlineArrayList = null;
            ArrayList syllabusEventTextArrayList = null;
            ArrayList syllabusEventColumnArrayList = null;
            ArrayList syllabusEventFormatArrayList = null;
            ArrayList syllabusEventGalleryArrayList = null;

            Syllabus syllabus = new Syllabus();

            //
            // In order to have faster performance, check to see if the Syllabus's caches have been set,
            // and if they have, then use them.  Otherwise load the Syllabus into the cache,
            // and then use the caches.
            if (context.Cache["Syllabus" + intSyllabusID + "EventEventIDArrayList"] != null)
                syllabusEventIDArrayList = (ArrayList)context.Cache["Syllabus" + intSyllabusID + "EventEventIDArrayList"];
            else
            {
                // Loading fills the cache under the same "Syllabus" + ID + list-name keys that are
                // read below.
                syllabus.loadSyllabusIntoCache(true, intSyllabusID, userHash, responseBodyArrayList);
                syllabusEventIDArrayList = (ArrayList)context.Cache["Syllabus" + intSyllabusID + "EventEventIDArrayList"];
            }
            //
            syllabusEventTypeArrayList = (ArrayList)context.Cache["Syllabus" + intSyllabusID + "EventTypeArrayList"];
            syllabusEventHeadingArrayList = (ArrayList)context.Cache["Syllabus" + intSyllabusID + "EventHeadingArrayList"];
            syllabusEventTrackingArrayList = (ArrayList)context.Cache["Syllabus" + intSyllabusID + "TrackingArrayList"];
            syllabusEventWeightArrayList = (ArrayList)context.Cache["Syllabus" + intSyllabusID + "WeightArrayList"];
            syllabusEventDeadlineArrayList = (ArrayList)context.Cache["Syllabus" + intSyllabusID + "DeadlineArrayList"];
            syllabusEventTextArrayList = (ArrayList)context.Cache["Syllabus" + intSyllabusID + "TextArrayList"];
            syllabusEventColumnArrayList = (ArrayList)context.Cache["Syllabus" + intSyllabusID + "ColumnsArrayList"];
            syllabusEventFormatArrayList = (ArrayList)context.Cache["Syllabus" + intSyllabusID + "FormattingArrayList"];
            syllabusEventGalleryArrayList = (ArrayList)context.Cache["Syllabus" + intSyllabusID + "GalleryArrayList"];
            
            for (int i = 0; i < syllabusEventIDArrayList.Count; i++)
            { // get first-level EventIDs, and loop looks for SOs
                int iEventType = (int)syllabusEventTypeArrayList[i];

                // this first-level event is an SO, and it therefore has interactions
                // that are SO Interactions and indirectly assessed Assignments
                if (iEventType == 19 || iEventType == 20 ||
                    iEventType == 28 || iEventType == 29)
                { // event is an SO, a survey, or a diagnostic
                    bool bIsNoNAssignment = false;

                    try
                    {
                        iHeadingNumber = Convert.ToInt32((string)syllabusEventHeadingArrayList[i]);
                    }
                    catch
                    {
                        // An outcome whose heading is not an integer is logged and skipped. It
                        // then never reaches the zero-weight test, so it can never be excluded by
                        // it.
                        bIsNoNAssignment = true;
                        AppendToSerfMonitorTable("Problem converting ModuleID string \"" + syllabusEventHeadingArrayList[i] + "\" to Integer for EventID " + (int)syllabusEventIDArrayList[i]);
                    }

                    if (bIsNoNAssignment == false)
                    { // assignment number assignment to integer didn't fail
                        // These two lists grow together, so index i pairs a module number with its
                        // outcome's EventID.
                        allSyllabusDeterminingSyllabusOutcomeArrayList.Add(iHeadingNumber);
                        iSyllabusOutcomeEventID = (int)syllabusEventIDArrayList[i];
                        allSyllabusEventIDArrayList.Add(iSyllabusOutcomeEventID);
                    } // assignment number assignment to integer didn't fail
                } // event is an SO, a survey, or a diagnostic
            } // get first-level EventIDs, and loop looks for SOs
            //
            bool bHasPoints = false;
            // This setting is read only here. It makes zero-weight exams leave the gradebook;
            // strands, surveys and diagnostics with zero weight are left out either way.
            string sHasPoints = (string)userHash["NoZeroWeightExamsInGradebook"];
            if (sHasPoints != null && sHasPoints.ToLower().Equals("yes"))
                bHasPoints = true;
            //
            ArrayList arrayListWeightZeroEventIDs = new ArrayList();
            for (int i = 0; i < allSyllabusDeterminingSyllabusOutcomeArrayList.Count; i++)
            { // first big loop goes through EventIDs in ArrayLists for this course and syllabus, and finds each SOs with its module property,
                // also looking for assessments that are not attached to an SO, and if found, putting it in arrayListWeightZeroEventIDs
                iDeterminingSyllabusOutcomeID = (int)allSyllabusDeterminingSyllabusOutcomeArrayList[i];
                iSyllabusOutcomeEventID = (int)allSyllabusEventIDArrayList[i];
                // Get the first-level EventID's module type.
                int iModuleType = GetModuleType(iDeterminingSyllabusOutcomeID.ToString(), userHash, responseBodyArrayList);
                int iModeOfModule = GetModeOfModule(iDeterminingSyllabusOutcomeID, userHash, responseBodyArrayList);
                // An exam module in mode 1 is always left out, whatever its weight or the setting.
                if (iModuleType == c.MODULE_TYPE_EXAM && iModeOfModule == 1)
                    arrayListWeightZeroEventIDs.Add(iSyllabusOutcomeEventID);
                else if (iModuleType == c.MODULE_TYPE_EXAM || iModuleType == c.MODULE_TYPE_STRAND || 
                    iModuleType == c.MODULE_TYPE_SURVEY || iModuleType == c.MODULE_TYPE_DIAGNOSTIC)
                { // syllabus outcome here is exam, strand, survey or diagnostic
                    // so examine its weight
                    iWeight = -1;
                    sQuery = "" +
                        "Select Weight from Events where SyllabusID = " + intSyllabusID +
                        " and EventID = " + iSyllabusOutcomeEventID;
                    // A missing row keeps the weight at -1. That is treated the same as a weight
                    // below 1.
                    object objWeight = SubmitSqlExecuteScalar(sQuery, userHash);
                    if (objWeight != null)
                        iWeight = (int)objWeight;
                    // Any weight under 1, including -1 for no row, counts as zero weight here.
                    if (iWeight == -1 || iWeight < 1)
                    { // valid module or value type, that has zero weight
                        if (bHasPoints == true && iModuleType == c.MODULE_TYPE_EXAM)
                            arrayListWeightZeroEventIDs.Add(iSyllabusOutcomeEventID);
                        // this is the case of unassigned strands, surveys and diagnostics, so add it to the arrayListWeightZeroEventIDs to exclude
                        else if (iModuleType == c.MODULE_TYPE_STRAND || iModuleType == c.MODULE_TYPE_SURVEY || iModuleType == c.MODULE_TYPE_DIAGNOSTIC)
                            arrayListWeightZeroEventIDs.Add(iSyllabusOutcomeEventID);
                    } // valid module or value type, that has zero weight
                } // syllabus outcome here is exam, strand, survey or diagnostic
            } // first big loop goes through EventIDs in ArrayLists for this course and syllabus, and finds each SOs with its module property
            //
            bool bNoZeroWeightAssignmentsInGradebook = false;
            // This second setting controls ordinary assignments with zero weight, read from the
            // cached weights rather than the Events table.
            string s_NoZeroWeightAssignsInGradebook = (string)userHash["NoZeroWeightAssignsInGradebook"];
            if (s_NoZeroWeightAssignsInGradebook != null && s_NoZeroWeightAssignsInGradebook.ToLower().Equals("yes"))
                bNoZeroWeightAssignmentsInGradebook = true;
            if (bNoZeroWeightAssignmentsInGradebook)
            { // Only assignments with points are supposed to appear in the gradebook
                for (int i = 0; i < syllabusEventIDArrayList.Count; i++)
                { // next big loop goes through Events in ArrayLists for this course and syllabus, and finds each unassigned assignment for exclusion
                    int iEventID = (int)syllabusEventIDArrayList[i];
                    int iEventType = (int)syllabusEventTypeArrayList[i];
                    int iWeightValue = (int)syllabusEventWeightArrayList[i];
                    //
                    if (iWeightValue == 0)
                    { // current interaction has no weight
                        // The case labels and the default test list the assignment types. A
                        // "continue" in the default skips to the next event, so only assignment
                        // types reach the Add below.
                        switch (iEventType)
                        { // inner switch is based on the event's type
                            case 5:
                                // assignment type
                                break;
                            case 8:
                                // assignment type
                                break;
                            case 9:
                                // assignment type
                                break;
                            case 22:
                                // assignment type
                                break;
                            case 23:
                                // assignment type
                                break;
                            case 31:
                                // assignment type
                                break;
                            default:
                                // This range stops at 17, while the final pass accepts 13 to 20.
                                // So zero-weight events of type 18 to 20 are not added to the
                                // exclusion list here.
                                if (iEventType == c.ITEM_EMBEDDED_ASSIGNMENT || iEventType == c.ITEM_AJAX_GRADED_LAUNCH ||
                                    (iEventType >= 13 && iEventType <= 17))
                                    break;
                                else continue;
                        } // inner switch is based on the event's type
                          // the item is an assignment, but has no weight, so add it to arrayListWeightZeroEventIDs
                        arrayListWeightZeroEventIDs.Add(iEventID);
                    } // current interaction has no weight
                } // next big loop goes through Events for this course and syllabus, and finds each kind of assignment
            } // Only assignments with points are supposed to appear in the gradebook
            //
            string sAssignmentModuleHeading = null;
            string sAssignmentText = null;

            int iAssignmentWeight = -1;
            int iAssignmentEventID = -1;
            int iAssignmentEventType = -1;

            // This final pass keeps syllabus order. Every event of an assignment type that is not
            // in the zero-weight list goes into the output lists.
            for (int i = 0; i < syllabusEventIDArrayList.Count; i++)
            { // second big loop gets syllabus second layer event IDs and determines if they are gradebook-type assignments
                int iEventType = (int)syllabusEventTypeArrayList[i];
                // As above, "continue" in the default moves on to the next event, so
                // non-assignment types add nothing.
                switch (iEventType)
                { // inner switch is based on the event's type
                    case 5:
                        // assignment type
                        break;
                    case 8:
                        // assignment type
                        break;
                    case 9:
                        // assignment type
                        break;
                    case 22:
                        // assignment type
                        break;
                    case 23:
                        // assignment type
                        break;
                    case 31:
                        // assignment type
                        break;
                    default:
                        if (iEventType == c.ITEM_EMBEDDED_ASSIGNMENT || iEventType == c.ITEM_AJAX_GRADED_LAUNCH ||
                            (iEventType >= 13 && iEventType <= 20))
                            break;
                        else continue;
                } // inner switch is based on the event's type
                //
                // Otherwise this event is an assignment, but it is excluded when it is among the zero-weight events
                //
                iAssignmentEventID = (int)syllabusEventIDArrayList[i];
                //
                bool bWeightZero = false;
                // The scan does not stop at a match. A duplicate EventID in the exclusion list
                // does no harm, since it only sets the flag again.
                for (int iZWeightArrayList = 0; iZWeightArrayList < arrayListWeightZeroEventIDs.Count; iZWeightArrayList++)
                { // loop sees if Event's weight in Events is zero
                    int iDeterminingSyllabusOutcome = (int)arrayListWeightZeroEventIDs[iZWeightArrayList];
                    if (iAssignmentEventID == iDeterminingSyllabusOutcome)
                    { // This interaction's weight in Events is zero, so we will not put the interaction in the assignments ArrayList
                        bWeightZero = true;
                    } // This interaction's weight in Events is zero, so we will not put the interaction in the assignments ArrayList
                } // loop sees if Event's weight in Events is zero
                
                if (!bWeightZero)
                { // the interaction is a gradebook assignment, so add it to the assignment ArrayLists
                    // The five output lists are appended together in the same order, so they stay
                    // parallel by index. Callers should pass them empty, or aligned with each
                    // other.
                    assignmentEventIDArrayList.Add(iAssignmentEventID);

                    sAssignmentModuleHeading = (string)syllabusEventHeadingArrayList[i];
                    assignmentHeadingArrayList.Add(sAssignmentModuleHeading);

                    sAssignmentText = (string)syllabusEventTextArrayList[i];
                    assignmentTextArrayList.Add(sAssignmentText);

                    iAssignmentWeight = (int)syllabusEventWeightArrayList[i];
                    assignmentWeightArrayList.Add(iAssignmentWeight);

                    iAssignmentEventType = (int)syllabusEventTypeArrayList[i];
                    assignmentEventTypeArrayList.Add(iAssignmentEventType);
                } // the interaction is a gradebook assignment, so add it to the assignment ArrayLists
            } // second big loop gets syllabus second layer event IDs and determines if they are gradebook-type assignments
            //
            return true;
        } // method body ends

    } // public class Records
} // namespace

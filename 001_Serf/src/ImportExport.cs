using System;
using System.IO;
using System.Collections; 

namespace Serf
{
    public partial class ImportExport : Utility
    {
        /// <summary>
        /// Returns the index of the first line containing "serf exported" in any case, or -1 when
        /// none does or the list is empty.
        /// </summary>
        public int findStartOfExportedObject(ArrayList fromArrayList)
        {
            int arrayPosition = -1;
            bool foundFlag = false;
            int i = 0;

            while (!foundFlag && i < fromArrayList.Count)
            {

                String tempData = (String)fromArrayList[i];

                if (tempData.ToLower().IndexOf("serf exported") != -1)
                {
                    foundFlag = true;
                    arrayPosition = i;
                }

                // i never reaches Count inside the loop, so this branch never runs.
                if (i == fromArrayList.Count)
                {
                    foundFlag = true;
                }
                else
                {
                    i = i + 1;
                }
            }
            return arrayPosition;
        }
        public bool getPostedFileIntoArrayList(System.Web.HttpPostedFile postedFile, ArrayList receiveArrayList)
        {
            System.IO.Stream myStream = postedFile.InputStream;


            StreamReader streamReader = new StreamReader(myStream);

            int convertedValue = 0;
            String tempValue = "";
            bool rowReturn = false;
            bool endOfStream = false;

            //do a loop and get all of the file's data into an array
            while (!endOfStream)
            {
                try
                {
                    //will generate int value, 0 to 65000
                    convertedValue = streamReader.Read();
                }
                catch (IOException IOErrors)
                {
                    //an IO generates a -1 unpexpectedly, which
                    //means at EOF so end loop
                    IOErrors.ToString();
                    // Any read error is treated as end of data, so the lines read so far are kept
                    // and the method still returns true.
                    convertedValue = -1;
                }

                if (convertedValue == -1)
                {
                    endOfStream = true;
                }
                else
                {
                    //if 13, then it is a carriage return for a row
                    if (convertedValue == 13)
                    {
                        receiveArrayList.Add(tempValue);
                        tempValue = "";
                        rowReturn = true;
                    }
                    else
                    {
                        //if 10, then it is a line feed into a memo field
                        if (convertedValue == 10)
                        {
                            // A CR already ended this row, so the LF of a CR LF pair adds nothing;
                            // a lone LF, or a second LF in a row, adds a line, which may be empty.
                            if (rowReturn == false)
                            {
                                receiveArrayList.Add(tempValue);
                            }
                            tempValue = "";
                            rowReturn = false;
                        }
                        else
                        {
                            //data into string
                            tempValue = tempValue + (char)convertedValue;
                            // Clear the flag so a later LF is not taken as the second half of a CR
                            // LF pair.
                            rowReturn = false;
                        }
                    }
                }
            } //end while loop
            // Text after the last CR or LF is added as the final line.
            if (tempValue.Length > 0)
            {
                receiveArrayList.Add(tempValue);
            }
            streamReader.Close();

            return true;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

//=======================================
// this reads a csv (comma seperated value) chart
//=======================================

public class CSVReader<T> where T : CSVReaderItemBase, new()
{
    /// <summary>
    /// A chart whose text starts with this exact token is treated as encrypted, and the token
    /// itself is stripped before the rest is decoded.
    /// </summary>
    private static string encryptedToken = "%%Aq5RC4DALeV6%%";

    /// <summary>
    /// Shared by every call for the same T and cleared at the start of each load, so results never
    /// carry over between charts; two loads at once would clobber each other.
    /// </summary>
    private static List<List<string>> rows = new List<List<string>>();

    /// <summary>
    /// The first non-empty row holds the column names and each later row becomes one T. Text
    /// shorter than the token makes the Substring below throw.
    /// </summary>
    public static List<T> LoadCSV(string inName, string inText, bool inRequireEncrypted)
    {
        rows.Clear();

        string decryptedStr = string.Empty;

        string chartPrefix = inText.Substring(0, encryptedToken.Length);

        if (chartPrefix == encryptedToken)
        {
            decryptedStr = CDNParser.DeProcess(inText.Substring(encryptedToken.Length, inText.Length - encryptedToken.Length));
        }
        else
        {
            if(inRequireEncrypted)
            {
                Dbg.LogError("Found unencrypted chart but this isn't allowed on this build: " + inName);
                // A required-encrypted build resets the client here and returns an empty list
                // instead of parsing the plain chart.
                SharedUtils.CoreReset(SplashError.UNENCRYPTED_CHART);

                return new List<T>();
            }

            decryptedStr = inText;
        }

        //the current return character from file is 13 rather than 10 (97 vs 13 and 10)
        decryptedStr = decryptedStr.Replace("\r\n", "\n");

        List<string> testList = new List<string>();
        int typeBlock = 0;
        StringBuilder tempString = new StringBuilder();

        //Split rows instead of overall string to check for special value along row
        //things that are form with in the "" that contain ",", "returns", etc
        for (int i = 0; i < decryptedStr.Length; i++)
        {
            char thisChar = decryptedStr[i];

            //outside or not in a "" block
            if (typeBlock == 0)
            {
                //beginning of a "" block
                if (thisChar == '"')
                {
                    typeBlock++;
                    tempString.Append(thisChar);
                }
                //next line reached, add the current string to the list
                else if (thisChar == '\n')
                {
                    testList.Add(tempString.ToString());
                    tempString.Length = 0;
                }
                else if (i == decryptedStr.Length - 1)
                {
                    tempString.Append(thisChar);
                    testList.Add(tempString.ToString());
                    tempString.Length = 0;
                }
                else
                {
                    tempString.Append(thisChar);
                }
            }
            else
            {
                //end of a "" block
                if (thisChar == '"')
                {
                    typeBlock--;
                    tempString.Append(thisChar);
                }
                //line end reached, add  the current string to the list
                else if (thisChar == '\n')
                {
                    tempString.Append(thisChar);
                }
                //anything in a "" block
                else
                {
                    tempString.Append(thisChar);
                }
            }
        }
        if (tempString.Length > 0) testList.Add(tempString.ToString());

        for (int i = 0; i < testList.Count; i++)
        {
            string currTestLine = testList[i];

            // Blank lines are skipped, so rows and testList can be out of step from here on.
            if (string.IsNullOrEmpty(currTestLine))
            {
                continue;
            }

            List<string> currRow = new List<string>();
            rows.Add(currRow);

            int col = 0;
            int type = 0;
            StringBuilder currString = new StringBuilder();

            for (int j = 0; j < currTestLine.Length; j++)
            {
                char testChar = currTestLine[j];
                char tmpChar = testChar;

                // A backtick stands for a literal double quote in the cell value, because a real
                // quote only toggles quoting and is never stored.
                if (testChar == '`')
                {
                    tmpChar = '"';
                }

                //value is outside the "" block
                if (type == 0)
                {
                    //value is inside the "" block
                    if (testChar == '"')
                    {
                        type++;
                    }
                    //value ended, add and reset, and go to the next col
                    else if (testChar == ',')
                    {
                        currRow.Add(currString.ToString());
                        currString.Length = 0;
                        col++;
                        //last possible value in a row
                        if (j == currTestLine.Length - 1)
                        {
                            currRow.Add(currString.ToString());
                        }
                        // col is counted but never read, so the double increment has no effect on
                        // the cells.
                        col++;
                    }
                    else if (j == currTestLine.Length - 1)
                    {
                        currString.Append(tmpChar);
                        currRow.Add(currString.ToString());
                        currString.Length = 0;
                    }
                    else
                    {
                        currString.Append(tmpChar);
                    }
                }
                //value is inside the "" block
                else
                {
                    //value  inside the "" block is ended
                    if (testChar == '"')
                    {
                        type--;
                        // When a closing quote ends the line, the quoted value is added as the
                        // row's last cell.
                        if (j == currTestLine.Length - 1)
                        {
                            currRow.Add(currString.ToString());
                            currString.Length = 0;
                            col++;
                        }
                    }
                    else
                    {
                        currString.Append(tmpChar);
                    }
                }
            }
        }

        List<T> rowDefs = new List<T>();

        //read pre row to pre setup the id storage
        Dictionary<string, int> cats = new Dictionary<string, int>();
        // This throws if the chart has no rows, or if two headers share a name, because
        // Dictionary.Add rejects duplicate keys.
        for (int j = 0; j < rows[0].Count; j++)
        {
            cats.Add(rows[0][j], j);      //store  list of  Strings with associated  values to work with class checks short;
        }

        int numRows = cats.Count;

        for (int i = 1; i < rows.Count; i++)
        {
            T newRowDef = new T();

            string[] newIDValues = new string[numRows];

            // Init receives the array before it is filled, so the row sees the values written
            // below only if it keeps the reference.
            newRowDef.Init(cats, newIDValues);//pass in the id  definitions based on row (1) 

            // A row whose cell count differs from the header is logged and left out. testList[i]
            // can name the wrong line once blank lines have been skipped.
            if (rows[i].Count != numRows)
            {
                Dbg.LogError("Error with line: " + testList[i] + ", token count (" + rows[i].Count + ") does not match category count ("+numRows+")");
                continue;
            }

            //add the values that are in the csv
            for (int j = 0; j < numRows; j++)
            {
                newIDValues[j] = rows[i][j];
            }

            newRowDef.sheetKey = inName;
            newRowDef.LoadEntry();

            rowDefs.Add(newRowDef);
        }

        return rowDefs;
    }

}

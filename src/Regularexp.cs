/*
 * Turns a Google Sheets edit URL into its TSV export URL and logs one example at Start. A URL that
 * already contains "format=tsv" is returned unchanged.
 */
using System.Text.RegularExpressions;
using UnityEngine;

public class Regularexp : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        Debug.Log(ResolveGoogleExportURL("https://docs.google.com/spreadsheets/d/SPREADSHEET_ID/edit#gid=0"));
    }

    /// <summary>
    /// D captures the text between "/d/" and the next slash, and G captures everything after
    /// "gid=". For example, ".../d/ABC/edit#gid=0" becomes ".../d/ABC/export?gid=0&amp;format=tsv".
    /// Input that does not match comes back from Replace unchanged.
    /// </summary>
    static Regex Pattern = new Regex(@"^.+\/d\/(?<D>.+?)\/.+gid=(?<G>.+?)$", RegexOptions.Compiled);

    public static string ResolveGoogleExportURL(string input)
    {
        if (input.Contains("format=tsv"))
        {
            return input;
        }
        else
        {
            return Pattern.Replace(input, "http://docs.google.com/spreadsheets/d/${D}/export?gid=${G}&format=tsv");
        }
    }

}

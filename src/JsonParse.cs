/*
 * Splits a hard-coded JSON text into the runs of characters between braces and logs them. The
 * small node type at the end holds a parent name, a value and an array flag.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class JsonParse : MonoBehaviour
{
    public string testString = "{\"people\":[{\"firstName\":\"Alex\",\"lastName\":\"Sample\",\"email\":\"aaaa\"}," +
        "{\"firstName\":\"Jordan\",\"lastName\":\"Example\",\"email\":\"bbbb\"}," +
        "{\"firstName\":\"Casey\",\"lastName\":\"Placeholder\",\"email\":\"cccc\"}]}";

	// Use this for initialization
	void Start () {
        Debug.Log(testString);
        Debug.Log("============================================================================");

        // Matches runs of non-brace characters, plus an empty match at each brace. Here the logged
        // runs are "people":[, each object's body, the commas between objects and the closing ].
        string pattern = "[^{}]*";
        MatchCollection mc = Regex.Matches(testString, pattern);

        foreach (Match ma in mc)
        {
            if (ma.Value != string.Empty)
            {
                Debug.Log(ma.Value);
                continue;
            }
            else
            {
                if (ma.Value.IndexOf("[") > -1)
                {
                    continue;
                }
            }
        }
	}

    private Dictionary<string, JsonNode> ParseJsonString(string jsonStr)
    {
        int pos = -1;
        while (pos < jsonStr.Length)
        {
        }
        return null;
    }

    private string[] ParseNode(string jsonStr)
    {
        string[] nodes = new string[] { };
        // Drops all quotes, then splits on commas, so "a":"b","c":"d" becomes a:b and c:d.
        jsonStr = jsonStr.Replace("\"",string.Empty);
        nodes = jsonStr.Split(',');
        return nodes;
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}

public class JsonNode
{
    public string Parent;
    public string Value;
    public bool IsArray;
}

/*
 * Looks up values in a tree of nested hashtables by a path split on '>': each segment is a key
 * into the current node, but when that key holds a list, the next segment is read as an integer
 * index into it. The three public getters cast the result and return null on a type mismatch.
 */
using System;
using System.Collections;

public class XMLNode : Hashtable
{
	public XMLNodeList GetNodeList (string path)
	{
		return GetObject(path) as XMLNodeList;
	}
	
	public XMLNode GetNode (string path)
	{
		return GetObject(path) as XMLNode;
	}
	
	public string GetValue (string path)
	{
		return GetObject(path) as string;
	}
	
	private object GetObject (string path)
	{
		string[] p = path.Split(new char[] { '>' });
		XMLNode node = this;
		XMLNodeList nodeList = null;
		bool isInList = false;
		
		for (int i = 0; i < p.Length; i++)
		{
			object ret;
			if (isInList)
			{
				node = (XMLNode)nodeList[Int32.Parse(p[i])];
				ret = node;
				isInList = false;
			}
			else
			{
				// Only a list value keeps the walk going; any other value is returned at once, so
				// for "items>0>name" the walk goes items (list), then element 0, then name.
				ret = node[p[i]];
				
				if (ret is ArrayList) {
					nodeList = (XMLNodeList)ret;
					isInList = true;
				}
				else
				{
					return ret;
				}
			}
		}
		
		if (isInList)
			return nodeList;
		else
			return node;
	}
}

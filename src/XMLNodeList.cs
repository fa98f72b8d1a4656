/*
 * A stack of XMLNode items: Push appends and returns the new count, and Pop takes the last item.
 */
using System.Collections;

public class XMLNodeList : ArrayList
{
	public XMLNodeList ()
	{
		
	}
	
	public XMLNode Pop()
	{
		XMLNode retObj = null;
		retObj = (XMLNode)this[base.Count-1];
		base.Remove(retObj);
		return retObj;
	}
	
	public int Push(XMLNode item)
	{
		base.Add(item);
		return base.Count;
	}
}

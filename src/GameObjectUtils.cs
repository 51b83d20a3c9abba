/*
 * Searches a GameObject hierarchy depth-first, starting with the given object itself.
 */
using UnityEngine;
using System.Collections;

public class GameObjectUtils : MonoBehaviour
{
	public static GameObject findChildNamed(string name, GameObject current)
	{
		// Returns the first match in pre-order, so current beats its children and earlier children
		// beat later ones; null if none match.
		if (current.name == name)
		{
			return current;
		}
		
		for (int i =0; i < current.transform.GetChildCount(); i++)
		{
			GameObject result = findChildNamed(name, current.transform.GetChild(i).gameObject);
			if(result != null)
			{
				return result;	
			}
		}
		
		return null;
	}

	public static void findChildrenWithTag(string name, GameObject current, ArrayList list)
	{
		// Appends every match to the caller's list without clearing it first.
		if (current.tag == name)
		{
			list.Add(current);
		}
		
		for (int i =0; i < current.transform.GetChildCount(); i++)
		{
			findChildrenWithTag(name, current.transform.GetChild(i).gameObject, list);
		}
	}

}
